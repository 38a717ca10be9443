// Stand-in for the Unity player: which scripts sit on which object in each scene the code loads,
// and the label texts ({object, "text", value}) that the code compares before it writes them.
// It holds nothing else; a scene whose scripts are not in the project loads empty.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SceneTable
{
	static readonly Dictionary<string, string[][]> scenes = new Dictionary<string, string[][]>
	{
		{ Player.FirstScene, new[] { new[] { "Main Camera", "FW_LoadingNewScript" } } },
		{ "FW_StartMenu", new[] {
			new[] { "Main Camera", "FW_StartMenuNewScript" },
			new[] { "button_quit", "FW_ButtomOnDownScript" }, new[] { "notice_download_ok", "FW_ButtomOnDownScript" },
			new[] { "notice_download_cancel", "FW_ButtomOnDownScript" }, new[] { "notice_nonet_ok", "FW_ButtomOnDownScript" },
			new[] { "download_cancel", "FW_ButtomOnDownScript" },
			new[] { "uploadVideo", "FW_BOnDownScalScript" }, new[] { "BScan", "FW_BOnDownScalScript" }, new[] { "data", "FW_BOnDownScalScript" },
			new[] { "setting", "FW_BOnDownScalScript" }, new[] { "mail", "FW_BOnDownScalScript" },
			new[] { "chin0", "FW_EasyChineseMoveScript" }, new[] { "chin1", "FW_EasyChineseMoveScript" }, new[] { "chin2", "FW_EasyChineseMoveScript" },
			new[] { "chin3", "FW_EasyChineseMoveScript" }, new[] { "chin4", "FW_EasyChineseMoveScript" }, new[] { "chin5", "FW_EasyChineseMoveScript" },
			new[] { "chin0", "FW_BOnDownScal5Script" }, new[] { "chin1", "FW_BOnDownScal5Script" }, new[] { "chin2", "FW_BOnDownScal5Script" },
			new[] { "chin3", "FW_BOnDownScal5Script" }, new[] { "chin4", "FW_BOnDownScal5Script" }, new[] { "chin5", "FW_BOnDownScal5Script" },
			new[] { "notice_cdk_getCodeText", "text", "获得验证码" } } },
	};

	public static void Build(string scene)
	{
		string[][] rows;
		if (!scenes.TryGetValue(scene, out rows)) return;
		foreach (string[] row in rows)
			if (row.Length == 3) GameObject.Find(row[0]).GetComponent<TextMesh>().text = row[2];
			else GameObject.Find(row[0]).AddComponent(Type.GetType(row[1] + ", Assembly-CSharp", true));
	}
}
