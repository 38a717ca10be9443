using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// The timed quiz (GuZhengKnowledgeTestScene), opened by the lesson menu's homeworkbutton after the
/// start and term menus.
/// </summary>
public class QuizTests : IDisposable
{
	// one question of each type the quiz lays out; sorted by type, 051 is the last listening one
	static readonly string[] Types = { "011", "021", "022", "041", "042", "051", "101", "102", "111", "112", "121", "122", "131", "132", "141" };
	const float SoundLength = 1f;

	TestApp app;
	readonly List<KeyValuePair<float, string>> log = new List<KeyValuePair<float, string>>();
	ceshiText q;

	public QuizTests()
	{
		StandIn.Output = l => { lock (log) log.Add(new KeyValuePair<float, string>(Time.time, l)); };
	}

	public void Dispose()
	{
		StandIn.RealTime = true;
		StandIn.Output = Console.WriteLine;
		if (app != null) app.Dispose();
	}

	/// <summary>The lesson's exercise package as unpacked in the data folder: exerciseNN/exerciseNN.json, its MP3s and PNGs.</summary>
	void MakePackage(string nn)
	{
		string dir = Path.Combine(app.DataDir, "exercise" + nn);
		Directory.CreateDirectory(dir);
		AudioClip tone = AudioClip.Create("tone", (int)(44100 * SoundLength), 1, 44100, false);
		tone.SetData(Enumerable.Range(0, tone.samples).Select(i => (float)Math.Sin(i * 0.05) * 0.5f).ToArray(), 0);
		byte[] mp3 = RecordMic.ConvertWaveClipToMp3byteArrayFile(tone, 64);
		JsonData content = new JsonData();
		content.SetJsonType(JsonType.Array);
		for (int i = 0; i < Types.Length; i++)
		{
			string n = (i + 1).ToString("00"), t = Types[i];
			bool rw = t == "041" || t == "042" || t == "051" || t == "101" || t == "102" || t == "141";
			bool pictures = t == "011" || t == "131" || t == "132";
			string[] answers = { "ok" + n, "no" + n + "a", "no" + n + "b", "no" + n + "c" };
			JsonData e = new JsonData();
			e["id"] = "q" + n; e["type"] = t; e["sound"] = "s" + n; e["questionC"] = "第" + n + "题：这是哪一个音呢？请选择";
			e["picture"] = "p" + n; e["Ranswer"] = rw ? "R" : answers[0];
			e["answerTuA"] = pictures ? answers[0] : ""; e["answerTuB"] = pictures ? answers[1] : "";
			e["answerTuC"] = pictures ? answers[2] : ""; e["answerTuD"] = pictures ? answers[3] : "";
			e["answerCA"] = pictures || rw ? "" : answers[0]; e["answerCB"] = pictures || rw ? "" : answers[1];
			e["answerCC"] = pictures || rw ? "" : answers[2]; e["answerCD"] = pictures || rw ? "" : answers[3];
			content.Add(e);
			if (int.Parse(t) <= 100) File.WriteAllBytes(Path.Combine(dir, "s" + n + ".mp3"), mp3);
			Png(Path.Combine(dir, "p" + n + ".png"), 200 + i, 100);
			if (pictures) foreach (string a in answers) Png(Path.Combine(dir, a + ".png"), 120, 80);
		}
		JsonData root = new JsonData();
		root["content"] = content;
		File.WriteAllText(Path.Combine(dir, "exercise" + nn + ".json"), root.ToJson());
	}

	/// <summary>A PNG signature and IHDR: enough for the image's size.</summary>
	static void Png(string path, int w, int h)
	{
		byte[] b = new byte[33];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(b, 0);
		b[18] = (byte)(w >> 8); b[19] = (byte)w; b[22] = (byte)(h >> 8); b[23] = (byte)h; b[24] = 8; b[25] = 6;
		File.WriteAllBytes(path, b);
	}

