// The replacement of the app's web server, which can't be had: a small stand-in, not the real
// server. It listens on 127.0.0.1 only and keeps its state in plain files of its data folder.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;

namespace Server
{
	public partial class AppServer
	{
		readonly int port;
		readonly string dataDir;
		readonly object gate = new object();
		HttpListener listener;
		Thread loop;

		public AppServer(int port, string dataDir)
		{
			this.port = port;
			this.dataDir = Path.GetFullPath(dataDir);
		}

		public string BaseUrl { get { return "http://127.0.0.1:" + port + "/"; } }

		public string DataDir { get { return dataDir; } }

		public void Start()
		{
			Directory.CreateDirectory(dataDir);
			listener = new HttpListener();
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			loop = new Thread(Loop);
			loop.IsBackground = true;
			loop.Start();
		}

		public void Stop()
		{
			HttpListener l = listener;
			listener = null;
			if (l == null)
				return;
			try { l.Stop(); l.Close(); } catch (Exception) { }
			if (loop != null && loop != Thread.CurrentThread)
				loop.Join(2000);
		}

		public static void Main(string[] args)
		{
			int port = 8080;
			string data = "server-data";
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port") port = int.Parse(args[++i], CultureInfo.InvariantCulture);
				else if (args[i] == "--data") data = args[++i];
			}
			AppServer server = new AppServer(port, data);
			server.Start();
			Console.WriteLine("Server replacement listening on " + server.BaseUrl + " (data " + server.DataDir + ")");
			Thread.Sleep(Timeout.Infinite);
		}

		void Loop()
		{
			while (true)
			{
				HttpListener l = listener;
				if (l == null)
					return;
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
			}
		}

		void Serve(HttpListenerContext ctx)
		{
			try
			{
				Req req = new Req(ctx.Request);
				Log(req.Method + " " + req.Path + (req.Type != string.Empty ? " type=" + req.Type : string.Empty));
				Route(req, ctx.Response);
			}
			catch (Exception e)
			{
				Log("failed: " + e);
				try { Reply(ctx.Response, 500, "text/plain", Encoding.UTF8.GetBytes("server failure\n")); } catch (Exception) { }
			}
		}

		void Route(Req req, HttpListenerResponse res)
		{
			string p = req.Path;
			if (p.EndsWith("/app/ver.json")) Json(res, Locked(() => Ver()));
			else if (p.EndsWith("/app/student.php")) Json(res, Locked(() => Student(req)));
			else if (p.EndsWith("/app/user.php")) Json(res, Locked(() => User(req)));
			else if (p.EndsWith("/app/bbs.php")) Json(res, Locked(() => Bbs()));
			else if (p.EndsWith("/app/res.php")) Json(res, Locked(() => Res()));
			else if (p.EndsWith("/app/data.php")) Text(res, Locked(() => Data(req)));
			else if (p.EndsWith("/app/upload.php")) Json(res, Locked(() => Upload(req)));
			else if (p.EndsWith("/app/song.php")) Json(res, Locked(() => Song(req)));
			else if (p.EndsWith("/app/upload_video.php")) Json(res, Locked(() => UploadVideo(req)));
			else if ((p == "/bucket" || p == "/bucket/") && req.Method == "POST") Bucket(req, res);
			else ServeFile(p, res);
		}

		T Locked<T>(Func<T> f)
		{
			lock (gate) return f();
		}

		// GET /packages/<name>.zip, /songs/<file>, /music/<file>, /bucket/<key>: files of the data folder.
		void ServeFile(string path, HttpListenerResponse res)
		{
			string[] parts = path.TrimStart('/').Split(new[] { '/' }, 2);
			string file = null;
			if (parts.Length == 2 && (parts[0] == "packages" || parts[0] == "songs" || parts[0] == "music" || parts[0] == "bucket"))
			{
				string name = Uri.UnescapeDataString(parts[1]);
				if (name.Length > 0 && name.IndexOf('/') < 0 && name.IndexOf('\\') < 0 && name != "." && name != "..")
					file = Path.Combine(dataDir, parts[0], name);
			}
			if (file == null || !File.Exists(file))
			{
				Reply(res, 404, "text/plain", Encoding.UTF8.GetBytes("not found\n"));
				return;
			}
			string type = file.EndsWith(".zip") ? "application/zip" : file.EndsWith(".mp3") ? "audio/mpeg"
				: file.EndsWith(".wav") ? "audio/wav" : file.EndsWith(".mp4") ? "video/mp4" : "application/octet-stream";
			Reply(res, 200, type, File.ReadAllBytes(file));
		}

		void Json(HttpListenerResponse res, JsonData jd)
		{
			Reply(res, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(jd.ToJson()));
		}

		void Text(HttpListenerResponse res, string text)
		{
			Reply(res, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
		}

		static void Reply(HttpListenerResponse res, int status, string type, byte[] body)
		{
			res.StatusCode = status;
			res.ContentType = type;
			res.ContentLength64 = body.Length;
			res.OutputStream.Write(body, 0, body.Length);
			res.OutputStream.Close();
		}

		static void Log(string line)
		{
			Console.WriteLine("[server] " + line);
		}

		// ---- state: plain JSON files in the data folder ----

		string DataPath(string name)
		{
			return Path.Combine(dataDir, name);
		}

		JsonData Load(string name, bool array)
		{
			string file = DataPath(name);
			JsonData jd = null;
			if (File.Exists(file))
			{
				string text = File.ReadAllText(file, Encoding.UTF8);
				if (text.Trim().Length > 0)
					jd = JsonMapper.ToObject(text);
			}
			if (jd == null)
			{
				jd = new JsonData();
				if (array) jd.SetJsonType(JsonType.Array); else jd.SetJsonType(JsonType.Object);
			}
			return jd;
		}

		void Save(string name, JsonData jd)
		{
			StringBuilder sb = new StringBuilder();
			JsonWriter w = new JsonWriter(sb);
			w.PrettyPrint = true;
			jd.ToJson(w);
			string file = DataPath(name);
			File.WriteAllText(file + ".tmp", sb.ToString(), new UTF8Encoding(false));
			if (File.Exists(file)) File.Delete(file);
			File.Move(file + ".tmp", file);
		}

		static JsonData NewArray()
		{
			JsonData jd = new JsonData();
			jd.SetJsonType(JsonType.Array);
			return jd;
		}

		static bool Has(JsonData o, string key)
		{
			return o != null && o.IsObject && o.ContainsKey(key) && o[key] != null;
		}

		static string Str(JsonData o, string key)
		{
			return Has(o, key) ? o[key].ToString() : string.Empty;
		}

		static double Num(JsonData v)
		{
			if (v == null) return 0;
			if (v.IsInt) return (int)v;
			if (v.IsLong) return (long)v;
			if (v.IsDouble) return (double)v;
			double d;
			return double.TryParse(v.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
		}

		static int Int(JsonData o, string key)
		{
			return Has(o, key) ? (int)Num(o[key]) : 0;
		}
	}
}
