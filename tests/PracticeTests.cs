using System;
using System.IO;
using System.Linq;
using knowledge;
using UnityEngine;
using Xunit;

/// <summary>
/// The practice scene (guzengceshi), opened by the lesson menu's writebutton (term 0, lesson 2)
/// after the start and term menus.
/// </summary>
public class PracticeTests
{
	const string Play = "PanelOfRightUp/ToggleOfPlay", Acc = "PanelOfRightDown/ToggleOfAccompaniment",
		Zheng1 = "PanelOfRightDown/ToggleOfGuzheng1", Zheng2 = "PanelOfRightDown/ToggleOfGuzheng2",
		PopPlay = "PanelOfPop/ToggleOfPlay", Notice = "PanelOfPopNotice/ONorOFFbetweenShowHide/TextOfNotice";

	/// <summary>A sine clip of that length (MP3 through the app's own encoder, or WAV).</summary>
	static byte[] Tone(float seconds, float hz, bool mp3)
	{
		AudioClip clip = AudioClip.Create("tone", (int)(seconds * 44100), 1, 44100, false);
		float[] data = new float[clip.samples];
		for (int i = 0; i < data.Length; i++) data[i] = 0.5f * (float)Math.Sin(2 * Math.PI * hz * i / 44100);
		clip.SetData(data, 0);
		if (mp3) return RecordMic.ConvertWaveClipToMp3byteArrayFile(clip, 128);
		string tmp = Path.GetTempFileName();
		RecordMic.SaveRecord(clip, RecordMic.EncodeFormat.Wave, tmp);
		return File.ReadAllBytes(tmp);
	}

	/// <summary>
	/// A lesson of n pieces "10k" named "曲k"; pieces 100 and 101 have their three tracks, the others
	/// name tracks that are missing. The microphone records a tone.
	/// </summary>
	static TestApp Practice(int n = 10)
	{
		TestApp app = TestApp.OpenLesson(0, 1);
		string dir = Path.Combine(app.DataDir, "writeword02");
		Directory.CreateDirectory(dir);
		Directory.CreateDirectory(Path.Combine(app.DataDir, "EC"));
		string music = string.Join(",", Enumerable.Range(0, n).Select(k =>
			"{\"id\":\"10" + k + "\",\"name\":\"曲" + k + "\",\"source1\":\"acc10" + k + "\",\"2chongzou\":[\"one10" + k + "\",\"two10" + k + "\"],\"source2\":\"\"}"));
		File.WriteAllText(Path.Combine(app.DataDir, "EC", "Guzheng1.json"), "{\"lesson02\":{\"music\":[" + music + "],\"key\":[]}}");
		foreach (string track in new[] { "acc100", "one100", "two100", "acc101", "one101", "two101" })
			File.WriteAllBytes(Path.Combine(dir, track + ".mp3"), Tone(track.EndsWith("0") ? 2.5f : 2f, 440, true));
		StandIn.MicrophoneFile = Path.Combine(app.DataDir, "mic.wav");
		File.WriteAllBytes(StandIn.MicrophoneFile, Tone(10, 220, false));
		OpenPractice();
		return app;
	}

	static void OpenPractice()
	{
		Player.Click("writebutton");
		Assert.True(Player.RunUntil(() => StandIn.SceneName == "guzengceshi", 2));
		Player.Frames(2);
	}

	static AudioSource Source(string name) { return GameObject.Find(name).GetComponent<AudioSource>(); }
	static string Clip(string name) { AudioClip c = Source(name).clip; return c == null ? null : c.name; }
	static bool NoticeShows(string text) { GameObject n = GameObject.Find(Notice); return n != null && TestApp.Text(Notice) == text; }

	/// <summary>NAME's clip plays its last frames at 30 a second (1/30 s a frame): none falls within 0.02 s of its end.</summary>
	static void EndAt30Fps(string name)
	{
		AudioSource s = Source(name);
		s.pitch = 2;
		s.time = s.clip.length - 0.03f;
		Player.Frames(2);
		s.pitch = 1;
	}

