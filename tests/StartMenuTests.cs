/*
 * Tests the start menu against the local test server through TestApp: the phone login frame that
 * guards the data, setting, scan and term buttons, the term lock flags and their offline cache,
 * downloading and unpacking a term's packages, the notice board's local store and its New! marker,
 * and the quit and scene buttons with their press effects. State() is the menu's state from
 * TestApp.MenuState; the tests wait for 5 before clicking, and the menu is back at 5 once a dialog
 * closes. Tests that open term 0 reset the static FW_StartMenuNewScript.m_nOpenToPhone[0] in a
 * finally block, because that flag outlives a test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using knowledge;
using UnityEngine;
using Xunit;

public class StartMenuTests
{
	const string Phone = "13900001111", UnlockMsg = "该学期尚未开通，请联系老师开通后使用。";

	static int State() { return TestApp.MenuState(); }

	static bool Active(string name) { return GameObject.Find(name) != null; }

	static void GetCode(string phone) { TestApp.GetCode(phone); }

	static void Login(TestApp app) { app.Login(Phone); }

	static void OpenTerm0() { TestApp.OpenTerm(0); }

	static void Zip(string file, params string[] entries) { TestApp.Zip(file, entries); }

	[Fact]
	public void PhoneLoginBindsTheStudentAndAWrongCodeFails()
	{
		using (TestApp app = new TestApp())
		{
			// Before login, each of these four buttons opens the CDK_frame login frame rather than
			// its scene; cancel closes it and the menu is back at state 5.
			foreach (string button in new[] { "BScan", "data", "setting", "chin2" })
			{
				Player.Click(button);
				Assert.True(Active("CDK_frame"), button);
				Player.Click("notice_cdk_cancel");
				Assert.False(Active("CDK_frame"));
				Assert.Equal(5, State());
			}
			// The SID from before login is kept to show that the login binds the phone to this
			// student and does not make a new one.
			int sid = FW_LoadingNewScript.m_nSID;

			Player.Click("data");
			GetCode(Phone);
			// Code "1" is refused: the failure notice appears and the user name stays empty.
			Player.Type("InputField_Code", "1");
			Player.Click("notice_cdk_ok");
			Assert.True(Player.RunUntil(() => TestApp.Text("nonet_New Text") == "登录失败，请重新登录"));
			Assert.True(TestApp.Visible("notice_nonet"));
			Assert.Equal("", FW_LoadingNewScript.m_strUserName);
			Player.Click("notice_nonet_ok");

			Login(app);
			Assert.Equal(Phone, FW_LoadingNewScript.m_strUserName);
			Assert.Equal(sid, FW_LoadingNewScript.m_nSID);
			// The binding has to appear both in the local studentInfo table and in the server's
			// students.json record for this SID.
			string[] student = TestApp.Rows("select SID, userName from studentInfo").Single();
			Assert.Equal(new[] { sid.ToString(), Phone }, student);
			LitJson.JsonData st = LitJson.JsonMapper.ToObject(File.ReadAllText(Path.Combine(app.ServerDir, "students.json")));
			Assert.Equal(Phone, st.Cast<LitJson.JsonData>().Single(s => s["sid"].ToString() == sid.ToString())["phone"].ToString());
		}
	}

	[Fact]
	public void ALockedTermShowsTheUnlockMessageAndTheCachedFlagsServeOffline()
	{
		// start: false lets the test start the app itself under a fixed device name; the second
		// start under "device-lock" keeps the logged-in user, and term 0 answers with the unlock
		// message.
		using (TestApp app = new TestApp(start: false))
		{
			app.Start("device-lock");
			Login(app);
			app.Start("device-lock");
			Assert.Equal(Phone, FW_LoadingNewScript.m_strUserName);
			Assert.True(Player.RunUntil(() => State() == 5));
			Player.Click("chin0");
			Assert.True(TestApp.Visible("notice_nonet"));
			Assert.Equal(UnlockMsg, TestApp.Text("nonet_New Text"));
			Player.Click("notice_nonet_ok");
			Assert.False(TestApp.Visible("notice_nonet"));

			// without the server the menu takes the flags cached from the last checkLock
			FW_StartMenuNewScript.m_nOpenToPhone[0] = 1;
			app.Server.Stop();
			app.Start("device-lock");
			Assert.True(Player.RunUntil(() => State() == 5));
			Assert.Equal(0, FW_StartMenuNewScript.m_nOpenToPhone[0]);
			Player.Click("chin0");
			Assert.Equal("未获得激活信息，\n请在线获得激活信息。", TestApp.Text("nonet_New Text"));
		}
	}

	[Fact]
	public void ADownloadedTermUnpacksAndTheNextClickOpensTheMainMenu()
	{
		using (TestApp app = new TestApp(start: false))
		{
			// test1.zip holds a root file, a folder entry with a file in it, and a file whose
			// folder has no entry of its own, so the later check on nodir/t3.txt shows such a
			// folder is still created.
			Zip(Path.Combine(app.ServerDir, "packages", "test1.zip"), "t1.txt", "sub/", "sub/t2.txt", "nodir/t3.txt");
			Zip(Path.Combine(app.ServerDir, "packages", "lesson01.zip"), "l.txt");
			app.Start("device-dl");
			Login(app);
			try
			{
				OpenTerm0();
				Player.Click("chin0");
				Assert.Equal("资源更新，是否下载？", TestApp.Text("New Text_download"));
				Player.Click("notice_download_ok");
				Assert.True(TestApp.Visible("diban"));
				Assert.True(Player.RunUntil(() => TestApp.Visible("DownloadBai")));
				// The hundreds, tens and ones digits show 1, 0, 0, that is 100 percent.
				Assert.Equal(new[] { "LessonNum_1", "LessonNum_0", "LessonNum_0" },
					new[] { "DownloadBai", "DownloadShi", "DownloadGe" }.Select(n => GameObject.Find(n).GetComponent<SpriteRenderer>().sprite.name));
				Assert.True(Player.RunUntil(() => TestApp.Text("nonet_New Text") == FW_WordSources.strDownloadSuccess));

				Assert.Equal("content of sub/t2.txt", File.ReadAllText(Path.Combine(app.DataDir, "sub", "t2.txt")));
				Assert.Equal("content of nodir/t3.txt", File.ReadAllText(Path.Combine(app.DataDir, "nodir", "t3.txt")));
				// Once unpacked, the zip is deleted; fileList gets 3 rows for test1, one for each
				// file (t1, sub/t2, nodir/t3) and none for the "sub/" entry, and VerList marks
				// test1 as downloaded.
				Assert.False(File.Exists(Path.Combine(app.DataDir, "test1.zip")));
				Assert.Equal(3, TestApp.Rows("select * from fileList where term = 0 and zipName = 'test1'").Count);
				Assert.Equal("1", TestApp.Rows("select download from VerList where name = 'test1'").Single()[0]);
				Player.Click("notice_nonet_ok");
				Assert.False(TestApp.Visible("diban"));

				// Now that the package is downloaded, the same click opens FW_MainMenu instead of
				// asking again; the version list is read through reflection on strName, in the
				// order test1, lesson01.
				Player.Click("chin0");
				Assert.True(Player.RunUntil(() => StandIn.SceneName == "FW_MainMenu"));
				Assert.Equal(0, FW_StartMenuNewScript.m_nSelectIndex);
				Assert.Equal(new[] { "test1", "lesson01" }, FW_StartMenuNewScript.m_alVerList.Cast<object>().Select(v => v.GetType().GetField("strName").GetValue(v)));
			}
			finally { FW_StartMenuNewScript.m_nOpenToPhone[0] = 0; }
		}
	}

	[Fact]
	public void ACancelledOrFailedDownloadDeletesThePartialZip()
	{
		// A raw listener that answers a single request and then goes silent, so the download
		// stalls part way.
		TcpListener slow = new TcpListener(IPAddress.Loopback, 0);
		slow.Start();
		TcpClient client = null;
		slow.BeginAcceptTcpClient(r =>
		{
			client = slow.EndAcceptTcpClient(r);
			// The header claims 1,000,000 bytes but only 100,000 follow: 100000 / 1000000 = 10
			// percent, so the tens digit shows 1.
			byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 1000000\r\n\r\n" + new string('x', 100000));
			client.GetStream().Write(head, 0, head.Length);
		}, null);
		using (TestApp app = new TestApp(start: false))
		{
			Zip(Path.Combine(app.ServerDir, "packages", "test1.zip"), "t1.txt");
			app.Start("device-cancel");
			Login(app);
			string zip = Path.Combine(app.DataDir, "test1.zip");
			try
			{
				// Points test1's VerList address at the stalling listener's port; the start menu
				// is loaded again before the download is started.
				TestApp.Rows("update VerList set address = 'http://127.0.0.1:" + ((IPEndPoint)slow.LocalEndpoint).Port + "/test1.zip'");
				Player.LoadScene("FW_StartMenu");
				OpenTerm0();
				Player.Click("chin0");
				Player.Click("notice_download_ok");
				// a tenth of the file arrives, then the source stalls: the percent shows 10
				Assert.True(Player.RunUntil(() => GameObject.Find("DownloadShi").GetComponent<SpriteRenderer>().sprite.name == "LessonNum_1"));
				Assert.True(TestApp.Visible("DownloadShi") && File.Exists(zip));
				// Cancelling removes the partial zip, closes the download panel and brings the
				// menu back to state 5.
				Player.Click("download_cancel");
				Assert.False(File.Exists(zip));
				Assert.False(TestApp.Visible("diban"));
				Assert.Equal(5, State());

				// An address for a package the server does not have: the error notice shows, no
				// zip is left and test1's download flag stays 0.
				TestApp.Rows("update VerList set address = '" + app.Server.BaseUrl + "packages/none.zip'");
				Player.LoadScene("FW_StartMenu");
				OpenTerm0();
				Player.Click("chin0");
				Player.Click("notice_download_ok");
				Assert.True(Player.RunUntil(() => TestApp.Text("nonet_New Text") == FW_WordSources.strDownloadErroe));
				Assert.False(File.Exists(zip));
				Player.Click("notice_nonet_ok");
				Assert.False(TestApp.Visible("diban"));
				Assert.Equal("0", TestApp.Rows("select download from VerList where name = 'test1'").Single()[0]);
			}
			finally
			{
				FW_StartMenuNewScript.m_nOpenToPhone[0] = 0;
				if (client != null) client.Close();
				slow.Stop();
			}
		}
	}

	[Fact]
	public void NoticesAreStoredAndNewShowsForAnUnstoredOne()
	{
		using (TestApp app = new TestApp(start: false))
		{
			string bbs = Path.Combine(app.ServerDir, "bbs.json");
			string n1 = "{\"id\":1,\"title\":\"a\",\"date\":\"2026-01-01\",\"top\":0,\"content\":\"x\"}";
			string n2 = "{\"id\":2,\"title\":\"b\",\"date\":\"2026-01-02\",\"top\":1,\"content\":\"y\"}";
			// The server's board starts with notices 1 and 2; the run stores both locally and
			// shows New!.
			File.WriteAllText(bbs, "[" + n1 + "," + n2 + "]");
			app.Start("device-bbs");
			Assert.True(Player.RunUntil(() => TestApp.Rows("select * from EmailList").Count == 2));
			Assert.True(TestApp.Visible("New!"));
			Assert.Equal(new[] { "1", "0", "a", "2026-01-01", "0", "x" }, TestApp.Rows("select * from EmailList where id = 1").Single());
			// button_quit's dialog is cancelled so the menu is left idle before the next start.
			Player.Click("button_quit");
			Assert.True(TestApp.Visible("notice_download"));
			Player.Click("notice_download_cancel");

			// all read (as the mail scene marks them) and nothing new: no marker, titles refreshed
			TestApp.Rows("update EmailList set isRead = 1");
			// With every stored notice marked read, a changed title for notice 1 only updates the
			// stored row and New! stays hidden.
			File.WriteAllText(bbs, "[" + n1.Replace("\"a\"", "\"a2\"") + "," + n2 + "]");
			app.Start("device-bbs");
			Assert.True(Player.RunUntil(() => TestApp.Rows("select * from EmailList where id = 1 and title = 'a2'").Count == 1));
			Assert.False(TestApp.Visible("New!"));
			Assert.Empty(TestApp.Rows("select * from EmailList where isRead = 0"));

			// A third notice, a copy of notice 2 under id 3, is not stored yet, so New! shows
			// again.
			File.WriteAllText(bbs, "[" + n1 + "," + n2 + "," + n2.Replace("\"id\":2", "\"id\":3") + "]");
			app.Start("device-bbs");
			Assert.True(Player.RunUntil(() => TestApp.Rows("select * from EmailList where id = 3").Count == 1));
			Assert.True(TestApp.Visible("New!"));
		}
	}

	[Fact]
	public void QuitAsksAndTheButtonsOpenTheirScenes()
	{
		using (TestApp app = new TestApp())
		{
			Player.Click("button_quit");
			Assert.Equal("确认要退出应用吗？", TestApp.Text("New Text_download"));
			Player.Click("notice_download_cancel");
			Assert.False(TestApp.Visible("notice_download"));
			Assert.Equal(5, State());

			// uploadVideo opens myzuoping and stores FW_StartMenu in
			// LH_GlobalParagram.sceneName_Manage.
			Player.Click("uploadVideo");
			Assert.True(Player.RunUntil(() => StandIn.SceneName == "myzuoping", 2));
			Assert.Equal("FW_StartMenu", LH_GlobalParagram.sceneName_Manage);
			Player.LoadScene("FW_StartMenu");
			Player.Click("mail");
			Assert.True(Player.RunUntil(() => StandIn.SceneName == "LH_EmailScene", 2));

			Player.LoadScene("FW_StartMenu");
			Login(app);
			// After login, setting, data and BScan open their own scenes instead of the login
			// frame; the menu is loaded again and reaches state 5 before each click.
			foreach (string[] b in new[] { new[] { "setting", "me" }, new[] { "data", "FW_DataManager" }, new[] { "BScan", "PlayMovie" } })
			{
				Player.LoadScene("FW_StartMenu");
				Assert.True(Player.RunUntil(() => State() == 5));
				Player.Click(b[0]);
				Assert.True(Player.RunUntil(() => StandIn.SceneName == b[1], 2), b[0]);
			}

			Player.LoadScene("FW_StartMenu");
			Assert.True(Player.RunUntil(() => State() == 5));
			// Escape opens the same quit dialog; confirming it makes the app quit.
			Player.Key("escape");
			Assert.True(TestApp.Visible("notice_download"));
			Player.Click("notice_download_ok");
			Assert.True(Player.RunUntil(() => StandIn.Quitting, 2));
		}
	}

	[Fact]
	public void PressEffectsRunOnTheButtonsAndTheChosenTermSlides()
	{
		using (TestApp app = new TestApp())
		{
			Transform chin0 = GameObject.Find("chin0").transform;
			// chin0 rests at x = -5.6; pressing it scales it to 0.8 and over three frames it
			// slides right while chin1 stays put; releasing over Canvas puts the scale back to 1
			// and chin0 returns to -5.6.
			Assert.True(Player.RunUntil(() => chin0.position.x == -5.6f, 3));
			Player.Down("chin0");
			Assert.Equal(0.8f, chin0.localScale.x);
			Player.Frames(3);
			Assert.True(chin0.position.x > -5.6f);
			Assert.Equal(-5.6f, GameObject.Find("chin1").transform.position.x);
			Player.Up("Canvas");
			Assert.Equal(1f, chin0.localScale.x);
			Assert.True(Player.RunUntil(() => chin0.position.x == -5.6f, 2));

			// Pressing button_quit swaps it for its pushed image until release.
			Player.Down("button_quit");
			Assert.False(TestApp.Visible("button_quit"));
			Assert.True(TestApp.Visible("button_quit_push"));
			Player.Up("button_quit");
			Assert.True(TestApp.Visible("button_quit"));
			Assert.False(TestApp.Visible("button_quit_push"));

			// the scale effect is held back while a notice or the login frame is up
			Transform data = GameObject.Find("data").transform;
			Player.Down("data");
			Assert.Equal(1f, data.localScale.x);
			Player.Up("Canvas");
			Player.Click("notice_download_cancel");
			// With the notice closed, data shrinks from 100 to 80 while pressed, the same 0.8
			// ratio as chin0, and releasing it opens the login frame, which then keeps setting's
			// press from scaling.
			Player.Down("data");
			Assert.Equal(80f, data.localScale.x);
			Player.Up("data");
			Assert.Equal(100f, data.localScale.x);
			Assert.True(Active("CDK_frame"));
			Player.Down("setting");
			Assert.Equal(1f, GameObject.Find("setting").transform.localScale.x);
		}
	}
}
