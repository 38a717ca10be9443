/*
 * Runs the menu for one term's lessons as a per-frame state machine driven by the static nCase.
 * Start lays out the lesson tiles and title bar from tables indexed by the selected term, and
 * shows the download and New! markers from the shared version list. Update hides dialogs that do
 * not belong to the current state, then runs that state: 0 polls buttons through Perform, 1
 * confirms and queues downloads, 2 runs DownloadFile, -8 waits for unpacking, -3 and 100 wait for
 * OK, and -4 to -7 wait for the click sound before logging an event and loading a scene. Downloads
 * are taken from the front of a name/address queue. A second pair of lists holds each finished
 * file and its expected MD5 until unpacking ends.
 */
using LitJson;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FW_MainMenuScript : MonoBehaviour
{
	private GameObject goTermLogo;

	/// <summary>
	/// Digit sprites loaded from FW_Image/LessonNum. ReflashDownloadPercent indexes them with
	/// values 0 to 9, so the folder must supply at least ten.
	/// </summary>
	private Sprite[] spNum;

	/// <summary>
	/// Shows the hundreds digit of the download percentage, which ReflashDownloadPercent computes
	/// as nPer / 100 % 10.
	/// </summary>
	private GameObject goDownloadBai;

	/// <summary>
	/// Shows the tens digit, nPer / 10 % 10.
	/// </summary>
	private GameObject goDownloadShi;

	/// <summary>
	/// Shows the units digit, nPer % 10. It is the only digit that is always enabled while progress
	/// is drawn.
	/// </summary>
	private GameObject goDownloadGe;

	/// <summary>
	/// Addresses still to fetch, kept parallel to alDownloadName. Entry 0 is the file being
	/// downloaded now and is removed once it reaches 100 percent.
	/// </summary>
	private ArrayList alDownload;

	private ArrayList alDownloadName;

	/// <summary>
	/// Restart count for the current queue. It is reset only when state 1 builds the queue, so
	/// stall restarts and error restarts for all files in one batch share it.
	/// </summary>
	private int nReDownloadNum;

	/// <summary>
	/// Names of files that finished downloading and wait for their hash check and unpacking. Only
	/// the front entry is ever used, and it is removed on a hash failure or when state -8 ends.
	/// </summary>
	private ArrayList alHasDownloadFileName;

	/// <summary>
	/// Expected MD5 strings, one per entry of alHasDownloadFileName. They are added and removed
	/// together so the two lists stay paired.
	/// </summary>
	private ArrayList alHasDownloadFileMD5;

	/// <summary>
	/// Lesson count for each of the six terms. The counts add up to 20, which matches the 20
	/// entries of v3LessonPos.
	/// </summary>
	public static int[] nLessonNum = new int[]
	{
		4,
		2,
		2,
		2,
		4,
		6
	};

	/// <summary>
	/// Tile positions for all terms laid end to end. The block for term t starts at the sum of
	/// nLessonNum[0..t-1]. For example, term 2 starts at 4 + 2 = 6 and uses entries 6 and 7.
	/// </summary>
	private static Vector3[] v3LessonPos = new Vector3[]
	{
		new Vector3(-3.29f, -0.25f, -0.1f),
		new Vector3(-1.23f, -0.32f, -0.1f),
		new Vector3(0.94f, -0.25f, -0.1f),
		new Vector3(3.15f, -0.25f, -0.1f),
		new Vector3(-1.92f, -0.25f, -0.1f),
		new Vector3(1.95f, -0.25f, -0.1f),
		new Vector3(-1.92f, -0.25f, -0.1f),
		new Vector3(1.95f, -0.25f, -0.1f),
		new Vector3(-1.92f, -0.25f, -0.1f),
		new Vector3(1.95f, -0.25f, -0.1f),
		new Vector3(-3.29f, -0.25f, -0.1f),
		new Vector3(-1.23f, -0.32f, -0.1f),
		new Vector3(0.94f, -0.25f, -0.1f),
		new Vector3(3.15f, -0.25f, -0.1f),
		new Vector3(-3.6f, -0.06f, -0.1f),
		new Vector3(-0.72f, -0.06f, -0.1f),
		new Vector3(2.11f, -0.06f, -0.1f),
		new Vector3(-2.12f, -0.7f, -0.1f),
		new Vector3(0.7f, -0.7f, -0.1f),
		new Vector3(3.52f, -0.7f, -0.1f)
	};

	/// <summary>
	/// Title text for each term, indexed by FW_StartMenuNewScript.m_nSelectIndex from 0 to 5.
	/// </summary>
	public static string[] strTitel = new string[]
	{
		"基 本 弹 奏 指 法",
		"连托、连抹、连勾及刮奏",
		"撮 弦 与 和 弦",
		"摇  指",
		"滑 音 及 按 音",
		"关 于 古 筝"
	};

	/// <summary>
	/// X position given to the "zuo" object for each term. Each value pairs with the same index in
	/// v3RightX. For term 0, -0.985 and 0.915 sit 1.9 apart around x = -0.035.
	/// </summary>
	private static float[] v3LeftX = new float[]
	{
		-0.985f,
		-1.359f,
		-0.84f,
		-0.89f,
		-0.84f,
		-0.63f
	};

	private static float[] v3RightX = new float[]
	{
		0.915f,
		1.289f,
		0.77f,
		0.82f,
		0.77f,
		0.56f
	};

	/// <summary>
	/// X scale given to the "zhong" bar for each term, so it matches the strTitel entry at the same
	/// index. Term 1 has the longest title and gets 2.5.
	/// </summary>
	private static float[] fZhongScal = new float[]
	{
		1.7f,
		2.5f,
		1.4f,
		1.5f,
		1.4f,
		1f
	};

	/// <summary>
	/// Current menu state. It is static, so it keeps its value across scene loads, and Start resets
	/// it to 0.
	/// </summary>
	public static int nCase;

	/// <summary>
	/// Index of the lesson whose download was confirmed, or -1 when none is chosen. It selects the
	/// lesson's five version entries at 1 + nLessonIdx * 5.
	/// </summary>
	public static int nLessonIdx;

	private Sprite[] spLesson;

	/// <summary>
	/// Audio sources on the Main Camera. Index 1 is the click played on every button press, and
	/// states -4 to -7 wait until it stops before changing scene.
	/// </summary>
	private AudioSource[] as00;

	private long lDownloadSize;

	/// <summary>
	/// Current downloader. A new instance is made for each start or restart. The file name and URL
	/// are static on DownLoad, so a restart reuses them.
	/// </summary>
	private DownLoad dl;

	/// <summary>
	/// Time of the last rise in download progress. DownloadFile treats more than 30 seconds without
	/// a rise as a stall.
	/// </summary>
	private float fPercentTime;

	/// <summary>
	/// Highest percentage seen from dl so far. It is compared each frame to detect a rise in
	/// progress.
	/// </summary>
	private int nPercentCount;

	/// <summary>
	/// Position of the current file in the batch. Together with nDownloadSum it forms the "n / sum"
	/// title.
	/// </summary>
	private int nDownloadNum;

	private int nDownloadSum;

	/// <summary>
	/// Index in the version list of the entry to mark as downloaded once unpacking succeeds.
	/// </summary>
	private int nVerIdx;

	/// <summary>
	/// Sets up the menu for the selected term. The order matters: tables are indexed by
	/// m_nSelectIndex, so the index is clamped first. The markers need m_alVerList to hold at least
	/// 1 + 5 * lessonCount entries for this term.
	/// </summary>
	private void Start()
	{
		FW_LoadingNewScript.InitCanvasMatch();
		this.as00 = GameObject.Find("Main Camera").GetComponents<AudioSource>();
		// Any index outside 0 to 5 becomes 0, keeping every six-entry table below in range.
		if (FW_StartMenuNewScript.m_nSelectIndex < 0 || FW_StartMenuNewScript.m_nSelectIndex > 5)
		{
			FW_StartMenuNewScript.m_nSelectIndex = 0;
		}
		Vector3 localScale = GameObject.Find("zhong").transform.localScale;
		localScale.x = FW_MainMenuScript.fZhongScal[FW_StartMenuNewScript.m_nSelectIndex];
		GameObject.Find("zhong").transform.localScale = localScale;
		GameObject.Find("zhong_text").GetComponent<TextMesh>().text = FW_MainMenuScript.strTitel[FW_StartMenuNewScript.m_nSelectIndex];
		Vector3 localPosition = GameObject.Find("zuo").transform.localPosition;
		localPosition.x = FW_MainMenuScript.v3LeftX[FW_StartMenuNewScript.m_nSelectIndex];
		GameObject.Find("zuo").transform.localPosition = localPosition;
		localPosition = GameObject.Find("you").transform.localPosition;
		localPosition.x = FW_MainMenuScript.v3RightX[FW_StartMenuNewScript.m_nSelectIndex];
		GameObject.Find("you").transform.localPosition = localPosition;
		GameObject.Find("loading").GetComponent<SpriteRenderer>().enabled = false;
		// Loads sprites from a folder named after the term index, such as FW_Image/Term03 for term
		// 3. Sprite i goes to tile i.
		this.spLesson = Resources.LoadAll<Sprite>("FW_Image/Term0" + FW_StartMenuNewScript.m_nSelectIndex);
		UnityEngine.Debug.Log("spLesson num = " + this.spLesson.Length);
		// The scene has ten lesson slots. Slots past this term's count are moved off-screen to
		// (-100, 0, -90) rather than destroyed.
		for (int i = 0; i < 10; i++)
		{
			if (i < FW_MainMenuScript.nLessonNum[FW_StartMenuNewScript.m_nSelectIndex])
			{
				GameObject.Find("term00" + i).GetComponent<SpriteRenderer>().sprite = this.spLesson[i];
				Vector3 lessonPosition = GameObject.Find("term00" + i).transform.localPosition;
				// Skips over the earlier terms' positions. For term 3 the offset is 4 + 2 + 2 = 8,
				// so its lessons 0 and 1 use entries 8 and 9.
				int nLessonOffset = 0;
				for (int j = 0; j < FW_StartMenuNewScript.m_nSelectIndex; j++)
				{
					nLessonOffset += FW_MainMenuScript.nLessonNum[j];
				}
				lessonPosition = FW_MainMenuScript.v3LessonPos[i + nLessonOffset];
				GameObject.Find("lesson" + i).transform.localPosition = lessonPosition;
			}
			else
			{
				GameObject.Find("lesson" + i).transform.position = new Vector3(-100f, 0f, -90f);
			}
		}
		this.spNum = Resources.LoadAll<Sprite>("FW_Image/LessonNum");
		UnityEngine.Debug.Log("spNum = " + this.spNum.Length);
		// Builds three digit sprites under Canvas at x = 4, -23 and -43 (units, tens, hundreds).
		// All start hidden until ReflashDownloadPercent draws them.
		this.goDownloadGe = new GameObject();
		this.goDownloadGe.AddComponent<SpriteRenderer>();
		this.goDownloadGe.GetComponent<SpriteRenderer>().sprite = this.spNum[0];
		this.goDownloadGe.transform.parent = GameObject.Find("Canvas").transform;
		this.goDownloadGe.transform.localPosition = new Vector3(4f, -126f, -9502f);
		this.goDownloadGe.transform.localScale = new Vector3(70f, 80f, 1f);
		this.goDownloadGe.name = "DownloadGe";
		this.goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
		this.goDownloadShi = new GameObject();
		this.goDownloadShi.AddComponent<SpriteRenderer>();
		this.goDownloadShi.GetComponent<SpriteRenderer>().sprite = this.spNum[0];
		this.goDownloadShi.transform.parent = GameObject.Find("Canvas").transform;
		this.goDownloadShi.transform.localPosition = new Vector3(-23f, -126f, -9502f);
		this.goDownloadShi.transform.localScale = new Vector3(70f, 80f, 1f);
		this.goDownloadShi.name = "DownloadShi";
		this.goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
		this.goDownloadBai = new GameObject();
		this.goDownloadBai.AddComponent<SpriteRenderer>();
		this.goDownloadBai.GetComponent<SpriteRenderer>().sprite = this.spNum[0];
		this.goDownloadBai.transform.parent = GameObject.Find("Canvas").transform;
		this.goDownloadBai.transform.localPosition = new Vector3(-43f, -126f, -9502f);
		this.goDownloadBai.transform.localScale = new Vector3(70f, 80f, 1f);
		this.goDownloadBai.name = "DownloadBai";
		this.goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
		GameObject.Find("button_quit_push").GetComponent<Renderer>().enabled = false;
		FW_StandScript.HideGameObject(GameObject.Find("notice"));
		FW_StandScript.HideGameObject(GameObject.Find("notice_write"));
		FW_StandScript.HideGameObject(GameObject.Find("diban"));
		FW_StandScript.HideGameObject(GameObject.Find("notice_fileError"));
		FW_StandScript.HideGameObject(GameObject.Find("notice_nonet"));
		// The version list holds one shared entry at index 0 followed by five entries per lesson.
		// Lesson k uses entries k*5+1 to k*5+5. If all five have nDownload 1, both markers are
		// hidden. If any has 2, both the download icon and New! stay visible. Otherwise only New!
		// is hidden and the download icon stays.
		for (int k = 0; k < FW_MainMenuScript.nLessonNum[FW_StartMenuNewScript.m_nSelectIndex]; k++)
		{
			if (((VerInfo)FW_StartMenuNewScript.m_alVerList[k * 5 + 1]).nDownload == 1 && ((VerInfo)FW_StartMenuNewScript.m_alVerList[k * 5 + 2]).nDownload == 1 && ((VerInfo)FW_StartMenuNewScript.m_alVerList[k * 5 + 3]).nDownload == 1 && ((VerInfo)FW_StartMenuNewScript.m_alVerList[k * 5 + 4]).nDownload == 1 && ((VerInfo)FW_StartMenuNewScript.m_alVerList[k * 5 + 5]).nDownload == 1)
			{
				GameObject.Find("download" + k).GetComponent<Renderer>().enabled = false;
				GameObject.Find("New!" + k).GetComponent<Renderer>().enabled = false;
			}
			else if (((VerInfo)FW_StartMenuNewScript.m_alVerList[k * 5 + 1]).nDownload == 2 || ((VerInfo)FW_StartMenuNewScript.m_alVerList[k * 5 + 2]).nDownload == 2 || ((VerInfo)FW_StartMenuNewScript.m_alVerList[k * 5 + 3]).nDownload == 2 || ((VerInfo)FW_StartMenuNewScript.m_alVerList[k * 5 + 4]).nDownload == 2 || ((VerInfo)FW_StartMenuNewScript.m_alVerList[k * 5 + 5]).nDownload == 2)
			{
				continue;
			}
			else
			{
				GameObject.Find("New!" + k).GetComponent<Renderer>().enabled = false;
			}
		}
		// The lists are created empty, and the statics are reset because they survive scene loads.
		// Without this, returning to the menu could resume an old state or lesson index.
		this.alDownload = new ArrayList();
		this.alDownloadName = new ArrayList();
		this.alHasDownloadFileName = new ArrayList();
		this.alHasDownloadFileMD5 = new ArrayList();
		FW_MainMenuScript.nLessonIdx = -1;
		FW_MainMenuScript.nCase = 0;
	}

	/// <summary>
	/// Runs once per frame. The hiding steps run before the switch, so a state change made in the
	/// switch affects the hiding only on the next frame.
	/// </summary>
	private void Update()
	{
		// The percentage digits stay visible only while downloading (state 2) or unpacking (state
		// -8).
		if (FW_MainMenuScript.nCase != 2 && FW_MainMenuScript.nCase != -8)
		{
			this.goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
			this.goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
			this.goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
		}
		if (FW_MainMenuScript.nCase != 2 && FW_MainMenuScript.nCase != -8)
		{
			FW_StandScript.HideGameObject(GameObject.Find("diban"));
		}
		// The OK collider of the file error notice is enabled only in state -3, so clicks on it do
		// nothing in other states.
		if (FW_MainMenuScript.nCase != -3)
		{
			FW_StandScript.HideGameObject(GameObject.Find("notice_fileErrorok"));
			GameObject.Find("notice_fileErrorok").GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			GameObject.Find("notice_fileErrorok").GetComponent<BoxCollider>().enabled = true;
		}
		if (FW_MainMenuScript.nCase != 1)
		{
			FW_StandScript.HideGameObject(GameObject.Find("notice"));
			GameObject.Find("notice_ok").GetComponent<BoxCollider>().enabled = false;
			GameObject.Find("notice_cancel").GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			GameObject.Find("notice_ok").GetComponent<BoxCollider>().enabled = true;
			GameObject.Find("notice_cancel").GetComponent<BoxCollider>().enabled = true;
		}
		if (FW_MainMenuScript.nCase != 5)
		{
			FW_StandScript.HideGameObject(GameObject.Find("notice_write"));
			GameObject.Find("notice_write_ok").GetComponent<BoxCollider>().enabled = false;
		}
		else
		{
			GameObject.Find("notice_write_ok").GetComponent<BoxCollider>().enabled = true;
		}
		// When leaving idle state 0, the tiles go back to unit scale and the quit button to its
		// normal sprite, so no pressed look stays behind.
		if (FW_MainMenuScript.nCase != 0)
		{
			for (int j = 0; j < FW_MainMenuScript.nLessonNum[FW_StartMenuNewScript.m_nSelectIndex]; j++)
			{
				GameObject.Find("lesson" + j).transform.localScale = new Vector3(1f, 1f, 1f);
			}
			GameObject.Find("button_quit_push").GetComponent<SpriteRenderer>().enabled = false;
			GameObject.Find("button_quit").GetComponent<SpriteRenderer>().enabled = true;
		}
		switch (FW_MainMenuScript.nCase)
		{
		// Moves the no-network notice off-screen when its OK is clicked and returns to idle.
		case 100:
			if (FW_StandScript.IsUpBtn(GameObject.Find("notice_nonet_ok")) == 2)
			{
				GameObject.Find("notice_nonet").transform.position = new Vector3(-100f, -100f, 4f);
				this.as00[1].Play();
				FW_MainMenuScript.nCase = 0;
			}
			break;
		// Polls UnZipFloClass.bRun. While it is set, the waiting icon turns at -6 * 20 = -120
		// degrees per second.
		case -8:
			if (!UnZipFloClass.bRun)
			{
				// Shows 100 before reporting, because unpacking ends the file's progress.
				this.ReflashDownloadPercent(100);
				System.Threading.Thread.Sleep(500);
				UnityEngine.Debug.Log("UnZipFloClass.bRun = " + UnZipFloClass.bRun);
				UnityEngine.Object.DestroyObject(UnZipFloClass.goWaitting);
				// If the unpack error text contains "full", the disk-full message is shown. Any
				// other non-empty text shows the general error. In both cases the front finished
				// entry is dropped and the version entry is not marked.
				if (Regex.Matches(UnZipFloClass.m_strException, "full").Count > 0)
				{
					this.goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
					this.goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
					this.goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
					FW_StandScript.ShowGameObject(GameObject.Find("notice_fileError"));
					GameObject.Find("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadDiskFull;
					FW_StandScript.HideGameObject(GameObject.Find("notice_fileErrorok_push"));
					FW_MainMenuScript.nCase = -3;
					this.alHasDownloadFileName.RemoveAt(0);
					this.alHasDownloadFileMD5.RemoveAt(0);
				}
				else if (UnZipFloClass.m_strException != string.Empty)
				{
					this.goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
					this.goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
					this.goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
					FW_StandScript.ShowGameObject(GameObject.Find("notice_fileError"));
					GameObject.Find("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadErroe;
					FW_StandScript.HideGameObject(GameObject.Find("notice_fileErrorok_push"));
					FW_MainMenuScript.nCase = -3;
					this.alHasDownloadFileName.RemoveAt(0);
					this.alHasDownloadFileMD5.RemoveAt(0);
				}
				else
				{
					// Success marks the entry downloaded in two places: in the VerList table by
					// name and in memory at nVerIdx. Start reads the in-memory flag to hide
					// markers on later visits.
					DateBase dateBase = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
					string sqlQuery = string.Concat(new object[]
					{
						"UPDATE VerList SET download = ",
						1,
						" where name = '",
						this.alHasDownloadFileName[0].ToString().Replace("'", "''"),
						"'"
					});
					UnityEngine.Debug.Log(sqlQuery);
					dateBase.ExecuteQuery(sqlQuery);
					dateBase.CloseSqlConnection();
					UnityEngine.Debug.Log("Download to true idx = " + this.nVerIdx);
					((VerInfo)FW_StartMenuNewScript.m_alVerList[this.nVerIdx]).nDownload = 1;
					// The zip path is built before the name is removed from the front of the list.
					string path = FW_StandScript.GetDatePath() + "/" + this.alHasDownloadFileName[0] + ".zip";
					this.alHasDownloadFileName.RemoveAt(0);
					this.alHasDownloadFileMD5.RemoveAt(0);
					FW_MainMenuScript.nCase = 2;
					// The state is already 2 here. If the delete throws, the path goes to
					// alDeleteFileList, and OnApplicationQuit tries the delete again.
					try
					{
						System.Threading.Thread.Sleep(500);
						File.Delete(path);
					}
					catch (Exception ex)
					{
						UnityEngine.Debug.Log("delete erroe: " + ex.ToString());
						FW_LoadingNewScript.alDeleteFileList.Add(path);
					}
					// An empty queue means the whole batch is done: the lesson's markers are
					// hidden and the success text is shown through state -3. Otherwise the counter
					// advances and the next file starts while staying in state 2.
					if (this.alDownloadName.Count == 0)
					{
						GameObject.Find("download" + FW_MainMenuScript.nLessonIdx).GetComponent<Renderer>().enabled = false;
						GameObject.Find("New!" + FW_MainMenuScript.nLessonIdx).GetComponent<Renderer>().enabled = false;
						this.goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
						this.goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
						this.goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
						FW_StandScript.ShowGameObject(GameObject.Find("notice_fileError"));
						GameObject.Find("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadSuccess;
						FW_StandScript.HideGameObject(GameObject.Find("notice_fileErrorok_push"));
						FW_MainMenuScript.nCase = -3;
					}
					else
					{
						this.nDownloadNum++;
						GameObject.Find("Download_Text").GetComponent<TextMesh>().text = string.Concat(new object[]
						{
							FW_WordSources.strDownloadTitle,
							" ",
							this.nDownloadNum,
							" / ",
							this.nDownloadSum
						});
						// Any leftover file with the same name is removed first, so the new
						// download starts from an empty file.
						DownLoad.StrFileName = FW_StandScript.GetDatePath() + "/" + this.alDownloadName[0] + ".zip";
						UnityEngine.Debug.Log(DownLoad.StrFileName);
						if (File.Exists(DownLoad.StrFileName))
						{
							File.Delete(DownLoad.StrFileName);
						}
						DownLoad.StrUrl = this.alDownload[0].ToString();
						UnityEngine.Debug.Log(DownLoad.StrUrl);
						this.dl.Init();
						this.dl.OneThread();
						// Resets the stall watch for the new file.
						this.fPercentTime = Time.time;
						this.nPercentCount = this.dl.percent;
					}
				}
			}
			else
			{
				UnZipFloClass.goWaitting.transform.Rotate(new Vector3(0f, 0f, -6f * Time.deltaTime * 20f));
			}
			break;
		// States -7, -6, -5 and -4 share one pattern: wait for the click to finish, queue a JSON
		// event with the term index, a timestamp and the session identifiers, then load the target
		// scene.
		case -7:
			if (!this.as00[1].isPlaying)
			{
				JsonData jsonData = new JsonData();
				jsonData["type"] = "testStart";
				jsonData["termIdx"] = FW_StartMenuNewScript.m_nSelectIndex;
				// The timestamp is the whole number of seconds from a fixed base time to now, cast
				// to int and sent as a string.
				DateTime d = Convert.ToDateTime("1970-1-1 08:00:00");
				TimeSpan timeSpan = DateTime.Now.Subtract(d);
				jsonData["testTime"] = ((int)timeSpan.TotalSeconds).ToString();
				jsonData["UID"] = FW_LoadingNewScript.m_strUID;
				jsonData["SID"] = FW_LoadingNewScript.m_nSID;
				jsonData["IP"] = FW_LoadingNewScript.m_strIP;
				FW_LoadingNewScript.ufs.AddNewJsonData(jsonData.ToJson());
				GameObject.Find("loading").GetComponent<SpriteRenderer>().enabled = true;
				System.Threading.Thread.Sleep(100);
				SceneManager.LoadScene("IntegrativingScene");
			}
			break;
		case -6:
			if (!this.as00[1].isPlaying)
			{
				JsonData jsonData2 = new JsonData();
				jsonData2["type"] = "termClose";
				jsonData2["termIdx"] = FW_StartMenuNewScript.m_nSelectIndex;
				DateTime d2 = Convert.ToDateTime("1970-1-1 08:00:00");
				TimeSpan timeSpan2 = DateTime.Now.Subtract(d2);
				jsonData2["closeTime"] = ((int)timeSpan2.TotalSeconds).ToString();
				jsonData2["UID"] = FW_LoadingNewScript.m_strUID;
				jsonData2["SID"] = FW_LoadingNewScript.m_nSID;
				jsonData2["IP"] = FW_LoadingNewScript.m_strIP;
				FW_LoadingNewScript.ufs.AddNewJsonData(jsonData2.ToJson());
				SceneManager.LoadScene("FW_StartMenu");
			}
			break;
		case -5:
			if (!this.as00[1].isPlaying)
			{
				JsonData jsonData3 = new JsonData();
				jsonData3["type"] = "writeAllStart";
				jsonData3["termIdx"] = FW_StartMenuNewScript.m_nSelectIndex;
				DateTime d3 = Convert.ToDateTime("1970-1-1 08:00:00");
				TimeSpan timeSpan3 = DateTime.Now.Subtract(d3);
				jsonData3["writeAllTime"] = ((int)timeSpan3.TotalSeconds).ToString();
				jsonData3["UID"] = FW_LoadingNewScript.m_strUID;
				jsonData3["SID"] = FW_LoadingNewScript.m_nSID;
				jsonData3["IP"] = FW_LoadingNewScript.m_strIP;
				FW_LoadingNewScript.ufs.AddNewJsonData(jsonData3.ToJson());
				GameObject.Find("loading").GetComponent<SpriteRenderer>().enabled = true;
				System.Threading.Thread.Sleep(100);
				SceneManager.LoadScene("XieZiTest");
			}
			break;
		case -4:
			if (!this.as00[1].isPlaying)
			{
				JsonData jsonData4 = new JsonData();
				jsonData4["type"] = "lessonStart";
				jsonData4["termIdx"] = FW_StartMenuNewScript.m_nSelectIndex;
				// Only the lesson-start event also carries the lesson index that Perform stored.
				jsonData4["lessonIdx"] = FW_LessonMenuScript.m_nLessonIdx;
				DateTime d4 = Convert.ToDateTime("1970-1-1 08:00:00");
				TimeSpan timeSpan4 = DateTime.Now.Subtract(d4);
				jsonData4["startTime"] = ((int)timeSpan4.TotalSeconds).ToString();
				jsonData4["UID"] = FW_LoadingNewScript.m_strUID;
				jsonData4["SID"] = FW_LoadingNewScript.m_nSID;
				jsonData4["IP"] = FW_LoadingNewScript.m_strIP;
				FW_LoadingNewScript.ufs.AddNewJsonData(jsonData4.ToJson());
				SceneManager.LoadScene("FW_LessonMenu");
			}
			break;
		case -3:
			// Returns to idle when the notice's OK is released. The same notice is used for error
			// and success messages.
			if (FW_StandScript.IsUpBtn(GameObject.Find("notice_fileErrorok")) == 2)
			{
				this.as00[1].Play();
				FW_StandScript.HideGameObject(GameObject.Find("notice_fileError"));
				FW_MainMenuScript.nCase = 0;
			}
			break;
		case 0:
			// Idle: Perform polls the lesson tiles and menu buttons.
			this.Perform();
			break;
		// State 1 is the confirm dialog. On OK, the download queue is filled in order: the shared
		// entry 0 of the version list first, then the lesson's entries 1 to 5, and only entries
		// whose nDownload is not 1 are added. nDownloadSum is fixed from this count for the "n /
		// sum" title.
		case 1:
			if (FW_StandScript.IsUpBtn(GameObject.Find("notice_ok")) == 2)
			{
				this.as00[1].Play();
				UnityEngine.Debug.Log("FW_StandScript.IsUpBtn(GameObject.Find(notice_ok)) == 2");
				FW_StandScript.ShowGameObject(GameObject.Find("diban"));
				FW_StandScript.HideGameObject(GameObject.Find("notice"));
				FW_StandScript.ShowGameObject(GameObject.Find("DownloadGe"));
				this.alDownload.Clear();
				this.alDownloadName.Clear();
				// nVerIdx is overwritten here by each missing entry. DownloadFile sets it
				// again from the file name when each download completes.
				if (((VerInfo)FW_StartMenuNewScript.m_alVerList[0]).nDownload != 1)
				{
					this.nVerIdx = 0;
					this.alDownloadName.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[0]).strName);
					this.alDownload.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[0]).strAddr);
					UnityEngine.Debug.Log(((VerInfo)FW_StartMenuNewScript.m_alVerList[0]).strAddr);
				}
				if (((VerInfo)FW_StartMenuNewScript.m_alVerList[1 + FW_MainMenuScript.nLessonIdx * 5]).nDownload != 1)
				{
					this.nVerIdx = 1 + FW_MainMenuScript.nLessonIdx * 5;
					this.alDownloadName.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[1 + FW_MainMenuScript.nLessonIdx * 5]).strName);
					this.alDownload.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[1 + FW_MainMenuScript.nLessonIdx * 5]).strAddr);
					UnityEngine.Debug.Log(((VerInfo)FW_StartMenuNewScript.m_alVerList[1 + FW_MainMenuScript.nLessonIdx * 5]).strAddr);
				}
				if (((VerInfo)FW_StartMenuNewScript.m_alVerList[2 + FW_MainMenuScript.nLessonIdx * 5]).nDownload != 1)
				{
					this.nVerIdx = 2 + FW_MainMenuScript.nLessonIdx * 5;
					this.alDownloadName.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[2 + FW_MainMenuScript.nLessonIdx * 5]).strName);
					this.alDownload.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[2 + FW_MainMenuScript.nLessonIdx * 5]).strAddr);
					UnityEngine.Debug.Log(((VerInfo)FW_StartMenuNewScript.m_alVerList[2 + FW_MainMenuScript.nLessonIdx * 5]).strAddr);
				}
				if (((VerInfo)FW_StartMenuNewScript.m_alVerList[3 + FW_MainMenuScript.nLessonIdx * 5]).nDownload != 1)
				{
					this.nVerIdx = 3 + FW_MainMenuScript.nLessonIdx * 5;
					this.alDownloadName.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[3 + FW_MainMenuScript.nLessonIdx * 5]).strName);
					this.alDownload.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[3 + FW_MainMenuScript.nLessonIdx * 5]).strAddr);
					UnityEngine.Debug.Log(((VerInfo)FW_StartMenuNewScript.m_alVerList[3 + FW_MainMenuScript.nLessonIdx * 5]).strAddr);
				}
				if (((VerInfo)FW_StartMenuNewScript.m_alVerList[4 + FW_MainMenuScript.nLessonIdx * 5]).nDownload != 1)
				{
					this.nVerIdx = 4 + FW_MainMenuScript.nLessonIdx * 5;
					this.alDownloadName.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[4 + FW_MainMenuScript.nLessonIdx * 5]).strName);
					this.alDownload.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[4 + FW_MainMenuScript.nLessonIdx * 5]).strAddr);
					UnityEngine.Debug.Log(((VerInfo)FW_StartMenuNewScript.m_alVerList[4 + FW_MainMenuScript.nLessonIdx * 5]).strAddr);
				}
				if (((VerInfo)FW_StartMenuNewScript.m_alVerList[5 + FW_MainMenuScript.nLessonIdx * 5]).nDownload != 1)
				{
					this.nVerIdx = 5 + FW_MainMenuScript.nLessonIdx * 5;
					this.alDownloadName.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[5 + FW_MainMenuScript.nLessonIdx * 5]).strName);
					this.alDownload.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[5 + FW_MainMenuScript.nLessonIdx * 5]).strAddr);
					UnityEngine.Debug.Log(((VerInfo)FW_StartMenuNewScript.m_alVerList[5 + FW_MainMenuScript.nLessonIdx * 5]).strAddr);
				}
				UnityEngine.Debug.Log("alDownload count = " + this.alDownload.Count);
				// The title starts at 1 / sum. For example, with three missing files it reads "1 /
				// 3".
				this.nDownloadNum = 1;
				this.nDownloadSum = this.alDownload.Count;
				GameObject.Find("Download_Text").GetComponent<TextMesh>().text = string.Concat(new object[]
				{
					FW_WordSources.strDownloadTitle,
					" ",
					this.nDownloadNum,
					" / ",
					this.nDownloadSum
				});
				// The static file name and URL must be set before Init and OneThread start the
				// transfer for the first queued file.
				this.dl = new DownLoad();
				DownLoad.StrFileName = FW_StandScript.GetDatePath() + "/" + this.alDownloadName[0] + ".zip";
				UnityEngine.Debug.Log(DownLoad.StrFileName);
				if (File.Exists(DownLoad.StrFileName))
				{
					File.Delete(DownLoad.StrFileName);
				}
				DownLoad.StrUrl = this.alDownload[0].ToString();
				UnityEngine.Debug.Log(DownLoad.StrUrl);
				FW_MainMenuScript.nCase = 2;
				// The restart budget is reset once for the whole batch, not for each file.
				this.nReDownloadNum = 0;
				this.fPercentTime = Time.time;
				this.nPercentCount = this.dl.percent;
				this.dl.Init();
				this.dl.OneThread();
			}
			else if (FW_StandScript.IsUpBtn(GameObject.Find("notice_cancel")) == 2)
			{
				this.as00[1].Play();
				UnityEngine.Debug.Log("(FW_StandScript.IsUpBtn(GameObject.Find(notice_cancel)) == 2)");
				FW_StandScript.HideGameObject(GameObject.Find("notice"));
				// Cancel clears the chosen lesson so no later state uses it.
				FW_MainMenuScript.nLessonIdx = -1;
				FW_MainMenuScript.nCase = 0;
			}
			break;
		case 2:
			this.DownloadFile();
			break;
		case 3:
			// Logs the actual and expected MD5 of every finished file. This branch only logs and
			// never changes state.
			for (int i = 0; i < this.alHasDownloadFileName.Count; i++)
			{
				UnityEngine.Debug.Log(string.Concat(new string[]
				{
					FW_StandScript.GetDatePath(),
					"/",
					this.alHasDownloadFileName[i].ToString(),
					".zip"
				}));
				UnityEngine.Debug.Log(UnZipFloClass.GetMD5HashFromFile(string.Concat(new string[]
				{
					FW_StandScript.GetDatePath(),
					"/",
					this.alHasDownloadFileName[i].ToString(),
					".zip"
				})));
				UnityEngine.Debug.Log(this.alHasDownloadFileMD5[i].ToString());
			}
			break;
		// A state with no action.
		case 4:
			break;
		case 5:
			// Closes the writing notice and returns to idle. On the next frame, the first step of
			// Update hides the backdrop again because the state is no longer 2 or -8.
			if (FW_StandScript.IsUpBtn(GameObject.Find("notice_write_ok")) == 2)
			{
				this.as00[1].Play();
				UnityEngine.Debug.Log("FW_StandScript.IsUpBtn(GameObject.Find(notice_ok)) == 2");
				FW_StandScript.ShowGameObject(GameObject.Find("diban"));
				FW_StandScript.HideGameObject(GameObject.Find("notice"));
				FW_StandScript.ShowGameObject(GameObject.Find("DownloadGe"));
				FW_MainMenuScript.nCase = 0;
			}
			break;
		}
	}

	/// <summary>
	/// Runs each frame in state 2. In order, it watches for a stall, handles completion or a
	/// reported error, then checks the cancel button. The stall branch and the completion branch
	/// return early, so cancel is not checked on those frames.
	/// </summary>
	private void DownloadFile()
	{
		// Any rise in the percentage resets the 30-second stall timer.
		if (this.nPercentCount < this.dl.percent)
		{
			this.nPercentCount = this.dl.percent;
			this.fPercentTime = Time.time;
		}
		else if (Time.time - this.fPercentTime > 30f)
		{
			// A stall is restarted while the counter is 0 to 5, so six restarts are possible. The
			// error path below gives up once the counter reaches 5, and both paths share the
			// counter.
			if (this.nReDownloadNum <= 5)
			{
				// The old worker's run flag is cleared before a new DownLoad instance starts on
				// the same static file name and URL.
				this.dl.m_bRun = false;
				Thread.Sleep(500);
				this.nReDownloadNum++;
				UnityEngine.Debug.Log(DownLoad.StrFileName);
				this.dl = new DownLoad();
				UnityEngine.Debug.Log(DownLoad.StrUrl);
				this.fPercentTime = Time.time;
				this.dl.percent = 0;
				this.nPercentCount = this.dl.percent;
				this.dl.Init();
				this.dl.OneThread();
				return;
			}
			else
			{
				this.dl.m_bRun = false;
				Thread.Sleep(100);
				FW_StandScript.ShowGameObject(GameObject.Find("notice_fileError"));
				GameObject.Find("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadErroe;
				FW_StandScript.HideGameObject(GameObject.Find("notice_fileErrorok_push"));
				if (File.Exists(DownLoad.StrFileName))
				{
					File.Delete(DownLoad.StrFileName);
				}
				this.goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
				this.goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
				this.goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
				FW_MainMenuScript.nCase = -3;
				return;
			}
		}
		// At 100 percent: record the finished file, find its version entry, remove it from the
		// pending queue, check its MD5, then start unpacking.
		if (this.dl.percent == 100)
		{
			this.ReflashDownloadPercent(this.dl.percent);
			this.alHasDownloadFileName.Add(this.alDownloadName[0].ToString());
			// The name is matched against entry 0 and then against entries 1 to 5 of the selected
			// lesson. nVerIdx records which version list entry to mark as downloaded once
			// unpacking succeeds in state -8.
			if (this.alDownloadName[0].ToString() == ((VerInfo)FW_StartMenuNewScript.m_alVerList[0]).strName)
			{
				this.nVerIdx = 0;
				this.alHasDownloadFileMD5.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[0]).strMD5);
			}
			else if (this.alDownloadName[0].ToString() == ((VerInfo)FW_StartMenuNewScript.m_alVerList[1 + FW_MainMenuScript.nLessonIdx * 5]).strName)
			{
				this.nVerIdx = 1 + FW_MainMenuScript.nLessonIdx * 5;
				this.alHasDownloadFileMD5.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[1 + FW_MainMenuScript.nLessonIdx * 5]).strMD5);
			}
			else if (this.alDownloadName[0].ToString() == ((VerInfo)FW_StartMenuNewScript.m_alVerList[2 + FW_MainMenuScript.nLessonIdx * 5]).strName)
			{
				this.nVerIdx = 2 + FW_MainMenuScript.nLessonIdx * 5;
				this.alHasDownloadFileMD5.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[2 + FW_MainMenuScript.nLessonIdx * 5]).strMD5);
			}
			else if (this.alDownloadName[0].ToString() == ((VerInfo)FW_StartMenuNewScript.m_alVerList[3 + FW_MainMenuScript.nLessonIdx * 5]).strName)
			{
				this.nVerIdx = 3 + FW_MainMenuScript.nLessonIdx * 5;
				this.alHasDownloadFileMD5.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[3 + FW_MainMenuScript.nLessonIdx * 5]).strMD5);
			}
			else if (this.alDownloadName[0].ToString() == ((VerInfo)FW_StartMenuNewScript.m_alVerList[4 + FW_MainMenuScript.nLessonIdx * 5]).strName)
			{
				this.nVerIdx = 4 + FW_MainMenuScript.nLessonIdx * 5;
				this.alHasDownloadFileMD5.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[4 + FW_MainMenuScript.nLessonIdx * 5]).strMD5);
			}
			else if (this.alDownloadName[0].ToString() == ((VerInfo)FW_StartMenuNewScript.m_alVerList[5 + FW_MainMenuScript.nLessonIdx * 5]).strName)
			{
				this.nVerIdx = 5 + FW_MainMenuScript.nLessonIdx * 5;
				this.alHasDownloadFileMD5.Add(((VerInfo)FW_StartMenuNewScript.m_alVerList[5 + FW_MainMenuScript.nLessonIdx * 5]).strMD5);
			}
			// The file leaves the pending queue before the check, so a file that fails the check
			// is not fetched again in this batch.
			this.alDownloadName.RemoveAt(0);
			this.alDownload.RemoveAt(0);
			UnityEngine.Debug.Log(FW_StandScript.GetDatePath() + "/" + this.alHasDownloadFileName[0] + ".zip");
			// files[0] is the zip to unpack and files[1] is the folder it is extracted into.
			string[] files = new string[]
			{
				FW_StandScript.GetDatePath() + "/" + this.alHasDownloadFileName[0] + ".zip",
				FW_StandScript.GetDatePath()
			};
			UnityEngine.Debug.Log(FW_StandScript.GetDatePath() + "/" + this.alHasDownloadFileName[0] + ".zip");
			UnityEngine.Debug.Log(FW_StandScript.GetDatePath() + "/");
			string strActualMD5 = UnZipFloClass.GetMD5HashFromFile(files[0]);
			// A missing expected hash becomes an empty string, and the check below treats that as
			// a mismatch.
			string strExpectedMD5 = (this.alHasDownloadFileMD5.Count > 0) ? Convert.ToString(this.alHasDownloadFileMD5[0]) : string.Empty;
			// The hashes are trimmed and compared without regard to case, so upper- and lowercase
			// hex strings match. An empty hash on either side counts as a failure.
			if (string.IsNullOrEmpty(strActualMD5) || string.IsNullOrEmpty(strExpectedMD5) || !string.Equals(strActualMD5.Trim(), strExpectedMD5.Trim(), StringComparison.OrdinalIgnoreCase))
			{
				UnityEngine.Debug.Log("MD5 mismatch: " + strActualMD5 + " / " + strExpectedMD5);
				FW_StandScript.ShowGameObject(GameObject.Find("notice_fileError"));
				GameObject.Find("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadErroe;
				FW_StandScript.HideGameObject(GameObject.Find("notice_fileErrorok_push"));
				try
				{
					if (File.Exists(files[0]))
					{
						File.Delete(files[0]);
					}
				}
				catch (Exception ex)
				{
					UnityEngine.Debug.Log("delete erroe: " + ex.ToString());
					FW_LoadingNewScript.alDeleteFileList.Add(files[0]);
				}
				// Drops the front finished entry and its hash so the two lists stay paired.
				this.alHasDownloadFileName.RemoveAt(0);
				if (this.alHasDownloadFileMD5.Count > 0)
				{
					this.alHasDownloadFileMD5.RemoveAt(0);
				}
				this.goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
				this.goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
				this.goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
				FW_MainMenuScript.nCase = -3;
				return;
			}
			// Starts unpacking into the data folder. State -8 then polls UnZipFloClass.bRun each
			// frame until it clears.
			new UnZipFloClass().unZipFile(files[0], files[1], this.alHasDownloadFileName[0].ToString(), FW_StartMenuNewScript.m_nSelectIndex);
			UnityEngine.Debug.Log("FileProperties[1]");
			FW_MainMenuScript.nCase = -8;
			return;
		}
		else if (this.dl.percent == -1)
		{
			if (this.nReDownloadNum >= 5)
			{
				FW_StandScript.ShowGameObject(GameObject.Find("notice_fileError"));
				// Error text containing "full" shows the disk-full message. Any other error shows
				// the general message.
				if (Regex.Matches(DownLoad.m_strException, "full").Count > 0)
				{
					GameObject.Find("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadDiskFull;
				}
				else
				{
					GameObject.Find("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadErroe;
				}
				FW_StandScript.HideGameObject(GameObject.Find("notice_fileErrorok_push"));
				if (File.Exists(DownLoad.StrFileName))
				{
					File.Delete(DownLoad.StrFileName);
				}
				this.goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
				this.goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
				this.goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
				FW_MainMenuScript.nCase = -3;
				return;
			}
			// Retries the same file with a new downloader and resets the progress watch to 0.
			this.nReDownloadNum++;
			UnityEngine.Debug.Log(DownLoad.StrFileName);
			this.dl = new DownLoad();
			UnityEngine.Debug.Log(DownLoad.StrUrl);
			this.fPercentTime = Time.time;
			this.dl.percent = 0;
			this.nPercentCount = this.dl.percent;
			this.dl.Init();
			this.dl.OneThread();
		}
		// Cancel stops the worker, shows the lesson's download marker again and deletes the
		// partial file. The queue is left as is, and state 1 clears it on the next confirm.
		if (FW_StandScript.IsUpBtn(GameObject.Find("download_cancel")) == 2)
		{
			GameObject.Find("download" + FW_MainMenuScript.nLessonIdx).GetComponent<Renderer>().enabled = true;
			this.goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
			this.goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
			this.goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
			this.dl.m_bRun = false;
			FW_MainMenuScript.nCase = 0;
			Thread.Sleep(100);
			if (File.Exists(DownLoad.StrFileName))
			{
				File.Delete(DownLoad.StrFileName);
			}
		}
		else
		{
			// A percentage of -1 is ignored by ReflashDownloadPercent, so the digits keep their
			// last value.
			this.ReflashDownloadPercent(this.dl.percent);
		}
	}

	/// <summary>
	/// Runs in idle state 0 and turns button releases into state changes.
	/// </summary>
	private void Perform()
	{
		for (int i = 0; i < FW_MainMenuScript.nLessonNum[FW_StartMenuNewScript.m_nSelectIndex]; i++)
		{
			if (FW_StandScript.IsUpBtn(GameObject.Find("lesson" + i)) == 2)
			{
				// A visible download marker means the lesson still has missing files. The click
				// opens the confirm dialog (state 1) and remembers the lesson. Otherwise the
				// lesson is stored for FW_LessonMenuScript and state -4 loads it.
				if (GameObject.Find("download" + i).GetComponent<Renderer>().enabled)
				{
					this.as00[1].Play();
					FW_StandScript.ShowGameObject(GameObject.Find("notice"));
					GameObject.Find("notice_ok_push").GetComponent<Renderer>().enabled = false;
					GameObject.Find("notice_cancel_push").GetComponent<Renderer>().enabled = false;
					FW_MainMenuScript.nLessonIdx = i;
					FW_MainMenuScript.nCase = 1;
				}
				else
				{
					this.as00[1].Play();
					FW_LessonMenuScript.m_nSelectIndex = FW_StartMenuNewScript.m_nSelectIndex;
					FW_LessonMenuScript.m_nLessonIdx = i;
					FW_MainMenuScript.nCase = -4;
				}
			}
		}
		// Quit or Escape goes through state -6, which waits for the click sound. The button with
		// the escaped name loads its scene at once and stores this menu's scene name to return to.
		if (FW_StandScript.IsUpBtn(GameObject.Find("button_quit")) == 2 || Input.GetKeyUp(KeyCode.Escape))
		{
			this.as00[1].Play();
			FW_MainMenuScript.nCase = -6;
		}
		else if (FW_StandScript.IsUpBtn(GameObject.Find("\u4f5c\u54c1")) == 2)
		{
			this.as00[1].Play();
			knowledge.LH_GlobalParagram.sceneName_Manage = "FW_MainMenu";
			SceneManager.LoadScene("myzuoping");
		}
	}

	/// <summary>
	/// Draws a percentage as up to three digit sprites. Example: 5 shows only "5"; 45 shows "4" and
	/// "5"; 60 shows "6" and "0"; 100 shows all three digits. Negative values return early and
	/// leave the digits unchanged.
	/// </summary>
	private void ReflashDownloadPercent(int nPer)
	{
		if (nPer < 0)
		{
			return;
		}
		int nShow = nPer % 10;
		this.goDownloadGe.GetComponent<SpriteRenderer>().sprite = this.spNum[nShow];
		this.goDownloadGe.GetComponent<SpriteRenderer>().enabled = true;
		nShow = nPer / 10 % 10;
		this.goDownloadShi.GetComponent<SpriteRenderer>().sprite = this.spNum[nShow];
		// The tens digit is hidden only when it is 0 and the value is below 100, so 100 still
		// shows its middle zero.
		if (nShow != 0 || nPer >= 100)
		{
			this.goDownloadShi.GetComponent<SpriteRenderer>().enabled = true;
		}
		else
		{
			this.goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
		}
		nShow = nPer / 100 % 10;
		this.goDownloadBai.GetComponent<SpriteRenderer>().sprite = this.spNum[nShow];
		// The hundreds digit appears only at exactly 100.
		if (nPer == 100)
		{
			this.goDownloadBai.GetComponent<SpriteRenderer>().enabled = true;
		}
		else
		{
			this.goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	/// <summary>
	/// Tries again the deletes that failed earlier and were queued in alDeleteFileList. Paths that
	/// no longer exist are skipped.
	/// </summary>
	private void OnApplicationQuit()
	{
		for (int i = 0; i < FW_LoadingNewScript.alDeleteFileList.Count; i++)
		{
			UnityEngine.Debug.Log(FW_LoadingNewScript.alDeleteFileList[i].ToString());
			if (File.Exists(FW_LoadingNewScript.alDeleteFileList[i].ToString()))
			{
				File.Delete(FW_LoadingNewScript.alDeleteFileList[i].ToString());
			}
		}
	}
}
