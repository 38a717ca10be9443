// The replacement of the app's web server, which can't be had: a small stand-in, not the real
// server. This file holds the endpoints; every reply is computed from the state files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using LitJson;

namespace Server
{
	public partial class AppServer
	{
		// State files in the data folder, all plain (JSON through LitJson unless named otherwise):
		//   students.json  [{"sid":1,"mac":"...","phone":"","nick":"","email":"","head":"","ccode":""}]
		//   sms.json       {"<phone>":"<code>"}: the codes sent and not yet used (also printed on the console)
		//   classes.json   [{"code":"C100","name":"..."}]          (written by a test)
		//   bbs.json       [{"id":1,"title":"","date":"","top":0,"content":""}]   (written by a test)
		//   packages/<name>.zip, optional packages/<name>.ver (version text, default 1)
		//   events.jsonl   one received data.php event per line
		//   songs.json     [{"id","sid","song_id","song_name","song_length","file","upload_time","display"}], files in songs/
		//   videos.json    [{"id","sid","song_id","song_name","song_length","key","url","upload_time","display"}], files in bucket/
		//   reviews.json   {"<song or video id>":[{"score":2.5,"remark":"..."}]}   (teachers' reviews, written by a test)
		//   music.json     {"<song_id>":{"name":"...","background":[{"music_id":"1","file":"x.mp3"}]}}, files in music/
		//   ver.txt        the app version offered (default 2.0)
		//   video_limit.json {"max":N,"msg":"..."}: a student with N videos gets code 105 and msg
		//   last_id.txt    the last song/video id given
		const string StudentsFile = "students.json", SmsFile = "sms.json", ClassesFile = "classes.json",
			BbsFile = "bbs.json", EventsFile = "events.jsonl", SongsFile = "songs.json", VideosFile = "videos.json",
			ReviewsFile = "reviews.json", MusicFile = "music.json", VerFile = "ver.txt", VideoLimitFile = "video_limit.json",
			LastIdFile = "last_id.txt";

		// Term activation is a licence check that this replacement can't grant: every term is locked.
		const string UnlockMsg = "该学期尚未开通，请联系老师开通后使用。";

		static readonly Random random = new Random();

		/// <summary>The last SMS code made for a phone ("" if none), read from sms.json.</summary>
		public string LastSmsCode(string phone)
		{
			lock (gate) return Str(Load(SmsFile, false), phone);
		}

		static JsonData Reply(int code, string msg)
		{
			JsonData jd = new JsonData();
			jd["code"] = code;
			if (msg != null) jd["msg"] = msg;
			return jd;
		}

		// ---- app/ver.json ----
		JsonData Ver()
		{
			string ver = File.Exists(DataPath(VerFile)) ? File.ReadAllText(DataPath(VerFile)).Trim() : string.Empty;
			JsonData jd = new JsonData();
			jd["andriod_s"] = new JsonData();
			jd["andriod_s"]["ver"] = ver.Length > 0 ? ver : "2.0";
			return jd;
		}

		// ---- app/student.php ----
		JsonData Student(Req req)
		{
			JsonData students = Load(StudentsFile, true);
			switch (req.Type)
			{
				case "getSid": return GetSid(students, req["mac"]);
				case "getInfo": return GetInfo(FindStudent(students, req["sid"]));
				case "changeInfo": return ChangeInfo(students, req);
				case "getClassInfo":
					JsonData cls = FindClass(req["ccode"]);
					if (cls == null) return Reply(1, "class not found");
					JsonData jd = Reply(0, null);
					jd["cname"] = Str(cls, "name");
					return jd;
			}
			return Reply(1, "unknown type");
		}