	/// <summary>Plays the first piece to its end with the microphone on: the review popup opens.</summary>
	static void RecordATake()
	{
		Player.Click(Play);
		Assert.True(Player.RunUntil(() => GameObject.Find("PanelOfPop") != null, 5));
	}

	[Fact]
	public void ThePieceListPagesByNineChoosesTheFirstAndLoadsTheClickedPiecesTracks()
	{
		using (TestApp app = Practice())
		{
			Transform grid = GameObject.Find("PanelOfSoundList/GridOfSoundList").transform;
			Assert.Equal(new[] { 9, 1 }, new[] { grid.GetChild(0).childCount, grid.GetChild(1).childCount });
			Assert.Equal("曲0", TestApp.Text("PanelOfRightUp/TextOfSoundListName"));
			Assert.Equal(new[] { "acc100", "one100", "two100" }, new[] { Clip(Acc), Clip(Zheng1), Clip(Zheng2) });
			// the accompaniment sounds, both zither parts start muted
			Assert.Equal(new[] { false, true, true }, new[] { Source(Acc).mute, Source(Zheng1).mute, Source(Zheng2).mute });

			Player.Click("PanelOfSoundList/ButtonOfNextPage");
			Assert.Equal(new[] { -600f, 0f }, new[] { grid.GetChild(0).localPosition.z, grid.GetChild(1).localPosition.z });
			Player.Click("PanelOfSoundList/ButtonOfLastPage");
			Assert.Equal(new[] { 0f, -600f }, new[] { grid.GetChild(0).localPosition.z, grid.GetChild(1).localPosition.z });

			Player.Click("101/sp_subjectBG");
			Assert.Equal("曲1", TestApp.Text("PanelOfRightUp/TextOfSoundListName"));
			Assert.Equal(new[] { "acc101", "one101", "two101" }, new[] { Clip(Acc), Clip(Zheng1), Clip(Zheng2) });
			Assert.Equal("101", LH_GlobalParagram.currentSoundID);

			// a piece whose tracks can't be read gets none, not the previous piece's
			Player.Click("102/sp_subjectBG");
			Assert.Equal(new string[] { null, null, null }, new[] { Clip(Acc), Clip(Zheng1), Clip(Zheng2) });

			// the first piece, opened again without its second zither track, gets none there
			File.Delete(Path.Combine(app.DataDir, "writeword02", "two100.mp3"));
			Player.Click("ButtonOfExit");
			OpenPractice();
			Assert.Equal(new[] { "acc100", "one100", null }, new[] { Clip(Acc), Clip(Zheng1), Clip(Zheng2) });

			// a piece kept on the second page: the first page still holds its nine in order, one a row
			Player.Click("ButtonOfExit");
			LH_Knowledge_CreateSoundListScript.nSoundListGridPage = 1;
			OpenPractice();
			LH_Knowledge_CreateSoundListScript.nSoundListGridPage = 0;
			Transform page = GameObject.Find("PanelOfSoundList/GridOfSoundList").transform.GetChild(0);
			Assert.Equal(new[] { "100", "108" }, new[] { page.GetChild(0).name, page.GetChild(8).name });
			Assert.Equal(2.5f - 8 * 0.36f, page.GetChild(8).localPosition.y, 3);
			Assert.Equal("曲9", TestApp.Text("PanelOfRightUp/TextOfSoundListName"));
		}
	}