	/// <summary>The lesson's menu, its exercise package, the homeworkbutton; waits for question 1.</summary>
	void StartQuiz(int term, int lesson, string nn)
	{
		app = TestApp.OpenLesson(term, lesson);
		MakePackage(nn);
		StandIn.RealTime = false;
		OpenQuiz();
	}

	void OpenQuiz()
	{
		Player.Click("homeworkbutton");
		Assert.True(Player.RunUntil(() => StandIn.SceneName == "GuZhengKnowledgeTestScene", 2));
		Player.Frames(1);
		q = UnityEngine.Object.FindObjectOfType<ceshiText>();
		Assert.True(Player.RunUntil(() => !q.wait.activeSelf, 5));
	}

	string Text(GameObject go) { return go.GetComponent<TextMesh>().text; }
	string Counter() { return (q.Topic[0].activeSelf ? Text(q.Topic[0]) : "") + Text(q.Topic[1]); }
	string ScoreShown() { return (q.Score[0].activeSelf ? Text(q.Score[0]) : "") + Text(q.Score[1]); }
	static string Digits(SpriteRenderer[] r) { return string.Concat(r.Take(2).Where(s => s.gameObject.activeSelf).Select(s => s.sprite.name)); }
	float[] Plays(string what) { lock (log) return log.Where(p => p.Value == "[audio] play " + what).Select(p => p.Key).ToArray(); }

	/// <summary>Clicks the option that carries the right answer (or a wrong one) as a user would, once the question's sound is loaded.</summary>
	void Answer(bool right)
	{
		Assert.True(Player.RunUntil(() => !q.record.activeSelf || q.Sound.clip != null, 5));
		string option = q.name.Where(g => g.activeInHierarchy).Select(g => g.name)
			.First(n => right ? n.StartsWith("ok") || n == "R" : n.StartsWith("no") || n == "W");
		Player.Click(option);
		Player.Wait(2.1f);
	}

	void Round(int rightAnswers)
	{
		for (int i = 0; i < 15; i++) Answer(i < rightAnswers);
		Assert.True(q.StatisticalInter.activeSelf);
	}

	[Fact]
	public void CountdownClicksThenQuestionOnePlaysItsSoundTwiceAndTheRecordingReplaysIt()
	{
		StartQuiz(0, 2, "03");
		// the countdown clip's events play Waittime's click at 0, 1 and 2 s; the quiz starts at 3 s
		Assert.InRange(Time.time - Plays("AS")[0], 2.95f, 3.1f);
		Assert.Equal(new[] { 0, 1, 2 }, Plays("AS").Select(t => (int)Math.Round(t - Plays("AS")[0])));
		Assert.False(q.Zz.activeSelf);
		Assert.Equal("1", Counter());
		// question 1 (type 011): four pictures of their real size, each option named after its answer
		Assert.Equal(new[] { 120f, 120f, 120f, 120f }, q.option.Select(o => o.sprite.rect.width));
		Assert.True(GameObject.Find("ok01").activeInHierarchy);
		Assert.True(q.listen.activeSelf);
		Assert.True(Player.RunUntil(() => Text(q.record) == "点击重播", 10));
		float[] plays = Plays("s01");
		Assert.Equal(2, plays.Length);
		Assert.InRange(q.Sound.clip.length, SoundLength, SoundLength + 0.15f);
		Assert.InRange(plays[1] - plays[0], SoundLength + 1.9f, SoundLength + 2.2f);
		Assert.Contains(log, p => p.Value == "[animation] play fangsuo on record");
		// the timer runs: about 3 s of sound, pause and sound
		Assert.Equal("0", Text(q.Times[2]));
		Assert.InRange(int.Parse(Text(q.Times[3])), 3, 6);

		Player.Click("录音");
		Player.Frames(1);
		Assert.Equal(3, Plays("s01").Length);
		Assert.Equal("播放中...", Text(q.record));
	}

