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
		{ "GuZhengKnowledgeTestScene", new[] { new[] { "Main Camera", "ceshiText" }, new[] { "倒计时", "UnityEngine.Animation" }, new[] { "倒计时", "Waittime" } } },
	};

	public static void Build(string scene)
	{
		string[][] rows;
		if (!scenes.TryGetValue(scene, out rows)) return;
		foreach (string[] row in rows)
			GameObject.Find(row[0]).AddComponent(Type.GetType(row[1] + ", Assembly-CSharp") ?? Type.GetType(row[1] + ", UnityEngine", true));
	}
}
