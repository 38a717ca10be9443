// Stand-in for the Unity player: which scripts sit on which object in each scene the code loads.
// It holds nothing else; a scene whose scripts are not in the project loads empty.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SceneTable
{
	static readonly Dictionary<string, string[][]> scenes = new Dictionary<string, string[][]>
	{
		{ Player.FirstScene, new[] { new[] { "Main Camera", "FW_LoadingNewScript" } } },
		{ "FW_MainMenu", new[] { new[] { "Main Camera", "FW_MainMenuScript" }, new[] { "lesson0", "FW_BOnDownScal1Script" }, new[] { "lesson1", "FW_BOnDownScal1Script" },
			new[] { "lesson2", "FW_BOnDownScal1Script" }, new[] { "lesson3", "FW_BOnDownScal1Script" }, new[] { "lesson4", "FW_BOnDownScal1Script" }, new[] { "lesson5", "FW_BOnDownScal1Script" } } },
		{ "FW_LessonMenu", new[] { new[] { "Main Camera", "FW_LessonMenuScript" }, new[] { "writebutton", "FW_BOnDownScal2Script" }, new[] { "classbutton", "FW_BOnDownScal2Script" },
			new[] { "gamebutton", "FW_BOnDownScal2Script" }, new[] { "cartoonbutton", "FW_BOnDownScal2Script" }, new[] { "homeworkbutton", "FW_BOnDownScal2Script" }, new[] { "button_quit", "FW_BOnDownScal3Script" } } },
		{ "FW_DataManager", new[] { new[] { "Main Camera", "FW_DataManagerScript" }, new[] { "dld1", "FW_BOnDownScal4Script" }, new[] { "dld2", "FW_BOnDownScal4Script" },
			new[] { "dld3", "FW_BOnDownScal4Script" }, new[] { "dld4", "FW_BOnDownScal4Script" }, new[] { "dld5", "FW_BOnDownScal4Script" }, new[] { "dld6", "FW_BOnDownScal4Script" },
			new[] { "delete1", "FW_BOnDownScal4Script" }, new[] { "delete2", "FW_BOnDownScal4Script" }, new[] { "delete3", "FW_BOnDownScal4Script" },
			new[] { "delete4", "FW_BOnDownScal4Script" }, new[] { "delete5", "FW_BOnDownScal4Script" }, new[] { "delete6", "FW_BOnDownScal4Script" } } },
	};

	public static void Build(string scene)
	{
		string[][] rows;
		if (!scenes.TryGetValue(scene, out rows)) return;
		foreach (string[] row in rows)
			GameObject.Find(row[0]).AddComponent(Type.GetType(row[1] + ", Assembly-CSharp", true));
	}
}