	[Fact]
	public void AnswersScoreTheCounterFollowsThePictureZoomsAndTheResultsShowTimeCountsAndGrade()
	{
		StartQuiz(0, 2, "03");
		for (int i = 0, score = 0; i < 15; i++)
		{
			bool right = i != 3;
			Answer(right);
			score += right ? 1 : 0;
			Assert.Equal(right ? "正确" : "错误", q.isWrong.clip.name);
			if (i == 14) break;
			Assert.Equal((i + 2).ToString(), Counter());
			Assert.Equal(score.ToString(), ScoreShown());
			if (Types[i + 1] == "051")
			{
				Assert.Equal(205f, q.optionOne.sprite.rect.width);
				Player.Click("问题框");
				SpriteRenderer big = q.zhezhao.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
				Assert.True(q.zhezhao.activeSelf);
				Assert.Same(q.optionOne.sprite, big.sprite);
				Player.Click("遮罩");
				Assert.False(q.zhezhao.activeSelf);
				Assert.Null(big.sprite);
			}
		}
		// 14 right of 15: 140, grade A; the time is the timer's
		Player.Frames(2);
		Assert.False(q.TextInter.activeSelf);
		Assert.Equal(string.Concat(q.Times.Select(Text)), string.Concat(q.StatisticalTime.Select(s => s.sprite.name)));
		Assert.Equal("14", Digits(q.StatisticalTrueScore));
		Assert.Equal("1", Digits(q.StatisticalFalseScore));
		Assert.Equal("A", q.Grade.sprite.name);
		Assert.Equal("真棒，你回答的真好！", q.Comment.GetComponentInChildren<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void RetryStartsANewRoundWhoseResultsShowTheirOwnDigitsAndExitReturnsToTheLessonMenu()
	{
		StartQuiz(1, 1, "12");
		Round(15);
		Assert.Equal("S", q.Grade.sprite.name);
		Assert.Equal("完美，你有学音乐的天赋！", q.Comment.GetComponentInChildren<UnityEngine.UI.Text>().text);
		Assert.Equal("15", Digits(q.StatisticalTrueScore));
		Assert.Equal("", Digits(q.StatisticalFalseScore));

		// a round after a perfect one shows its wrong count (S-3), and the wait overlay goes (S-1)
		Player.Click("再来一次");
		Assert.True(q.wait.activeSelf && q.Zz.activeSelf && q.TextInter.activeSelf && !q.StatisticalInter.activeSelf);
		Player.Wait(2.6f);
		Assert.False(q.Zz.activeSelf);
		Assert.False(q.wait.activeSelf);
		Assert.Equal("1", Counter());
		Assert.Equal("0", ScoreShown());
		Round(5);
		Assert.Equal("D", q.Grade.sprite.name);
		Assert.Equal("5", Digits(q.StatisticalTrueScore));
		Assert.Equal("10", Digits(q.StatisticalFalseScore));

		// 60 to 90 after a round of 50 or less: the wrong count's tens digit goes (S-2)
		Player.Click("再来一次");
		Player.Wait(2.6f);
		Round(8);
		Assert.Equal("C", q.Grade.sprite.name);
		Assert.Equal("不坏，相信你能做的更好！", q.Comment.GetComponentInChildren<UnityEngine.UI.Text>().text);
		Assert.Equal("8", Digits(q.StatisticalTrueScore));
		Assert.Equal("7", Digits(q.StatisticalFalseScore));

		Player.Click("退出");
		Assert.Equal("FW_LessonMenu", StandIn.SceneName);
	}

	[Fact]
	public void EscapeAndTheExitButtonLeaveForTheLessonMenu()
	{
		StartQuiz(1, 0, "11");
		Player.Key("Escape");
		Assert.Equal("FW_LessonMenu", StandIn.SceneName);
		OpenQuiz();
		Player.Click("退出01");
		Assert.Equal("FW_LessonMenu", StandIn.SceneName);
	}
}