		// A device keeps its student while no phone is bound to it; once a phone owns that student
		// (login), the device gets a new anonymous student (as after logging out).
		JsonData GetSid(JsonData students, string mac)
		{
			if (mac == string.Empty) return Reply(1, "mac missing");
			JsonData st = null;
			foreach (JsonData s in students)
				if (Str(s, "mac") == mac && Str(s, "phone") == string.Empty) st = s;
			if (st == null)
			{
				st = NewStudent(students);
				st["mac"] = mac;
				Save(StudentsFile, students);
			}
			JsonData jd = Reply(0, null);
			jd["sid"] = Int(st, "sid");
			return jd;
		}

		static JsonData NewStudent(JsonData students)
		{
			int sid = 0;
			foreach (JsonData s in students) sid = Math.Max(sid, Int(s, "sid"));
			JsonData st = new JsonData();
			st["sid"] = sid + 1;
			st["mac"] = string.Empty;
			st["phone"] = string.Empty;
			st["nick"] = string.Empty;
			st["email"] = string.Empty;
			st["head"] = string.Empty;
			st["ccode"] = string.Empty;
			students.Add(st);
			return st;
		}

		static JsonData FindStudent(JsonData students, string sid)
		{
			foreach (JsonData s in students)
				if (Str(s, "sid") == sid.Trim()) return s;
			return null;
		}

		JsonData FindClass(string code)
		{
			foreach (JsonData c in Load(ClassesFile, true))
				if (Str(c, "code") == code.Trim() && code.Trim() != string.Empty) return c;
			return null;
		}

		string ClassName(JsonData st)
		{
			JsonData c = FindClass(Str(st, "ccode"));
			return c == null ? string.Empty : Str(c, "name");
		}

		JsonData GetInfo(JsonData st)
		{
			if (st == null) return Reply(1, "student not found");
			JsonData jd = Reply(0, null);
			jd["sname"] = Str(st, "phone");
			jd["email"] = Str(st, "email");
			jd["head"] = Str(st, "head");
			jd["nick"] = Str(st, "nick");
			jd["cname"] = ClassName(st);
			return jd;
		}

		JsonData ChangeInfo(JsonData students, Req req)
		{
			JsonData st = FindStudent(students, req["sid"]);
			if (st == null) return Reply(1, "student not found");
			if (req.HasField("nick"))
			{
				if (req["nick"].Trim() == string.Empty) return Reply(2, "nick empty");
				st["nick"] = req["nick"];
				Save(StudentsFile, students);
				JsonData ok = Reply(0, null);
				ok["nick"] = req["nick"];
				return ok;
			}
			JsonData cls = FindClass(req["ccode"]);
			if (cls == null) return Reply(3, "class not found");
			if (Str(st, "ccode") == Str(cls, "code")) return Reply(0, "You have already joined this class");
			st["ccode"] = Str(cls, "code");
			Save(StudentsFile, students);
			JsonData jd = Reply(0, null);
			jd["cname"] = Str(cls, "name");
			return jd;
		}

		// ---- app/user.php ----
		JsonData User(Req req)
		{
			string phone = req["phone"].Trim();
			switch (req.Type)
			{
				case "sendValidateSms": return SendSms(phone, req["token"]);
				case "phoneLogin": return PhoneLogin(phone, req["sid"], req["validateCode"].Trim());
				case "checkLock": return Locks(Reply(0, null));
			}
			return Reply(1, "unknown type");
		}

		static JsonData Locks(JsonData jd)
		{
			jd["unlockMsg"] = UnlockMsg;
			jd["unlock"] = new JsonData();
			for (int term = 1; term <= 6; term++)
				jd["unlock"][term.ToString()] = 0;
			return jd;
		}

		JsonData SendSms(string phone, string token)
		{
			if (!Regex.IsMatch(phone, "^[0-9]{5,15}$")) return Reply(1, "bad phone");
			if (!string.Equals(token.Trim(), Md5Hex(Encoding.UTF8.GetBytes(phone + "-" + phone)), StringComparison.OrdinalIgnoreCase))
				return Reply(2, "bad token");
			int digits = random.Next(4, 7);
			string code = random.Next((int)Math.Pow(10, digits - 1), (int)Math.Pow(10, digits)).ToString();
			JsonData sms = Load(SmsFile, false);
			sms[phone] = code;
			Save(SmsFile, sms);
			// The console stands in for the SMS gateway.
			Console.WriteLine("SMS to " + phone + ": validate code " + code);
			JsonData jd = Reply(0, null);
			jd["validateCode"] = string.Empty;
			return jd;
		}

