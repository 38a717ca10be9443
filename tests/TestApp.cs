using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
		Server.Stop();
	}
}
