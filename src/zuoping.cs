/*
 * Runs a Unity screen that lists the player's works and acts on them. It lists local recordings
 * read from the SQLite RecordList table, and songs and videos fetched from the server's song.php
 * endpoint. It can play a work through up to four layered AudioSources, upload a local recording,
 * push or delete a server entry, and page through review remarks. Update drives everything once
 * per frame: GetSC sends any pending request, then Choise (or Noticupload while a notice is open)
 * handles the click under the pointer, and the PlaySound and UpLoadwww state machines advance
 * their loads. Click handlers and coroutines talk only through integer state fields that later
 * frames consume. Row objects are named "works"+i, "upload"+i and "video"+i, and that numeric
 * suffix is the index back into the matching list.
 */
using UnityEngine;
using System.Collections;
using Mono.Data.Sqlite;
using System.Collections.Generic;
using System.Threading;
using LitJson;
using System.IO;
using System.Text;
using UnityEngine.UI;
using System;
using KnowledgeConstant = knowledge.LH_GlobalParagram;

/// <summary>
/// Every handler finds scene objects by name and reaches into prefab rows by fixed child index.
/// Child 5 of a works row and child 7 of an upload row hold the play sprite, and child 9 of an
/// upload or video row is the push button. Reordering a prefab's children changes which element
/// each handler touches.
/// </summary>
public class zuoping : MonoBehaviour
{
	public static string UploadFile;
	public static byte[] byte_load;

	public static int isWrong;
	int j;

	/// <summary>
	/// Every click handler in Choise and Noticupload plays this on mouse-down over its collider,
	/// and then acts on mouse-up.
	/// </summary>
	public AudioSource Click;
	/// <summary>
	/// Filled by LoadRecordList in table order. Position i matches the row named "works"+i, and the
	/// playnum, num and deletenum values parsed from those names index into it.
	/// </summary>
	private List<Record> RecordSongList = new List<Record>();
	private List<Refile> RefileSongList = new List<Refile>();
	private List<background> backgroundlist = new List<background>();
	//上传作品sogn接口队列
	private List<song> song = new List<song>();
	/// <summary>
	/// Filled by VideoPost the same way as song. The handlers read video[0].Refile and
	/// video[0].Refile_remark by the "video"+i row number.
	/// </summary>
	private List<video> video = new List<video>();
	/// <summary>
	/// Raycast result shared by Choise and Noticupload. Each handler compares hit.collider.name
	/// against a fixed object name.
	/// </summary>
	RaycastHit hit;
	/// <summary>
	/// luying, shangchuan and mvideo are the three list panels. Each tab handler activates one of
	/// them and deactivates the other two.
	/// </summary>
	public GameObject luying;
	public GameObject shangchuan;
	/// <summary>
	/// Up and Down page the local list. isup and isdown page the server list.
	/// </summary>
	public GameObject Up;
	public GameObject Down;
	public GameObject isup;
	public GameObject isdown;
	public GameObject DelteMusic;
	public GameObject isUP;
	public GameObject joinclass;
	public GameObject UpdateSong;
	/// <summary>
	/// zhezhao is switched on together with every popup and switched off when the popup closes.
	/// </summary>
	public GameObject zhezhao;
	public GameObject tuisong;
	public GameObject pinglun;
	public GameObject left;
	public GameObject right;
	/// <summary>
	/// Switched on when the current list has no rows and off when it has some.
	/// </summary>
	public GameObject lvzhi;
	public GameObject mshangchuan;
	public GameObject mvideo;
	/// <summary>
	/// Zero-based page of the local list. It is reset to 0 every time LoadRecordList rebuilds the
	/// rows.
	/// </summary>
	int fanye = 0;
	/// <summary>
	/// Zero-based page of the upload or video list. SendPost and VideoPost reset it to 0.
	/// </summary>
	int iffanye = 0;
	/// <summary>
	/// Entry count of the last song or video response. The upload paging arrows use it for
	/// whichever list was loaded last.
	/// </summary>
	int SongCount = 0;
	int RecordCount = 0;
	/// <summary>
	/// True sends input to Choise and false sends it to Noticupload. It is set false while a fetch
	/// or an upload is running, so list clicks are ignored until the coroutine or state machine
	/// sets it back.
	/// </summary>
	bool isNoticUp = true;
	/// <summary>
	/// Request code read by GetSC: 1 fetches songs, 2 deletes a song, 3 pushes a song, 4 fetches
	/// videos, 5 deletes a video and 6 pushes a video. GetSC sets it to -1 once the request starts,
	/// so each request is sent only once.
	/// </summary>
	int Getshangchuang;
	int ischuangchuan;
	/// <summary>
	/// Sent as the display field of a push request. 推送_ok sets it to 1 and 推送_cancle sets it to 0.
	/// </summary>
	int istuisong;
	int isbendi;
	/// <summary>
	/// Name of the row whose delete button was clicked. Its prefix decides which list 确认01 deletes
	/// from.
	/// </summary>
	string deletename;
	int isUpload;
	/// <summary>
	/// www1 loads the main track and www2 to www4 load up to three accompaniment tracks. PlaySound
	/// turns them into the clips of one to four.
	/// </summary>
	WWW www1;
	WWW www2;
	WWW www3;
	WWW www4;
	public AudioSource one;
	public AudioSource two;
	public AudioSource three;
	public AudioSource four;
	/// <summary>
	/// Holds the recording decoded from isUpwww so it can be converted to mp3 bytes before upload.
	/// </summary>
	public AudioSource UploadSource;
	WWW isUpwww;
	public GameObject NoticUP;
	public GameObject wangluo;
	/// <summary>
	/// List index of the row currently loading or playing. Set from the clicked row's name.
	/// </summary>
	int playnum;
	/// <summary>
	/// PlaySound state. 1 (local) and 3 (server) wait for loads; 2, 4 and 5 start the sources; 0
	/// and -1 wait for the main track to end; 8 matches no case and is left after playback ends.
	/// </summary>
	int isplay;
	/// <summary>
	/// PlaySound runs only while this is 1. It is set back to 0 when the main track stops or a tab
	/// switch stops playback.
	/// </summary>
	int isPlaySound;
	/// <summary>
	/// The pause branches in Choise act only when this is 1. Every start and stop path resets it to
	/// 0.
	/// </summary>
	int isplaypause = 0;
	/// <summary>
	/// UpLoadwww runs only while this is 1. It is set to -1 when an upload succeeds or fails.
	/// </summary>
	int isUpSD = 0;
	/// <summary>
	/// Accumulates frame time in PlaySound state 5 until the accompaniment start delay has passed.
	/// </summary>
	float playtime;
	/// <summary>
	/// Each flag becomes 1 once its track is loaded or is not needed. All four must be 1 before
	/// PlaySound leaves a loading state.
	/// </summary>
	int iswww1 = 0;
	int iswww2 = 0;
	int iswww3 = 0;
	int iswww4 = 0;
	/// <summary>
	/// UpLoadwww state: 1 waits for the local file, 5 starts the upload, 6 parses the reply, 4
	/// greys out the upload button, and -1 is finished.
	/// </summary>
	int isUploadSound;
	/// <summary>
	/// Row index of the work being deleted. GetSC cases 2 and 5 read it to pick the server ID.
	/// </summary>
	int deletenum;
	/// <summary>
	/// Row index of the work being uploaded or pushed. It indexes RecordSongList on upload and
	/// song[0] or video[0] on push.
	/// </summary>
	int num;
	/// <summary>
	/// Row index whose remarks are open in the review popup.
	/// </summary>
	int pinglunnum;
	public GameObject huangc;
	public static string UpLoadstr = null;
	/// <summary>
	/// mp3 bytes sent by the byte upload path on platforms other than iPhone.
	/// </summary>
	byte[] linshiby;
	/// <summary>
	/// Upload URL with its query string, built in UpLoadwww state 1.
	/// </summary>
	string linshistr;
	/// <summary>
	/// Raw server reply to the upload, parsed as JSON in UpLoadwww state 6.
	/// </summary>
	string lsupstr;
	/// <summary>
	/// Display flag for uploads, toggled by the 框框 checkbox and sent as the display query
	/// parameter.
	/// </summary>
	int isshangchuan = 0;
	Thread UploadThread;
	/// <summary>
	/// Index of the remark shown in the review popup. Right and Left step it and Exit resets it to
	/// 0.
	/// </summary>
	int pingfennum;
	/// <summary>
	/// Points at the Refile_remark list of song[0] or video[0], depending on which review button
	/// opened the popup.
	/// </summary>
	List<remark> pinglunremark;
	/// <summary>
	/// Collider clicked for upload or push. Its parent's name later yields the row index.
	/// </summary>
	GameObject linshiname;
	/// <summary>
	/// Replaced with a new WWWForm by each GetSC case before its request coroutine starts.
	/// </summary>
	WWWForm form;
	// Use this for initialization
	void Start()
	{
		// Only the local list is built at start. The upload and video lists are built when their
		// tab buttons are pressed.
		FW_LoadingNewScript.InitCanvasMatch();
		Debug.Log (FW_LoadingNewScript.m_strClass);
		LoadRecordList();

	}
	// Update is called once per frame
	void Update()
	{
		// Escape is checked first and returns at once, so nothing else runs in the frame that
		// leaves the scene.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Application.LoadLevel(KnowledgeConstant.sceneName_Manage);
			return;
		}
		// Runs every frame but does nothing unless a handler or coroutine has set Getshangchuang
		// to a code from 1 to 6.
		GetSC();
		// Exactly one of Choise and Noticupload runs in a frame, chosen by isNoticUp.
		if (isNoticUp == true)
		{
			Choise();//场景选择
		}
		
