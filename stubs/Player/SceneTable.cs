// Stand-in for the Unity player: which scripts sit on which object in each scene the code loads.
// It holds nothing else but the few scene objects whose place or state the scripts rely on; a
// scene whose scripts are not in the project loads empty.
// A row is an object's path (a leading "-": it starts hidden), then optionally a script on it and
// its inspector links "field=object path".
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SceneTable
{
	static readonly Dictionary<string, string[][]> scenes = new Dictionary<string, string[][]>
	{
		{ Player.FirstScene, new[] { new[] { "Main Camera", "FW_LoadingNewScript" } } },
		// my works: each list holds four fixed parts of its panel before its rows; the other tabs, the
		// back arrows, the popups and the share box's tick start hidden
		{ "myzuoping", new[] {
			new[] { "本地作品/本地作品_0" }, new[] { "本地作品/本地作品_1" }, new[] { "本地作品/本地作品_2" }, new[] { "本地作品/本地作品_3" },
			new[] { "上传作品/上传作品_0" }, new[] { "上传作品/上传作品_1" }, new[] { "上传作品/上传作品_2" }, new[] { "上传作品/上传作品_3" },
			new[] { "上传视频作品/上传视频作品_0" }, new[] { "上传视频作品/上传视频作品_1" }, new[] { "上传视频作品/上传视频作品_2" }, new[] { "上传视频作品/上传视频作品_3" },
			new[] { "-框框/勾勾" },
			new[] { "Main Camera", "zuoping", "luying=本地作品", "shangchuan=上传作品", "mvideo=上传视频作品",
				"Up=本地箭头上", "Down=本地箭头下", "isup=上传箭头上", "isdown=上传箭头下" },
			new[] { "-上传作品" }, new[] { "-上传视频作品" }, new[] { "-本地箭头上" }, new[] { "-上传箭头上" }, new[] { "-上传箭头下" },
			new[] { "-DelteMusic" }, new[] { "-isUP" }, new[] { "-joinclass" }, new[] { "-UpdateSong" }, new[] { "-tuisong" },
			new[] { "-pinglun" }, new[] { "-NoticUP" }, new[] { "-wangluo" }, new[] { "-huangc" }, new[] { "-left" }, new[] { "-right" },
			new[] { "-mshangchuan" } } },
	};

	public static void Build(string scene)
	{
		string[][] rows;
		if (!scenes.TryGetValue(scene, out rows)) return;
		foreach (string[] row in rows)
		{
			GameObject go = GameObject.Find(row[0].TrimStart('-'));
			if (row[0].StartsWith("-")) go.SetActive(false);
			if (row.Length < 2) continue;
			Component c = go.AddComponent(Type.GetType(row[1] + ", Assembly-CSharp", true));
			for (int i = 2; i < row.Length; i++)
			{
				string[] link = row[i].Split('=');
				FieldInfo f = c.GetType().GetField(link[0]);
				UnityEngine.Object.Destroy((UnityEngine.Object)f.GetValue(c));
				f.SetValue(c, GameObject.Find(link[1]));
			}
		}
	}
}
