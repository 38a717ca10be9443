/*
 * Tests the my works scene, whose zuoping component on Main Camera runs three tabs: local
 * recordings kept in the RecordList table, songs uploaded to the server, and uploaded videos. The
 * helpers seed both sides. Recording writes a WAV through RecordMic and a row through
 * AddRecordList. Uploaded, Music and Seed write JSON lists and WAV files into the server folder.
 * Each test then works the scene by clicks and checks the scene's public fields, the app database
 * and the server's JSON files read back with LitJson. Several tests set the static m_strClass and
 * empty it again afterwards, because static values outlive a test.
 */
using System;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>My works (myzuoping), opened by the start menu's uploadVideo button.</summary>
public class WorksTests
{
	/// <summary>
	/// Looked up on every use, because each load of the scene creates a new component.
	/// </summary>
	static zuoping Works { get { return GameObject.Find("Main Camera").GetComponent<zuoping>(); } }

	public static void OpenWorks()
	{
		// Menu state 5 means the start menu is idle, so its buttons can be clicked.
		Assert.True(Player.RunUntil(() => TestApp.MenuState() == 5));
		Player.Click("uploadVideo");
		Assert.True(Player.RunUntil(() => StandIn.SceneName == "myzuoping", 2));
		Player.Frames(2);
	}

	static string Wav(string path, float seconds)
	{
		// A silent mono clip at 44100 Hz whose length is seconds * 44100 samples (1 second gives
		// 44100), saved as a WAV file.
		RecordMic.SaveRecord(AudioClip.Create("x", (int)(seconds * 44100), 1, 44100, false), RecordMic.EncodeFormat.Wave, path);
		return path;
	}

	/// <summary>A saved recording: its WAV and its RecordList row, as the practice scene saves them.</summary>
	static string Recording(TestApp app, int i, string acc0 = "", string playTime = "1")
	{
		// Recordings go to the WaveSave folder under the data folder, named rec0.wav, rec1.wav and
		// so on.
		string path = Wav(Path.Combine(app.DataDir, "WaveSave", "rec" + i + ".wav"), 1);
		// The leading 12 of the piece argument matches the "12" key that Music seeds, and the date
		// string is shown as "2024-01-02 03:04:05" in the list.
		FW_LoadingNewScript.AddRecordList(path, acc0, "", "", -1, "", playTime, "12(古筝1)", "曲" + i, "20240102030405");
		return path;
	}

	static string Child(string row, int i) { return GameObject.Find(row).transform.GetChild(i).GetComponent<TextMesh>().text; }
	/// <summary>
	/// Returns null when the renderer has no sprite, so a comparison fails instead of throwing.
	/// </summary>
	static string Sprite(string path) { UnityEngine.Sprite s = GameObject.Find(path).GetComponent<SpriteRenderer>().sprite; return s == null ? null : s.name; }
	/// <summary>The review popup's remark and score.</summary>
	static string[] Review() { return new[] { Works.pinglun.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text, Works.pinglun.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text }; }
	/// <summary>
	/// Whether a button takes clicks, judged by its collider being enabled.
	/// </summary>
	static bool Clickable(string path) { return GameObject.Find(path).GetComponent<Collider>().enabled; }

	/// <summary>The movie a click asks the full-screen player for.</summary>
	public static string PlayedMovie(string button)
	{
		// Output is wrapped only for the one click and restored in finally, even if the click
		// throws; with no matching line the result is null.
		string movie = null;
		Action<string> output = StandIn.Output;
		// The substring starts at 13, the length of the "[movie] play " prefix, so only the URL is
		// kept.
		StandIn.Output = l => { if (l.StartsWith("[movie] play ")) movie = l.Substring(13); output(l); };
		try { Player.Click(button); }
		finally { StandIn.Output = output; }
		return movie;
	}

	static void Seed(TestApp app, string file, string json) { File.WriteAllText(Path.Combine(app.ServerDir, file), json); }
	/// <summary>
	/// Reads back a server file that the app has changed, for example a display flag set by a push.
	/// </summary>
	static JsonData Server(TestApp app, string file) { return JsonMapper.ToObject(File.ReadAllText(Path.Combine(app.ServerDir, file))); }

