// Stand-in for the Unity player: which scripts sit on which object in each scene the code loads.
// It holds nothing else but the inspector's wiring of a field to named objects, where the scene
// held them; a scene whose scripts are not in the project loads empty.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SceneTable
{
	static readonly Dictionary<string, string[][]> scenes = new Dictionary<string, string[][]>
	{
		{ Player.FirstScene, new[] { new[] { "Main Camera", "FW_LoadingNewScript" } } },
		{ "Knowledge", new[] { new[] { "Main Camera", "Konwledge", "Ksprite=Ksprite0#knowledge,Ksprite1#knowledge,Ksprite2#knowledge,Ksprite3#knowledge", "right=!箭头右", "left=!箭头左" } } },
		{ "PlayMovie", new[] { new[] { "ARCamera", "Talkname" } } },
		{ "DH_PlayMovie", new[] { new[] { "Main Camera", "PlayMovie", "no=!no" } } },
	};

	public static void Build(string scene)
	{
		string[][] rows;
		if (!scenes.TryGetValue(scene, out rows)) return;
		foreach (string[] row in rows)
		{
			Component c = GameObject.Find(row[0]).AddComponent(Type.GetType(row[1] + ", Assembly-CSharp", true));
			for (int i = 2; i < row.Length; i++) Wire(c, row[i]);
		}
	}

	/// <summary>
	/// The inspector's wiring of a field to the scene's drawn objects: "field=name,name" (an array
	/// field takes them all); "!name" starts inactive, "name#tag" carries that tag.
	/// </summary>
	static void Wire(Component c, string spec)
	{
		string[] kv = spec.Split(new[] { '=' }, 2);
		FieldInfo f = c.GetType().GetField(kv[0]);
		Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
		string[] names = kv[1].Split(',');
		Array items = Array.CreateInstance(t, names.Length);
		for (int i = 0; i < names.Length; i++)
		{
			string[] nt = names[i].TrimStart('!').Split('#');
			GameObject go = GameObject.Find(nt[0]);
			go.GetComponent<Renderer>();
			if (nt.Length > 1) go.tag = nt[1];
			items.SetValue(t == typeof(GameObject) ? (object)go : go.GetComponent(t), i);
			if (names[i].StartsWith("!")) go.SetActive(false);
		}
		f.SetValue(c, f.FieldType.IsArray ? items : items.GetValue(0));
	}
}
