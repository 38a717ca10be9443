// Stand-in for the Unity player, which can't be had: the program's start. It loads the first
// scene, runs frames and reads typed commands (see the README); tests drive the same methods.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Player
{
	public const string FirstScene = "FW_Loading";

	/// <summary>The fixed addresses the scripts name, pointed at the server replacement by the setting.</summary>
	static readonly string[][] Redirects =
	{
		new[] { "http://api.media-service.example/", "" },
		new[] { "http://upload.example/", "" },
		new[] { "http://files-bucket.upload.example", "bucket" },
		new[] { "https://files-bucket.upload.example", "bucket" },
	};

	static string server;

	class Redirect : IWebRequestCreate
	{
		public string from, to;
		public WebRequest Create(Uri uri) { return WebRequest.CreateHttp(server + to + uri.AbsoluteUri.Substring(from.Length)); }
	}

	/// <summary>The server setting: requests to the scripts' addresses reach this server, paths kept.</summary>
	public static void SetServer(string url)
	{
		if (server == null)
			foreach (string[] r in Redirects) WebRequest.RegisterPrefix(r[0], new Redirect { from = r[0], to = r[1] });
		server = url.EndsWith("/") ? url : url + "/";
	}

	/// <summary>Settings of the stand-in, then the first scene.</summary>
	public static void Start(string dataDir, string deviceId)
	{
		StandIn.Reset();
		StandIn.DataPath = Path.GetFullPath(dataDir);
		StandIn.DeviceId = deviceId;
		StandIn.AppPath = FindAppPath();
		StandIn.SceneBuilder = SceneTable.Build;
		LoadScene(FirstScene);
	}

	static string FindAppPath()
	{
		for (string dir = AppDomain.CurrentDomain.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
			if (File.Exists(Path.Combine(dir, "assets", "location.db3"))) return dir.TrimEnd('/');
		return Directory.GetCurrentDirectory();
	}

	public static void LoadScene(string name)
	{
		StandIn.LoadScene(name);
		StandIn.Step();
	}

	public static void Frames(int n) { for (int i = 0; i < n && !StandIn.Quitting; i++) StandIn.Step(); }
	public static void Wait(float seconds) { Frames((int)(seconds * 60)); }

	/// <summary>Runs frames until the condition holds; false when the time runs out first.</summary>
	public static bool RunUntil(Func<bool> condition, float seconds = 20)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			if (condition()) return true;
			if (StandIn.Quitting) return condition();
			StandIn.Step();
		}
		return condition();
	}

	/// <summary>The pointer over the named object: button down, then up two frames later.</summary>
	public static void Click(string name)
	{
		Down(name);
		Frames(2);
		Up(name);
	}
	public static void Down(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go != null) go.GetComponent<Collider>();
		Input.Press(go);
		StandIn.Step();
	}
	public static void Up(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go != null) Input.PointerObject = go;
		Input.Release();
		StandIn.Step();
	}
	/// <summary>The Vuforia camera recognises the image target of that name.</summary>
	public static void Target(string name)
	{
		Vuforia.ImageTarget.Recognise(name);
		StandIn.Step();
	}
	public static void Key(string key)
	{
		Input.KeyUp((KeyCode)Enum.Parse(typeof(KeyCode), key, true));
		StandIn.Step();
	}

	/// <summary>Sets the text of the named InputField.</summary>
	public static void Type(string name, string text)
	{
		InputField field = GameObject.Find(name).GetComponent<InputField>();
		field.text = text;
		field.onEndEdit.Invoke(text);
		StandIn.Step();
	}

	/// <summary>Calls a Button or EventTrigger target, or a plugin callback, on the named object's scripts.</summary>
	public static void Send(string name, string method, string arg = null)
	{
		GameObject go = GameObject.Find(name);
		bool sent = false;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>().Concat(StandIn.AllObjects().SelectMany(g => g.GetComponents<MonoBehaviour>())))
		{
			MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
			if (m == null) continue;
			ParameterInfo[] ps = m.GetParameters();
			object value = ps.Length == 0 ? null
				: typeof(BaseEventData).IsAssignableFrom(ps[0].ParameterType) ? new PointerEventData { selectedObject = go, pointerPress = go }
				: ps[0].ParameterType == typeof(GameObject) ? GameObject.Find(arg)
				: Convert.ChangeType(arg, ps[0].ParameterType);
			try { m.Invoke(mb, ps.Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { StandIn.Log("Exception in " + method + ": " + e.InnerException); }
			sent = true;
			break;
		}
		if (!sent) StandIn.Log("[send] no receiver for " + method);
		StandIn.Step();
	}

	/// <summary>The screen: active objects with a visible renderer or UGUI graphic, with sprite and text.</summary>
	public static string Show()
	{
		var lines = new System.Collections.Generic.List<string>();
		foreach (GameObject go in StandIn.AllObjects().Where(g => g.activeInHierarchy).ToArray())
		{
			Renderer r;
			Graphic g;
			go.TryGetComponent(out r);
			go.TryGetComponent(out g);
			if ((r == null || !r.enabled) && (g == null || !g.enabled)) continue;
			string line = go.name;
			SpriteRenderer sr = r as SpriteRenderer;
			if (sr != null && sr.sprite != null) line += " sprite=" + sr.sprite.name;
			Image img = g as Image;
			if (img != null && img.sprite != null) line += " sprite=" + img.sprite.name;
			TextMesh tm;
			if (go.TryGetComponent(out tm)) line += " text=\"" + tm.text.Replace("\n", "\\n") + "\"";
			Text t = g as Text;
			if (t != null) line += " text=\"" + t.text.Replace("\n", "\\n") + "\"";
			lines.Add(line);
		}
		return string.Join("\n", lines);
	}

	/// <summary>Runs one typed command; false on quit.</summary>
	public static bool Command(string line)
	{
		string[] p = line.Trim().Split(new[] { ' ' }, 2);
		string rest = p.Length > 1 ? p[1] : "";
		string[] a = rest.Split(new[] { ' ' }, 3);
		switch (p[0])
		{
			case "": return true;
			case "click": Click(rest); break;
			case "down": Down(rest); break;
			case "up": Up(rest); break;
			case "type": { string[] t = rest.Split(new[] { ' ' }, 2); Type(t[0], t.Length > 1 ? t[1] : ""); break; }
			case "key": Key(rest); break;
			case "target": Target(rest); break;
			case "send": Send(a[0], a[1], a.Length > 2 ? a[2] : null); break;
			case "wait": Wait(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
			case "show": StandIn.Log(Show()); break;
			case "quit": Application.Quit(); return false;
			default: StandIn.Log("[player] unknown command: " + line); break;
		}
		return !StandIn.Quitting;
	}

	public static int Main(string[] args)
	{
		string data = "data", device = "device-0001";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			switch (args[i])
			{
				case "--data": data = args[i + 1]; break;
				case "--server": SetServer(args[i + 1]); break;
				case "--device": device = args[i + 1]; break;
				case "--mic": StandIn.MicrophoneFile = Path.GetFullPath(args[i + 1]); break;
			}
		}
		BlockingCollection<string> commands = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.ReadLine()) != null) commands.Add(l); commands.Add("quit"); }) { IsBackground = true }.Start();
		Start(data, device);
		while (!StandIn.Quitting)
		{
			string line;
			if (commands.TryTake(out line)) { if (!Command(line)) break; }
			else StandIn.Step();
		}
		return 0;
	}
}