	/// <summary>Uploaded works of the student on the server: id i+1, piece songIds[i], a WAV file each.</summary>
	static void Uploaded(TestApp app, string file, string folder, params string[] songIds)
	{
		// Work i gets id i+1, a one-second file "{i+1}.wav" in the folder, and a length of 65
		// seconds, which the list shows as one minute five seconds.
		Directory.CreateDirectory(Path.Combine(app.ServerDir, folder));
		JsonData list = new JsonData();
		list.SetJsonType(JsonType.Array);
		for (int i = 0; i < songIds.Length; i++)
		{
			Wav(Path.Combine(app.ServerDir, folder, (i + 1) + ".wav"), 1);
			JsonData w = new JsonData();
			w["id"] = i + 1; w["sid"] = FW_LoadingNewScript.m_nSID; w["song_id"] = songIds[i]; w["song_name"] = "作品" + (i + 1);
			// A display of 0 means not yet shared with the class; a push sets it to 1.
			w["song_length"] = 65; w["file"] = w["key"] = (i + 1) + ".wav"; w["upload_time"] = "2024-01-02 03:04"; w["display"] = 0;
			list.Add(w);
		}
		Seed(app, file, list.ToJson());
	}

	static void Music(TestApp app)
	{
		Directory.CreateDirectory(Path.Combine(app.ServerDir, "music"));
		foreach (string m in new[] { "m3", "m4", "m5" }) Wav(Path.Combine(app.ServerDir, "music", m + ".wav"), 1);
		// Keyed by song id: song 12 lists accompaniments 3 and 4, and song 13 lists only 5.
		Seed(app, "music.json", "{\"12\":{\"name\":\"渔舟唱晚\",\"background\":[{\"music_id\":\"3\",\"file\":\"m3.wav\"},{\"music_id\":\"4\",\"file\":\"m4.wav\"}]},"
			+ "\"13\":{\"name\":\"浏阳河\",\"background\":[{\"music_id\":\"5\",\"file\":\"m5.wav\"}]}}");
	}

	[Fact]
	public void LocalRecordingsShowSevenAPagePlayWithTheirAccompanimentAndDelete()
	{
		using (TestApp app = new TestApp())
		{
			string acc = "file://" + Wav(Path.Combine(app.DataDir, "acc.wav"), 1);
			// Only the first recording has an accompaniment and a 65-second play time; the seven
			// added next bring the total to eight, one more than a page holds.
			string first = Recording(app, 0, acc, "65");
			for (int i = 1; i < 8; i++) Recording(app, i);
			OpenWorks();

			Assert.Equal(new[] { "曲0", "1分钟5秒", "2024-01-02 03:04:05" }, new[] { Child("works0", 0), Child("works0", 1), Child("works0", 2) });
			Assert.Equal("1秒", Child("works1", 1));
			// Rows start at child 4 of the list, so child 11 is the eighth row, hidden on the
			// first page.
			Assert.True(Works.Down.activeSelf && !Works.Up.activeSelf && !Works.luying.transform.GetChild(11).gameObject.activeSelf);
			Player.Click("本地箭头下");
			// After paging down, the first row (child 4) is hidden and the eighth is shown.
			Assert.True(Works.Up.activeSelf && !Works.Down.activeSelf && !Works.luying.transform.GetChild(4).gameObject.activeSelf && Works.luying.transform.GetChild(11).gameObject.activeSelf);
			Player.Click("本地箭头上");
			Assert.True(Works.luying.transform.GetChild(4).gameObject.activeSelf && !Works.luying.transform.GetChild(11).gameObject.activeSelf && Works.Down.activeSelf);

			Player.Click("works0/play");
			// Player one plays the recording and player two its accompaniment, and the clip is
			// named by its file path.
			Assert.True(Player.RunUntil(() => Works.one.isPlaying));
			Assert.True(Works.two.isPlaying);
			Assert.Equal(first, Works.one.clip.name);
			Assert.Equal("pause", Sprite("works0/play"));
			Player.Click("works0/play");
			Assert.False(Works.one.isPlaying || Works.two.isPlaying);
			Assert.Equal("play", Sprite("works0/play"));

			// Deletes the second row, 曲1, after the confirmation popup.
			Player.Click("works1/删除");
			Assert.True(Works.DelteMusic.activeSelf);
			Player.Click("确认01");
			Player.Frames(1);
			Assert.Equal(7, TestApp.Rows("select * from RecordList").Count);
			Assert.Empty(TestApp.Rows("select * from RecordList where musicName = '曲1'"));
			// The list is rebuilt with seven rows, later rows move up, and seven fit on one page,
			// so the down arrow goes away.
			Assert.Equal(4 + 7, Works.luying.transform.childCount);
			Assert.Equal("曲2", Child("works1", 0));
			Assert.False(Works.Down.activeSelf);
		}
	}

