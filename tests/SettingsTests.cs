/*
 * Drives the settings scene through its own UI after a phone login: OpenSettings logs in, clicks
 * setting, waits for the "me" scene and returns the newSetting component on Canvas, which the
 * tests use to reach the notices, labels and input fields. Each change is checked in three places:
 * the local server's students.json, the scene's text fields and the local studentInfo table.
 * Notice returns null while a notice is hidden, so a RunUntil that compares it with a message
 * waits until the notice is both shown and filled in.
 */
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The settings scene "me", opened by the start menu's setting button after a phone login.</summary>
public class SettingsTests
{
	const string Phone = "13800000001";

	static newSetting OpenSettings(TestApp app)
	{
		app.Login(Phone);
		Player.Click("setting");
		Assert.True(Player.RunUntil(() => StandIn.SceneName == "me", 2));
		// Lets the new scene run two frames before its newSetting is read from Canvas.
		Player.Frames(2);
		return GameObject.Find("Canvas").GetComponent<newSetting>();
	}

	/// <summary>
	/// The message is the text of the notice's third child; reading it only while the notice is
	/// active keeps a closed notice from matching an old message.
	/// </summary>
	static string Notice(GameObject notice) { return notice.activeSelf ? notice.transform.GetChild(2).GetComponent<Text>().text : null; }

	/// <summary>
	/// Reads students.json again on every call and picks the single record whose sid equals the
	/// app's current SID; Single throws if no record or more than one matches.
	/// </summary>
	static JsonData Student(TestApp app)
	{
		return JsonMapper.ToObject(File.ReadAllText(Path.Combine(app.ServerDir, "students.json")))
			.Cast<JsonData>().Single(s => (int)s["sid"] == FW_LoadingNewScript.m_nSID);
	}

	/// <summary>Closes the last notice, then asks for NAME as the nickname and confirms it.</summary>
	static void Rename(string name)
	{
		// Confirming ReviseNotice first dismisses the previous result notice, so the notice
		// checked next belongs to this attempt.
		Player.Send("ReviseNotice", "ReviseNoticeOK");
		Player.Send("InName", "InputRevise");
		Player.Type("OnName", name);
		Player.Send("ReviseName", "InputReviseuser");
		Player.Send("NameNotice", "ReviseueserOK");
	}

	[Fact]
	public void ChangingTheNicknameStoresItShowsItAndSavesItButAnEmptyNameIsRefused()
	{
		using (TestApp app = new TestApp())
		{
			newSetting me = OpenSettings(app);
			Assert.Equal(Phone, me.Plone.text);
			Player.Send("InName", "InputRevise");
			Player.Type("OnName", "小明");
			Player.Send("ReviseName", "InputReviseuser");
			Assert.Equal("是否确定修改昵称？", Notice(me.NameNotice));
			Player.Send("NameNotice", "ReviseueserOK");
			// Player.Show() is only the failure message for the assertion.
			Assert.True(Player.RunUntil(() => Notice(me.ReviseNotice) == "修改成功！"), Player.Show());
			Assert.Equal("小明", Student(app)["nick"].ToString());
			Assert.Equal("小明", me.Name.text);
			Assert.Equal("小明", me.InName.text);
			Assert.Equal("小明", TestApp.Rows("select nickName from studentInfo").Single()[0]);

			// An empty name is refused at once, with no wait for the server; one second later the
			// notice is still up, so it does not close by itself, and the server record keeps the
			// old nickname.
			Rename("");
			Assert.Equal("昵称不能为空！", Notice(me.ReviseNotice));
			Player.Wait(1);
			Assert.Equal("昵称不能为空！", Notice(me.ReviseNotice));
			Assert.Equal("小明", me.Name.text);
			Assert.Equal("小明", Student(app)["nick"].ToString());

			// a blank nickname passes the app's check, the server refuses it: the notice says so
			Rename(" ");
			Assert.True(Player.RunUntil(() => Notice(me.ReviseNotice) == "修改失败！"), Player.Show());
			Assert.Equal("小明", me.Name.text);
			Assert.Equal("小明", TestApp.Rows("select nickName from studentInfo").Single()[0]);

			// no server: the notice says so and the saved nickname stays
			app.Server.Stop();
			Rename("小红");
			Assert.True(Player.RunUntil(() => Notice(me.ReviseNotice) == "没有互联网连接。\n请确保Internet连接并重试。"), Player.Show());
			Assert.Equal("小明", me.Name.text);
			Assert.Equal("小明", TestApp.Rows("select nickName from studentInfo").Single()[0]);
		}
	}

