// Stand-in for the Unity player: which scripts sit on which object in each scene the code loads.
// It holds nothing else but the values the scene gave them, where the code reads them before it
// writes them; a scene whose scripts are not in the project loads empty.
// A row is: the object's path, the script (or an engine component the object held), then its
// inspector values ("field=value"; an object field names the objects' paths); a row of a path
// alone is an object the scene held first ("!path": held hidden).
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
		{ "me", new[] { new[] { "Canvas", "newSetting" }, new[] { "!NameNotice" }, new[] { "!ClassNotice" }, new[] { "!LogOffNotice" }, new[] { "!ReviseNotice" },
			new[] { "!JoinClassNotice" }, new[] { "!hc" }, new[] { "!black" }, new[] { "!Exitnotice" }, new[] { "!ReviseName" }, new[] { "!ReviseClass" } } },
		{ "FW_UploadVideoMenu", new[] { new[] { "Main Camera", "FW_UploadVideoMenuScript" } } },
		{ "Knowledge", new[] { new[] { "Main Camera", "Konwledge", "Ksprite=Ksprite0#knowledge,Ksprite1#knowledge,Ksprite2#knowledge,Ksprite3#knowledge", "right=!箭头右", "left=!箭头左" } } },
		{ "PlayMovie", new[] { new[] { "ARCamera", "Talkname" } } },
		{ "FW_MainMenu", new[] { new[] { "Main Camera", "FW_MainMenuScript" }, new[] { "lesson0", "FW_BOnDownScal1Script" }, new[] { "lesson1", "FW_BOnDownScal1Script" },
			new[] { "lesson2", "FW_BOnDownScal1Script" }, new[] { "lesson3", "FW_BOnDownScal1Script" }, new[] { "lesson4", "FW_BOnDownScal1Script" }, new[] { "lesson5", "FW_BOnDownScal1Script" } } },
		{ "FW_LessonMenu", new[] { new[] { "Main Camera", "FW_LessonMenuScript" }, new[] { "writebutton", "FW_BOnDownScal2Script" }, new[] { "classbutton", "FW_BOnDownScal2Script" },
			new[] { "gamebutton", "FW_BOnDownScal2Script" }, new[] { "cartoonbutton", "FW_BOnDownScal2Script" }, new[] { "homeworkbutton", "FW_BOnDownScal2Script" }, new[] { "button_quit", "FW_BOnDownScal3Script" } } },
		{ "FW_DataManager", new[] { new[] { "Main Camera", "FW_DataManagerScript" }, new[] { "dld1", "FW_BOnDownScal4Script" }, new[] { "dld2", "FW_BOnDownScal4Script" },
			new[] { "dld3", "FW_BOnDownScal4Script" }, new[] { "dld4", "FW_BOnDownScal4Script" }, new[] { "dld5", "FW_BOnDownScal4Script" }, new[] { "dld6", "FW_BOnDownScal4Script" },
			new[] { "delete1", "FW_BOnDownScal4Script" }, new[] { "delete2", "FW_BOnDownScal4Script" }, new[] { "delete3", "FW_BOnDownScal4Script" },
			new[] { "delete4", "FW_BOnDownScal4Script" }, new[] { "delete5", "FW_BOnDownScal4Script" }, new[] { "delete6", "FW_BOnDownScal4Script" } } },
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
			new[] { "notice_cdk_getCodeText", "UnityEngine.TextMesh", "text=获得验证码" } } },
		// my works: each list holds four fixed parts of its panel before its rows; the other tabs, the
		// back arrows, the popups and the share box's tick start hidden
		{ "myzuoping", new[] {
			new[] { "本地作品/本地作品_0" }, new[] { "本地作品/本地作品_1" }, new[] { "本地作品/本地作品_2" }, new[] { "本地作品/本地作品_3" },
			new[] { "上传作品/上传作品_0" }, new[] { "上传作品/上传作品_1" }, new[] { "上传作品/上传作品_2" }, new[] { "上传作品/上传作品_3" },
			new[] { "上传视频作品/上传视频作品_0" }, new[] { "上传视频作品/上传视频作品_1" }, new[] { "上传视频作品/上传视频作品_2" }, new[] { "上传视频作品/上传视频作品_3" },
			new[] { "!框框/勾勾" },
			new[] { "Main Camera", "zuoping", "luying=本地作品", "shangchuan=上传作品", "mvideo=上传视频作品",
				"Up=本地箭头上", "Down=本地箭头下", "isup=上传箭头上", "isdown=上传箭头下" },
			new[] { "!上传作品" }, new[] { "!上传视频作品" }, new[] { "!本地箭头上" }, new[] { "!上传箭头上" }, new[] { "!上传箭头下" },
			new[] { "!DelteMusic" }, new[] { "!isUP" }, new[] { "!joinclass" }, new[] { "!UpdateSong" }, new[] { "!tuisong" },
			new[] { "!pinglun" }, new[] { "!NoticUP" }, new[] { "!wangluo" }, new[] { "!huangc" }, new[] { "!left" }, new[] { "!right" },
			new[] { "!mshangchuan" } } },
		{ "GuZhengKnowledgeTestScene", new[] { new[] { "Main Camera", "ceshiText", "optionOne=问题框/optionOne", "zhezhao=!zhezhao", "StatisticalInter=!StatisticalInter" }, new[] { "倒计时", "UnityEngine.Animation" }, new[] { "倒计时", "Waittime" } } },
		{ "DH_PlayMovie", new[] { new[] { "Main Camera", "PlayMovie", "no=!no" } } },
	};

	public static void Build(string scene)
	{
		string[][] rows;
		if (!scenes.TryGetValue(scene, out rows)) return;
		foreach (string[] row in rows)
		{
			GameObject go = GameObject.Find(row[0].TrimStart('!'));
			if (row[0].StartsWith("!")) go.SetActive(false);
			if (row.Length == 1) continue;
			Type type = Type.GetType(row[1] + ", Assembly-CSharp") ?? Type.GetType(row[1] + ", UnityEngine", true);
			Component c = type.Assembly == typeof(GameObject).Assembly ? go.GetComponent(type) : go.AddComponent(type);
			for (int i = 2; i < row.Length; i++) Wire(c, row[i]);
		}
	}

	/// <summary>
	/// An inspector value: "field=value"; an object field names the objects' paths, "a,b" for an
	/// array, "!a" starting inactive and "a#tag" carrying that tag.
	/// </summary>
	static void Wire(Component c, string spec)
	{
		string[] kv = spec.Split(new[] { '=' }, 2);
		FieldInfo f = c.GetType().GetField(kv[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
		if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
		{
			f.SetValue(c, Convert.ChangeType(kv[1], t, CultureInfo.InvariantCulture));
			return;
		}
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
		// the object the stand-in wired the field with is not the scene's: it goes
		GameObject old = f.FieldType.IsArray ? null : f.GetValue(c) as GameObject ?? (f.GetValue(c) as Component)?.gameObject;
		f.SetValue(c, f.FieldType.IsArray ? items : items.GetValue(0));
		GameObject now = f.FieldType.IsArray ? null : f.GetValue(c) as GameObject ?? (f.GetValue(c) as Component)?.gameObject;
		if (old != null && old != now) UnityEngine.Object.Destroy(old);
	}
}