	[Fact]
	public void UploadingARecordingSendsItsMp3AndMarksItUploaded()
	{
		using (TestApp app = new TestApp())
		{
			// Without the seeded music list the upload could not resolve song id 12.
			Music(app);
			string path = Recording(app, 0);
			OpenWorks();
			Player.Click("works0/上传");
			Assert.True(Works.isUP.activeSelf);
			Player.Click("scnotice_ok");
			// The upload column turns to 1 once the server has accepted the file.
			Assert.True(Player.RunUntil(() => TestApp.Rows("select upload from RecordList")[0][0] == "1"));

			string[] row = TestApp.Rows("select uploadTime, musicName from RecordList where recordPath = '" + path + "'").Single();
			// The upload time uses the same 14-digit form as the seeded date, and musicName takes
			// the song's name from the music list.
			Assert.Matches("^[0-9]{14}$", row[0]);
			Assert.Equal("渔舟唱晚", row[1]);
			JsonData song = Server(app, "songs.json")[0];
			Assert.Equal("12", song["song_id"].ToString());
			Assert.Equal(0, (int)song["display"]);
			byte[] mp3 = File.ReadAllBytes(Path.Combine(app.ServerDir, "songs", song["file"].ToString()));
			// The file is sent as MP3: its first byte is 0xFF and the top three bits of the second
			// byte are set, the start of an MPEG frame sync.
			Assert.True(song["file"].ToString().EndsWith(".mp3") && mp3[0] == 0xFF && (mp3[1] & 0xE0) == 0xE0);

			// Once uploaded, the row's button is greyed out and its collider turned off.
			Assert.True(Player.RunUntil(() => Sprite("works0/上传") == "上传grey"));
			Assert.False(Clickable("works0/上传"));
			Assert.Equal("渔舟唱晚", Child("works0", 0));
			Assert.True(Works.NoticUP.activeSelf);
			Player.Click("notice_ok");
			Assert.False(Works.NoticUP.activeSelf);
		}
	}

	[Fact]
	public void SharingWithTheClassNeedsAClassThenUploadsItShown()
	{
		using (TestApp app = new TestApp())
		{
			// An empty class means the student has no class, so ticking 框框 leads to the join-class
			// popup instead of an upload.
			FW_LoadingNewScript.m_strClass = string.Empty;
			Recording(app, 0);
			OpenWorks();
			Player.Click("works0/上传");
			Player.Click("框框");
			Assert.NotNull(GameObject.Find("勾勾"));
			Player.Click("scnotice_ok");
			Assert.True(Works.joinclass.activeSelf);
			Player.Click("加班级_ok");
			Assert.False(Works.joinclass.activeSelf);
			Assert.Null(GameObject.Find("勾勾"));
			// Half a second passes to show that no upload was sent in the meantime.
			Player.Wait(0.5f);
			Assert.False(File.Exists(Path.Combine(app.ServerDir, "songs.json")));

			FW_LoadingNewScript.m_strClass = "三班";
			Player.Click("框框");
			Player.Click("scnotice_ok");
			Assert.True(Player.RunUntil(() => File.Exists(Path.Combine(app.ServerDir, "songs.json"))));
			// With a class set, the song is uploaded already marked as shown to the class.
			Assert.Equal(1, (int)Server(app, "songs.json")[0]["display"]);
			FW_LoadingNewScript.m_strClass = string.Empty;
		}
	}