	[Fact]
	public void AWrongClassCodeIsRefusedARightOneJoinsThatClassAndJoiningAgainSaysSo()
	{
		using (TestApp app = new TestApp())
		{
			// The server's class list holds one class, C100, so C999 matches nothing.
			File.WriteAllText(Path.Combine(app.ServerDir, "classes.json"), "[{\"code\":\"C100\",\"name\":\"三年二班\"}]");
			newSetting me = OpenSettings(app);
			Player.Send("InClass", "InputJoinClass");
			Player.Type("OnClass", "C999");
			Player.Send("ReviseClass", "InputJoinClassuesr");
			Assert.True(Player.RunUntil(() => Notice(me.ClassNotice) == "班级码输入错误!"), Player.Show());
			Player.Send("ClassNotice", "ClassNoticeOK");

			// Both passes use the same code: i == 0 expects the join to succeed, i == 1 expects
			// "already joined"; the stored class code, the label, FW_LoadingNewScript.m_strClass
			// and the local row have to be the same after either pass.
			for (int i = 0; i < 2; i++)
			{
				Player.Send("InClass", "InputJoinClass");
				Player.Type("OnClass", "C100");
				Player.Send("ReviseClass", "InputJoinClassuesr");
				Assert.True(Player.RunUntil(() => Notice(me.JoinClassNotice) == "是否加入三年二班班级？"), Player.Show());
				Player.Send("JoinClassNotice", "JoinClassOK");
				Assert.True(Player.RunUntil(() => Notice(me.ClassNotice) == (i == 0 ? "加入班级成功！" : "已经加入班级！")), Player.Show());
				Assert.Equal("C100", Student(app)["ccode"].ToString());
				Assert.Equal("三年二班", me.InClass.text);
				Assert.Equal("三年二班", FW_LoadingNewScript.m_strClass);
				Assert.Equal("三年二班", TestApp.Rows("select ClassID from studentInfo").Single()[0]);
				Player.Send("ClassNotice", "ClassNoticeOK");
			}
		}
	}

	[Fact]
	public void LoggingOutTakesANewStudentClearsTheUserAndReturnsToTheStartMenu()
	{
		using (TestApp app = new TestApp())
		{
			newSetting me = OpenSettings(app);
			int sid = FW_LoadingNewScript.m_nSID;
			// All six open flags are set to 1 so that the check after logging off shows the logoff
			// put each one back to 0.
			for (int i = 0; i < 6; i++) FW_StartMenuNewScript.m_nOpenToPhone[i] = 1;
			Player.Send("Canvas", "LogOff");
			Assert.True(me.LogOffNotice.activeSelf);
			Player.Send("LogOffNotice", "LogoffOK");
			Assert.True(Player.RunUntil(() => me.Exitnotice.activeSelf), Player.Show());
			// Logging off swaps in a new student: the SID changes, the old server record loses its
			// phone and the user name becomes empty.
			Assert.NotEqual(sid, FW_LoadingNewScript.m_nSID);
			Assert.Equal("", Student(app)["phone"].ToString());
			Assert.Equal("", FW_LoadingNewScript.m_strUserName);
			Assert.All(FW_StartMenuNewScript.m_nOpenToPhone, f => Assert.Equal(0, f));
			// studentInfo keeps one row: the new SID followed by six empty columns.
			Assert.Equal(new[] { FW_LoadingNewScript.m_nSID.ToString(), "", "", "", "", "", "" }, TestApp.Rows("select * from studentInfo").Single());
			Player.Send("Exitnotice", "ExitNoticeOk");
			Assert.Equal("FW_StartMenu", StandIn.SceneName);
		}
	}

	[Fact]
	public void MyWorksOpensAndLeadsBackHereAndExitReturnsToTheStartMenu()
	{
		using (TestApp app = new TestApp())
		{
			OpenSettings(app);
			// zuoping opens myzuoping, whose 退出 button leads back to "me"; after two frames EXit
			// leaves for the start menu.
			Player.Send("Canvas", "zuoping");
			Assert.True(Player.RunUntil(() => StandIn.SceneName == "myzuoping", 2));
			Player.Click("退出");
			Assert.True(Player.RunUntil(() => StandIn.SceneName == "me", 2));
			Player.Frames(2);
			Player.Send("Canvas", "EXit");
			Assert.Equal("FW_StartMenu", StandIn.SceneName);
		}
	}
}
