/*
 * These tests drive the knowledge-video screen, the scan and movie scenes, and a few small button
 * and layout helpers through Player clicks, keys and messages. Each test's constructor wraps
 * StandIn.Output so that every logged line is also kept in this instance's list, and Logged
 * searches that list for the decryption, movie, focus and toast messages. MakeLesson writes the
 * lesson JSON and its thumbnails into the app's data folder before the screen is opened, and the
 * page, sprite and arrow helpers read what the scene shows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The knowledge videos (the lesson menu's gamebutton), the scan screen (the start menu's
/// BScan) and the small helpers.</summary>
public class KnowledgeTests : IDisposable
{
	/// <summary>
	/// Filled for one test only, because xUnit builds a new instance for each test.
	/// </summary>
	readonly List<string> log = new List<string>();
	/// <summary>
	/// The previous output, kept so it can still be written to and then restored by Dispose.
	/// </summary>
	readonly Action<string> output = StandIn.Output;

	/// <summary>
	/// Each line is stored under the same lock that Logged reads it with, then passed on to the
	/// previous output.
	/// </summary>
	public KnowledgeTests() { StandIn.Output = l => { lock (log) log.Add(l); output(l); }; }
	/// <summary>
	/// Restoring the output stops later tests from writing into this instance's list.
	/// </summary>
	public void Dispose() { StandIn.Output = output; }

	bool Logged(string part) { lock (log) return log.Any(l => l.Contains(part)); }

	/// <summary>EC/Guzheng1.json with one entry per source under the lesson's key, and its thumbnails.</summary>
	static void MakeLesson(string dataDir, string key, params int[] thumbsPerSource)
	{
		// Thumbnail names are "k" + source index + "_" + thumbnail index; with 3, 2, 1 this gives
		// k0_0..k0_2 for V001, k1_0 and k1_1 for V002, and k2_0 for V003.
		Directory.CreateDirectory(Path.Combine(dataDir, "EC"));
		List<string> entries = new List<string>();
		for (int s = 0; s < thumbsPerSource.Length; s++)
		{
			string[] names = Enumerable.Range(0, thumbsPerSource[s]).Select(i => "k" + s + "_" + i).ToArray();
			// Each thumbnail is a tiny four-byte .jpg file.
			foreach (string n in names) File.WriteAllBytes(Path.Combine(dataDir, "EC", n + ".jpg"), new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 });
			entries.Add("{\"source\":\"V00" + (s + 1) + "\",\"name\":[" + string.Join(",", names.Select(n => "\"" + n + "\"")) + "]}");
		}
		// The file is overwritten on every call, so a second call replaces the lesson's entries,
		// though old thumbnails stay on disk.
		File.WriteAllText(Path.Combine(dataDir, "EC", "Guzheng1.json"), "{\"" + key + "\":{\"key\":[" + string.Join(",", entries) + "]}}");
	}

	static void OpenKnowledge()
	{
		Player.Click("gamebutton");
		// The lesson menu's gamebutton opens Knowledge; one extra frame follows before the page is
		// read.
		Assert.True(Player.RunUntil(() => StandIn.SceneName == "Knowledge", 2));
		Player.Frames(1);
	}

	/// <summary>The start menu's BScan, for a logged-in user.</summary>
	static void Scan()
	{
		// Waits for the start menu state the test expects before the scan button is clicked.
		Assert.True(Player.RunUntil(() => TestApp.MenuState() == 5));
		Player.Click("BScan");
		Assert.True(Player.RunUntil(() => StandIn.SceneName == "PlayMovie", 2));
		Player.Frames(1);
	}

	/// <summary>
	/// A slot with no sprite gives null, which is how Page shows empty slots.
	/// </summary>
	static string Sprite(string name) { Sprite s = GameObject.Find(name).GetComponent<SpriteRenderer>().sprite; return s == null ? null : s.name; }
	static string[] Page() { return Enumerable.Range(0, 4).Select(i => Sprite("Ksprite" + i)).ToArray(); }
	/// <summary>
	/// Searches all objects by root name, because GameObject.Find cannot find inactive ones, and
	/// the arrows are tested while hidden.
	/// </summary>
	static bool Active(string name) { return StandIn.AllObjects().Single(g => g.name == name && g.transform.parent == null).activeSelf; }
	static string Marker(string page) { return Sprite("知识点视频/" + page); }

	[Fact]
	public void KnowledgeVideosPageFourToAPageAndPlayOnlyAPresentVideo()
	{
		// The test opens lesson03 (term 0, lesson 2).
		using (TestApp app = TestApp.OpenLesson(0, 2))
		{
			// There are six thumbnails at four to a page: page one holds V001, V001, V001, V002
			// and page two holds V002, V003 and two empty slots.
			MakeLesson(app.DataDir, "lesson03", 3, 2, 1);
			// Only V002 gets a video file, so V003's thumbnail tests the case of a missing video.
			File.WriteAllText(Path.Combine(app.DataDir, "lesson03", "V002.mp4"), "encrypted");
			OpenKnowledge();

			Assert.Equal(new[] { "V001", "V001", "V001", "V002" }, Page());
			Assert.True(Active("箭头右"));
			Assert.False(Active("箭头左"));
			// The page markers flag the current page: marker "0" has the A sprite on page one.
			Assert.Equal(new[] { "知识点视频-1A", "知识点视频-1" }, new[] { Marker("0"), Marker("1") });

			Player.Click("箭头右");
			Assert.Equal(new[] { "V002", "V003", null, null }, Page());
			Assert.False(Active("箭头右"));
			Assert.True(Active("箭头左"));
			Assert.Equal(new[] { "知识点视频-1", "知识点视频-1A" }, new[] { Marker("0"), Marker("1") });

			// the page markers turn the page and set the arrows as the arrows do
			Player.Click("0");
			Assert.Equal(new[] { "V001", "V001", "V001", "V002" }, Page());
			Assert.True(Active("箭头右"));
			Assert.False(Active("箭头左"));
			Player.Click("1");
			Assert.Equal(new[] { "V002", "V003", null, null }, Page());
			Assert.False(Active("箭头右"));
			Assert.Equal("知识点视频-1A", Marker("1"));

			// V003 has no video: nothing happens; V002's goes to decryption and playback
			Player.Click("Ksprite1");
			// Three frames give the V003 click time to start a decryption if it were going to;
			// none is logged.
			Player.Frames(3);
			Assert.False(Logged("[FileEncrypt]"));
			// On page two, Ksprite0 is V002.
			Player.Click("Ksprite0");
			Assert.True(Player.RunUntil(() => Logged("[movie] play"), 2));
			// The encrypted source under lesson03 is decrypted to MovieAssets/Move.mp4, and that
			// path is then handed to the movie player.
			Assert.True(Logged("nothing decrypted: " + app.DataDir + "/lesson03/V002.mp4 -> " + app.DataDir + "/MovieAssets/Move.mp4"));
			Assert.True(Logged("[movie] play file://" + app.DataDir + "/MovieAssets/Move.mp4 (no such file)"));
			// Playing the video leaves the Knowledge scene loaded.
			Assert.Equal("Knowledge", StandIn.SceneName);

			Player.Key("escape");
			Assert.Equal("FW_LessonMenu", StandIn.SceneName);
			// a lesson of two thumbnails fills two slots and leaves two empty
			MakeLesson(app.DataDir, "lesson03", 2);
			OpenKnowledge();
			Assert.Equal(new[] { "V001", "V001", null, null }, Page());
			// The "Exception in Konwledge" text would show that filling the four slots threw on
			// the short list.
			Assert.False(Logged("Exception in Konwledge"));
			Player.Click("退出");
			Assert.Equal("FW_LessonMenu", StandIn.SceneName);
		}
	}

	[Fact]
	public void TheScanFocusesAndARecognisedTargetOpensTheMovieSceneWithItsName()
	{
		using (TestApp app = new TestApp())
		{
			// Scan needs a logged-in user on the start menu.
			app.Login("13900004444");
			Scan();
			// Opening the scan asks the camera for continuous autofocus.
			Assert.True(Logged("[vuforia] focus mode FOCUS_MODE_CONTINUOUSAUTO"));
			// a tap on a UI button doesn't refocus; one on the camera view does
			GameObject.Find("Quit").AddComponent<Image>();
			Player.Click("Quit");
			Assert.False(Logged("FOCUS_MODE_TRIGGERAUTO"));
			// ARCamera has no Graphic, so this tap counts as one on the camera view and triggers
			// autofocus.
			Player.Click("ARCamera");
			Assert.True(Logged("[vuforia] focus mode FOCUS_MODE_TRIGGERAUTO"));

			Player.Target("7-a");
			// The recognised name is stored in Talkname.name before DH_PlayMovie loads.
			Assert.Equal("7-a", Talkname.name);
			Assert.Equal("DH_PlayMovie", StandIn.SceneName);

			// Exit goes back to PlayMovie, and escape from there goes back to the start menu.
			Player.Send("Exit", "Exit");
			Assert.Equal("PlayMovie", StandIn.SceneName);
			Player.Key("escape");
			Assert.Equal("FW_StartMenu", StandIn.SceneName);
			Scan();
			// Quit sent in the scan scene also ends on FW_StartMenu.
			Player.Send("Quit", "Quit", "Obj");
			Assert.Equal("FW_StartMenu", StandIn.SceneName);
		}
	}

	[Fact]
	public void TheMovieSceneSendsTheTargetsVideoToDecryptionOrShowsNo()
	{
		using (TestApp app = new TestApp())
		{
			// As the logged paths show, target "7-a" leads to lesson12/V007.mp4, so only that file
			// is created.
			Directory.CreateDirectory(Path.Combine(app.DataDir, "lesson12"));
			File.WriteAllText(Path.Combine(app.DataDir, "lesson12", "V007.mp4"), "encrypted");
			app.Login("13900004444");
			Scan();
			Player.Target("7-a");
			// After a recognition the scene returns to PlayMovie within 3 s, once the video has
			// been sent on.
			Assert.True(Player.RunUntil(() => StandIn.SceneName == "PlayMovie", 3));
			Assert.True(Logged("nothing decrypted: " + app.DataDir + "/lesson12/V007.mp4 -> " + app.DataDir + "/MovieAssets/Move.mp4"));
			Assert.True(Logged("[movie] play file://" + app.DataDir + "/MovieAssets/Move.mp4 (no such file)"));

			// V012 is in no lesson folder
			Player.Target("12");
			// Target "12" gives V012, which has no file: after 1.5 s "no" is shown and nothing
			// goes to decryption.
			Player.Wait(1.5f);
			Assert.True(Active("no"));
			Assert.False(Logged("V012.mp4 ->"));
			Player.Send("Exit", "Exit");
			Assert.Equal("PlayMovie", StandIn.SceneName);
		}
	}

	[Fact]
	public void TheSmallHelpersToastScaleAndMeasure()
	{
		using (TestApp app = new TestApp())
		{
			GameObject.Find("words_logo").AddComponent<NewBehaviourScript>();
			Player.Click("words_logo");
			Assert.True(Logged("[android] com.unity3d.player.UnityPlayer.currentActivity.ShowToast()"));

			// A clip on the camera's AudioSource lets isPlaying show that the release played the
			// click sound.
			GameObject.Find("Main Camera").GetComponent<AudioSource>().clip = AudioClip.Create("click", 44100, 1, 44100, false);
			// Each value is the scale factor applied while the button is pressed; the _9 variant
			// also flattens y to 0.3.
			var presses = new Dictionary<Type, Vector3>
			{
				{ typeof(HT_BOnDownScalScript), new Vector3(0.9f, 0.9f, 0.9f) }, { typeof(HT_BOnDownScalScript1), new Vector3(0.9f, 0.9f, 0.9f) },
				{ typeof(HT_BOnDownScalScript2), new Vector3(0.9f, 0.9f, 0.9f) }, { typeof(HT_BOnDownScalScript_8), new Vector3(0.6f, 0.6f, 0.6f) },
				{ typeof(HT_BOnDownScalScript_9), new Vector3(0.6f, 0.3f, 0.6f) },
			};
			foreach (var p in presses)
			{
				GameObject button = new GameObject(p.Key.Name);
				button.AddComponent(p.Key);
				// Starting from scale 2 shows that a press multiplies the scale: 0.9 gives 1.8,
				// not 0.9.
				button.GetComponent<RectTransform>().localScale = new Vector3(2, 2, 2);
				Player.Send(p.Key.Name, "Down");
				Assert.Equal(p.Value * 2, button.transform.localScale);
				// Stopping the sound first means that isPlaying afterwards proves UpClick itself
				// started it.
				GameObject.Find("Main Camera").GetComponent<AudioSource>().Stop();
				Player.Send(p.Key.Name, "UpClick");
				// Release brings back the scale from before the press.
				Assert.Equal(new Vector3(2, 2, 2), button.transform.localScale);
				Assert.True(GameObject.Find("Main Camera").GetComponent<AudioSource>().isPlaying);
			}

			GameObject label = new GameObject("label");
			label.AddComponent<Text>().text = "abcd";
			label.GetComponent<Text>().fontSize = 10;
			label.AddComponent<ContentImmediate>();
			// Adding ContentImmediate leaves a ContentSizeFitter on the label, which is set here.
			label.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			label.GetComponent<ContentSizeFitter>().verticalFit = ContentSizeFitter.FitMode.MinSize;
			// The preferred width is 4 characters × 10 = 40, while the height stays 0 with
			// MinSize.
			Assert.Equal(new Vector2(40, 0), label.GetComponent<ContentImmediate>().GetPreferredSize());
		}
	}
}
