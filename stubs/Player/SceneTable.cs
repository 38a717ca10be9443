// Stand-in for the Unity player: which scripts sit on which object in each scene the code loads.
// It holds nothing else; a scene whose scripts are not in the project loads empty.
// A row is: the object's path, the script, then the script's inspector values ("field=value", an
// object field naming the object's path); a row of a path alone is an object the scene held first.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class SceneTable
{
	static readonly Dictionary<string, string[][]> scenes = new Dictionary<string, string[][]>
	{
		{ Player.FirstScene, new[] { new[] { "Main Camera", "FW_LoadingNewScript" } } },
		{ "guzengceshi", new[] {
			new[] { "PanelOfSoundList/GridOfSoundList" }, new[] { "PanelOfPopNotice/ONorOFFbetweenShowHide/TextOfNotice" },
			new[] { "PanelOfSoundList", "knowledge.LH_Knowledge_CreateSoundListScript" },
			new[] { "PanelOfSoundList/ButtonOfLastPage", "knowledge.LH_Knowledge_PageBtnScript", "btnEnum=0" },
			new[] { "PanelOfSoundList/ButtonOfNextPage", "knowledge.LH_Knowledge_PageBtnScript", "btnEnum=1" },
			new[] { "PanelOfRightUp/ToggleOfPlay", "knowledge.LH_Knowledge_PlayPracticeSoundScript" },
			new[] { "PanelOfRightUp/ToggleOfShiting", "knowledge.LH_ToggleScript" },
			new[] { "PanelOfRightUp/ToggleOfShiting", "LH_Knowledge_Shiting", "toggleOfPlay=PanelOfRightUp/ToggleOfPlay", "buttonOfFinish=PanelOfRightUp/ButtonOfFinish" },
			new[] { "PanelOfRightUp/ButtonOfFinish", "knowledge.LH_Knowledge_FinishBtnScript" },
			new[] { "PanelOfRightUp/ButtonOfQuartet", "knowledge.LH_Knowledge_QuartetBtnScript" },
			new[] { "PanelOfRightUp/PanelOfPlayBar", "knowledge.LH_Knowledge_PlayBarDragmoveScript",
				"left_EdgePoint=760", "right_EdgePoint=1220", "up_EdgePoint=600", "down_EdgePoint=560" },
			new[] { "PanelOfRightDown/ToggleOfAccompaniment", "knowledge.LH_ToggleScript" },
			new[] { "PanelOfRightDown/ToggleOfGuzheng1", "knowledge.LH_ToggleScript" },
			new[] { "PanelOfRightDown/ToggleOfGuzheng2", "knowledge.LH_ToggleScript" },
			new[] { "ButtonOfExit", "knowledge.LH_Knowledge_ExitSceneBtnScript" },
			new[] { "PanelOfPop/ToggleOfPlay", "knowledge.LH_Knowledge_PopPlayToggleScript" },
			new[] { "PanelOfPop/ButtonOfSave", "knowledge.LH_Knowledge_PopSaveBtnScript" },
			new[] { "PanelOfPop/ButtonOfUpload", "knowledge.LH_Knowledge_PopUploadBtnScript" },
			new[] { "PanelOfPop/ButtonOfQuartet", "knowledge.LH_Knowledge_PopQuartetBtnScript" },
			new[] { "PanelOfPop/ButtonOfClose", "knowledge.LH_Knowledge_ExitPopScript" },
			new[] { "PanelOfPopNotice", "knowledge.LH_Knowledge_InitElement" },
			new[] { "PanelOfPopNotice/ONorOFFbetweenShowHide/ButtonOfOK", "knowledge.LH_3DButtonScript" },
			new[] { "PanelOfPopNotice/ONorOFFbetweenShowHide/ButtonOfOK", "knowledge.LH_Knowledge_PopNoticeOKbtn" },
			new[] { "HuanChong", "knowledge.LH_HuanChong" } } },
	};

	public static void Build(string scene)
	{
		string[][] rows;
		if (!scenes.TryGetValue(scene, out rows)) return;
		foreach (string[] row in rows)
		{
			GameObject go = GameObject.Find(row[0]);
			if (row.Length == 1) continue;
			Component c = go.AddComponent(Type.GetType(row[1] + ", Assembly-CSharp", true));
			for (int i = 2; i < row.Length; i++)
			{
				string[] kv = row[i].Split(new[] { '=' }, 2);
				FieldInfo f = c.GetType().GetField(kv[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				f.SetValue(c, f.FieldType == typeof(GameObject) ? GameObject.Find(kv[1]) : Convert.ChangeType(kv[1], f.FieldType, CultureInfo.InvariantCulture));
			}
		}
	}
}
