/*
 * Tests the video upload scene, reached from the video tab of my works. OpenUploadMenu walks there
 * from the start menu. PickVideo writes a small fake MP4 into the data folder and hands its path
 * and duration to the scene as the picker callback would, by a message to Main Camera. A
 * successful upload lands in the server's bucket folder, which the works scene then lists. The
 * last test covers three refusals in turn: no pick, a server-side limit, and a stopped server.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>The video upload scene, opened from my works' video tab (start menu, uploadVideo) by shipingUP.</summary>
public class UploadVideoTests
{
	/// <summary>
	/// OpenWorks first waits for the idle start menu, so TestApp must already have started the app.
	/// </summary>
	static void OpenUploadMenu()
	{
		WorksTests.OpenWorks();
		Player.Click("上传按钮视频");
		Player.Click("shipingUP");
		Assert.True(Player.RunUntil(() => StandIn.SceneName == "FW_UploadVideoMenu", 2));
		// The new scene runs two frames before the caller starts clicking in it.
		Player.Frames(2);
	}

	/// <summary>A video file as the picker would hand it, and the picker's callback.</summary>
	static byte[] PickVideo(TestApp app, string name, int milliseconds)
	{
		// An MP4 ftyp header followed by 50000 patterned bytes (i * 7 wrapped to a byte); the
		// content only has to arrive byte for byte in the bucket.
		byte[] video = Encoding.ASCII.GetBytes("\0\0\0\x18" + "ftypmp42").Concat(Enumerable.Range(0, 50000).Select(i => (byte)(i * 7))).ToArray();
		string path = Path.Combine(app.DataDir, name);
		File.WriteAllBytes(path, video);
		Player.Click("selVideoButton");
		// The selection button first shows this notice; the file path arrives afterwards through
		// the message.
		Assert.Equal("请点击“视频上传”完成上传。", TestApp.Text("notice_text"));
		// Path and duration travel in one string separated by '&', for example
		// ".../clip01.mp4&12500".
		Player.Send("Main Camera", "getAndroidString", path + "&" + milliseconds);
		Player.Click("notice_ok");
		return video;
	}

	/// <summary>
	/// Fails with the Player's state dump if no notice shows within 30 seconds, and otherwise
	/// returns the notice text.
	/// </summary>
	static string WaitNotice()
	{
		Assert.True(Player.RunUntil(() => TestApp.Visible("notice"), 30), Player.Show());
		return TestApp.Text("notice_text");
	}

	[Fact]
	public void APickedVideoShowsItsDurationAndNoticeOkClosesTheNotice()
	{
		using (TestApp app = new TestApp())
		{
			OpenUploadMenu();
			Assert.False(TestApp.Visible("notice"));
			PickVideo(app, "clip01.mp4", 12500);
			// 12500 milliseconds are shown as seconds with one decimal.
			Assert.Equal("12.5秒", TestApp.Text("videoTime"));
			Assert.False(TestApp.Visible("notice"));
		}
	}

	[Fact]
	public void TheUploadReachesTheBucketAndQuitShowsItInMyWorksVideos()
	{
		using (TestApp app = new TestApp())
		{
			OpenUploadMenu();
			byte[] video = PickVideo(app, "clip02.mp4", 8000);
			Player.Click("UpVideoButton");
			Assert.Equal("上传成功！", WaitNotice());
			// The bucket file keeps the picked file's name and must match the picked bytes
			// exactly.
			Assert.Equal(video, File.ReadAllBytes(Path.Combine(app.ServerDir, "bucket", "clip02.mp4")));
			Player.Click("notice_ok");
			Assert.False(TestApp.Visible("notice"));

			Player.Click("button_quit");
			Assert.True(Player.RunUntil(() => StandIn.SceneName == "myzuoping", 2));
			Player.Frames(2);
			Player.Click("上传按钮视频");
			// Besides the four other children of the container, one row is expected for the
			// uploaded video.
			Assert.True(Player.RunUntil(() => GameObject.Find("上传视频作品").transform.childCount == 4 + 1));
			// A whole number of seconds, 8000 ms, is shown without a decimal, and the title drops
			// the extension.
			Assert.Equal(new[] { "clip02", "8秒" }, new[] { 0, 1 }.Select(i => GameObject.Find("video0").transform.GetChild(i).GetComponent<TextMesh>().text));
			Assert.Equal(app.Server.BaseUrl + "bucket/clip02.mp4", WorksTests.PlayedMovie("video0/Videoplay"));
		}
	}

	[Fact]
	public void WithoutAVideoOverTheLimitOrWithoutServerTheUploadStopsWithANotice()
	{
		using (TestApp app = new TestApp())
		{
			OpenUploadMenu();
			Player.Click("UpVideoButton");
			Assert.Equal("请先点击“视频选择”，\n选择视频文件！", WaitNotice());
			Player.Click("notice_ok");

			// A limit of 0 makes the server refuse every upload and show its own message as the
			// notice text.
			File.WriteAllText(Path.Combine(app.ServerDir, "video_limit.json"), "{\"max\":0,\"msg\":\"视频数量已达上限。\"}");
			PickVideo(app, "clip03.mp4", 5000);
			Player.Click("UpVideoButton");
			Assert.Equal("视频数量已达上限。", WaitNotice());
			// The refused video must not reach the bucket.
			Assert.False(File.Exists(Path.Combine(app.ServerDir, "bucket", "clip03.mp4")));
			Player.Click("notice_ok");

			// The clip03 pick is still held, so this click gets as far as the network and fails
			// there.
			app.Server.Stop();
			Player.Click("UpVideoButton");
			Assert.Equal("网络异常请重试！", WaitNotice());
		}
	}
}