	[Fact]
	public void UploadedSongsShowFourAPagePlayWithTheirOwnAccompanimentsAndArePushedReviewedAndDeleted()
	{
		using (TestApp app = new TestApp())
		{
			Music(app);
			// Eight songs give two pages of four; only the second song uses piece 13, and the rest
			// use 12.
			Uploaded(app, "songs.json", "songs", "12", "13", "12", "12", "12", "12", "12", "12");
			// Reviews are keyed by work id: work 1 has two, and work 2 none, so its review button
			// stays disabled.
			Seed(app, "reviews.json", "{\"1\":[{\"score\":2,\"remark\":\"好\"},{\"score\":2.5,\"remark\":\"很好\"}]}");
			// the lesson's exercise package is unpacked: accompaniment 3 is played from it
			FW_LessonMenuScript.m_nSelectIndex = 1;
			FW_LessonMenuScript.m_nLessonIdx = 2;
			Directory.CreateDirectory(Path.Combine(app.DataDir, "exercise13"));
			Wav(Path.Combine(app.DataDir, "exercise13", "exercise133.mp3"), 1);
			OpenWorks();
			Player.Click("上传按钮");
			// All eight rows are built, four besides the fixed children, although only four show
			// at a time.
			Assert.True(Player.RunUntil(() => Works.shangchuan.transform.childCount == 4 + 8));

			Assert.Equal(new[] { "作品1", "1分钟5秒", "2024-01-02 03:04" }, new[] { Child("upload0", 0), Child("upload0", 1), Child("upload0", 2) });
			Assert.Equal(new[] { "星星01", "星星01", "星星02" }, new[] { 4, 5, 6 }.Select(i => GameObject.Find("upload0").transform.GetChild(i).GetComponent<SpriteRenderer>().sprite.name));
			Assert.Equal("星星03", GameObject.Find("upload1").transform.GetChild(4).GetComponent<SpriteRenderer>().sprite.name);
			Assert.False(Clickable("upload1/点评"));
			// Child 8 is the fifth row, the first one on page two.
			Assert.True(Works.isdown.activeSelf && !Works.shangchuan.transform.GetChild(8).gameObject.activeSelf);
			Player.Click("上传箭头下");
			Assert.True(Works.shangchuan.transform.GetChild(8).gameObject.activeSelf && !Works.shangchuan.transform.GetChild(4).gameObject.activeSelf && !Works.isdown.activeSelf);
			Player.Click("上传箭头上");

			Player.Click("upload0/上传play");
			Assert.True(Player.RunUntil(() => Works.one.isPlaying && Works.two.isPlaying));
			Assert.EndsWith("/songs/1.wav", Works.one.clip.name);
			// Song 12 fills two accompaniment players, the local exercise file and m4.
			Assert.Equal(new[] { "exercise133", "m4" }, new[] { Works.two.clip.name, Works.three.clip.name });
			// each song plays its own accompaniments
			Player.Click("upload1/上传play");
			Assert.True(Player.RunUntil(() => Works.two.isPlaying));
			Assert.Equal("m5", Works.two.clip.name);
			// Song 13 has a single accompaniment, so player three stays silent.
			Assert.False(Works.three.isPlaying);

			Player.Click("upload0/点评");
			// The remark is shown indented and the score gets the 分 unit, with 2.5 keeping its
			// decimal.
			Assert.Equal(new[] { "      好", "2分" }, Review());
			Player.Send("right", "Right");
			Assert.Equal(new[] { "      很好", "2.5分" }, Review());
			// On the last review only the left arrow remains.
			Assert.True(Works.left.activeSelf && !Works.right.activeSelf);
			Player.Send("left", "Left");
			Assert.Equal("      好", Review()[0]);
			Player.Click("评分Exit");

			FW_LoadingNewScript.m_strClass = "三班";
			Player.Click("upload1/推送");
			Player.Click("推送_ok");
			// The push changes display to 1 for the second song, the one at index 1 of the server
			// list.
			Assert.True(Player.RunUntil(() => (int)Server(app, "songs.json")[1]["display"] == 1));
			Assert.True(Player.RunUntil(() => Sprite("upload1/推送") == "推送grey"));
			Assert.False(Clickable("upload1/推送"));
			FW_LoadingNewScript.m_strClass = string.Empty;

			// a delete refetches the list, and the accompaniments follow it
			Player.Click("upload0/删除");
			Player.Click("确认01");
			// The deleted song is gone after the list is fetched again, and the first row is now
			// the piece-13 song, so its accompaniment is m5.
			Assert.True(Player.RunUntil(() => Works.shangchuan.transform.childCount == 4 + 7));
			Assert.DoesNotContain(Server(app, "songs.json").Cast<JsonData>(), s => (int)s["id"] == 1);
			Player.Click("upload0/上传play");
			Assert.True(Player.RunUntil(() => Works.two.isPlaying));
			Assert.Equal("m5", Works.two.clip.name);
		}
	}

	[Fact]
	public void VideosArePlayedReviewedPushedAndDeleted()
	{
		using (TestApp app = new TestApp())
		{
			// Video rows point at files in the bucket folder.
			Uploaded(app, "videos.json", "bucket", "v1", "v2");
			Seed(app, "reviews.json", "{\"2\":[{\"score\":3,\"remark\":\"节奏稳\"},{\"score\":1,\"remark\":\"再练\"}]}");
			OpenWorks();
			Player.Click("上传按钮视频");
			Assert.True(Player.RunUntil(() => Works.mvideo.transform.childCount == 4 + 2));
			Assert.Equal("作品2", Child("video1", 0));

			// Videos are not played in the scene but handed to the full-screen movie player by
			// URL.
			Assert.EndsWith("/bucket/1.wav", PlayedMovie("video0/Videoplay"));

			Player.Click("video1/视频点评");
			Player.Send("right", "Right");
			Assert.Equal(new[] { "      再练", "1分" }, Review());
			Player.Click("评分Exit");

			FW_LoadingNewScript.m_strClass = "三班";
			Player.Click("video0/推送");
			Player.Click("推送_ok");
			Assert.True(Player.RunUntil(() => (int)Server(app, "videos.json")[0]["display"] == 1));
			Assert.True(Player.RunUntil(() => Sprite("video0/推送") == "推送grey"));
			FW_LoadingNewScript.m_strClass = string.Empty;

			Player.Click("video0/删除");
			Player.Click("确认01");
			Assert.True(Player.RunUntil(() => Works.mvideo.transform.childCount == 4 + 1));
			Assert.Equal(1, Server(app, "videos.json").Count);
			Assert.Equal("作品2", Child("video0", 0));
		}
	}