		// A right code binds the phone to the student (sid); a phone already bound logs in as its own
		// student. The code is used up by the login.
		JsonData PhoneLogin(string phone, string sid, string code)
		{
			JsonData sms = Load(SmsFile, false);
			if (phone == string.Empty || code == string.Empty || Str(sms, phone) != code)
				return Reply(1, "wrong validate code");
			JsonData students = Load(StudentsFile, true);
			JsonData st = null;
			foreach (JsonData s in students)
				if (Str(s, "phone") == phone) st = s;
			if (st == null)
			{
				st = FindStudent(students, sid);
				if (st == null || Str(st, "phone") != string.Empty) st = NewStudent(students);
				st["phone"] = phone;
			}
			Save(StudentsFile, students);
			JsonData left = new JsonData();
			left.SetJsonType(JsonType.Object);
			foreach (string k in sms.Keys)
				if (k != phone) left[k] = sms[k];
			Save(SmsFile, left);
			JsonData jd = Reply(0, null);
			jd["sname"] = phone;
			jd["nick"] = Str(st, "nick");
			jd["cname"] = ClassName(st);
			jd["sid"] = Int(st, "sid");
			return Locks(jd);
		}

		static string Md5Hex(byte[] data)
		{
			using (MD5 md5 = MD5.Create())
			{
				StringBuilder sb = new StringBuilder();
				foreach (byte b in md5.ComputeHash(data)) sb.Append(b.ToString("x2"));
				return sb.ToString();
			}
		}

		// ---- app/bbs.php ----
		JsonData Bbs()
		{
			JsonData list = NewArray();
			foreach (JsonData n in Load(BbsFile, true))
			{
				JsonData item = new JsonData();
				item["id"] = Int(n, "id");
				item["title"] = Str(n, "title");
				item["date"] = Str(n, "date");
				item["top"] = Int(n, "top");
				item["content"] = Str(n, "content");
				list.Add(item);
			}
			JsonData jd = new JsonData();
			jd["bbs"] = list;
			return jd;
		}

		// ---- app/res.php: one row per package zip in <data>/packages ----
		static readonly Regex LessonPackage = new Regex("^(exercise|key|lesson|video|writeword)([0-5])([1-9a])$");
		static readonly Regex TestPackage = new Regex("^test([1-6])$");