	[Fact]
	public void PlayRecordsWithTheTracksWhichMuteAndTheBarSeeksAndTheQuartetStops()
	{
		using (Practice())
		{
			Player.Click(Play);
			Player.Wait(1.1f);
			Assert.True(Source(Acc).isPlaying && Source(Zheng1).isPlaying && Source(Zheng2).isPlaying);
			Assert.True(Microphone.IsRecording(null));
			Assert.InRange(GameObject.Find("PanelOfRightUp/PanelOfPlayBar/SpriteOfPlayRedBar").transform.localPosition.x, -2.6f, -2.2f);
			Assert.Equal("00:01", TestApp.Text("PanelOfRightUp/TextOfPlayTime"));

			// both zither toggles, the first set in the scene and the second
			Player.Click(Zheng1);
			Player.Click(Zheng2);
			Assert.False(Source(Zheng1).mute || Source(Zheng2).mute);
			Player.Click(Zheng1);
			Assert.True(Source(Zheng1).mute);

			// the pointer at a quarter of the play bar (760..1220 px) moves the playback there
			new GameObject("pointer").transform.position = new Vector3(875, 580, 0);
			Player.Down("pointer");
			Assert.InRange(Source(Acc).time, 0.62f, 0.7f);
			Assert.InRange(Source(Zheng2).time, 0.62f, 0.7f);
			Player.Up("pointer");

			Player.Click("PanelOfRightUp/ButtonOfQuartet");
			Assert.False(Source(Acc).isPlaying || Source(Zheng1).isPlaying || Source(Zheng2).isPlaying);
			Assert.False(GameObject.Find(Play).GetComponent<LH_ToggleScript>().IsToggleOn);
			Assert.False(Microphone.IsRecording(null));
			Assert.NotNull(LH_Knowledge_PlayPracticeSoundScript.clip_record);
		}
	}

	[Fact]
	public void TheEndOpensTheReviewWhoseTakePlaysWithTheTracksThenSaveAndUpload()
	{
		using (TestApp app = Practice())
		{
			File.WriteAllText(Path.Combine(app.ServerDir, "music.json"), "{\"100\":{\"name\":\"渔舟唱晚\"}}");
			Player.Click(Zheng1);
			RecordATake();
			Assert.InRange(LH_Knowledge_PlayPracticeSoundScript.clip_record.length, 2.4f, 2.8f);
			Assert.False(Source(Acc).isPlaying);

			Player.Click(PopPlay);
			Player.Wait(1);
			Assert.True(Source(PopPlay).isPlaying && Source(Acc).isPlaying);
			// the zither tracks play on with the take, not restarted each frame
			Assert.InRange(Source(Zheng1).time, 0.8f, 1.2f);
			Assert.InRange(GameObject.Find("PanelOfPop/PanelOfPlay/SpriteOfWhiteBar").transform.localPosition.x, 1.3f, 2);
			Assert.Equal("00:01/00:03", TestApp.Text("PanelOfPop/PanelOfPlay/TextOfPlayTime"));
			// its end is found at 30 frames a second too: the toggle turns off and nothing starts again
			EndAt30Fps(PopPlay);
			Assert.False(GameObject.Find(PopPlay).GetComponent<LH_ToggleScript>().IsToggleOn || Source(PopPlay).isPlaying || Source(Acc).isPlaying);

			Player.Click("PanelOfPop/ButtonOfSave");
			Assert.True(NoticeShows("保存成功。"));
			string wav = LH_GlobalParagram.filepath_soundWaveSave;
			Assert.StartsWith(Path.Combine(app.DataDir, "WaveSave", FW_LoadingNewScript.m_nSID.ToString()), wav);
			Assert.True(File.Exists(wav));
			string[] row = TestApp.Rows("select * from RecordList").Single();
			Assert.Equal(new[] { wav, "-1", "3", "100(筝二)", "曲0" }, new[] { row[0], row[4], row[6], row[7], row[8] });
			Assert.EndsWith("/writeword02/acc100.mp3", row[1]);
			Player.Click("PanelOfPopNotice/ONorOFFbetweenShowHide/ButtonOfOK");
			Player.Click("PanelOfPop/ButtonOfSave");
			Assert.True(NoticeShows("已保存。"));
			Assert.Single(TestApp.Rows("select * from RecordList"));

			Player.Click("PanelOfPop/ButtonOfUpload");
			Assert.True(Player.RunUntil(() => NoticeShows("上传成功。"), 6));
			Assert.False(LH_GlobalParagram.huanchong_GO.activeSelf);
			Assert.Equal(new[] { "1", "渔舟唱晚" }, TestApp.Rows("select upload, musicName from RecordList").Single());
			LitJson.JsonData song = LitJson.JsonMapper.ToObject(File.ReadAllText(Path.Combine(app.ServerDir, "songs.json")))[0];
			Assert.Equal(new[] { "100", FW_LoadingNewScript.m_nSID.ToString(), "3" }, new[] { song["song_id"].ToString(), song["sid"].ToString(), song["song_length"].ToString() });
			Assert.Equal(LH_GlobalParagram.byte_clipToMp3, File.ReadAllBytes(Directory.GetFiles(Path.Combine(app.ServerDir, "songs")).Single()));
		}
	}