	[Fact]
	public void WithoutNetworkTheNoticeLeadsBackToTheLocalTabAndExitReturnsToTheOpeningScene()
	{
		using (TestApp app = new TestApp())
		{
			OpenWorks();
			Assert.True(Works.lvzhi.activeSelf);
			// Reachability is restored in finally so that later tests still see a network.
			Application.internetReachability = NetworkReachability.NotReachable;
			try
			{
				Player.Click("上传按钮");
				Player.Frames(1);
				Assert.True(Works.wangluo.activeSelf);
				Player.Click("wangluo_ok");
			}
			finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
			// Closing the network notice returns to the local recordings tab.
			Assert.True(!Works.wangluo.activeSelf && Works.luying.activeSelf && !Works.shangchuan.activeSelf && Works.lvzhi.activeSelf);

			// Both escape and the exit button lead back to the start menu.
			Player.Key("escape");
			Assert.Equal("FW_StartMenu", StandIn.SceneName);
			OpenWorks();
			Player.Click("退出");
			Assert.Equal("FW_StartMenu", StandIn.SceneName);
		}
	}

	[Fact]
	public void WithoutTheServerAPushOrAListFetchClosesTheLoadingOverlayAndSaysSo()
	{
		using (TestApp app = new TestApp())
		{
			Uploaded(app, "songs.json", "songs", "12");
			OpenWorks();
			Player.Click("上传按钮");
			Assert.True(Player.RunUntil(() => Works.shangchuan.transform.childCount == 4 + 1));
			// The server is stopped after the list has loaded, so only the push meets the outage.
			app.Server.Stop();
			FW_LoadingNewScript.m_strClass = "三班";
			Player.Click("upload0/推送");
			Player.Click("推送_ok");
			FW_LoadingNewScript.m_strClass = string.Empty;
			Assert.True(Player.RunUntil(() => Works.tuisong.activeSelf));
			// The failure notice must also close the loading overlay, huangc, or the screen would
			// stay covered.
			Assert.False(Works.huangc.activeSelf);
			Player.Click("推送失败_ok");
			// Each tab is opened from the local tab, and fetching either list fails to the network
			// notice.
			Player.Click("录音");
			foreach (string tab in new[] { "上传按钮", "上传按钮视频" })
			{
				Player.Click(tab);
				Assert.True(Player.RunUntil(() => Works.wangluo.activeSelf), tab);
				Assert.False(Works.huangc.activeSelf);
				Player.Click("wangluo_ok");
				Assert.True(Works.luying.activeSelf && !Works.wangluo.activeSelf);
			}
		}
	}

	[Fact]
	public void AfterARefusedUploadOrPushTheScreenStillTakesClicks()
	{
		using (TestApp app = new TestApp())
		{
			Uploaded(app, "songs.json", "songs", "12");
			Recording(app, 0);
			OpenWorks();
			// the server no longer knows the student: the upload is refused
			Seed(app, "students.json", "[]");
			Player.Click("works0/上传");
			Player.Click("scnotice_ok");
			Assert.True(Player.RunUntil(() => !Works.huangc.activeSelf));
			Assert.Equal("-1", TestApp.Rows("select upload from RecordList")[0][0]);
			Player.Click("上传按钮");
			Assert.True(Player.RunUntil(() => Works.shangchuan.transform.childCount == 4 + 1));

			// the song is gone from the server: the push is refused
			Seed(app, "songs.json", "[]");
			FW_LoadingNewScript.m_strClass = "三班";
			Player.Click("upload0/推送");
			Player.Click("推送_ok");
			FW_LoadingNewScript.m_strClass = string.Empty;
			Assert.True(Player.RunUntil(() => Works.tuisong.activeSelf));
			Player.Click("推送失败_ok");
			Assert.False(Works.tuisong.activeSelf);
			// A tab switch after the popup still works, so no overlay was left blocking clicks.
			Player.Click("录音");
			Assert.True(Works.luying.activeSelf && !Works.shangchuan.activeSelf);
		}
	}
}
