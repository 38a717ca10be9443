/*
 * These tests drive the term menu, the lesson menu and the data manager against a local server
 * folder of package zips, and check the results in the app's SQLite tables through TestApp.Rows.
 * App builds the packages (and an optional broken zip) before the app starts, so the server
 * already holds them. The tests then read VerList's download column, the unpacked files in the
 * data folder, any leftover zips, and the events queued in UpdataList or already sent to
 * events.jsonl. Failure paths come from a zip that isn't one, a deleted zip, a locked file, and a
 * listener that never answers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// The packages built for term 1; five of them (exercise11 to writeword11) belong to lesson 0,
	/// and exercise12 onwards to lesson 1.
	/// </summary>
	static readonly string[] Term1 = { "test2", "exercise11", "key11", "lesson11", "video11", "writeword11", "exercise12", "key12", "lesson12", "video12", "writeword12" };

	static string ServerZip(TestApp app, string name) { return Path.Combine(app.ServerDir, "packages", name + ".zip"); }

	static TestApp App(string[] names, string notZip = null)
	{
		// The app is created unstarted so the server's packages exist before Start, which gets a
		// name unique to each call built from a new Guid.
		TestApp app = new TestApp(start: false);
		foreach (string name in names) app.Package(name);
		// The named package's zip is overwritten with plain text, so it downloads but cannot be
		// unpacked.
		if (notZip != null) File.WriteAllText(ServerZip(app, notZip), "not a zip");
		app.Start("dev-" + Guid.NewGuid().ToString("N").Substring(0, 8));
		return app;
	}

	/// <summary>Logs in and opens the data manager with the start menu's data button.</summary>
	static void DataManager(TestApp app)
	{
		app.Login("13900002222");
		Player.Click("data");
		Assert.True(Player.RunUntil(() => StandIn.SceneName == "FW_DataManager"));
	}

	/// <summary>The queued events, whether still in UpdataList or already sent to the server.</summary>
	static string Events(TestApp app)
	{
		string sent = Path.Combine(app.ServerDir, "events.jsonl");
		// Events are looked for in both places because a queued event may already have been sent.
		return string.Join("\n", TestApp.Rows("select JsonData from UpdataList").Select(r => r[0])) + (File.Exists(sent) ? File.ReadAllText(sent) : "");
	}

	/// <summary>
	/// Strips the sprite prefix so a digit sprite such as LessonNum_2 reads as "2".
	/// </summary>
	static string Sprite(string name) { return GameObject.Find(name).GetComponent<SpriteRenderer>().sprite.name.Replace("LessonNum_", ""); }
	static float Scale(string name) { return GameObject.Find(name).transform.localScale.x; }
	/// <summary>
	/// Reads the VerList download flag as text: "1" after a completed download, "0" before or after
	/// a delete.
	/// </summary>
	static string Download(string name) { return TestApp.Rows("select download from VerList where name = '" + name + "'").Single()[0]; }
	static bool Zipped(TestApp app, string name) { return File.Exists(Path.Combine(app.DataDir, name + ".zip")); }

	/// <summary>Makes a file undeletable (immutable for root, in a read-only folder for others), or deletable again.</summary>
	static void Lock(string file, bool on)
	{
		// Both commands always run, with stderr redirected and exit codes unchecked: chattr works
		// only as root, and chmod on the folder blocks deletion for other users, so whichever
		// applies makes the file stay.
		foreach (string[] c in new[] { new[] { "chattr", (on ? "+i " : "-i ") + file }, new[] { "chmod", (on ? "555 " : "755 ") + Path.GetDirectoryName(file) } })
			using (Process p = Process.Start(new ProcessStartInfo(c[0], c[1]) { UseShellExecute = false, RedirectStandardError = true })) p.WaitForExit();
	}

	/// <summary>Runs until the notice shows that text, keeping the counter texts and the percents seen on the way.</summary>
	static HashSet<string> RunUntilNotice(string text, float seconds = 30)
	{
		HashSet<string> seen = new HashSet<string>();
		Assert.True(Player.RunUntil(() =>
		{
			seen.Add(TestApp.Text("Download_Text"));
			// The three digit sprites are joined in order, so 1, 0, 0 is kept as "100".
			if (TestApp.Visible("DownloadBai")) seen.Add(Sprite("DownloadBai") + Sprite("DownloadShi") + Sprite("DownloadGe"));
			return TestApp.Visible("notice_fileError") && TestApp.Text("New TextfileError") == text;
		}, seconds), Player.Show());
		return seen;
	}

	/// <summary>An address that takes the request and never answers.</summary>
	static TcpListener Stalled(string package)
	{
		// Port 0 lets the system pick a free port; nothing accepts on it, so a request connects
		// but gets no answer.
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		// Only this package's download address is redirected to the listener.
		TestApp.Rows("UPDATE VerList SET address = 'http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port + "/" + package + ".zip' where name = '" + package + "'");
		return l;
	}

	[Fact]
	public void TermMenuDownloadsEachPackageOfALessonInTurnThenOpensTheLesson()
	{
		using (TestApp app = App(Term1))
		{
			app.OpenTermMenu(1);
			Assert.Contains("\"type\":\"termStart\",\"termIdx\":1", Events(app));
			Assert.Equal("连托、连抹、连勾及刮奏", TestApp.Text("zhong_text"));
			Assert.True(TestApp.Visible("download0") && TestApp.Visible("download1"));
			Player.Down("lesson0");
			// A press scales the lesson button to 0.8, and the release restores it.
			Assert.Equal(0.8f, Scale("lesson0"));
			Player.Frames(2);
			Player.Up("lesson0");
			Assert.Equal(1f, Scale("lesson0"));
			Assert.True(TestApp.Visible("notice"));

			Player.Click("notice_ok");
			HashSet<string> seen = RunUntilNotice("下载完成!");
			// The counter passes through 1/5 to 5/5, one step for each package of lesson 0.
			for (int n = 1; n <= 5; n++) Assert.Contains("下载文件: " + n + " / 5", seen);
			Assert.Contains("100", seen);
			Assert.All(Term1.Skip(1).Take(5), name =>
			{
				Assert.Equal("1", Download(name));
				Assert.True(File.Exists(Path.Combine(app.DataDir, name, "1.mp3")));
				Assert.False(Zipped(app, name));
			});
			// exercise12 belongs to lesson 1, so opening lesson 0 leaves it untouched.
			Assert.Equal("0", Download("exercise12"));
			Assert.Equal(6, TestApp.Rows("select * from fileList where term = 1").Count);
			// The download mark on lesson0 goes once all its packages are in.
			Assert.False(TestApp.Visible("download0"));

			Player.Click("notice_fileErrorok");
			Player.Click("lesson0");
			Assert.True(Player.RunUntil(() => StandIn.SceneName == "FW_LessonMenu"));
			// These statics carry term 1 and lesson 0 into the lesson menu.
			Assert.Equal(1, FW_LessonMenuScript.m_nSelectIndex);
			Assert.Equal(0, FW_LessonMenuScript.m_nLessonIdx);
			Assert.Contains("\"type\":\"lessonStart\",\"termIdx\":1,\"lessonIdx\":0", Events(app));
		}
	}

	[Fact]
	public void APackageThatFailsLeavesItsLessonToDownloadAgainAndTheOtherLessonsFree()
	{
		using (TestApp app = App(Term1, "writeword11"))
		{
			app.OpenTermMenu(1);
			// the zip that doesn't unpack: the error, the lesson stays to download
			Player.Click("lesson0");
			Player.Click("notice_ok");
			RunUntilNotice("下载文件错误，\n请重试.");
			// video11, which comes before writeword11, keeps its completed download even though
			// the lesson fails.
			Assert.Equal("1", Download("video11"));
			Assert.Equal("0", Download("writeword11"));
			Player.Click("notice_fileErrorok");
			Assert.True(TestApp.Visible("download0"));
			// the next lesson downloads (the failed package no longer heads the queue)
			Player.Click("lesson1");
			Player.Click("notice_ok");
			RunUntilNotice("下载完成!");
			Assert.Equal("1", Download("writeword12"));
			Player.Click("notice_fileErrorok");
			// a zip whose MD5 differs from VerList's: the error, and the zip is deleted
			app.Package("writeword11");
			Player.Click("lesson0");
			Player.Click("notice_ok");
			RunUntilNotice("下载文件错误，\n请重试.");
			// The zip is deleted, and the flag stays "0", so the lesson can be downloaded again.
			Assert.False(Zipped(app, "writeword11"));
			Assert.Equal("0", Download("writeword11"));
		}
	}

	[Fact]
	public void TermMenuCancelStopsTheDownloadWorksOpensMyWorksAndQuitReturnsToTheStartMenu()
	{
		using (TestApp app = App(Term1))
		{
			// exercise11 is the first package of lesson 0, so the download stalls at once; finally
			// stops the listener even if an assert fails.
			TcpListener stalled = Stalled("exercise11");
			try
			{
				app.OpenTermMenu(1);
				Player.Click("lesson0");
				Player.Click("notice_ok");
				// Ten frames let the download panel diban appear.
				Player.Frames(10);
				Assert.True(TestApp.Visible("diban"));
				Player.Click("download_cancel");
				Player.Frames(1);
				Assert.False(TestApp.Visible("diban"));
				Assert.True(TestApp.Visible("download0"));
				// Cancel leaves no partial zip, and the lesson keeps its download mark.
				Assert.False(Zipped(app, "exercise11"));
			}
			finally { stalled.Stop(); }

			Player.Click("作品");
			Assert.Equal("myzuoping", StandIn.SceneName);
			// My works records FW_MainMenu as the scene that escape returns to.
			Assert.Equal("FW_MainMenu", knowledge.LH_GlobalParagram.sceneName_Manage);
			Player.Key("escape");
			Assert.True(Player.RunUntil(() => StandIn.SceneName == "FW_MainMenu"));
			Player.Click("button_quit");
			Assert.True(Player.RunUntil(() => StandIn.SceneName == "FW_StartMenu"));
			// Leaving the main menu queues termClose for term 1.
			Assert.Contains("\"type\":\"termClose\",\"termIdx\":1", Events(app));
		}
	}

	[Fact]
	public void LessonMenuShowsTheLessonAndEachButtonQueuesItsEventAndOpensItsSceneAfterTheClick()
	{
		// OpenLesson(1, 1) is term 1, lesson index 1, which the title and the digit sprites 2 and
		// 0 show.
		using (TestApp app = TestApp.OpenLesson(1, 1))
		{
			// Each row is the button, the scene it must open and the event type it must queue.
			string[][] buttons =
			{
				new[] { "writebutton", "guzengceshi", "writeStart" }, new[] { "classbutton", "Start", "textStart" },
				new[] { "gamebutton", "Knowledge", "gameStart" }, new[] { "cartoonbutton", "DH_PlayMovie", "cartoonStart" },
				new[] { "homeworkbutton", "GuZhengKnowledgeTestScene", "workStart" }, new[] { "button_quit", "FW_MainMenu", "lessonClose" },
			};
			foreach (string[] b in buttons)
			{
				// back to the lesson menu, as the scenes' exits load it
				if (StandIn.SceneName != "FW_LessonMenu") Player.LoadScene("FW_LessonMenu");
				// A half-second click clip (22050 samples at 44100 Hz) goes on the camera's second
				// AudioSource, which the delayed scene switch below depends on.
				GameObject.Find("Main Camera").GetComponents<AudioSource>()[1].clip = AudioClip.Create("click", 44100 / 2, 1, 44100, false);
				Player.Frames(1);
				Assert.Equal("抹、托、勾、打 单 指 基 本 弹 奏", TestApp.Text("TitelText"));
				Assert.Equal("2", Sprite("LessonNumGe"));
				Assert.Equal("0", Sprite("LessonNumShi"));
				Player.Down(b[0]);
				Assert.Equal(0.8f, Scale(b[0]));
				Player.Up(b[0]);
				Assert.Equal(1f, Scale(b[0]));
				Player.Frames(5);
				// Five frames after the release the lesson menu is still loaded; the target scene
				// arrives within 2 s.
				Assert.Equal("FW_LessonMenu", StandIn.SceneName);
				Assert.True(Player.RunUntil(() => StandIn.SceneName == b[1], 2));
				Assert.Contains("\"type\":\"" + b[2] + "\",\"termIdx\":1,\"lessonIdx\":1", Events(app));
			}
		}
	}

	[Fact]
	public void DataManagerDownloadsEveryMissingPackageOfATermThenDeletesThemAndQuits()
	{
		// exercise11 belongs to another term, so only three packages are fetched for this term.
		using (TestApp app = App(new[] { "test3", "exercise21", "writeword21", "exercise11" }))
		{
			DataManager(app);
			// The note notice appears on entry and must be dismissed before dld3 can be clicked.
			Assert.True(TestApp.Visible("notice_note"));
			Player.Click("notice_note_ok");
			Player.Down("dld3");
			Assert.Equal(0.8f, Scale("dld3"));
			Player.Frames(2);
			Player.Up("dld3");
			Assert.Equal("你确定要下载\n本册的所有资源吗?", TestApp.Text("New Text_download"));
			Player.Click("notice_download_ok");
			HashSet<string> seen = RunUntilNotice("下载完成!");
			for (int n = 1; n <= 3; n++) Assert.Contains("下载文件: " + n + " / 3", seen);
			Assert.Equal(new[] { "1", "1", "1", "0" }, new[] { "test3", "exercise21", "writeword21", "exercise11" }.Select(Download));
			Assert.True(File.Exists(Path.Combine(app.DataDir, "exercise21", "1.mp3")));
			Assert.False(TestApp.Visible("dld3"));
			// After a full download, dld3 gives way to its grey form and the delete button.
			Assert.True(TestApp.Visible("dld_gery3") && TestApp.Visible("delete3"));

			Player.Click("notice_fileErrorok");
			Player.Click("delete3");
			Assert.Equal("你确定要删除\n本册的所有资源吗?", TestApp.Text("New Text_download"));
			// a file that can't be deleted is left, and the delete ends
			string locked = Path.Combine(app.DataDir, "writeword21", "1.mp3");
			Lock(locked, true);
			try
			{
				Player.Click("notice_download_ok");
				// delete2_grey3 appears when the delete has ended, even though the locked file
				// could not be removed.
				Assert.True(Player.RunUntil(() => TestApp.Visible("delete2_grey3")));
				Assert.True(File.Exists(locked));
			}
			finally { Lock(locked, false); }
			Assert.False(File.Exists(Path.Combine(app.DataDir, "exercise21", "1.mp3")));
			Assert.True(File.Exists(Path.Combine(app.DataDir, "test3", "1.mp3")));
			// After the delete, only test3 keeps its fileList rows and its "1" flag; writeword21
			// reads "0" although its locked file stayed.
			Assert.Equal(new[] { "test3" }, TestApp.Rows("select distinct zipName from fileList").Select(r => r[0]));
			Assert.Equal(new[] { "1", "0", "0" }, new[] { "test3", "exercise21", "writeword21" }.Select(Download));
			Assert.True(TestApp.Visible("dld3"));

			Player.Click("button_quit");
			Assert.True(Player.RunUntil(() => StandIn.SceneName == "FW_StartMenu"));
			// Quitting queues DataManagerClose.
			Assert.Contains("\"type\":\"DataManagerClose\"", Events(app));
		}
	}

	[Fact]
	public void DataManagerRetriesAFailedDownloadFiveTimesThenShowsTheError()
	{
		using (TestApp app = App(new[] { "exercise21", "test3", "writeword21" }))
		{
			// Without this zip on the server, writeword21's download fails every time.
			File.Delete(ServerZip(app, "writeword21"));
			DataManager(app);
			Player.Click("notice_note_ok");
			Player.Click("dld3");
			Player.Click("notice_download_ok");
			RunUntilNotice("下载文件错误，\n请重试.");
			// The text reads "ReDownload  5" after five retries; the two packages before it stay
			// downloaded.
			Assert.Equal("ReDownload  5", TestApp.Text("New Text"));
			Assert.Equal(new[] { "1", "1", "0" }, new[] { "exercise21", "test3", "writeword21" }.Select(Download));
			Assert.True(TestApp.Visible("dld3"));
		}
	}

	[Fact]
	public void DataManagerRestartsAStalledDownloadEvery30SecondsSixTimesThenShowsTheError()
	{
		using (TestApp app = App(new[] { "test3" }))
		{
			TcpListener stalled = Stalled("test3");
			DataManager(app);
			// RealTime stays off during the long waits below, and is turned back on in finally
			// along with stopping the listener.
			StandIn.RealTime = false;
			try
			{
				Player.Click("notice_note_ok");
				Player.Click("dld3");
				Player.Click("notice_download_ok");
				// At 29 s no restart has happened yet; by 31 s there has been one, so the first
				// comes at 30 s.
				Player.Wait(29);
				Assert.Equal("", TestApp.Text("New Text"));
				Player.Wait(2);
				Assert.Equal("ReDownload  1", TestApp.Text("New Text"));
				// Six restarts, 30 s apart, take about 180 s, so the limit is 200 s.
				RunUntilNotice("下载文件错误，\n请重试.", 200);
				Assert.Equal("ReDownload  6", TestApp.Text("New Text"));
				Assert.Equal("0", Download("test3"));
			}
			finally
			{
				StandIn.RealTime = true;
				stalled.Stop();
			}
		}
	}
}