	[Fact]
	public void AnUploadTheServerDoesNotAnswerFailsAfterFiveSeconds()
	{
		using (TestApp app = Practice())
		{
			RecordATake();
			Player.Click("PanelOfPop/ButtonOfSave");
			app.Server.Stop();
			Player.Click("PanelOfPop/ButtonOfUpload");
			Assert.True(LH_GlobalParagram.huanchong_GO.activeSelf);
			Player.Wait(4.5f);
			Assert.False(NoticeShows("上传失败，请稍后重试。"));
			Assert.True(Player.RunUntil(() => NoticeShows("上传失败，请稍后重试。"), 1.5f));
			Assert.False(LH_GlobalParagram.huanchong_GO.activeSelf);
			Assert.Equal("-1", TestApp.Rows("select upload from RecordList").Single()[0]);
		}
	}

	[Fact]
	public void WithoutATakeFinishNoticesThePreviewLocksPlayAndThePopupClosesAndExitLeaves()
	{
		using (Practice())
		{
			Player.Click("PanelOfRightUp/ButtonOfFinish");
			Assert.True(NoticeShows("未录制音频，请先录音。"));
			Assert.Null(GameObject.Find("PanelOfPop"));
			Player.Click("PanelOfPopNotice/ONorOFFbetweenShowHide/ButtonOfOK");
			Assert.Null(GameObject.Find("PanelOfPopNotice/ONorOFFbetweenShowHide"));

			// the preview plays the tracks without the microphone; play and finish take no clicks until
			// its end, found at 30 frames a second too
			Player.Click("PanelOfRightUp/ToggleOfShiting");
			Assert.True(Source(Acc).isPlaying && !Microphone.IsRecording(null));
			Player.Click(Play);
			Player.Click("PanelOfRightUp/ButtonOfFinish");
			Assert.False(GameObject.Find(Play).GetComponent<LH_ToggleScript>().IsToggleOn);
			Assert.False(GameObject.Find("PanelOfRightUp/ButtonOfFinish").GetComponent<LH_3DButtonScript>().IsDoSth);
			EndAt30Fps(Acc);
			Player.Frames(2);
			Assert.True(GameObject.Find(Play).GetComponent<LH_ToggleScript>().enabled);

			// a take whose end comes at 30 frames a second opens the popup too; its stop button closes
			// it and keeps the take, its close button discards it
			Player.Click(Play);
			Player.Wait(0.5f);
			EndAt30Fps(Acc);
			Assert.NotNull(GameObject.Find("PanelOfPop"));
			Player.Click("PanelOfPop/ButtonOfQuartet");
			Assert.Null(GameObject.Find("PanelOfPop"));
			Assert.NotNull(LH_Knowledge_PlayPracticeSoundScript.clip_record);
			Player.Click("PanelOfRightUp/ButtonOfFinish");
			Assert.NotNull(GameObject.Find("PanelOfPop"));
			Assert.Equal("曲0", TestApp.Text("PanelOfPop/TextOfSoundName"));
			Player.Click("PanelOfPop/ButtonOfClose");
			Assert.Null(GameObject.Find("PanelOfPop"));
			Assert.Null(LH_Knowledge_PlayPracticeSoundScript.clip_record);

			// leaving from the second page, the list opens again on the first and pages on
			Player.Click("PanelOfSoundList/ButtonOfNextPage");
			Player.Click("ButtonOfExit");
			Assert.Equal("FW_LessonMenu", StandIn.SceneName);
			OpenPractice();
			Player.Click("PanelOfSoundList/ButtonOfNextPage");
			Assert.Equal(0f, GameObject.Find("PanelOfSoundList/GridOfSoundList").transform.GetChild(1).localPosition.z);
		}
	}
}