		JsonData Res()
		{
			string dir = DataPath("packages");
			List<string> names = new List<string>();
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir, "*.zip"))
					names.Add(Path.GetFileNameWithoutExtension(f));
			names.Sort(StringComparer.Ordinal);
			JsonData rows = NewArray();
			foreach (string name in names)
			{
				int term = Term(name);
				if (term < 0) { Log("package " + name + ".zip ignored: not a package name"); continue; }
				string ver = DataPath("packages/" + name + ".ver");
				JsonData row = NewArray();
				row.Add(name);
				row.Add(File.Exists(ver) ? File.ReadAllText(ver).Trim() : "1");
				row.Add(BaseUrl + "packages/" + Uri.EscapeDataString(name) + ".zip");
				row.Add(term);
				row.Add(Md5Hex(File.ReadAllBytes(DataPath("packages/" + name + ".zip"))));
				rows.Add(row);
			}
			JsonData jd = new JsonData();
			jd["rows"] = rows;
			return jd;
		}

		static int Term(string name)
		{
			Match m = LessonPackage.Match(name);
			if (m.Success) return m.Groups[2].Value[0] - '0';
			m = TestPackage.Match(name);
			if (m.Success) return m.Groups[1].Value[0] - '1';
			return -1;
		}

		// ---- app/data.php: keeps the events, one JSON line each ----
		string Data(Req req)
		{
			string d = req.RawTail("d");
			if (d == string.Empty) d = req["d"];
			JsonData jd;
			try { jd = JsonMapper.ToObject(d); }
			catch (Exception) { return "1\nbad data\n"; }
			if (!Has(jd, "DataList") || !jd["DataList"].IsArray) return "1\nno DataList\n";
			StringBuilder sb = new StringBuilder();
			foreach (JsonData ev in jd["DataList"]) sb.Append(ev.ToJson()).Append('\n');
			File.AppendAllText(DataPath(EventsFile), sb.ToString(), new UTF8Encoding(false));
			return "0\n";
		}

		// ---- app/upload.php: an MP3 (or WAV) of the student ----
		JsonData Upload(Req req)
		{
			JsonData students = Load(StudentsFile, true);
			if (FindStudent(students, req["sid"]) == null) return Reply(1, "student not found");
			string fileName = req["filename"];
			if (fileName == string.Empty) return Reply(2, "filename missing");
			byte[] data = req.File;
			string ext = IsMp3(data) ? ".mp3" : IsWav(data) ? ".wav" : null;
			if (ext == null) return Reply(3, "no audio in the upload");
			JsonData songs = Load(SongsFile, true);
			int id = NextId();
			string songId = SongId(fileName);
			JsonData song = new JsonData();
			song["id"] = id;
			song["sid"] = int.Parse(req["sid"].Trim());
			song["song_id"] = songId;
			song["song_name"] = CatalogueName(songId, Path.GetFileNameWithoutExtension(fileName));
			song["song_length"] = Seconds(req["playtime"]);
			song["file"] = id + ext;
			song["upload_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
			song["display"] = req["display"].Trim() == "1" ? 1 : 0;
			Directory.CreateDirectory(DataPath("songs"));
			File.WriteAllBytes(DataPath("songs/" + id + ext), data);
			songs.Add(song);
			Save(SongsFile, songs);
			JsonData jd = Reply(0, null);
			jd["songName"] = Str(song, "song_name");
			return jd;
		}

		static bool IsMp3(byte[] d)
		{
			if (d == null || d.Length < 4) return false;
			return d[0] == 'I' && d[1] == 'D' && d[2] == '3' || d[0] == 0xFF && (d[1] & 0xE0) == 0xE0;
		}

		static bool IsWav(byte[] d)
		{
			return d != null && d.Length >= 12 && Encoding.ASCII.GetString(d, 0, 4) == "RIFF" && Encoding.ASCII.GetString(d, 8, 4) == "WAVE";
		}

		// "12(古筝1).mp3" is piece 12.
		static string SongId(string fileName)
		{
			string s = Path.GetFileNameWithoutExtension(fileName);
			int p = s.IndexOf('(');
			return (p > 0 ? s.Substring(0, p) : s).Trim();
		}

		static int Seconds(string playtime)
		{
			double t;
			return double.TryParse(playtime, NumberStyles.Float, CultureInfo.InvariantCulture, out t) && t > 0 ? (int)Math.Ceiling(t) : 0;
		}

		string CatalogueName(string songId, string fallback)
		{
			JsonData music = Load(MusicFile, false);
			return Has(music, songId) && Str(music[songId], "name") != string.Empty ? Str(music[songId], "name") : fallback;
		}

		// Songs and videos share one id sequence (kept in last_id.txt), so song.php's songId names
		// either; an id is never reused, and ids that already have reviews are skipped.
		int NextId()
		{
			int id = 0;
			if (File.Exists(DataPath(LastIdFile))) int.TryParse(File.ReadAllText(DataPath(LastIdFile)).Trim(), out id);
			foreach (JsonData s in Load(SongsFile, true)) id = Math.Max(id, Int(s, "id"));
			foreach (JsonData v in Load(VideosFile, true)) id = Math.Max(id, Int(v, "id"));
			foreach (string k in Load(ReviewsFile, false).Keys)
			{
				int n;
				if (int.TryParse(k, out n)) id = Math.Max(id, n);
			}
			File.WriteAllText(DataPath(LastIdFile), (id + 1).ToString());
			return id + 1;
		}

		// ---- app/song.php ----
		JsonData Song(Req req)
		{
			string sid = req["studentId"].Trim();
			switch (req.Type)
			{
				case "getSongByStudentId": return Works(SongsFile, sid, true);
				case "getVideoByStudentId": return Works(VideosFile, sid, false);
				case "deleteSong":
					if (Remove(SongsFile, sid, req["songId"], true) || Remove(VideosFile, sid, req["songId"], false)) return Reply(0, null);
					return Reply(1, "song not found");
				case "updateSongDisplay":
					if (SetDisplay(SongsFile, sid, req["songId"], req["display"]) || SetDisplay(VideosFile, sid, req["songId"], req["display"]))
						return Reply(0, null);
					JsonData jd = Reply(1, null);
					jd["song"] = "song " + req["songId"] + " not found";
					return jd;
			}
			return Reply(1, "unknown type");
		}

		JsonData Works(string file, string sid, bool songs)
		{
			JsonData reviews = Load(ReviewsFile, false);
			JsonData music = Load(MusicFile, false);
			JsonData list = NewArray();
			foreach (JsonData w in Load(file, true))
			{
				if (Str(w, "sid") != sid) continue;
				JsonData item = new JsonData();
				item["id"] = Int(w, "id");
				item["song_id"] = Str(w, "song_id");
				item["song_name"] = Str(w, "song_name");
				item["song_length"] = Int(w, "song_length").ToString();
				item["song_path"] = songs ? BaseUrl + "songs/" + Uri.EscapeDataString(Str(w, "file"))
					: BaseUrl + "bucket/" + Uri.EscapeDataString(Str(w, "key"));
				item["upload_time"] = Str(w, "upload_time");
				string id = Int(w, "id").ToString();
				JsonData remarks = NewArray();
				double score = 0;
				if (Has(reviews, id))
					foreach (JsonData r in reviews[id])
					{
						JsonData rm = new JsonData();
						score = Num(Has(r, "score") ? r["score"] : null);
						rm["score"] = score;
						rm["remark"] = Str(r, "remark");
						remarks.Add(rm);
					}
				item["score"] = score;
				item["display"] = Int(w, "display");
				item["feedback"] = remarks.Count;
				item["remark"] = remarks;
				item["background"] = Accompaniments(music, Str(w, "song_id"));
				list.Add(item);
			}
			JsonData jd = Reply(0, null);
			jd["song"] = list;
			return jd;
		}

		// The piece's accompaniments from music.json, served from <data>/music. The scripts read the
		// first track's address as "music_path" and the others' as "nusic_path": both are given.
		JsonData Accompaniments(JsonData music, string songId)
		{
			JsonData list = NewArray();
			if (!Has(music, songId) || !Has(music[songId], "background")) return list;
			foreach (JsonData b in music[songId]["background"])
			{
				string url = BaseUrl + "music/" + Uri.EscapeDataString(Str(b, "file"));
				JsonData item = new JsonData();
				item["music_id"] = Str(b, "music_id");
				item["music_path"] = url;
				item["nusic_path"] = url;
				list.Add(item);
			}
			return list;
		}

		bool Remove(string file, string sid, string id, bool songs)
		{
			JsonData list = Load(file, true), kept = NewArray();
			bool found = false;
			foreach (JsonData w in list)
			{
				if (Str(w, "sid") == sid && Str(w, "id") == id.Trim())
				{
					found = true;
					if (songs && File.Exists(DataPath("songs/" + Str(w, "file")))) File.Delete(DataPath("songs/" + Str(w, "file")));
				}
				else kept.Add(w);
			}
			if (found) Save(file, kept);
			return found;
		}

		bool SetDisplay(string file, string sid, string id, string display)
		{
			JsonData list = Load(file, true);
			foreach (JsonData w in list)
				if (Str(w, "sid") == sid && Str(w, "id") == id.Trim())
				{
					w["display"] = display.Trim() == "1" ? 1 : 0;
					Save(file, list);
					return true;
				}
			return false;
		}

		// ---- app/upload_video.php: the pre-check (no filename) and the registration ----
		JsonData UploadVideo(Req req)
		{
			if (FindStudent(Load(StudentsFile, true), req["sid"]) == null) return Reply(1, "student not found");
			JsonData videos = Load(VideosFile, true);
			JsonData limit = Load(VideoLimitFile, false);
			if (Has(limit, "max"))
			{
				int count = 0;
				foreach (JsonData v in videos) if (Str(v, "sid") == req["sid"].Trim()) count++;
				if (count >= Int(limit, "max")) return Reply(105, Str(limit, "msg") != string.Empty ? Str(limit, "msg") : "视频数量已达上限。");
			}
			string key = req["filename"];
			if (key == string.Empty) return Reply(0, null);
			if (!ValidKey(key) || !File.Exists(DataPath("bucket/" + key))) return Reply(2, "video not in the bucket");
			JsonData video = new JsonData();
			video["id"] = NextId();
			video["sid"] = int.Parse(req["sid"].Trim());
			video["song_id"] = key;
			video["song_name"] = Path.GetFileNameWithoutExtension(key);
			video["song_length"] = Seconds(req["playtime"]);
			video["key"] = key;
			video["url"] = req["url"];
			video["upload_time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
			video["display"] = req["display"].Trim() == "1" ? 1 : 0;
			videos.Add(video);
			Save(VideosFile, videos);
			JsonData jd = Reply(0, null);
			jd["id"] = Int(video, "id");
			return jd;
		}

		static bool ValidKey(string key)
		{
			return key.Length > 0 && key.IndexOf('/') < 0 && key.IndexOf('\\') < 0 && key != "." && key != "..";
		}

		// ---- the video bucket: POST multipart (key, policy, file...) stores the file under its key ----
		void Bucket(Req req, HttpListenerResponse res)
		{
			string key = req["key"];
			string problem = null;
			if (!ValidKey(key)) problem = "InvalidArgument: key";
			else if (req.File == null) problem = "InvalidArgument: file";
			else
			{
				long[] range = LengthRange(req["policy"]);
				if (range != null && req.File.Length < range[0]) problem = "EntityTooSmall";
				if (range != null && req.File.Length > range[1]) problem = "EntityTooLarge";
			}
			if (problem != null)
			{
				Log("bucket refused " + key + ": " + problem);
				Reply(res, 400, "text/plain", Encoding.UTF8.GetBytes(problem + "\n"));
				return;
			}
			lock (gate)
			{
				Directory.CreateDirectory(DataPath("bucket"));
				File.WriteAllBytes(DataPath("bucket/" + key), req.File);
			}
			int status = req["success_action_status"] == "200" ? 200 : req["success_action_status"] == "201" ? 201 : 204;
			Reply(res, status, "text/plain", new byte[0]);
		}

		// The policy is Base64 of {"conditions":[...,["content-length-range",min,max]]}.
		static long[] LengthRange(string policy)
		{
			if (policy == string.Empty) return null;
			try
			{
				JsonData jd = JsonMapper.ToObject(Encoding.UTF8.GetString(Convert.FromBase64String(policy)));
				foreach (JsonData c in jd["conditions"])
					if (c.IsArray && c.Count == 3 && c[0].ToString() == "content-length-range")
						return new[] { (long)Num(c[1]), (long)Num(c[2]) };
			}
			catch (Exception) { }
			return null;
		}
	}
}