		else if (isNoticUp == false)
		{
			Noticupload();//通知界面
		}
		if (isPlaySound == 1)//占界面播放
		{
			PlaySound();//播放
		}
		if (isUpSD == 1)
		{
			UpLoadwww();
		}
		// Spins the 缓冲箭头 object about its local z axis at 60 degrees per second while it is active
		// in the scene.
		if (GameObject.Find("缓冲箭头"))
		{
			GameObject.Find("缓冲箭头").transform.Rotate(0f, 0f, -60 * Time.deltaTime, Space.Self);
		}

	}

	void Noticupload()
	{
		// Handles only the notice_ok and 退出 buttons. This keeps the list behind a notice from
		// reacting while isNoticUp is false.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit))
		{
			if (hit.collider.name == "notice_ok")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// Closing the notice sets isNoticUp, so Choise handles clicks again from the
					// next frame.
					zhezhao.SetActive(false);
					NoticUP.SetActive(false);
					isNoticUp = true;
				}
			}
			if (GameObject.Find("退出"))
			{
				if (Input.GetMouseButtonUp(0))
				{
				}
			}
			if (hit.collider.name == "退出")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
					{
						Application.LoadLevel(KnowledgeConstant.sceneName_Manage);
					}
			}
		}

	}


	void PlaySound()
	{
		// Loading states poll the WWW objects once per frame and start playback only after every
		// needed track is ready. If a requested download never reports isDone, the state stays at
		// 1 or 3.
		switch (isplay)
		{
			case 1://录音

				// An empty acc field means the recording has no such accompaniment. Its flag is
				// set at once instead of waiting on a WWW that was never created.
				if (RecordSongList[playnum].acc0 != string.Empty && iswww2 == 0)
				{
					if (www2.isDone)
					{
						two.clip = www2.GetAudioClip(false, false, AudioType.MPEG);
						iswww2 = 1;
					}
					Debug.Log (iswww2);
				}
				if (RecordSongList[playnum].acc0 == string.Empty && iswww2 == 0)
				{
					iswww2 = 1;
					Debug.Log (iswww2);
				}
				if (RecordSongList[playnum].acc1 != string.Empty && iswww3 == 0 && www3.isDone)
				{
					three.clip = www3.GetAudioClip(false, false, AudioType.MPEG);
					iswww3 = 1;
				}
				if (RecordSongList[playnum].acc1 == string.Empty && iswww3 == 0)
				{
					iswww3 = 1;
					Debug.Log (iswww3);
				}
				if (RecordSongList[playnum].acc2 != string.Empty && iswww4 == 0 && www4.isDone)
				{
					four.clip = www4.GetAudioClip(false, false, AudioType.MPEG);
					iswww4 = 1;
				}
				if (RecordSongList[playnum].acc2 == string.Empty && iswww4 == 0)
				{
					iswww4 = 1;
					Debug.Log (iswww4);
				}
				// The local recording is decoded as WAV and the accompaniments as MPEG.
				if (www1.isDone && iswww1 == 0)
				{
					one.clip = www1.GetAudioClip(false, false, AudioType.WAV);
					// The clip takes the record path as its name, and the delete handler compares
					// one.clip.name against that path.
					one.clip.name = RecordSongList[playnum].strRecordPath;
					iswww1 = 1;
					Debug.Log (iswww1);
				}
				if (iswww1 == 1 && iswww2 == 1 && iswww3 == 1 && iswww4 == 1)
				{
					isplay = 2;
				}
				break;
			case 2:
				Debug.Log ("1111111111111111111");
				// Accompaniments and the main track all start in the same frame. The state then
				// drops to 0, which waits for the main track to end.
				if (RecordSongList[playnum].acc0 != string.Empty)
					two.Play();
				if (RecordSongList[playnum].acc1 != string.Empty)
					three.Play();
				if (RecordSongList[playnum].acc2 != string.Empty)
					four.Play();
				one.Play();
				isNoticUp = true;
				isplaypause = 0;
				isplay = 0;
				huangc.SetActive(false);
				// The flags are cleared so the next play request waits for its own loads.
				iswww1 = 0;
				iswww2 = 0;
				iswww3 = 0;
				iswww4 = 0;
				break;
			case 3://习题
				// For server works a null background path marks a missing track. SendPost sets all
				// paths to null when an entry has no background music.
				if (song[0].background[playnum].bg1_path != null && iswww2 == 0 && www2.isDone)
				{
					two.clip = www2.GetAudioClip(false, false, AudioType.MPEG);
					iswww2 = 1;
				}
				if (song[0].background[playnum].bg1_path == null && iswww2 == 0)
				{
					iswww2 = 1;
				}
				if (song[0].background[playnum].bg2_path != null && iswww3 == 0 && www3.isDone)
				{
					three.clip = www3.GetAudioClip(false, false, AudioType.MPEG);
					iswww3 = 1;
				}
				if (song[0].background[playnum].bg2_path == null && iswww3 == 0)
				{
					iswww3 = 1;
				}
				if (song[0].background[playnum].bg3_path != null && iswww4 == 0 && www4.isDone)
				{
					four.clip = www4.GetAudioClip(false, false, AudioType.MPEG);
					iswww4 = 1;
				}
				if (song[0].background[playnum].bg3_path == null && iswww4 == 0)
				{
					iswww4 = 1;
				}
				if (www1.isDone && iswww1 == 0)
				{
					one.clip = www1.GetAudioClip(false, false, AudioType.MPEG);
				
					// Server tracks are named by song_path, which the delete handler compares
					// against.
					one.clip.name = song[0].Refile[playnum].song_path;
					iswww1 = 1;
				}
				if (iswww1 == 1 && iswww2 == 1 && iswww3 == 1 && iswww4 == 1)
				{
					isplay = 4;
				}

				break;
			case 4:
				// The server work's main track starts alone. State 5 starts its backgrounds a
				// little later.
				one.Play();
				isplay = 5;
				break;
			case 5:
				// Waits until at least 0.05 s of frame time has passed. With 0.02 s frames the
				// totals are 0.02, 0.04 and 0.06, so the backgrounds start on the third frame.
				playtime += Time.deltaTime;
				if (playtime >= 0.05f)
				{
					playtime = 0;
					if (song[0].background[playnum].bg1_path != null)
						two.Play();
					if (song[0].background[playnum].bg2_path != null)
						three.Play();
					if (song[0].background[playnum].bg3_path != null)
						four.Play();
					isplaypause = 0;
					// State -1 waits for the end of a server work. State 0 is used for local
					// recordings.
					isplay = -1;
					isNoticUp = true;
					huangc.SetActive(false);
					iswww1 = 0;
					iswww2 = 0;
					iswww3 = 0;
					iswww4 = 0;
				}
				break;
			case 0://录音结束
				// Once the main track stops, the accompaniments are stopped and the row's button
				// goes back to the play sprite. The button is child 5 of the works row, or child 7
				// of the upload row in state -1.
				if (!one.isPlaying)
				{
					two.Stop();
					three.Stop();
					four.Stop();
					isPlaySound = 0;
					isplaypause = 0;
					if (GameObject.Find("本地作品"))
						GameObject.Find("works" + playnum).transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/play", typeof(Sprite)) as Sprite;
					// 8 matches no case. PlaySound has nothing left to do, and isPlaySound is
					// already 0.
					isplay = 8;
				}
				break;
			case -1://作品结束
				if (!one.isPlaying)
				{
					Debug.Log(playnum);
					two.Stop();
					three.Stop();
					four.Stop();
					isPlaySound = 0;
					isplaypause = 0;
					if (GameObject.Find("上传作品"))
						GameObject.Find("upload" + playnum).transform.GetChild(7).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/play", typeof(Sprite)) as Sprite;
					isplay = 8;

				}
				break;

		}

	}
	/// <summary>
	/// 本地录音（音效——录音unity直接录音）
	/// </summary>
	void LoadRecordList()
	{
		// Rebuilds the whole local list from the database. Callers must destroy the old rows
		// first, as the delete handler does, or the new rows are added after them.
		zhezhao.SetActive(false);
		RecordCount = 0;
		// The connection string points at the app database path kept by FW_LoadingNewScript.
		DateBase danji = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
		// Columns are read by position 0 to 9, so the column order of RecordList must match these
		// assignments.
		SqliteDataReader reader = danji.ExecuteQuery("SELECT * FROM RecordList");
		RecordSongList = new List<Record>();
		while (reader.Read())
		{
			Record REC = new Record();
			REC.strRecordPath = reader[0].ToString();
			REC.acc0 = reader[1].ToString();
			REC.acc1 = reader[2].ToString();
			REC.acc2 = reader[3].ToString();
			// int.Parse throws on a non-integer value, which stops the list from loading.
			REC.nUpload = int.Parse((reader[4]).ToString());
			REC.strUploadTime = (reader[5]).ToString();
			REC.strPlayTime = (reader[6]).ToString();
			REC.strMusicID = (reader[7]).ToString();
			Debug.Log ("MusicID=" + REC.strMusicID);
			REC.Musicname = (reader[8]).ToString();
            REC.recordtime = (reader[9]).ToString();
			Debug.Log (REC.strRecordPath);
			RecordCount++;
			RecordSongList.Add(REC);
			
		}
		danji.CloseSqlConnection();
		// Paging restarts on the first page after every rebuild.
		fanye = 0;
		if (RecordCount == 0)
		{
			
			lvzhi.SetActive(true);
		}
		for (int i = 0; i < RecordCount; i++)
		{
			
			string uploadTime = string.Empty;
			string linshi = RecordSongList[i].recordtime;
			// recordtime is fourteen digits cut into pieces of 4, 2, 2, 2, 2 and 2 characters and
			// joined as year-month-day and hours:minutes:seconds. A shorter non-empty value throws
			// in Substring. The format specifiers have no effect because the arguments are
			// strings.
			if (linshi!=string.Empty)
			{
				string s1 = linshi.Substring(0, 4);
				string s2 = linshi.Substring(4, 2);
				string s3 = linshi.Substring(6, 2);
				string s4 = linshi.Substring(8, 2);
				string s5 = linshi.Substring(10, 2);
				string s6 = linshi.Substring(12, 2);
				uploadTime =string.Format( "{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}", s1, s2, s3, s4, s5, s6);
			}
			else
			{
				// A record without a time shows 未上传 in the time field.
				uploadTime = "未上传";
			}
			
			// The prefab is loaded from Resources by name. The "works"+i name is how click
			// handlers get back to index i with Replace("works", "").
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("works"));

			go.name = "works" + i;
			go.transform.parent = GameObject.Find("本地作品").transform;
			go.transform.localScale = new Vector3(1.56f, 1.56f, 1.56f);
			// Seven rows per page, 0.624 apart from 1.3572 down. For i = 9: countnum = 1, slot = 2,
			// y = 1.3572 - 1.248 = 0.1092, the third slot of page 2. Rows after the first page
			// start hidden.
			if (i < 7)
			{
				go.transform.localPosition = new Vector3(-0.2f, 1.3572f - 0.624f * i, -0.01f);
			}
			else
			{
				int countnum = i / 7;
				int slot = i-countnum*7;
			
				go.transform.localPosition = new Vector3(-0.2f, 1.3572f - 0.624f * slot, -0.01f);
				go.SetActive(false);
			}
				go.transform.GetChild(0).GetComponent<TextMesh>().text = RecordSongList[i].Musicname;
			// strPlayTime is in seconds. For 125 the TimeSpan has Minutes 2 and Seconds 5, so the
			// row shows 2分钟5秒. For 45 it shows only 45秒.
			System.TimeSpan ts = new System.TimeSpan(0, 0, int.Parse(RecordSongList[i].strPlayTime));

			if (int.Parse(RecordSongList[i].strPlayTime) >= 60)
				go.transform.GetChild(1).GetComponent<TextMesh>().text = ts.Minutes + "分钟" + ts.Seconds + "秒";
			else
				go.transform.GetChild(1).GetComponent<TextMesh>().text = ts.Seconds + "秒";

			go.transform.GetChild(2).GetComponent<TextMesh>().text = uploadTime;
			Debug.Log (RecordSongList[i].nUpload);
			// Only records with nUpload -1 get the upload button collider and sprite enabled.
			// Other rows keep the prefab's state.
			if (RecordSongList[i].nUpload == -1)
			{
				go.transform.GetChild(3).GetComponent<BoxCollider>().enabled = true;
				go.transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/上传", typeof(Sprite)) as Sprite;

			}
		}

		// The down arrow appears only when there is a second page, which means more than seven
		// records.
		if (RecordCount > 7)
		{
			Down.SetActive(true);
		}
		else
		{
			Down.SetActive(false);
		}
		zhezhao.SetActive(false);
	}

	public void ISshangchuan()
	{
	}

	IEnumerator waitup()
	{
		// Platforms other than iPhone send the mp3 bytes prepared in UpLoadwww. iPhone sends the
		// file at the record path.
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			lsupstr = LH_UploadFileScript.HttpUploadByteFile(linshistr, "111", linshiby);
		}
		else
		{
			lsupstr = LH_UploadFileScript.HttpUploadFile(linshistr, RecordSongList[num].strRecordPath);
		}
		// All of this runs before the first yield, so it finishes inside the StartCoroutine call.
		// State 6 is set before UpLoadwww returns, which keeps state 5 from starting a second
		// upload.
		isUploadSound = 6;
		yield return lsupstr;
	}

	
	void UpLoadwww()
	{
		// Advances one upload step per frame while isUpSD is 1. The order is 1 → 5 → 6 → 4, or 6 →
		// -1 on failure.
		switch (isUploadSound)
		{
			case 1:
				if (isUpwww.isDone)
				{
					if (Application.platform != RuntimePlatform.IPhonePlayer)
					{
						UploadSource.clip = isUpwww.GetAudioClip(false, false, AudioType.WAV);

						linshiby = RecordMic.ConvertWaveClipToMp3byteArrayFile(UploadSource.clip, 128);//iphone不上传mp3，android上传mp3
					}
				
					// The URL carries the file name (music ID plus .mp3), the student ID, the play
					// time and the display flag. It is built on iPhone too, although no mp3 bytes
					// are produced there.
					linshistr = FW_WordSources.strAddr + "app/upload.php?filename=" + RecordSongList[num].strMusicID + ".mp3" + "&sid=" + FW_LoadingNewScript.m_nSID
							  + "&playtime=" + RecordSongList[num].strPlayTime + "&display=" + isshangchuan;
					Debug.Log (linshistr);
					isUploadSound = 5;
				}
				break;
			case 5:
				StartCoroutine(waitup());
				break;
			case 6:
				// The temporary buffers are cleared before the reply is parsed.
				linshistr = null;
				linshiby = null;
				huangc.SetActive(false);
				// With isNoticUp false, only the notice popup's buttons respond until notice_ok is
				// pressed.
				isNoticUp = false;
				Debug.Log (lsupstr);
				JsonData json = JsonMapper.ToObject(lsupstr);
				// Success means the text of the code field contains the character 0. A code of 0
				// passes and a code of 1 fails.
				if (json["code"].ToString().IndexOf("0") > -1)
				{
					NoticUP.SetActive(true);
					// The time format must stay fourteen digits; LoadRecordList cuts this string back into
					// fields at fixed offsets.
					FW_LoadingNewScript.UpdataRecordList(RecordSongList[num].strRecordPath, 1, System.DateTime.Now.ToString("yyyyMMddHHmmss"), json["songName"].ToString());
					isUploadSound = 4;
					// The row title is replaced by the songName returned by the server. The same
					// name is saved to RecordList.
					GameObject.Find("works" + num).transform.GetChild(0).GetComponent<TextMesh>().text = json["songName"].ToString();

				}
				else
				{
					// On failure the overlay is closed, input goes back to Choise, and both upload
					// flags end the state machine.
					zhezhao.SetActive(false);
					isNoticUp = true;
					Debug.Log ("上传失败");
					isUpSD = -1;
					isUploadSound = -1;
				}
				break;
			case 4:
				// Runs one frame after success. The upload button on row num is greyed out, and
				// its collider and scale script are disabled so it cannot be pressed again.
				GameObject.Find("works" + num).transform.GetChild(3).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/上传grey", typeof(Sprite)) as Sprite;
				GameObject.Find("works" + num).transform.GetChild(3).GetComponent<BoxCollider>().enabled = false;
				GameObject.Find("works" + num).transform.GetChild(3).GetComponent<HT_BOnDownScalScript>().enabled = false;
				isUpSD = -1;
				isUploadSound = -1;
				break;
		}
	}
	/// <summary>
	/// 判断按下哪个按钮
	/// </summary>
	void Choise()
	{
		
		// Each block compares the collider under the pointer with one object name. Mouse-down only
		// plays the click and mouse-up performs the action, so an action fires only if the button
		// is released over the same collider.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit))
		{
			// The 录音 tab stops any playback started from the upload list and resets each upload
			// row's pause sprite (child 7 of the rows from child 4 on). It then shows the local
			// panel.
			if (hit.collider.name == "录音")
			{
				
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					if (one.isPlaying)
					{
						for (int k = 0; k < GameObject.Find("上传作品").transform.childCount - 4; k++)
						{
							if (GameObject.Find("上传作品").transform.GetChild(4 + k).GetChild(7).GetComponent<SpriteRenderer>().sprite.name == "pause")
							{
								GameObject.Find("上传作品").transform.GetChild(4 + k).GetChild(7).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/play", typeof(Sprite)) as Sprite;

							}
							}
						iswww1 = 0;
						iswww2 = 0;
						iswww3 = 0;
						iswww4 = 0;
						one.Stop();
						two.Stop();
						three.Stop();
						four.Stop();
						isplay = 0;
						isPlaySound = 0;
						lvzhi.SetActive(false);
                    }

					shangchuan.SetActive(false);
					luying.SetActive(true);
					mshangchuan.SetActive(false);
					mvideo.SetActive(false);
					Debug.Log (GameObject.Find("本地作品").transform.childCount - 4);
					// childCount minus the four fixed children is the number of record rows, which
					// decides whether lvzhi is shown.
					if(GameObject.Find("本地作品").transform.childCount - 4>0)
					{
						lvzhi.SetActive(false);
					}
					else
					{
						lvzhi.SetActive(true);
					}


				}
			}
			// Opens the upload confirm popup and keeps the clicked collider so scnotice_ok can
			// read the row index from its parent. Child 2 of the popup appears only when
			// m_strClass is not empty.
			if (hit.collider.name == "上传")
			{
			
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					
					zhezhao.SetActive(true);
					linshiname = hit.collider.gameObject;

					isUP.SetActive(true);
					if (FW_LoadingNewScript.m_strClass != string.Empty)
					{
						isUP.transform.GetChild(2).gameObject.SetActive(true);
					}



				}
			}
			// Closing the network popup always returns to the local panel, whichever tab started
			// the failed request.
			if (hit.collider.name == "wangluo_ok")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					isNoticUp = true;
					zhezhao.SetActive(false);
					wangluo.SetActive(false);
					shangchuan.SetActive(false);
					luying.SetActive(true);
					mshangchuan.SetActive(false);
					mvideo.SetActive(false);
					Debug.Log (GameObject.Find("本地作品").transform.childCount - 4);
					if (GameObject.Find("本地作品").transform.childCount - 4 > 0)
					{
						lvzhi.SetActive(false);
					}
					else
					{
						lvzhi.SetActive(true);
					}
				}
			}
			if (hit.collider.name == "shipingUP")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					UnityEngine.SceneManagement.SceneManager.LoadScene("FW_UploadVideoMenu");
				
				}
			}


			if (hit.collider.name == "推送")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					zhezhao.SetActive(true);
					linshiname = hit.collider.gameObject;
					UpdateSong.SetActive(true);
				}
			}
			if (hit.collider.name == "推送_ok")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// Pushing needs a non-empty m_strClass. Without one the join-class popup opens
					// instead.
					if (FW_LoadingNewScript.m_strClass == string.Empty)
					{
						joinclass.SetActive(true);
					}
					else
					{
						istuisong = 1;
						UpdateSong.SetActive(false);
						huangc.SetActive(true);
						// The push target's index comes from the row name "upload"+index or
						// "video"+index, the same index GetSC uses for song[0] or video[0].Refile.
						num = int.Parse(linshiname.transform.parent.name.Replace("upload", string.Empty).Replace("video", string.Empty));
						// Video rows select push code 6 and upload rows select code 3. GetSC sends
						// the request on the next frame.
						Getshangchuang = linshiname.transform.parent.name.IndexOf("video") > -1 ? 6 : 3;
						Debug.Log (num);
					}
				}
			}
			if (hit.collider.name == "推送_cancle")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					istuisong = 0;
					zhezhao.SetActive(false);
					UpdateSong.SetActive(false);
				}
			}
			if (hit.collider.name == "推送失败_ok")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					isNoticUp = true;
					zhezhao.SetActive(false);
					tuisong.SetActive(false);
				}
			}
			if (hit.collider.name == "框框")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// GameObject.Find returns null for an inactive object, and Unity's object
					// comparison treats null as false. So when the 勾勾 tick is hidden, the first
					// click shows it and sets isshangchuan to 1, and the next click clears both.
					if (GameObject.Find("勾勾") == false)
					{
						Debug.Log ("123");
						isshangchuan = 1;
						GameObject.Find("框框").transform.GetChild(0).gameObject.SetActive(true);
					}
					else
					{
						Debug.Log ("123");
						isshangchuan = 0;
						GameObject.Find("框框").transform.GetChild(0).gameObject.SetActive(false);
					}

				}
			}
			if (hit.collider.name == "加班级_ok")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// Closing the join-class popup also clears the display checkbox, so an upload
					// retried without a class is sent with display 0.
					joinclass.SetActive(false);
					isshangchuan = 0;
					if (GameObject.Find("框框"))
					{
						GameObject.Find("框框").transform.GetChild(0).gameObject.SetActive(false);
					}
				}
			}
			if (hit.collider.name == "scnotice_ok")//保存弹框
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// A ticked display flag with no class opens the join-class popup, and nothing
					// is uploaded.
					if (isshangchuan == 1 && FW_LoadingNewScript.m_strClass == string.Empty)
					{
						joinclass.SetActive(true);
					}
					else
					{
						isUP.SetActive(false);
						huangc.SetActive(true);
						// The row index comes from the parent name "works"+index. The upload then
						// starts by reading the local file, and UpLoadwww takes over from state 1.
						num = int.Parse(linshiname.transform.parent.name.Replace("works", string.Empty));
						Debug.Log (num);
						isUpwww = new WWW("file://" + RecordSongList[num].strRecordPath);
						Debug.Log ("file://" + RecordSongList[num].strRecordPath);
						isUpSD = 1;
						isUploadSound = 1;
					}

				}
			}
			if (hit.collider.name == "scnotice_cancle")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					zhezhao.SetActive(false);
					isUP.SetActive(false);
				}
			}


			#region 箭头监听
			// Local list paging. The first four children of 本地作品 are fixed parts of the panel, so
			// record k is child 4 + k, and page p shows records 7p to 7p + 6. fanye is the current
			// page.
			if (hit.collider.name == "本地箭头下")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// The page number increases before the branch. Page 1 is handled separately
					// because it hides the fixed first-page rows (children 4 to 10) and shows rows
					// from child 11.
					fanye++;
					Debug.Log (fanye);
					if (fanye == 1)
					{
						for (int i = 0; i < 7; i++)
						{
							GameObject.Find("本地作品").transform.GetChild(4 + i).gameObject.SetActive(false);
						}
						// With at most 14 records the second page is the last one: RecordCount - 7 rows are
						// shown, and the down arrow is hidden.
						if (RecordCount <= 14)
						{
							
							for (int i = 0; i < RecordCount - 7; i++)
							{
								GameObject.Find("本地作品").transform.GetChild(11 + i).gameObject.SetActive(true);
							}
							Up.SetActive(true);
							Down.SetActive(false);
						}
						else
						{
							for (int i = 0; i < 7; i++)
							{
								GameObject.Find("本地作品").transform.GetChild(11 + i).gameObject.SetActive(true);
							}
							Up.SetActive(true);
						}

					}
					else
					{
						for (int i = 0; i < 7; i++)
						{
							// Hides the previous page by row name. For fanye = 2 this hides works7
							// to works13.
							if(GameObject.Find("works" + (i + 7 + (fanye - 2) * 7)))
							{
								GameObject.Find("works" + (i + 7 + (fanye - 2) * 7)).SetActive(false);
							}
						}
						// On later pages, the records left after page fanye are RecordCount - 7 - 7(fanye -
						// 1). Fewer than seven means this is the last, partial page.
						if ((RecordCount - 7 - (fanye - 1) * 7) < 7)
						{
							for (int i = 0; i < (RecordCount - 7 - (fanye - 1) * 7); i++)
							{
								// For fanye = 2 the rows shown are children 18 + i, which are
								// records 14 + i. The childCount check skips indexes past the last
								// child.
								if (luying.transform.childCount > (i + 7 + (fanye - 1) * 7) + 4)
								{
									luying.transform.GetChild(i + 7 + (fanye - 1) * 7 + 4).gameObject.SetActive(true);
								}
								
							}
						}
						else
						{
							for (int i = 0; i < 7; i++)
							{
								luying.transform.GetChild(i + 7 + (fanye - 1) * 7 + 4).gameObject.SetActive(true);
							}
						}
						Up.SetActive(true);
                        Debug.Log ((fanye + 1) * 7);
						// (fanye + 1) * 7 >= RecordCount means no records remain after this page. For RecordCount = 20
						// on page 2: 21 >= 20, so the down arrow is hidden.
						if((fanye+1)*7>=RecordCount)
						{
							Down.SetActive(false);
						}
					}

				}
			}
			if (hit.collider.name == "本地箭头上")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// The page number decreases before the branch. Returning to page 0 shows
					// children 4 to 10 and hides the rows of page 1.
					fanye--;
					if (fanye == 0)
					{
						for (int i = 0; i < 7; i++)
						{
							GameObject.Find("本地作品").transform.GetChild(4 + i).gameObject.SetActive(true);
							Up.SetActive(false);
						}
						// With fewer than 15 records, page 1 holds RecordCount - 7 rows. For 10
						// records, children 11 to 13 are hidden.
						if (RecordCount < 15)
						{
							for (int i = 0; i < (RecordCount - 7); i++)
							{
								GameObject.Find("本地作品").transform.GetChild(4 + (i + 7)).gameObject.SetActive(false);
								Up.SetActive(false);
							}
							Down.SetActive(true);
						}
						else
						{
							for (int i = 0; i < 7; i++)
							{
								GameObject.Find("本地作品").transform.GetChild(4 + (i + 7)).gameObject.SetActive(false);
								Up.SetActive(false);
							}
							Down.SetActive(true);
						}


					}
					else
					{
						Debug.Log ("fanye=" + fanye);
						Debug.Log ("RecordCount=" + RecordCount);
						Debug.Log ("RecordCount=" + (RecordCount - 7 * (fanye + 1)));
						// Shows page fanye again (children 4 + 7·fanye to 4 + 7·fanye + 6) and
						// then hides page fanye + 1.
						for (int i = 0; i < 7; i++)
						{
							GameObject.Find("本地作品").transform.GetChild(4 + (i + 7 + (fanye - 1) * 7)).gameObject.SetActive(true);
						}
						// A positive result means page fanye + 1 was partial. For RecordCount =
						// 20, going back to page 1 gives 21 - 20 > 0, so 20 - 14 = 6 rows
						// (children 18 to 23) are hidden.
						if ((7 * (fanye + 2) - RecordCount) > 0)
						{
							for (int i = 0; i < (RecordCount - 7 * (fanye + 1)); i++)
							{
								Debug.Log ("j=" + (4 + 7 * (fanye + 1) + i));
								GameObject.Find("本地作品").transform.GetChild(4 + 7 * (fanye + 1) + i).gameObject.SetActive(false);
							}
						}
						else
						{

							for (int i = 0; i < 7; i++)
							{

								Debug.Log (4 + 7 * (fanye + 1) + i);
								GameObject.Find("本地作品").transform.GetChild(4 + 7 * (fanye + 1) + i).gameObject.SetActive(false);
							}
						}

						Up.SetActive(true);
						if ((fanye + 1) * 7 >= RecordCount)
						{
							Down.SetActive(false);
						}
						else
						{
							Down.SetActive(true);
						}
					}
				}
			}
			#endregion
			#region 上传箭头
			if (hit.collider.name == "上传箭头下")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// Server rows are four per page. Page p holds children 4p + 4 to 4p + 7 of
					// 上传作品, because its first four children are fixed.
					iffanye++;
					Debug.Log ("iffanye=" + iffanye);
					if (iffanye == 1)
					{
						// SongCount > 8 means rows follow page 1. Otherwise only SongCount - 4 rows
						// exist there and the down arrow is hidden.
						if (SongCount > 4 * (iffanye + 1))
						{
							for (int i = 0; i < 4; i++)
							{
								GameObject.Find("上传作品").transform.GetChild(4 + i).gameObject.SetActive(false);
								GameObject.Find("上传作品").transform.GetChild(4 * (iffanye + 1) + i).gameObject.SetActive(true);
							}


						}
						else
						{
							for (int i = 0; i < 4; i++)
							{
								GameObject.Find("上传作品").transform.GetChild(4 + i).gameObject.SetActive(false);
							}
							for (int i = 0; i < SongCount - 4; i++)
							{
								GameObject.Find("上传作品").transform.GetChild(4 * (iffanye + 1) + i).gameObject.SetActive(true);
							}
							isdown.SetActive(false);

						}
						isup.SetActive(true);
					}
					else
					{
						// 4·(iffanye + 1) <= SongCount means the new page is full. Otherwise only
						// SongCount - 4·iffanye rows are shown. For SongCount = 10 on page 2,
						// children 12 and 13 are shown and children 8 to 11 are hidden.
						if (4 * (iffanye + 1) <= SongCount)
						{
							for (int i = 0; i < 4; i++)
							{
								GameObject.Find("上传作品").transform.GetChild(4 * iffanye + i).gameObject.SetActive(false);
								GameObject.Find("上传作品").transform.GetChild(4 * (iffanye + 1) + i).gameObject.SetActive(true);
							}
						}
						else
						{
							for (int i = 0; i < (SongCount - 4 * iffanye); i++)
							{
								Debug.Log (GameObject.Find("上传作品").transform.GetChild(4 * (iffanye + 1) + i).gameObject.name);
								GameObject.Find("上传作品").transform.GetChild(4 * (iffanye + 1) + i).gameObject.SetActive(true);
							}
							for (int i = 0; i < 4; i++)
							{
								Debug.Log (GameObject.Find("上传作品").transform.GetChild(4 * iffanye + i).gameObject.name);
								GameObject.Find("上传作品").transform.GetChild(4 * iffanye + i).gameObject.SetActive(false);
							}
						}
						isup.SetActive(true);

						// The down arrow is hidden once the page reaches the end of the song list.
						if ((iffanye + 1) * 4 >= song.Count)
						{
							isdown.SetActive(false);
						}
					}
				}
			}
			if (hit.collider.name == "上传箭头上")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// Going back to page 0 shows children 4 to 7 and hides page 1. Page 1 is
					// hidden whole when SongCount > 8, otherwise only its SongCount - 4 rows are
					// hidden.
					iffanye--;
					Debug.Log ("iffanye=" + iffanye);
					if (iffanye == 0)
					{
						if (SongCount > 4 * (iffanye + 2))
						{
							Debug.Log ("isup");
							for (int i = 0; i < 4; i++)
							{
								GameObject.Find("上传作品").transform.GetChild(4 + i).gameObject.SetActive(true);
								GameObject.Find("上传作品").transform.GetChild(4 * (iffanye + 2) + i).gameObject.SetActive(false);
								isup.SetActive(false);
							}
						}
						else
						{
							for (int i = 0; i < 4; i++)
							{
								GameObject.Find("上传作品").transform.GetChild(4 + i).gameObject.SetActive(true);
							}
							for (int i = 0; i < (SongCount - 4 * (iffanye + 1)); i++)
							{
								Debug.Log (4 + 4 * (iffanye + 1) + i);
								GameObject.Find("上传作品").transform.GetChild(4 + 4 * (iffanye + 1) + i).gameObject.SetActive(false);
								isup.SetActive(false);
							}
						}

						isdown.SetActive(true);
					}
					else
					{
						// Shows page iffanye (children 4 + 4·iffanye onward) and hides page
						// iffanye + 1. That page is partial when 4·(iffanye + 2) exceeds
						// SongCount.
						for (int i = 0; i < 4; i++)
						{
							GameObject.Find("上传作品").transform.GetChild(4 + (i + iffanye * 4)).gameObject.SetActive(true);
						}
						if ((4 * (iffanye + 2) - SongCount) > 0)
						{
							for (int i = 0; i < (SongCount - 4 * (iffanye + 1)); i++)
							{
								GameObject.Find("上传作品").transform.GetChild(4 * (iffanye + 2) + i).gameObject.SetActive(false);
								
							}
						}
						else
						{
							for (int i = 0; i < 4; i++)
							{
								GameObject.Find("上传作品").transform.GetChild(4 + 4 * (iffanye + 1) + i).gameObject.SetActive(false);
							}
						}
						isup.SetActive(true);

						// Here the down arrow stays visible when the rows end exactly at this
						// page's last slot. The forward handler hides it in that case.
						if ((iffanye + 1) * 4 > SongCount)
						{
							isdown.SetActive(false);
						}
						else
						{
							isdown.SetActive(true);
						}
					}
				}
			}
			#endregion

			#region 播放按钮
			if (hit.collider.name == "play")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// Pressing a button that shows pause works as stop: all four sources stop, the
					// sprite returns to play, and the method returns before anything new starts.
					if (hit.collider.GetComponent<SpriteRenderer>().sprite.name == "pause")
					{
						hit.collider.GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/play", typeof(Sprite)) as Sprite;
						iswww1 = 0;
						iswww2 = 0;
						iswww3 = 0;
						iswww4 = 0;
						isplaypause = 0;
						one.Stop();
						two.Stop();
						three.Stop();
						four.Stop();
	
						return;
					}

					// Every other local row showing pause is reset to play and all sources stop,
					// so only one row plays at a time.
					for (int k = 0; k < GameObject.Find("本地作品").transform.childCount - 4; k++)
					{
						if (GameObject.Find("本地作品").transform.GetChild(4 + k).transform.GetChild(5).GetComponent<SpriteRenderer>().sprite.name == "pause")
						{
							iswww1 = 0;
							iswww2 = 0;
							iswww3 = 0;
							iswww4 = 0;
							isplaypause = 0;
							GameObject.Find("本地作品").transform.GetChild(4 + k).transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/play", typeof(Sprite)) as Sprite;

						}
						one.Stop();
						two.Stop();
						three.Stop();
						four.Stop();
					}
				}


				// Only "works" rows contain a w, which keeps upload and video rows out of this
				// branch.
				if (hit.collider.GetComponent<SpriteRenderer>().sprite.name == "play" && isplaypause == 0 && hit.collider.transform.parent.name.IndexOf("w") > -1)
				{
					if (Input.GetMouseButtonDown(0))
						Click.Play();
					if (Input.GetMouseButtonUp(0))
					{
						hit.collider.GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/pause", typeof(Sprite)) as Sprite;
						Debug.Log (hit.collider.transform.parent.name);
						// playnum is read from the row name, and the PlaySound states use it to
						// index RecordSongList.
						playnum = int.Parse(hit.collider.transform.parent.name.Replace("works", string.Empty));
						if (RecordSongList[playnum].strRecordPath != string.Empty)
						{
							www1 = new WWW("file://" + RecordSongList[playnum].strRecordPath);
						}
					

						if (RecordSongList[playnum].acc0 != string.Empty)
						{
							www2 = new WWW(RecordSongList[playnum].acc0);

						}
						if (RecordSongList[playnum].acc1 != string.Empty)
						{
							www3 = new WWW(RecordSongList[playnum].acc1);
						}

						if (RecordSongList[playnum].acc2 != string.Empty)
						{
							www4 = new WWW(RecordSongList[playnum].acc2);
						}
						huangc.SetActive(true);
						isPlaySound = 1;
						// State 1 waits for these loads in PlaySound. The loading indicator stays
						// on until playback starts.
						isplay = 1;


					}

				}
				if (hit.collider.GetComponent<SpriteRenderer>().sprite.name == "pause" && isplaypause == 1)
				{
					if (Input.GetMouseButtonDown(0))
						Click.Play();
					if (Input.GetMouseButtonUp(0))
					{
						hit.collider.GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/play", typeof(Sprite)) as Sprite;
						if (RecordSongList[playnum].acc0 != string.Empty)
							two.Stop();
						if (RecordSongList[playnum].acc1 != string.Empty)
							three.Stop();
						if (RecordSongList[playnum].acc2 != string.Empty)
							four.Stop();
						huangc.SetActive(false);
						one.Stop();
						isplaypause = 0;
					}
				}
			}
			if (hit.collider.name == "上传play")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					if (hit.collider.GetComponent<SpriteRenderer>().sprite.name == "pause")
					{
						hit.collider.GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/play", typeof(Sprite)) as Sprite;
						iswww1 = 0;
						iswww2 = 0;
						iswww3 = 0;
						iswww4 = 0;
						isplaypause = 0;
						one.Stop();
						two.Stop();
						three.Stop();
						four.Stop();
						
						return;
					}

					// Clears the pause sprite from every other upload row and stops all sources
					// before a new track is loaded.
					for (int k = 0; k < GameObject.Find("上传作品").transform.childCount - 4; k++)
					{
						if (GameObject.Find("上传作品").transform.GetChild(4 + k).transform.GetChild(7).GetComponent<SpriteRenderer>().sprite.name == "pause")
						{
							iswww1 = 0;
							iswww2 = 0;
							iswww3 = 0;
							iswww4 = 0;
							isplaypause = 0;
							GameObject.Find("上传作品").transform.GetChild(4 + k).transform.GetChild(7).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/play", typeof(Sprite)) as Sprite;
						
						}
						one.Stop();
						two.Stop();
						three.Stop();
						four.Stop();
					}


				}

				// Only "upload" rows contain a u in their parent name.
				if (hit.collider.GetComponent<SpriteRenderer>().sprite.name == "play" && isplaypause == 0 && hit.collider.transform.parent.name.IndexOf("u") > -1)
				{

					if (Input.GetMouseButtonDown(0))
						Click.Play();
					if (Input.GetMouseButtonUp(0))
					{
						hit.collider.GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/pause", typeof(Sprite)) as Sprite;
						Debug.Log (hit.collider.transform.parent.name);
						playnum = int.Parse(hit.collider.transform.parent.name.Replace("upload", string.Empty));
						Debug.Log (song[0].background[playnum].bg1_path);
						Debug.Log (song[0].Refile[playnum].song_path);
						if (song[0].Refile[playnum].song_path != null)
						{
							www1 = new WWW(song[0].Refile[playnum].song_path);
						}

						if (song[0].background[playnum].bg1_path != null)
						{

							// A background track prefers a cached file named from the selected
							// index, the lesson index plus one and the track ID. For index 2,
							// lesson 0 and ID 7 that is exercise21/exercise217.mp3 under
							// GetDatePath(). If no such file exists, the track is streamed from
							// its remote path.
							if (System.IO.File.Exists(FW_StandScript.GetDatePath() + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) +
							 "/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) + song[0].background[playnum].bg1id + ".mp3"))
							{
								www2 = new WWW("file://" + FW_StandScript.GetDatePath() + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) +
								"/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) + song[0].background[playnum].bg1id + ".mp3");
							}
							else
								www2 = new WWW(song[0].background[playnum].bg1_path);
						}
						if (song[0].background[playnum].bg2_path != null)
						{
							if (System.IO.File.Exists(FW_StandScript.GetDatePath() + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) +
							 "/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) + song[0].background[playnum].bg2id + ".mp3"))
							{
								www3 = new WWW("file://" + FW_StandScript.GetDatePath() + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) +
								"/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) + song[0].background[playnum].bg2id + ".mp3");
							}
							else
								www3 = new WWW(song[0].background[playnum].bg2_path);
						}

						if (song[0].background[playnum].bg3_path != null)
						{
							if (System.IO.File.Exists(FW_StandScript.GetDatePath() + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) +
							 "/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) + song[0].background[playnum].bg3id + ".mp3"))
							{
								www4 = new WWW("file://" + FW_StandScript.GetDatePath() + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) +
								"/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) + song[0].background[playnum].bg3id + ".mp3");
							}
							else
								www4 = new WWW(song[0].background[playnum].bg3_path);
						}
						huangc.SetActive(true);
						isPlaySound = 1;
						// State 3 is the server-work loading state. It goes on to states 4 and 5,
						// which start the backgrounds after a short delay.
						isplay = 3;
					}


				}

				if (hit.collider.GetComponent<SpriteRenderer>().sprite.name == "pause" && isplaypause == 1)
				{
					if (Input.GetMouseButtonDown(0))
						Click.Play();
					if (Input.GetMouseButtonUp(0))
					{
						hit.collider.GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/play", typeof(Sprite)) as Sprite;
						if (song[0].background[playnum].bg1_path != string.Empty)
							two.Stop();
						if (song[0].background[playnum].bg2_path != string.Empty)
							three.Stop();
						if (song[0].background[playnum].bg3_path != string.Empty)
							four.Stop();
						huangc.SetActive(false);
						one.Stop();
						isplaypause = 0;
					}
				}
			}
			#endregion
			if (hit.collider.name == "Videoplay")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// The row index comes from the "video"+index name, and that entry's song_path
					// is played in Unity's full-screen movie player.
					Handheld.PlayFullScreenMovie(video[0].Refile[int.Parse(hit.collider.transform.parent.name.Replace("video", string.Empty))].song_path, Color.black, FullScreenMovieControlMode.Full);
				}
			}
			if (hit.collider.name == "删除")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// Only the row name is kept here. 确认01 decides what to delete from its prefix.
					deletename = hit.collider.transform.parent.name;
					zhezhao.SetActive(true);
					DelteMusic.SetActive(true);
				}
			}
			if (hit.collider.name == "确认01")
			{

				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{

					// Local rows are deleted from the DB and the whole list is rebuilt through LoadRecordList.
					// Upload rows are destroyed here and removed on the server through state 2,
					// and SendPostTwo then refetches the list; video rows likewise through state 5.
					if (deletename.IndexOf("w") > -1)//本地作品
					{
						deletenum = int.Parse(deletename.Replace("works", string.Empty));
						// The database row is deleted by record path, and the list is then rebuilt
						// from the table.
						FW_LoadingNewScript.DeleteRecordList(RecordSongList[deletenum].strRecordPath);
						DelteMusic.SetActive(false);
						if (one.clip != null && one.clip.name == RecordSongList[deletenum].strRecordPath && one.isPlaying == true)
						{

						}
						iswww1 = 0;
						iswww2 = 0;
						iswww3 = 0;
						iswww4 = 0;
						one.Stop();
						two.Stop();
						three.Stop();
						four.Stop();
						// Children 0 to 3 are kept, and only record rows (index 4 and up) are
						// destroyed before LoadRecordList adds them again.
						for (int i = 0; i < GameObject.Find("本地作品").transform.childCount - 4; i++)
						{
							GameObject.Destroy(GameObject.Find("本地作品").transform.GetChild(4 + i).gameObject);
						}
						// LoadRecordList resets fanye to 0 and sets the down arrow, so only the up
						// arrow is cleared here.
						Up.SetActive(false);
						LoadRecordList();

					}
					else if (deletename.IndexOf("video") > -1)
					{
						deletenum = int.Parse(deletename.Replace("video", string.Empty));
						DelteMusic.SetActive(false);
						for (int i = 0; i < mvideo.transform.childCount - 4; i++)
						{
							GameObject.Destroy(mvideo.transform.GetChild(4 + i).gameObject);
						}
						// The video rows are already destroyed. GetSC sends the delete on the next
						// frame, and VideoPostTwo refetches the list.
						Getshangchuang = 5;
					}
					else
					{

						deletenum = int.Parse(deletename.Replace("upload", string.Empty));
						DelteMusic.SetActive(false);
						for (int i = 0; i < GameObject.Find("上传作品").transform.childCount - 4; i++)
						{
							GameObject.Destroy(GameObject.Find("上传作品").transform.GetChild(4 + i).gameObject);
						}

						if (one.clip != null && one.clip.name == song[0].Refile[deletenum].song_path && one.isPlaying == true)
						{

						}
						isup.SetActive(false);
						iswww1 = 0;
						iswww2 = 0;
						iswww3 = 0;
						iswww4 = 0;
						one.Stop();
						two.Stop();
						three.Stop();
						four.Stop();
						// Code 2 makes GetSC send deleteSong for song[0].Refile[deletenum] on the
						// next frame.
						Getshangchuang = 2;

					}

				}

			}
			if (hit.collider.name == "取消01")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					zhezhao.SetActive(false);
					DelteMusic.SetActive(false);
				}
			}

			if (hit.collider.name == "上传按钮视频")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				// Unlike the other buttons, this one acts on mouse-down. It clears the video rows,
				// queues the video fetch (code 4) and blocks list clicks until VideoPost sets
				// isNoticUp back.
				if (Input.GetMouseButtonDown(0))
				{
					Debug.Log (mvideo.transform.childCount - 4);
					for (int k = 0; k < mvideo.transform.childCount - 4; k++)
					{
						GameObject.Destroy(mvideo.transform.GetChild(4 + k).gameObject);
					}
					Getshangchuang = 4;
					isNoticUp = false;
					lvzhi.SetActive(false);
					if (one.isPlaying == true)
					{
						iswww1 = 0;
						iswww2 = 0;
						iswww3 = 0;
						iswww4 = 0;
						one.Stop();
						two.Stop();
						three.Stop();
						four.Stop();
						isplay = 0;
						isPlaySound = 0;
					}
					mvideo.SetActive(true);
					luying.SetActive(false);
					shangchuan.SetActive(false);
				}
			}
			if (hit.collider.name == "上传按钮")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					// Resets every local pause sprite, clears the old upload rows, and queues the
					// song fetch (code 1) before the upload panel is shown.
					for (int k = 0; k < GameObject.Find("本地作品").transform.childCount - 4; k++)
					{
						if (GameObject.Find("本地作品").transform.GetChild(4 + k).GetChild(5).GetComponent<SpriteRenderer>().sprite.name == "pause")
						{
							GameObject.Find("本地作品").transform.GetChild(4 + k).GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/play", typeof(Sprite)) as Sprite;

						}
					}
					Debug.Log (shangchuan.transform.childCount - 4);
					for (int k = 0; k < shangchuan.transform.childCount - 4; k++)
					{
						GameObject.Destroy(shangchuan.transform.GetChild(4 + k).gameObject);
					}
					Getshangchuang = 1;
					isNoticUp = false;
					lvzhi.SetActive(false);
					if (one.isPlaying == true)
					{
						iswww1 = 0;
						iswww2 = 0;
						iswww3 = 0;
						iswww4 = 0;
						one.Stop();
						two.Stop();
						three.Stop();
						four.Stop();
						isplay = 0;
						isPlaySound = 0;
					}
					shangchuan.SetActive(true);
					luying.SetActive(false);
					mvideo.SetActive(false);
				}
			}
			if (hit.collider.name == "点评")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					zhezhao.SetActive(true);
					pinglun.SetActive(true);
					pingfennum = 0;
					// remark_ and score are dictionaries keyed 0 to n - 1, so key 0 is the first
					// remark. An entry with no remarks has no key 0, and the lookup throws.
					pinglunnum = int.Parse(hit.collider.transform.parent.name.Replace("upload", string.Empty));
					pinglunremark = song[0].Refile_remark;
					Debug.Log (song[0].Refile_remark[pinglunnum].remark_.Count);
					// The review popup starts at the first remark. The right arrow appears only
					// when there are more, and Right/Left move through them by pingfennum.
					if (song[0].Refile_remark[pinglunnum].remark_.Count > 1)
					{
						right.SetActive(true);
					}
					// The six leading spaces are part of the displayed remark text.
					pinglun.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "      " + song[0].Refile_remark[pinglunnum].remark_[0];
					pinglun.transform.GetChild(1).GetComponent<Text>().text = song[0].Refile_remark[pinglunnum].score[0] + "分";
				}
			}
			if (hit.collider.name == "视频点评")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					zhezhao.SetActive(true);
					pinglun.SetActive(true);
					pingfennum = 0;
					pinglunnum = int.Parse(hit.collider.transform.parent.name.Replace("video", string.Empty));
					pinglunremark = video[0].Refile_remark;
					if (video[0].Refile_remark[pinglunnum].remark_.Count > 1)
					{
						right.SetActive(true);
					}
					pinglun.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "      " + video[0].Refile_remark[pinglunnum].remark_[0];
					pinglun.transform.GetChild(1).GetComponent<Text>().text = video[0].Refile_remark[pinglunnum].score[0] + "分";

				}
			}
			// Closing the review hides both arrows and clears the text. It also moves the remark
			// text back to anchored position (0, 0), so the next remark starts at the top.
			if (hit.collider.name == "评分Exit")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					left.SetActive(false);
					right.SetActive(false);
					pingfennum = 0;
					zhezhao.SetActive(false);
					pinglun.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty;
					pinglun.transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
					pinglun.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
					pinglun.SetActive(false);
				}
			}
			if (GameObject.Find("退出"))
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
				}
			}
			if (hit.collider.name == "退出")
			{
				if (Input.GetMouseButtonDown(0))
					Click.Play();
				if (Input.GetMouseButtonUp(0))
				{
					Application.LoadLevel(KnowledgeConstant.sceneName_Manage);
				}
			}
		}
	}
	//	船说声音网络请求start
	/// <summary>
	/// 从服务器得到官方上传的作品
	/// </summary>
	void GetSC()
	{
		// Each case first checks reachability. When offline it opens the network popup, clears the
		// code and returns without sending. Otherwise it shows the loading indicator, posts a form
		// to song.php and sets the code to -1.
		switch (Getshangchuang)
		{
			case 1:
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					isNoticUp = true;
					wangluo.SetActive(true);
					zhezhao.SetActive(true);
					Getshangchuang = -1;
					return;
				}
				huangc.SetActive(true);
				form = new WWWForm();
				// The type field selects the server action. Fetching songs and fetching videos
				// send only the student ID.
				form.AddField("type", "getSongByStudentId");
				form.AddField("studentId", FW_LoadingNewScript.m_nSID);
				Debug.Log (FW_LoadingNewScript.m_nSID);
				StartCoroutine(SendPost(FW_WordSources.strAddr + "app/song.php", form));
				Getshangchuang = -1;
				break;
			case 2:
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					isNoticUp = true;
					zhezhao.SetActive(true);
					wangluo.SetActive(true);
					Getshangchuang = -1;
					return;
				}
				huangc.SetActive(true);
				form = new WWWForm();
				form.AddField("type", "deleteSong");
				form.AddField("studentId", FW_LoadingNewScript.m_nSID);
				// deletenum is the row index saved by the delete confirm handler. It must still index
				// song[0].Refile here.
				form.AddField("songId", song[0].Refile[deletenum].ID);
				StartCoroutine(SendPostTwo(FW_WordSources.strAddr + "app/song.php", form));
				Getshangchuang = -1;
				break;
			case 3:
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					isNoticUp = true;
					zhezhao.SetActive(true);
					wangluo.SetActive(true);
					Getshangchuang = -1;
					return;
				}
				huangc.SetActive(true);
				form = new WWWForm();
				// Push sends the entry's server ID with istuisong as the new display value.
				form.AddField("type", "updateSongDisplay");
				form.AddField("studentId", FW_LoadingNewScript.m_nSID);
				form.AddField("songId", song[0].Refile[num].ID);
				form.AddField("display", istuisong);
				StartCoroutine(UpdateSongDisplay(FW_WordSources.strAddr + "app/song.php", form));
				Debug.Log ("form=" + form.ToString());
				Getshangchuang = -1;
				break;
			case 4:
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					isNoticUp = true;
					wangluo.SetActive(true);
					zhezhao.SetActive(true);
					Getshangchuang = -1;
					return;
				}
				huangc.SetActive(true);
				form = new WWWForm();
				form.AddField("type", "getVideoByStudentId");
				form.AddField("studentId", FW_LoadingNewScript.m_nSID);
				StartCoroutine(VideoPost(FW_WordSources.strAddr + "app/song.php", form));
				Getshangchuang = -1;
				break;
			case 5:
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					isNoticUp = true;
					zhezhao.SetActive(true);
					wangluo.SetActive(true);
					Getshangchuang = -1;
					return;
				}
				huangc.SetActive(true);
				form = new WWWForm();
				// Deleting a video uses the same deleteSong action as a song, with the ID taken
				// from video[0].
				form.AddField("type", "deleteSong");
				form.AddField("studentId", FW_LoadingNewScript.m_nSID);
				form.AddField("songId", video[0].Refile[deletenum].ID);
				StartCoroutine(VideoPostTwo(FW_WordSources.strAddr + "app/song.php", form));
				Getshangchuang = -1;
				break;
			case 6:
				if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					isNoticUp = true;
					zhezhao.SetActive(true);
					wangluo.SetActive(true);
					Getshangchuang = -1;
					return;
				}
				huangc.SetActive(true);
				form = new WWWForm();
				form.AddField("type", "updateSongDisplay");
				form.AddField("studentId", FW_LoadingNewScript.m_nSID);
				form.AddField("songId", video[0].Refile[num].ID);
				form.AddField("display", istuisong);
				StartCoroutine(UpdateVideoDisplay(FW_WordSources.strAddr + "app/song.php", form));
				Debug.Log ("form=" + form.ToString());
				Getshangchuang = -1;
				break;
		}
	}
	/// <summary>
	/// Moves to the next remark. The caller must keep pingfennum below the last index; the right
	/// arrow is hidden when the last remark is reached.
	/// </summary>
	public void Right()
	{
		pingfennum++;
		pinglun.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "      " + pinglunremark[pinglunnum].remark_[pingfennum];
		pinglun.transform.GetChild(1).GetComponent<Text>().text = pinglunremark[pinglunnum].score[pingfennum] + "分";
		// With three remarks, the first Right shows index 1 and leaves both arrows as they were.
		// The second shows index 2, hides the right arrow and shows the left one.
		if (pingfennum == pinglunremark[pinglunnum].remark_.Count - 1)
		{
			right.SetActive(false);
			left.SetActive(true);
		}
	}
	/// <summary>
	/// Moves back one remark. Reaching index 0 swaps the arrows back to right-only.
	/// </summary>
	public void Left()
	{
		pingfennum--;
		pinglun.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "      " + pinglunremark[pinglunnum].remark_[pingfennum];
		pinglun.transform.GetChild(1).GetComponent<Text>().text = pinglunremark[pinglunnum].score[pingfennum] + "分";
		if (pingfennum == 0)
		{
			right.SetActive(true);
			left.SetActive(false);
		}
	}
	/// <summary>
	/// Delete callback for songs. The reply body is not read. Any response without a transport
	/// error empties the song list and sets code 1, so the next GetSC frame refetches the list and
	/// rebuilds the rows.
	/// </summary>
	IEnumerator SendPostTwo(string _url, WWWForm _wForm)
	{
		WWW postData = new WWW(_url, _wForm);
		yield return postData;
		if (postData.error != null)
		{
			Debug.Log (postData.error);
			huangc.SetActive(false);
			wangluo.SetActive(true);
			zhezhao.SetActive(true);
		}
		else
		{
			if (song.Count > 0)
			{
				song = null;
			}
			Getshangchuang = 1;
			song = new List<song>();
		}
	}
	/// <summary>
	/// Push callback for songs. A code of 0 greys out and disables the push button (child 9) of row
	/// upload+num. Any other code, or a transport error, opens the tuisong failure popup.
	/// </summary>
	IEnumerator UpdateSongDisplay(string _url, WWWForm _wForm)
	{
		zhezhao.SetActive(false);
		WWW postData = new WWW(_url, _wForm);
		Debug.Log ("_url="+_url);
		yield return postData;
		if (postData.error != null)
		{
			Debug.Log (postData.error);
			huangc.SetActive(false);
			tuisong.SetActive(true);
		}
		else
		{
			zhezhao.SetActive(false);
			Debug.Log (postData.text);
			huangc.SetActive(false);
			string reply = postData.text;
			Debug.Log (reply);
			JsonData json = JsonMapper.ToObject(reply);

			if (int.Parse(json["code"].ToString()) == 0)
			{
				isNoticUp = true;
				GameObject.Find("upload" + num).transform.GetChild(9).GetComponent<BoxCollider>().enabled = false;
				GameObject.Find("upload" + num).transform.GetChild(9).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/推送grey", typeof(Sprite)) as Sprite;


			}
			else
			{
				Debug.Log (json["song"].ToString());
				tuisong.SetActive(true);
			}
		}
	}
	/// <summary>
	/// Fetches the student's songs and builds the upload rows. Entry i in the JSON array becomes
	/// Refile[i], Refile_remark[i] and background[i] of one shared song object, and also the row
	/// "upload"+i.
	/// </summary>
	IEnumerator SendPost(string _url, WWWForm _wForm)
	{
		if (song.Count > 0)
		{
			song = null;
			song = new List<song>();
		}
		// backgroundlist is recreated here so background entries from an earlier fetch do not
		// shift the indexes.
		backgroundlist = new List<background>();
		zhezhao.SetActive(false);
		WWW postData = new WWW(_url, _wForm);
		Debug.Log (_url);
		yield return postData;
		// A network error closes the loading overlay and opens the network notice, as in GetSC.
		if (postData.error != null)
		{
			Debug.Log (postData.error);
			huangc.SetActive(false);
			isNoticUp = true;
			wangluo.SetActive(true);
			zhezhao.SetActive(true);
		}
		else
		{
			Debug.Log ("postData.text" + postData.text);
			huangc.SetActive(false);
			isNoticUp = true;
			string reply = postData.text;
			Debug.Log (reply);
			JsonData json = JsonMapper.ToObject(reply);
			List<Refile> RefileX = new List<Refile>();
			List<remark> Re_mark = new List<remark>();
			song Songlist = new song();
			JsonData Song = json["song"];
			// SongCount and the page number are reset from this response, so the upload paging
			// arrows start over on the first page.
			SongCount = Song.Count;
			iffanye = 0;
			if (Song.Count == 0)
			{
				Debug.Log ("没上传");
				mshangchuan.SetActive(true);
			}
			else
			{
				for (int i = 0; i < Song.Count; i++)
				{
					Refile rf = new Refile();
					rf.ID = Song[i]["id"].ToString();
					rf.Song_id = Song[i]["song_id"].ToString();
					rf.song_name = Song[i]["song_name"].ToString();
					rf.song_length = Song[i]["song_length"].ToString();
					rf.song_path = Song[i]["song_path"].ToString();
					rf.upload_time = Song[i]["upload_time"].ToString();
					rf.score = float.Parse(Song[i]["score"].ToString());
					rf.display = int.Parse(Song[i]["display"].ToString());
					rf.feedback = int.Parse(Song[i]["feedback"].ToString());
					RefileX.Add(rf);
					Songlist.Refile = RefileX;
					//方便点评解析JSON所写

					JsonData re = json["song"][i]["remark"];
					remark R_mark = new remark();
					R_mark.remark_ = new Dictionary<int, string>();
					R_mark.score = new Dictionary<int, string>();
					// Remarks are stored under keys 0 to count - 1 in response order. Right and
					// Left move through those same keys.
					for (int k = 0; k < re.Count; k++)
					{
						R_mark.score.Add(k, re[k]["score"].ToString());
						R_mark.remark_.Add(k, re[k]["remark"].ToString());
					}
					Re_mark.Add(R_mark);
					Songlist.Refile_remark = Re_mark;
					JsonData bg = json["song"][i]["background"];
					background backg = new background();
					// Up to four background entries fill slots 1 to 4 in order, and entries beyond
					// the fourth are ignored. An entry with no backgrounds gets null in every
					// slot, which PlaySound reads as no track.
					for (int j = 0; j < bg.Count; j++)
					{
						if (j == 0)
						{
							backg.bg1id = bg[j]["music_id"].ToString();
							backg.bg1_path = bg[j]["music_path"].ToString();
						}
						if (j == 1)
						{
							backg.bg2id = bg[j]["music_id"].ToString();
							backg.bg2_path = bg[j]["nusic_path"].ToString();
						}
						if (j == 2)
						{
							backg.bg3id = bg[j]["music_id"].ToString();
							backg.bg3_path = bg[j]["nusic_path"].ToString();
						}
						if (j == 3)
						{
							backg.bg4id = bg[j]["music_id"].ToString();
							backg.bg4_path = bg[j]["nusic_path"].ToString();
						}
			
					}
					if (bg.Count == 0)
					{
						backg.bg1id = null;
						backg.bg1_path = null;
						backg.bg2id = null;
						backg.bg2_path = null;
						backg.bg3id = null;
						backg.bg3_path = null;
						backg.bg4id = null;
						backg.bg4_path = null;
					}
					backgroundlist.Add(backg);
					Songlist.background = backgroundlist;
					song.Add(Songlist);
				}
				int countnum = 1;

				for (int u = 0; u < Song.Count; u++)
				{
					// Rows come from the upload prefab. Like the local rows, they are placed after
					// the four fixed children of 上传作品.
					GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("upload"));
					go.name = "upload" + u;
					go.transform.parent = GameObject.Find("上传作品").transform;
					go.transform.localScale = new Vector3(1.56f, 3.12f, 1.56f);
					// Four rows per page, 1.17 apart from 1.248 down. For u = 5: countnum = 1, slot
					// = 1, y = 1.248 - 1.17 = 0.078, the second slot of page 2. Only the first
					// page starts visible.
					if (u < 4)
					{
						go.transform.localPosition = new Vector3(0, 1.248f - 1.17f * u, -0.01f);
					}

					else
					{
						countnum = u / 4;
						int slot = u - countnum * 4;
						go.transform.localPosition = new Vector3(0, 1.248f - 1.17f * slot, -0.01f);
						go.SetActive(false);
					}



					go.transform.GetChild(0).GetComponent<TextMesh>().text = Songlist.Refile[u].song_name;
					//评分
					float top = Songlist.Refile[u].score;
					if (top == 0)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星03", typeof(Sprite)) as Sprite;
						go.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星03", typeof(Sprite)) as Sprite;
						go.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星03", typeof(Sprite)) as Sprite;
					}
					else if (top == 0.5f)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星02", typeof(Sprite)) as Sprite;
					}
					else if (top == 1)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
					}
					else if (top == 1.5f)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
						go.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星02", typeof(Sprite)) as Sprite;
					}
					else if (top == 2)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
						go.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
					}
					else if (top == 2.5f)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
						go.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
						go.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星02", typeof(Sprite)) as Sprite;
					}
					else if (top == 3)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
						go.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
						go.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
					}

					//是否推送过
					if (Songlist.Refile[u].display == 1)
					{
						go.transform.GetChild(9).GetComponent<BoxCollider>().enabled = false;
						go.transform.GetChild(9).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/推送grey", typeof(Sprite)) as Sprite;
					}
					// With feedback 0 the review button (child 10) gets the 未点评 sprite and its
					// collider is disabled.
					if (Songlist.Refile[u].feedback == 0)
					{
						go.transform.GetChild(10).GetComponent<BoxCollider>().enabled = false;
						go.transform.GetChild(10).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/未点评", typeof(Sprite)) as Sprite;
					}

					//时间
					System.TimeSpan ts = new System.TimeSpan(0, 0, int.Parse(Songlist.Refile[u].song_length));

					if (int.Parse(Songlist.Refile[u].song_length) >= 60)
						go.transform.GetChild(1).GetComponent<TextMesh>().text = ts.Minutes + "分钟" + ts.Seconds + "秒";
					else
						go.transform.GetChild(1).GetComponent<TextMesh>().text = ts.Seconds + "秒";
					go.transform.GetChild(2).GetComponent<TextMesh>().text = Songlist.Refile[u].upload_time;

				}
				// Only the first four rows start visible. The down arrow appears when a second
				// page exists.
				if (Song.Count > 4)
				{
					isdown.SetActive(true);
				}
				else
				{
					isdown.SetActive(false);
				}
			}
		}
	}


	/// <summary>
	/// Video delete callback. On success it empties the video list and sets Getshangchuang to 4,
	/// so the next GetSC frame refetches the videos.
	/// </summary>
	IEnumerator VideoPostTwo(string _url, WWWForm _wForm)
	{
		// The reply body is not read. Any response without a transport error counts as a
		// successful delete.
		WWW postData = new WWW(_url, _wForm);
		yield return postData;
		if (postData.error != null)
		{
			Debug.Log (postData.error);
			huangc.SetActive(false);
			wangluo.SetActive(true);
			zhezhao.SetActive(true);
		}
		else
		{
			if (video.Count > 0)
			{
				video = null;
			}
			Getshangchuang = 4;
			video = new List<video>();
		}
	}
	/// <summary>
	/// Push callback for videos. It follows UpdateSongDisplay but targets row video+num.
	/// </summary>
	IEnumerator UpdateVideoDisplay(string _url, WWWForm _wForm)
	{
		zhezhao.SetActive(false);
		WWW postData = new WWW(_url, _wForm);
		Debug.Log ("_url=" + _url);

		yield return postData;



		if (postData.error != null)
		{
			Debug.Log (postData.error);
			huangc.SetActive(false);
			tuisong.SetActive(true);
		}
		else
		{
			zhezhao.SetActive(false);
			Debug.Log (postData.text);
			huangc.SetActive(false);
			string reply = postData.text;
			Debug.Log (reply);
			JsonData json = JsonMapper.ToObject(reply);

			if (int.Parse(json["code"].ToString()) == 0)
			{
				isNoticUp = true;
				GameObject.Find("video" + num).transform.GetChild(9).GetComponent<BoxCollider>().enabled = false;
				GameObject.Find("video" + num).transform.GetChild(9).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/推送grey", typeof(Sprite)) as Sprite;
			}
			else
			{
				tuisong.SetActive(true);
			}
		}


	}
	/// <summary>
	/// Fetches the student's videos and builds rows under 上传视频作品. It works like SendPost but reads
	/// no background tracks, so video rows play only through Videoplay.
	/// </summary>
	IEnumerator VideoPost(string _url, WWWForm _wForm)
	{
		if (video.Count > 0)
		{
			video = null;
			video = new List<video>();
		}
		zhezhao.SetActive(false);
		WWW postData = new WWW(_url, _wForm);
		Debug.Log (_url);
		yield return postData;
		// A network error closes the loading overlay and opens the network notice, as in GetSC.
		if (postData.error != null)
		{
			Debug.Log (postData.error);
			huangc.SetActive(false);
			isNoticUp = true;
			wangluo.SetActive(true);
			zhezhao.SetActive(true);
		}
		else
		{
			Debug.Log ("postData.text" + postData.text);
			huangc.SetActive(false);
			isNoticUp = true;
			string reply = postData.text;
			Debug.Log (reply);
			JsonData json = JsonMapper.ToObject(reply);
			List<Refile> RefileX = new List<Refile>();
			List<remark> Re_mark = new List<remark>();
			video Songlist = new video();
			JsonData Video = json["song"];
			// The video count goes into SongCount and resets iffanye, so the shared upload paging
			// state now follows this list.
			SongCount = Video.Count;
			iffanye = 0;
			if (Video.Count == 0)
			{
				Debug.Log ("没上传");
				mshangchuan.SetActive(true);
			}
			else
			{
				for (int i = 0; i < Video.Count; i++)
				{
					Refile rf = new Refile();
					rf.ID = Video[i]["id"].ToString();
					rf.Song_id = Video[i]["song_id"].ToString();
					rf.song_name = Video[i]["song_name"].ToString();
					rf.song_length = Video[i]["song_length"].ToString();
					rf.song_path = Video[i]["song_path"].ToString();
					rf.upload_time = Video[i]["upload_time"].ToString();
					rf.score = float.Parse(Video[i]["score"].ToString());
					rf.display = int.Parse(Video[i]["display"].ToString());
					rf.feedback = int.Parse(Video[i]["feedback"].ToString());

					RefileX.Add(rf);
					Songlist.Refile = RefileX;
					//方便点评解析JSON所写
					JsonData re = json["song"][i]["remark"];
					remark R_mark = new remark();
					R_mark.remark_ = new Dictionary<int, string>();
					R_mark.score = new Dictionary<int, string>();
					for (int k = 0; k < re.Count; k++)
					{
						R_mark.score.Add(k, re[k]["score"].ToString());
						R_mark.remark_.Add(k, re[k]["remark"].ToString());
					}
					Re_mark.Add(R_mark);
					Songlist.Refile_remark = Re_mark;
					video.Add(Songlist);
				}
				int countnum = 1;

				// Rows are named "video"+u, which the push, review, delete and Videoplay handlers
				// turn back into indexes into video[0].
				for (int u = 0; u < Video.Count; u++)
				{
					GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("video"));
					go.name = "video" + u;
					go.transform.parent = GameObject.Find("上传视频作品").transform;
					go.transform.localScale = new Vector3(1.56f, 3.12f, 1.56f);
					if (u < 4)
					{
						go.transform.localPosition = new Vector3(0, 1.248f - 1.17f * u, -0.01f);
					}

					else
					{
						countnum = u / 4;
						int slot = u - countnum * 4;
						go.transform.localPosition = new Vector3(0, 1.248f - 1.17f * slot, -0.01f);
						go.SetActive(false);
					}

					go.transform.GetChild(0).GetComponent<TextMesh>().text = Songlist.Refile[u].song_name;
					//评分
					float top = Songlist.Refile[u].score;
					Debug.Log ("Score=" + top);
					if (top == 0)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星03", typeof(Sprite)) as Sprite;
						go.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星03", typeof(Sprite)) as Sprite;
						go.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星03", typeof(Sprite)) as Sprite;
					}
					else if (top == 0.5f)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星02", typeof(Sprite)) as Sprite;
					}
					else if (top == 1)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
					}
					else if (top == 1.5f)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
						go.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星02", typeof(Sprite)) as Sprite;
					}
					else if (top == 2)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
						go.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
					}
					else if (top == 2.5f)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
						go.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
						go.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星02", typeof(Sprite)) as Sprite;
					}
					else if (top == 3)
					{
						go.transform.GetChild(4).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
						go.transform.GetChild(5).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
						go.transform.GetChild(6).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/星星01", typeof(Sprite)) as Sprite;
					}
					//是否推送过
					if (Songlist.Refile[u].display == 1)
					{
						go.transform.GetChild(9).GetComponent<BoxCollider>().enabled = false;
						go.transform.GetChild(9).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/推送grey", typeof(Sprite)) as Sprite;
					}
					if (Songlist.Refile[u].feedback == 0)
					{
						go.transform.GetChild(10).GetComponent<BoxCollider>().enabled = false;
						go.transform.GetChild(10).GetComponent<SpriteRenderer>().sprite = Resources.Load("我的作品界面/未点评", typeof(Sprite)) as Sprite;
					}
					//时间
					System.TimeSpan ts = new System.TimeSpan(0, 0, int.Parse(Songlist.Refile[u].song_length));

					if (int.Parse(Songlist.Refile[u].song_length) >= 60)
						go.transform.GetChild(1).GetComponent<TextMesh>().text = ts.Minutes + "分钟" + ts.Seconds + "秒";
					else
						go.transform.GetChild(1).GetComponent<TextMesh>().text = ts.Seconds + "秒";

					go.transform.GetChild(2).GetComponent<TextMesh>().text = Songlist.Refile[u].upload_time;


				}
				if (Video.Count > 4)
				{
					isdown.SetActive(true);
				}
				else
				{
					isdown.SetActive(false);
				}
			}
		}
	}
	//	船说声音网络请求end

}
