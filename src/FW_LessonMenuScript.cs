/*
 * Runs the lesson menu scene. On start it shows the lesson title and two-digit lesson number, and
 * moves some buttons for particular selections. Each frame it then waits for a button press. A
 * press plays the second AudioSource on Main Camera and switches nCase to a negative code. Once
 * that sound stops, Update writes a JSON event record through FW_LoadingNewScript.ufs and loads
 * that button's scene. On quit it deletes the files listed by FW_LoadingNewScript.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using System.IO;
using System.Threading;

public class FW_LessonMenuScript : MonoBehaviour
{
	/// <summary>
	/// Static, so a value set before this scene loads is still there when Start reads it to decide
	/// which buttons to move.
	/// </summary>
	public static int m_nSelectIndex;
	/// <summary>
	/// Zero-based lesson index; it offsets the title lookup and is shown one-based as the lesson
	/// number.
	/// </summary>
	public static int m_nLessonIdx;
	Sprite[] spNum;
	AudioSource[] as00;
	/// <summary>
	/// 0 polls the buttons; -1 to -6 each wait for the click sound to end and then leave for one
	/// scene.
	/// </summary>
	int nCase = 0;
	string[] strTitel = new string[]{
		"基 本 弹 奏 指 法",
		"抹、托、勾、打 单 指 基 本 弹 奏",
		"颤 音 及 四 点 练 习",
		"双 手 综 合 弹 奏 联 系",
		"古 筝 的 构 成",
		"背 面",
		"正 侧 面",
		"古 筝 的 调 试 与 护 理",
		"弹 奏 前 的 准 备",
		"演 奏 姿 势 与 基 本 手 型",
	};
	/// <summary>
	/// Title offset per FW_StartMenuNewScript.m_nSelectIndex; only index 5 shifts, so selection 5
	/// with lesson index 1 reads strTitel[5].
	/// </summary>
	int[] nTitelNum = new int[]{ 0, 0, 0, 0, 0, 4 };
	// Use this for initialization
	void Start ()
	{
		FW_LoadingNewScript.InitCanvasMatch ();
		as00 = GameObject.Find ("Main Camera").GetComponents<AudioSource> ();
		// The lookup stays inside both arrays only while the selection index is 0 to 5 and the
		// summed title index is 0 to 9.
		GameObject.Find ("TitelText").GetComponent<TextMesh> ().text = 
			strTitel [m_nLessonIdx + nTitelNum [FW_StartMenuNewScript.m_nSelectIndex]];
		spNum = Resources.LoadAll<Sprite> ("FW_Image/LessonNum");
		// Shows the lesson one-based as two digits: index 11 gives 12, so nGe is 2 and nShi is 1,
		// and each digit picks the spNum sprite at that position.
		int nGe = (m_nLessonIdx + 1) % 10;
		int nShi = (m_nLessonIdx + 1) / 10;
		{
			GameObject go = GameObject.Find ("LessonNumGe");
			go.GetComponent<SpriteRenderer> ().sprite = spNum [nGe];
		}
		{
			GameObject go = GameObject.Find ("LessonNumShi");
			go.GetComponent<SpriteRenderer> ().sprite = spNum [nShi];
		}
		// The loading sprite stays hidden until a scene change begins.
		GameObject.Find ("loading").GetComponent<SpriteRenderer> ().enabled = false;
		nCase = 0;
		// For selection 0, lesson 0, the write and homework buttons move to x = 100, far from the
		// rest. For selection 5, only homework moves, and game and write spread to local x = -1.5
		// and 1.5.
		if (m_nSelectIndex == 0 && m_nLessonIdx == 0) {
			GameObject.Find ("writebutton").transform.position = new Vector3 (100.0f, 0.0f, 0.0f);
			GameObject.Find ("homeworkbutton").transform.position = new Vector3 (100.0f, 0.0f, 0.0f);
		} else if (m_nSelectIndex == 5) {
			GameObject.Find ("homeworkbutton").transform.position = new Vector3 (100.0f, 0.0f, 0.0f);
			GameObject.Find ("gamebutton").transform.localPosition = 
				new Vector3 (-1.5f, GameObject.Find ("gamebutton").transform.localPosition.y, GameObject.Find ("gamebutton").transform.localPosition.z);
			GameObject.Find ("writebutton").transform.localPosition = 
                new Vector3 (1.5f, GameObject.Find ("writebutton").transform.localPosition.y, GameObject.Find ("writebutton").transform.localPosition.z);
		}
	}
	// Update is called once per frame
	void Update ()
	{
		switch (nCase) {
		case -1: {
				// Waiting until the click sound ends lets it finish before the scene is replaced;
				// every negative case has the same wait.
				if (!as00 [1].isPlaying) {
					JsonData jd = new JsonData ();
					jd ["type"] = "writeStart";
					jd ["termIdx"] = FW_StartMenuNewScript.m_nSelectIndex;
					jd ["lessonIdx"] = m_nLessonIdx;
					// Seconds since 1970-1-1 08:00 local time, cut to int and stored as a string;
					// this equals Unix time when the device clock is at UTC+8.
					System.DateTime dt = Convert.ToDateTime ("1970-1-1 08:00:00");
					System.TimeSpan ts = System.DateTime.Now.Subtract (dt);
					jd ["writeTime"] = ((int)ts.TotalSeconds).ToString ();
					jd ["UID"] = FW_LoadingNewScript.m_strUID;
					jd ["SID"] = FW_LoadingNewScript.m_nSID;
					jd ["IP"] = FW_LoadingNewScript.m_strIP;
					// Each record holds type, termIdx, lessonIdx, a time key named for the case,
					// and the UID, SID and IP kept by FW_LoadingNewScript.
					FW_LoadingNewScript.ufs.AddNewJsonData (jd.ToJson ());
					GameObject.Find ("loading").GetComponent<SpriteRenderer> ().enabled = true;
					// Blocks the main thread for 100 ms before the load.
					System.Threading.Thread.Sleep (100);
					SceneManager.LoadScene ("guzengceshi");
				}
			}
			break;
		case -2: {
				if (!as00 [1].isPlaying) {
					JsonData jd = new JsonData ();
					jd ["type"] = "lessonClose";
					jd ["termIdx"] = FW_StartMenuNewScript.m_nSelectIndex;
					jd ["lessonIdx"] = m_nLessonIdx;
					System.DateTime dt = Convert.ToDateTime ("1970-1-1 08:00:00");
					System.TimeSpan ts = System.DateTime.Now.Subtract (dt);
					jd ["closeTime"] = ((int)ts.TotalSeconds).ToString ();
					jd ["UID"] = FW_LoadingNewScript.m_strUID;
					jd ["SID"] = FW_LoadingNewScript.m_nSID;
					jd ["IP"] = FW_LoadingNewScript.m_strIP;
					FW_LoadingNewScript.ufs.AddNewJsonData (jd.ToJson ());
					// Going back to the main menu skips the loading sprite and the pause.
					SceneManager.LoadScene ("FW_MainMenu");
				}
			}
			break;
		case -3: {
				if (!as00 [1].isPlaying) {
					JsonData jd = new JsonData ();
					jd ["type"] = "textStart";
					jd ["termIdx"] = FW_StartMenuNewScript.m_nSelectIndex;
					jd ["lessonIdx"] = m_nLessonIdx;
					System.DateTime dt = Convert.ToDateTime ("1970-1-1 08:00:00");
					System.TimeSpan ts = System.DateTime.Now.Subtract (dt);
					jd ["textTime"] = ((int)ts.TotalSeconds).ToString ();
					jd ["UID"] = FW_LoadingNewScript.m_strUID;
					jd ["SID"] = FW_LoadingNewScript.m_nSID;
					jd ["IP"] = FW_LoadingNewScript.m_strIP;
					FW_LoadingNewScript.ufs.AddNewJsonData (jd.ToJson ());
					GameObject.Find ("loading").GetComponent<SpriteRenderer> ().enabled = true;
					System.Threading.Thread.Sleep (100);
					SceneManager.LoadScene ("Start");
				}
			}
			break;
		case -4: {
				if (!as00 [1].isPlaying) {
					JsonData jd = new JsonData ();
					jd ["type"] = "gameStart";
					jd ["termIdx"] = FW_StartMenuNewScript.m_nSelectIndex;
					jd ["lessonIdx"] = m_nLessonIdx;
					System.DateTime dt = Convert.ToDateTime ("1970-1-1 08:00:00");
					System.TimeSpan ts = System.DateTime.Now.Subtract (dt);
					jd ["gameTime"] = ((int)ts.TotalSeconds).ToString ();
					jd ["UID"] = FW_LoadingNewScript.m_strUID;
					jd ["SID"] = FW_LoadingNewScript.m_nSID;
					jd ["IP"] = FW_LoadingNewScript.m_strIP;
					FW_LoadingNewScript.ufs.AddNewJsonData (jd.ToJson ());
					GameObject.Find ("loading").GetComponent<SpriteRenderer> ().enabled = true;
					System.Threading.Thread.Sleep (100);
					SceneManager.LoadScene ("Knowledge");
				}
			}
			break;
		case -5: {
				if (!as00 [1].isPlaying) {
					JsonData jd = new JsonData ();
					jd ["type"] = "cartoonStart";
					jd ["termIdx"] = FW_StartMenuNewScript.m_nSelectIndex;
					jd ["lessonIdx"] = m_nLessonIdx;
					System.DateTime dt = Convert.ToDateTime ("1970-1-1 08:00:00");
					System.TimeSpan ts = System.DateTime.Now.Subtract (dt);
					jd ["cartoonTime"] = ((int)ts.TotalSeconds).ToString ();
					jd ["UID"] = FW_LoadingNewScript.m_strUID;
					jd ["SID"] = FW_LoadingNewScript.m_nSID;
					jd ["IP"] = FW_LoadingNewScript.m_strIP;
					FW_LoadingNewScript.ufs.AddNewJsonData (jd.ToJson ());
					GameObject.Find ("loading").GetComponent<SpriteRenderer> ().enabled = true;
					System.Threading.Thread.Sleep (100);
					SceneManager.LoadScene ("DH_PlayMovie");
				}
			}
			break;
		case -6: {
				if (!as00 [1].isPlaying) {
					JsonData jd = new JsonData ();
					jd ["type"] = "workStart";
					jd ["termIdx"] = FW_StartMenuNewScript.m_nSelectIndex;
					jd ["lessonIdx"] = m_nLessonIdx;
					System.DateTime dt = Convert.ToDateTime ("1970-1-1 08:00:00");
					System.TimeSpan ts = System.DateTime.Now.Subtract (dt);
					jd ["workTime"] = ((int)ts.TotalSeconds).ToString ();
					jd ["UID"] = FW_LoadingNewScript.m_strUID;
					jd ["SID"] = FW_LoadingNewScript.m_nSID;
					jd ["IP"] = FW_LoadingNewScript.m_strIP;
					FW_LoadingNewScript.ufs.AddNewJsonData (jd.ToJson ());
					GameObject.Find ("loading").GetComponent<SpriteRenderer> ().enabled = true;
					System.Threading.Thread.Sleep (100);
					SceneManager.LoadScene ("GuZhengKnowledgeTestScene");
				}
			}
			break;
		case 0:
			{
				// Every button is checked each frame and a return of 2 counts as a press; if
				// several register in one frame, the last check sets nCase.
				if (FW_StandScript.IsUpBtn (GameObject.Find ("writebutton")) == 2) {
					as00 [1].Play ();
					nCase = -1;
				}

				// Escape acts as the quit button.
				if (FW_StandScript.IsUpBtn (GameObject.Find ("button_quit")) == 2
				    || Input.GetKeyUp (KeyCode.Escape)) {
					as00 [1].Play ();
					nCase = -2;
				}
				if (FW_StandScript.IsUpBtn (GameObject.Find ("classbutton")) == 2) {
					as00 [1].Play ();
					nCase = -3;
				}
				if (FW_StandScript.IsUpBtn (GameObject.Find ("gamebutton")) == 2) {
					as00 [1].Play ();
					nCase = -4;
				}
				if (FW_StandScript.IsUpBtn (GameObject.Find ("cartoonbutton")) == 2) {
					as00 [1].Play ();
					nCase = -5;
				}
				if (FW_StandScript.IsUpBtn (GameObject.Find ("homeworkbutton")) == 2) {
					as00 [1].Play ();
					nCase = -6;
				}
			}
			break; 
		}
	}

	void OnApplicationQuit ()
	{
		// Every listed path is logged, and each one that still exists is deleted.
		for (int i = 0; i < FW_LoadingNewScript.alDeleteFileList.Count; i++) {
			Debug.Log (FW_LoadingNewScript.alDeleteFileList [i].ToString ());
			if (File.Exists (FW_LoadingNewScript.alDeleteFileList [i].ToString ())) {
				File.Delete (FW_LoadingNewScript.alDeleteFileList [i].ToString ());
			}
		}
	}
}
