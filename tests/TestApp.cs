using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Mono.Data.Sqlite;
using Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A server replacement in a fresh folder and the app started by the Player against it.</summary>
public class TestApp : IDisposable
{
	public readonly AppServer Server;
	public readonly string ServerDir, DataDir;

	public TestApp(bool start = true, string device = null)
	{
		ServerDir = NewDir();
		DataDir = NewDir();
		Server = new AppServer(FreePort(), ServerDir);
		Server.Start();
		Player.SetServer(Server.BaseUrl);
		if (start) Start(device ?? "dev-" + Guid.NewGuid().ToString("N").Substring(0, 8));
	}

	public static string NewDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "guzheng-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static int FreePort()
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>Starts the app and waits for the start menu.</summary>
	public void Start(string device)
	{
		Player.Start(DataDir, device);
		Assert.True(Player.RunUntil(() => StandIn.SceneName == "FW_StartMenu", 30), Player.Show());
	}

	/// <summary>The start menu's state: 5 once it is idle, having read the server's answer.</summary>
	public static int MenuState()
	{
		FW_StartMenuNewScript sm = GameObject.Find("Main Camera").GetComponent<FW_StartMenuNewScript>();
		return (int)typeof(FW_StartMenuNewScript).GetField("nCase", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(sm);
	}

	/// <summary>Asks for the code and waits for the countdown, which runs once the server has answered.</summary>
	public static void GetCode(string phone)
	{
		Player.Type("InputField_Phone", phone);
		Player.Click("notice_cdk_getCode");
		Assert.False(GameObject.Find("notice_cdk_getCode").GetComponent<BoxCollider>().enabled);
		Assert.True(Player.RunUntil(() => Text("notice_cdk_getCodeText") == "59秒后获得", 5));
	}

	/// <summary>Logs in from the idle start menu through the login frame that BScan opens.</summary>
	public void Login(string phone)
	{
		Assert.True(Player.RunUntil(() => MenuState() == 5));
		Player.Click("BScan");
		GetCode(phone);
		Player.Type("InputField_Code", Server.LastSmsCode(phone));
		Player.Click("notice_cdk_ok");
		Assert.True(Player.RunUntil(() => Text("nonet_New Text") == "登录成功"));
		Player.Click("notice_nonet_ok");
		Assert.Equal(5, MenuState());
	}

	/// <summary>The menu has read the server's answer (every term locked); the test opens the term itself.</summary>
	public static void OpenTerm(int term)
	{
		Assert.True(Player.RunUntil(() => MenuState() == 5));
		Assert.Equal(0, FW_StartMenuNewScript.m_nOpenToPhone[term]);
		FW_StartMenuNewScript.m_nOpenToPhone[term] = 1;
	}

	/// <summary>A zip of these entries ("dir/" a folder entry), each file holding "content of" its name.</summary>
	public static void Zip(string file, params string[] entries)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		using (ZipOutputStream zip = new ZipOutputStream(File.Create(file)))
			foreach (string e in entries)
			{
				zip.PutNextEntry(new ZipEntry(e));
				if (e.EndsWith("/")) continue;
				byte[] b = Encoding.UTF8.GetBytes("content of " + e);
				zip.Write(b, 0, b.Length);
			}
	}

	/// <summary>A package zip on the server: a folder named after it holding one file.</summary>
	public void Package(string name)
	{
		Zip(Path.Combine(ServerDir, "packages", name + ".zip"), name + "/", name + "/1.mp3");
	}

	/// <summary>From the idle start menu: a login (the server's answer), the term opened, its test package
	/// downloaded; the next click opens the term menu.</summary>
	public void OpenTermMenu(int term)
	{
		Login("13900003333");
		OpenTerm(term);
		Player.Click("chin" + term);
		Player.Click("notice_download_ok");
		Assert.True(Player.RunUntil(() => Text("nonet_New Text") == FW_WordSources.strDownloadSuccess), Player.Show());
		Player.Click("notice_nonet_ok");
		Player.Click("chin" + term);
		Assert.True(Player.RunUntil(() => StandIn.SceneName == "FW_MainMenu"), Player.Show());
		Player.Frames(1);
	}

	/// <summary>A new app whose server holds all the term's packages, taken through the start menu and the
	/// term menu (which downloads the lesson's packages) to the lesson menu.</summary>
	public static TestApp OpenLesson(int term, int lesson)
	{
		TestApp app = new TestApp(start: false);
		app.Package("test" + (term + 1));
		for (int l = 1; l <= FW_MainMenuScript.nLessonNum[term]; l++)
			foreach (string p in new[] { "exercise", "key", "lesson", "video", "writeword" }) app.Package(p + term + l);
		app.Start("dev-lesson");
		app.OpenTermMenu(term);
		Player.Click("lesson" + lesson);
		Player.Click("notice_ok");
		Assert.True(Player.RunUntil(() => Visible("notice_fileError") && Text("New TextfileError") == "下载完成!", 30), Player.Show());
		Player.Click("notice_fileErrorok");
		Player.Click("lesson" + lesson);
		Assert.True(Player.RunUntil(() => StandIn.SceneName == "FW_LessonMenu"), Player.Show());
		return app;
	}

	public static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }
	public static bool Visible(string name) { return GameObject.Find(name).GetComponent<Renderer>().enabled; }

	/// <summary>The rows of a query on the app's database, each column as text.</summary>
	public static List<string[]> Rows(string sql)
	{
		List<string[]> rows = new List<string[]>();
		using (SqliteConnection c = new SqliteConnection("URI=file:" + FW_LoadingNewScript.appDBPath))
		{
			c.Open();
			using (SqliteCommand cmd = new SqliteCommand(sql, c))
			using (SqliteDataReader r = cmd.ExecuteReader())
				while (r.Read())
				{
					string[] row = new string[r.FieldCount];
					for (int i = 0; i < row.Length; i++) row[i] = r[i].ToString();
					rows.Add(row);
				}
		}
		return rows;
	}

	public void Dispose()
	{
		Array.Clear(FW_StartMenuNewScript.m_nOpenToPhone, 0, 6);
		Server.Stop();
	}
}
