/*
 * Drives the app through the Player against a fresh TestApp server and checks what a start leaves
 * behind. It covers the per-device SQLite database and its single studentInfo row, the VerList
 * built from the server's packages folder, and launch events that wait in UpdataList until the
 * server appends them to events.jsonl. Each test builds TestApp with start: false, so it can seed
 * the server folder or stop the server before the first start. The last two tests follow notices
 * that end with the app quitting instead of reaching the start menu.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartupTests
{
	[Fact]
	public void FirstStartCopiesTheDatabaseGetsTheStudentAndMergesTheResourceList()
	{
		using (TestApp app = new TestApp(start: false))
		{
			// The package files are written before Start so that the first start sees both names;
			// their content is never read here.
			Directory.CreateDirectory(Path.Combine(app.ServerDir, "packages"));
			File.WriteAllText(Path.Combine(app.ServerDir, "packages", "test1.zip"), "zip");
			File.WriteAllText(Path.Combine(app.ServerDir, "packages", "lesson01.zip"), "zip");
			app.Start("device-a");

			// The database file takes the device id passed to Start as its name, inside the app's
			// data folder.
			Assert.Equal(Path.Combine(app.DataDir, "device-a.db3"), FW_LoadingNewScript.appDBPath);
			string[] student = TestApp.Rows("select * from studentInfo").Single();
			// Rows turns every column into text, so the static SID is compared as a string with
			// the first column.
			Assert.Equal(FW_LoadingNewScript.m_nSID.ToString(), student[0]);
			// The rows hold names without the .zip extension, and the query's order by fixes the
			// expected order.
			Assert.Equal(new[] { "lesson01", "test1" }, TestApp.Rows("select name from VerList order by name").Select(r => r[0]));
			Assert.Equal("1", TestApp.Rows("select lesson from VerList where name = 'lesson01'").Single()[0]);
			// the queued launch event reaches data.php and leaves UpdataList
			Assert.True(Player.RunUntil(() => File.Exists(Path.Combine(app.ServerDir, "events.jsonl")) && TestApp.Rows("select * from UpdataList").Count == 0, 15));
			Assert.Contains("\"loading\"", File.ReadAllText(Path.Combine(app.ServerDir, "events.jsonl")));

			// a second start of the same device finds its database and keeps its student
			int sid = FW_LoadingNewScript.m_nSID;
			// Using the same device id again reopens the same .db3 file rather than creating a new
			// one.
			app.Start("device-a");
			Assert.Equal(sid, FW_LoadingNewScript.m_nSID);
			Assert.Single(TestApp.Rows("select * from studentInfo"));

			// a SID past 32767 reads back whole
			TestApp.Rows("update studentInfo set SID = 40000");
			app.Start("device-a");
			Assert.Equal(40000, FW_LoadingNewScript.m_nSID);
		}
	}

	[Fact]
	public void QueuedEventsArriveWholeAndWaitOutAServerOutage()
	{
		using (TestApp app = new TestApp(start: false))
		{
			string events = Path.Combine(app.ServerDir, "events.jsonl");
			// The '#' in the device id must reach the event log unchanged as the UID field.
			app.Start("pad#2");
			Assert.True(Player.RunUntil(() => TestApp.Rows("select * from UpdataList").Count == 0, 15));
			Assert.Contains("\"UID\":\"pad#2\"", File.ReadAllText(events));

			// started while the server is down, the launch event stays queued until it is back
			app.Server.Stop();
			app.Start("pad#2");
			// The queue is checked after seven seconds of outage and holds exactly the one launch
			// event.
			Player.Wait(7);
			Assert.Single(TestApp.Rows("select * from UpdataList"));
			app.Server.Start();
			// No new start is needed: the queued row drains once the server is back.
			Assert.True(Player.RunUntil(() => TestApp.Rows("select * from UpdataList").Count == 0, 15));
		}
	}

	[Fact]
	public void ANewerServerVersionShowsTheUpdatePromptWhoseOkQuits()
	{
		using (TestApp app = new TestApp(start: false))
		{
			// With ver.txt reporting a newer version, the start menu is never reached, so
			// Player.Start is called directly instead of app.Start.
			File.WriteAllText(Path.Combine(app.ServerDir, "ver.txt"), "2.5");
			Player.Start(app.DataDir, "device-b");
			Assert.True(Player.RunUntil(() => TestApp.Text("New Text_upsoft") == "是否要更新成新版本？"));
			Assert.True(TestApp.Visible("notice_upsoft"));
			Player.Click("notice_upsoft_ok");
			Assert.Equal("请在升级后再启动应用.", TestApp.Text("notice_text"));
			Player.Click("notice_ok");
			Assert.True(StandIn.Quitting);
		}
	}

	[Fact]
	public void AnUnreachableServerOnAFirstStartShowsTheErrorAndOkQuits()
	{
		using (TestApp app = new TestApp(start: false))
		{
			// A fresh device with no database meets a stopped server, and the notice gets up to 30
			// seconds to appear.
			app.Server.Stop();
			Player.Start(app.DataDir, "device-c");
			Assert.True(Player.RunUntil(() => TestApp.Text("notice_text") == "服务器连接失败，\n请稍后再试.", 30));
			Assert.True(TestApp.Visible("notice"));
			Player.Click("notice_ok");
			Assert.True(StandIn.Quitting);
		}
	}
}
