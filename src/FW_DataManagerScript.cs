/*
 * Runs a Unity screen where the user downloads or deletes the content of six terms (indices 0 to
 * 5), with Update dispatching each frame on the state value nCase. Start loads per-term lists from
 * the SQLite tables VerList and fileList and sets each term's buttons. A download takes one entry
 * at a time through DownLoad and then UnZipFloClass, marks it download = 1, and moves on to the
 * next entry. A delete runs on a background thread that removes files and rows and sets download
 * back to 0. Every step reads the shared nLessonIdx, so it must hold the chosen term while an
 * action is underway.
 */
using System;
using System.Threading;
using LitJson;
using Mono.Data.Sqlite;
using UnityEngine;
using ICSharpCode.SharpZipLib;
using System.IO;
using System.Text.RegularExpressions;
using System.Collections;

public class FW_DataManagerScript : MonoBehaviour
{
	
	/// <summary>
	/// Audio sources on "Main Camera"; index 1 is played on every button click, so the camera needs
	/// at least two AudioSource components.
	/// </summary>
	AudioSource[] as00;
	DateBase db;
	
	/// <summary>
	/// Screen state: -4 entry notice, -3 waiting for unzip, -2 leaving after the click sound, -1
	/// message panel, 0 idle, 1 confirm download, 2 downloading, 3 confirm delete, 4 delete thread
	/// running, 5 delete finished. The delete thread also writes it.
	/// </summary>
	int nCase = 0;
	
	/// <summary>
	/// Six slots, one per term. The three download lists run in parallel: entry 0 of each is the
	/// file being fetched now, and the three are always trimmed together.
	/// </summary>
	ArrayList[] alNameList;
	ArrayList[] alDownLoadList;
	ArrayList[] alMD5List;
	
	String strTmpName;
	String strTmpDownLoad;
	
	/// <summary>
	/// Parallel per-term lists of file paths and their zip names, read from fileList.
	/// </summary>
	ArrayList[] 	alDeleteFilePathList;
	ArrayList[]	alDeleteZipList;
	
	
	/// <summary>
	/// Term chosen by the last click. Cancel sets it to -1, and every later action sets it again
	/// before reading it.
	/// </summary>
	int nLessonIdx = 0;
	
	/// <summary>
	/// Digit sprites indexed by digit value 0 to 9. The Bai, Shi and Ge objects show the hundreds,
	/// tens and ones of the download percent.
	/// </summary>
	UnityEngine.Sprite[] spNum;
	GameObject goDownloadBai;
	GameObject goDownloadShi;
	GameObject goDownloadGe;
	
	
	
	private DownLoad dl;
	
	private int nReDownloadNum = 0;
	
	/// <summary>
	/// Time of the last gain in progress and the percent at that time. DownloadFile uses them to
	/// spot a download that has made no progress for 30 seconds.
	/// </summary>
	private float fPercentTime = 0;
	private int nPercentCount = 0;
	
	/// <summary>
	/// Shown as "title n / sum"; for example, the second of three files reads "2 / 3".
	/// </summary>
	private int nDownloadNum = 0;
	private int nDownloadSum = 0;
	
	/// <summary>
	/// Order matters here: the five arrays must exist before Init fills them, and InitDownloadNum
	/// creates the digit objects that later states enable.
	/// </summary>
	void Start () {
		
		
		FW_LoadingNewScript.InitCanvasMatch( );
		
		as00 = GameObject.Find("Main Camera").GetComponents<AudioSource>();
		
		alNameList = new ArrayList[6];
		alDownLoadList = new ArrayList[6];
		alMD5List = new ArrayList[6];
		alDeleteFilePathList = new ArrayList[6];
		alDeleteZipList = new ArrayList[6];
		
		FW_StandScript.HideGameObject( GameObject.Find("notice_download") );
		FW_StandScript.HideGameObject( GameObject.Find("diban") );
		FW_StandScript.HideGameObject( GameObject.Find("notice_fileError") );
		FW_StandScript.HideGameObject( GameObject.Find("waitting") );
		
        FW_StandScript.ShowGameObject( GameObject.Find("notice_note") );
		FW_StandScript.HideGameObject( GameObject.Find("notice_note_ok_push") );
		
		FW_StandScript.HideGameObject( GameObject.Find("diban+") );
		FW_StandScript.HideGameObject( GameObject.Find("button_quit_push") );
		
		
		Init( );
		InitDownloadNum( );
		
		// State -4 keeps the entry notice up until its OK button is clicked.
		nCase = -4;
	}
	
	void Update ()
	{
		
		// Runs before the switch, so the panels match the state set during the previous frame.
		ReflashButtomState( );
		
		
		switch (nCase)
		{
			case -4:
			// Only a return of 2 from IsUpBtn is acted on, as with every button in this file.
			if( FW_StandScript.IsUpBtn(GameObject.Find("notice_note_ok")) == 2)
			{
				
				
				as00[1].Play();
				
				// Disabling the collider stops the hidden OK button from being clicked again.
				GameObject.Find("notice_note_ok").GetComponent<BoxCollider>().enabled = false;
				
				FW_StandScript.HideGameObject( GameObject.Find("notice_note") );
				
				nCase = 0;
				
			}
				break;
			
			case -3:
				// UnZipFloClass.bRun is static and polled once per frame. While it stays true, the
				// wait icon spins (see the else branch). Once it is false, the result is checked.
				if( UnZipFloClass.bRun == false )
				{
					
					ReflashDownloadPercent( 100 );
					
					Debug.Log( "UnZipFloClass.bRun = " + UnZipFloClass.bRun );
					
					GameObject.DestroyObject(UnZipFloClass.goWaitting);
					
					// Exception text containing "full" gets the disk-full message. This test comes
					// before the general non-empty test so that case keeps its specific message.
					if( Regex.Matches(UnZipFloClass.m_strException, "full").Count > 0 ) 
					{
						
						FW_StandScript.HideGameObject( GameObject.Find("dlding" + (nLessonIdx + 1) ) );
						FW_StandScript.HideGameObject( GameObject.Find("dld_gery" + (nLessonIdx + 1) ) );
						FW_StandScript.ShowGameObject( GameObject.Find("dld" + (nLessonIdx + 1) ) );
						
						goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
						goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
						goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
						
						
						FW_StandScript.ShowGameObject( GameObject.Find ("notice_fileError") );
						GameObject.Find ("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadDiskFull;
						FW_StandScript.HideGameObject( GameObject.Find("notice_fileErrorok_push") );
						
						nCase = -1;
						
						return;
					}
					
					if( UnZipFloClass.m_strException != string.Empty )
					{
						
						Debug.Log( "UnZipFloClass.m_strException = " + UnZipFloClass.m_strException );
						
						FW_StandScript.HideGameObject( GameObject.Find("dlding" + (nLessonIdx + 1) ) );
						FW_StandScript.HideGameObject( GameObject.Find("dld_gery" + (nLessonIdx + 1) ) );
						FW_StandScript.ShowGameObject( GameObject.Find("dld" + (nLessonIdx + 1) ) );

						goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
						goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
						goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;

						FW_StandScript.ShowGameObject( GameObject.Find ("notice_fileError") );
						GameObject.Find ("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadErroe;
						FW_StandScript.HideGameObject( GameObject.Find("notice_fileErrorok_push") );

						nCase = -1;

						return;
					}

					// Reached only after a clean unzip. Setting download = 1 takes the entry out
					// of the queries that pick rows with download 0 or 2. Single quotes in the
					// name are doubled for SQL.
					DateBase db2 = new DateBase( "URI=file:" + FW_LoadingNewScript.appDBPath );
					string str2 = "UPDATE VerList SET download = " + 1 + " where name = '" + alNameList[nLessonIdx][0].ToString ().Replace("'", "''") + "'" ;
					Debug.Log( str2 );
					db2.ExecuteQuery (str2);
					db2.CloseSqlConnection ();

					
					FW_StandScript.ShowGameObject( GameObject.Find("delete" + (nLessonIdx + 1) ) );
					FW_StandScript.HideGameObject( GameObject.Find("delete2_grey" + (nLessonIdx + 1) ) );
					
					try
					{
						// If the zip cannot be deleted now, its path is queued in
						// alDeleteFileList, and OnApplicationQuit deletes it.
						Thread.Sleep(500); 
						File.Delete(FW_StandScript.GetDatePath() + "/" + alNameList[nLessonIdx][0].ToString () + ".zip" );
					}
					catch( Exception e )
					{
						
						Debug.Log( "delete Exception: " + e.ToString () );
						
						FW_LoadingNewScript.alDeleteFileList.Add( FW_StandScript.GetDatePath() + "/" + alNameList[nLessonIdx][0].ToString () + ".zip" );
						
					}
					
					// Removes entry 0 from all three parallel lists, so the next file moves to
					// index 0.
					alNameList[nLessonIdx].RemoveAt(0);
					alDownLoadList[nLessonIdx].RemoveAt(0);
					alMD5List[nLessonIdx].RemoveAt(0);
					
							
					// Download is the default next state. If the list is now empty, this is
					// overridden with the success message, and the download button is greyed
					// because nothing is left to fetch.
					nCase = 2;
					
					if( alNameList[nLessonIdx].Count == 0 )
					{
						
						FW_StandScript.HideGameObject( GameObject.Find("dlding" + (nLessonIdx + 1) ) );
						FW_StandScript.HideGameObject( GameObject.Find("dld" + (nLessonIdx + 1) ) );
						FW_StandScript.ShowGameObject( GameObject.Find("dld_gery" + (nLessonIdx + 1) ) );
						
						goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
						goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
						goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
						
						FW_StandScript.ShowGameObject( GameObject.Find ("notice_fileError") );
						GameObject.Find ("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadSuccess;
						FW_StandScript.HideGameObject( GameObject.Find("notice_fileErrorok_push") );
						
						nCase = -1;
						
						return;
						
					}
					
					nDownloadNum += 1;
					GameObject.Find("Download_Text").GetComponent<TextMesh>().text = FW_WordSources.strDownloadTitle + " " + nDownloadNum + " / " + nDownloadSum;
					
					// Any leftover zip with this name is removed first, so the transfer writes a
					// fresh file. StrFileName and StrUrl are static and must be set before Init.
					DownLoad.StrFileName =  FW_StandScript.GetDatePath() + "/" + alNameList[nLessonIdx][0].ToString() + ".zip" ;
					
					if(File.Exists(DownLoad.StrFileName))
					{
				        File.Delete(DownLoad.StrFileName);
					}
					
					Debug.Log(DownLoad.StrFileName);
					
					DownLoad.StrUrl = alDownLoadList[nLessonIdx][0].ToString ();
					
					Debug.Log(DownLoad.StrUrl);
					
					dl.Init();
					dl.OneThread();
					
					
					// Restarts the stall timer for the new file.
					fPercentTime = Time.time;
					nPercentCount = dl.percent;
					
				}
				else
				{
					// Turns the wait icon by -6 × 20 = -120 degrees per second.
					UnZipFloClass.goWaitting.transform.Rotate(new Vector3(0, 0, -6 * Time.deltaTime * 20));
				}
				
				break;
				
			case -2:
			
					// Waits for the click sound to finish, then logs a close event as JSON and
					// loads the start menu scene.
					if( as00[1].isPlaying == false )
					{
						
						//------------後台記錄------------
						JsonData jd = new JsonData();
						jd["type"] = "DataManagerClose";
					    // Seconds elapsed since 1970-1-1 08:00 in local time, cast to int; this
					    // equals Unix time when the local zone is UTC+8.
					    DateTime startTime = Convert.ToDateTime("1970-1-1 08:00:00");
						TimeSpan span = DateTime.Now.Subtract(startTime);
						jd["DataManagerTime"] = ( (int)span.TotalSeconds).ToString();
						jd["UID"] = FW_LoadingNewScript.m_strUID;
						jd["SID"] = FW_LoadingNewScript.m_nSID;	
						jd["IP"] = FW_LoadingNewScript.m_strIP;
						FW_LoadingNewScript.ufs.AddNewJsonData( jd.ToJson() );
						
			
						Application.LoadLevel("FW_StartMenu");
					}
				break;
				
			
			case -1:
				// The message panel stays up until its OK button is clicked, then the screen goes
				// back to idle.
				if( FW_StandScript.IsUpBtn (GameObject.Find ("notice_fileErrorok")) == 2)
				{
					as00[1].Play ();
					
					
					
					FW_StandScript.HideGameObject( GameObject.Find("notice_fileError") );
					
					nCase = 0;
				}
				break;
			case 0:
				Perform( );
				break;
			case 1:
				MakeSureDownLoad( );
				break;
			case 2:
				DownloadFile();
				break;
			case 3:
				MakeSureDelete( );
				break;
			case 4:
				
				// Shows a spinner and "done / total" while PerformDelete runs; nDeletePercent is
				// written by that thread.
				FW_StandScript.ShowGameObject( GameObject.Find("waitting") );
				
				GameObject.Find("waitting").transform.Rotate(new Vector3(0, 0, -6 * Time.deltaTime * 20));
				
				GameObject.Find("waittingper").GetComponent<TextMesh>().text = nDeletePercent + " / " + alDeleteFilePathList[nLessonIdx].Count;
					
				break;
				
			case 5:
				// Runs after the delete thread has set state 5. The term's delete button is greyed
				// and its download button is enabled again, because its files are gone.
				alDeleteFilePathList[nLessonIdx].Clear( );
				alDeleteZipList[nLessonIdx].Clear( );
				
				GameObject.Find("waittingper").GetComponent<TextMesh>().text = string.Empty;
				
				FW_StandScript.HideGameObject( GameObject.Find("diban+") );
				
				FW_StandScript.HideGameObject( GameObject.Find("delete" + (nLessonIdx + 1) ) );
				FW_StandScript.ShowGameObject( GameObject.Find("delete2_grey" + (nLessonIdx + 1) ) );
				
				FW_StandScript.ShowGameObject( GameObject.Find("dld" + (nLessonIdx + 1) ) );
				FW_StandScript.HideGameObject( GameObject.Find("dld_gery" + (nLessonIdx + 1) ) );
				FW_StandScript.HideGameObject( GameObject.Find("waitting") );
				
				nCase = 0;
				break;
				
				
			
		}
	}
	
	
	/// <summary>
	/// Idle handler. Quit or Escape comes first, then the six download buttons, then the six delete
	/// buttons. The first click found sets the state and returns, so one action starts per frame.
	/// </summary>
	void Perform( )
	{
		
		
		
		if( FW_StandScript.IsUpBtn(GameObject.Find("button_quit")) == 2 
			|| Input.GetKeyUp (KeyCode.Escape) )
		{
			as00[1].Play();
			
			nCase = -2;
			return;
			
			
		}
		
		
		for( int a=0 ; a<6 ; a++ )
		{
			
	        // A button whose SpriteRenderer is disabled is ignored, so greyed terms cannot start
	        // an action.
	        if( GameObject.Find("dld" + (a + 1)).GetComponent<SpriteRenderer>().enabled == true &&
				FW_StandScript.IsUpBtn(GameObject.Find("dld" + (a + 1))) == 2 )
			{
				as00[1].Play ();
				
				// Download and delete share one confirm panel. Only its text and the next state (1
				// or 3) tell them apart.
				FW_StandScript.ShowGameObject( GameObject.Find("notice_download") );
				GameObject.Find("notice_download_ok_push").GetComponent<Renderer>().enabled = false;
				GameObject.Find("notice_download_cancel_push").GetComponent<Renderer>().enabled = false;
				
				GameObject.Find("New Text_download").GetComponent<TextMesh>().text = FW_WordSources.strDataManagerDonwLoad;
				
				nLessonIdx = a;
				
				nCase = 1;
				
				return;
			}
		}
			
		for( int a=0 ; a<6 ; a++ )
		{
			if( GameObject.Find("delete" + (a + 1)).GetComponent<SpriteRenderer>().enabled == true && 
				FW_StandScript.IsUpBtn(GameObject.Find("delete" + (a + 1))) == 2 )
			{
				as00[1].Play ();
				
				FW_StandScript.ShowGameObject( GameObject.Find("notice_download") );
				GameObject.Find("notice_download_ok_push").GetComponent<Renderer>().enabled = false;
				GameObject.Find("notice_download_cancel_push").GetComponent<Renderer>().enabled = false;
				
				GameObject.Find("New Text_download").GetComponent<TextMesh>().text = FW_WordSources.strDataManagerDelete;
				
				nLessonIdx = a;
				
				nCase = 3;
				
				return;
			}
		}
			
	}
	
	/// <summary>
	/// On OK, reloads the term's file list from fileList, skipping zip names that contain "test".
	/// It then starts PerformDelete on a background thread and sets state 4. Cancel goes back to
	/// idle.
	/// </summary>
	void MakeSureDelete()
	{
		
		if( FW_StandScript.IsUpBtn(GameObject.Find("notice_download_ok")) == 2 )
		{
			as00[1].Play ();
			
			alDeleteFilePathList[nLessonIdx].Clear( );
			alDeleteZipList[nLessonIdx].Clear( );
			
			db = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
			SqliteDataReader reader = db.ExecuteQuery("select * from fileList where term = " + nLessonIdx + " and zipName not like '%test%'" );
			
			while(reader.Read())
			{
				// Column positions come from "select *": index 1 is the file path and index 2 the
				// zip name, so they depend on the table's column order.
				alDeleteFilePathList[nLessonIdx].Add( reader[1].ToString () );
				alDeleteZipList[nLessonIdx].Add( reader[2].ToString () );
				
			}

			db.CloseSqlConnection( );
			
			
			FW_StandScript.ShowGameObject( GameObject.Find("diban+") );
			
			Thread My_Thread = new Thread( new ThreadStart (PerformDelete) );
			// As a background thread it does not keep the process alive at quit.
			My_Thread.IsBackground=true;
			
			My_Thread.Start ();
			nCase = 4;

		}
		else if( FW_StandScript.IsUpBtn(GameObject.Find("notice_download_cancel")) == 2 )
		{
			as00[1].Play ();
			
			FW_StandScript.HideGameObject( GameObject.Find("notice_download") );
			
			nLessonIdx = -1;
			
			nCase = 0;
		}
		
		
	}
	
	int nDeletePercent = 0;
	
	/// <summary>
	/// Runs on a worker thread and uses only database and file calls, not Unity objects. For each
	/// path, it deletes its fileList row, resets VerList once per distinct zip name, and removes
	/// the file. At the end it sets state 5 for Update to pick up.
	/// </summary>
	void PerformDelete()
	{
		
		nDeletePercent = 0;
				
		ArrayList alZip = new ArrayList();
		
		for( int a=0 ; a<alDeleteFilePathList[nLessonIdx].Count ; a++ )
		{
			
			// Holds the 0-based index, so ten files show "0 / 10" up to "9 / 10" before state 5
			// takes over.
			nDeletePercent = a;
			
			db = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
			string str = "delete from fileList where filePath = '" + alDeleteFilePathList[nLessonIdx][a].ToString().Replace("'", "''") + "'";
			db.ExecuteQuery (str);
			db.CloseSqlConnection( );
			
			
			
			// Linear search of alZip; if b reaches Count, the zip name has not been seen yet.
			int b=0;
			for(  ; b<alZip.Count ; b++ )
			{
				if(alZip[b].ToString() == alDeleteZipList[nLessonIdx][a].ToString() )
					break;
			}
			
			// For paths from zips A, A and B, VerList is updated twice: once for A and once for B.
			if( b>=alZip.Count )
			{
				
				db = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
				str = "UPDATE VerList SET download = " + 0 + " where name = '" + alDeleteZipList[nLessonIdx][a].ToString ().Replace("'", "''") + "'";
				db.ExecuteQuery (str);
				db.CloseSqlConnection( );
				
				alZip.Add( alDeleteZipList[nLessonIdx][a] );
				
			}
			
			// Files already missing from disk are skipped, yet their database rows are still
			// removed. A file that cannot be deleted is left in place, and the rest go on.
			try
			{
				if ( File.Exists( alDeleteFilePathList[nLessonIdx][a].ToString () ) )
				{
					File.Delete( alDeleteFilePathList[nLessonIdx][a].ToString () );
				}
			}
			catch( Exception e )
			{
				Debug.Log( "delete Exception: " + e.ToString () );
			}
			
		}
		
		nCase = 5;
		
	}
	
	/// <summary>
	/// On OK, collects the term's rows with download 0 or 2 and a non-empty column 2, then starts
	/// the first transfer. Column 0 is the name, 2 the URL and 5 the MD5 value. Cancel goes back to
	/// idle.
	/// </summary>
	void MakeSureDownLoad()
	{
		
		if( FW_StandScript.IsUpBtn(GameObject.Find("notice_download_ok")) == 2 )
		{
			as00[1].Play ();
			
			FW_StandScript.ShowGameObject( GameObject.Find("diban") );
			FW_StandScript.HideGameObject( GameObject.Find("notice_download") );
			

			FW_StandScript.ShowGameObject( GameObject.Find("DownloadGe") );
			
			
			
			FW_StandScript.ShowGameObject( GameObject.Find("dlding" + (nLessonIdx + 1) ) );
			FW_StandScript.HideGameObject( GameObject.Find("dld" + (nLessonIdx + 1) ) );
			
			alNameList[nLessonIdx].Clear();
			alDownLoadList[nLessonIdx].Clear();
			alMD5List[nLessonIdx].Clear();
			
			db = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
			SqliteDataReader reader = db.ExecuteQuery("select * from VerList where term = " + nLessonIdx + " and (download = " + 0 + " or download = " + 2 +")" );
			while(reader.Read())
			{
				if( reader[2].ToString () != string.Empty )
				{
					alNameList[nLessonIdx].Add( reader[0].ToString () );
					alDownLoadList[nLessonIdx].Add( reader[2].ToString () );
					alMD5List[nLessonIdx].Add( reader[5].ToString () );
				}
			}
			db.CloseSqlConnection( );
			
			
			nDownloadNum = 1;
			nDownloadSum = alNameList[nLessonIdx].Count;
			
			GameObject.Find("Download_Text").GetComponent<TextMesh>().text = FW_WordSources.strDownloadTitle + " " + nDownloadNum + " / " + nDownloadSum;
			
			dl = new DownLoad();
			
			// Reads entry 0, so it relies on at least one pending entry; Init shows the dld button
			// only in that case.
			DownLoad.StrFileName =  FW_StandScript.GetDatePath() + "/" + alNameList[nLessonIdx][0].ToString() + ".zip" ;
			
			Debug.Log(DownLoad.StrFileName);
			
			if(File.Exists(DownLoad.StrFileName))
			{
		        File.Delete(DownLoad.StrFileName);
			}
			
			DownLoad.StrUrl = alDownLoadList[nLessonIdx][0].ToString ();
			
			Debug.Log(DownLoad.StrUrl);
			
			dl.Init();
			dl.OneThread();
			
			
			nCase = 2;
			
			// Reset only here, so retries are counted across every file of this download run, not
			// per file.
			nReDownloadNum = 0;
			
			fPercentTime = Time.time;
			nPercentCount = dl.percent;
			
		}
		else if( FW_StandScript.IsUpBtn(GameObject.Find("notice_download_cancel")) == 2 )
		{
			as00[1].Play ();
			
			FW_StandScript.HideGameObject( GameObject.Find("notice_download") );
			
			nLessonIdx = -1;
			
			nCase = 0;
		}
	}
	
	/// <summary>
	/// Each frame, hides every panel that does not belong to the current state. Outside idle it
	/// also forces the quit button's unpressed look and resets the term buttons' scale to 1.
	/// </summary>
	void ReflashButtomState( )
	{
		if( nCase != 0 )
		{
			GameObject.Find("button_quit").GetComponent<SpriteRenderer>().enabled = true;
			GameObject.Find("button_quit_push").GetComponent<SpriteRenderer>().enabled = false;
		}
		
		if( nCase != -4 )
		{
			FW_StandScript.HideGameObject( GameObject.Find("notice_note") );
		}
		
		if( nCase != -1 )
		{
			FW_StandScript.HideGameObject( GameObject.Find("notice_fileError") );
		}
		
		if( nCase != 0 )
		{
			for( int a=0 ; a<6 ; a++ )
			{
				GameObject.Find("dld" + (a + 1)).transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				GameObject.Find("delete" + (a + 1)).transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
		
		if( nCase != 1 && nCase != 3 )
		{
			FW_StandScript.HideGameObject( GameObject.Find("notice_download") );
		}
		
		if( nCase != 2 && nCase != -3 )
		{
			FW_StandScript.HideGameObject( GameObject.Find("diban") );
		}
	}
	
	
	/// <summary>
	/// Opens a separate connection for each term and each table. The counts found decide which
	/// buttons show: dld or dld_gery, and delete or delete2_grey.
	/// </summary>
	void Init()
	{
		
		for( int a=0 ; a<6 ; a++ )
		{
			alNameList[a] = new ArrayList();
			alDownLoadList[a] = new ArrayList();
			alMD5List[a] = new ArrayList();
			
			
			db = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
			SqliteDataReader reader = db.ExecuteQuery("select * from VerList where term = " + a + " and (download = " + 0 + " or download = " + 2 +")" );
			while(reader.Read())
			{
				if( reader[2].ToString () != string.Empty )
				{
					alNameList[a].Add( reader[0].ToString () );
					alDownLoadList[a].Add( reader[2].ToString () );
					alMD5List[a].Add( reader[5].ToString () );
				}
			}
			db.CloseSqlConnection( );
		}
		
		for( int a=0 ; a<6 ; a++ )
		{
			FW_StandScript.HideGameObject( GameObject.Find("dlding" + ( a + 1) ) );
			
			FW_StandScript.HideGameObject( GameObject.Find("dld" + (a + 1) ) );
			FW_StandScript.HideGameObject( GameObject.Find("dld_gery" + (a + 1) ) );
			
			if( alNameList[a].Count != 0 )
			{
				FW_StandScript.ShowGameObject( GameObject.Find("dld" + (a + 1) ) );
			}
			else
			{
				FW_StandScript.ShowGameObject( GameObject.Find("dld_gery" + (a + 1) ) );
			}
		}
		
		
		for( int a=0 ; a<6 ; a++ )
		{
			alDeleteFilePathList[a] = new ArrayList();
			alDeleteZipList[a] = new ArrayList();
			
			db = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
			SqliteDataReader reader = db.ExecuteQuery("select * from fileList where term = " + a + " and zipName not like '%test%'" );
			
			while(reader.Read())
			{
				// Rows with an empty zip name are left out, so they never enable the delete
				// button.
				if( reader[2].ToString () != string.Empty )
				{
					alDeleteFilePathList[a].Add( reader[1].ToString () );
					alDeleteZipList[a].Add( reader[2].ToString () );
				}
			}
			db.CloseSqlConnection( );
		}
			
		for( int a=0 ; a<6 ; a++ )
		{
			FW_StandScript.HideGameObject( GameObject.Find("delete2_grey" + (a + 1) ) );
			
			FW_StandScript.HideGameObject( GameObject.Find("delete" + (a + 1) ) );
			
			if( alDeleteFilePathList[a].Count != 0 )
			{
				FW_StandScript.ShowGameObject( GameObject.Find("delete" + (a + 1) ) );
			}
			else
			{
				FW_StandScript.ShowGameObject( GameObject.Find("delete2_grey" + (a + 1) ) );
			}
		}
		
		
	}
	
	/// <summary>
	/// Builds three sprite objects under Canvas for the percent digits. ReflashDownloadPercent
	/// indexes spNum by digit, so the resource folder needs at least ten sprites in digit order.
	/// </summary>
	void InitDownloadNum( )
	{
		spNum = Resources.LoadAll<Sprite>( "FW_Image/LessonNum" );
		
		Debug.Log( "spNum = " + spNum.Length );
		
		for( int a=0 ; a<3 ; a++ )
		{
			GameObject goDigit = new GameObject();
			goDigit.AddComponent<SpriteRenderer>( );
			goDigit.GetComponent<SpriteRenderer>().sprite = spNum[0];
			goDigit.transform.parent = GameObject.Find( "Canvas" ).transform;
			
			// x is 17 for the ones digit, -10 for tens and -30 for hundreds, giving hundreds, tens
			// and ones from left to right.
			goDigit.transform.localPosition = new Vector3( a == 0 ? 17 : -10 - (a - 1) * 20, -119, -9513 );
			goDigit.transform.localScale = new Vector3( 70, 80, 1 );
			
			// The tens and hundreds objects are renamed in the switch below. Only the ones digit
			// keeps this name, and it is the one found by name in MakeSureDownLoad.
			goDigit.name = "DownloadGe";
			
			
			goDigit.GetComponent<SpriteRenderer>().enabled = false;
			
			switch( a )
			{
				case 0:
				{
					goDownloadGe = goDigit;
					goDownloadGe.name = "DownloadGe";
				}
				break;
				
				case 1:
				{
					goDownloadShi = goDigit;
					goDownloadShi.name = "DownloadShi";
				}
				break;
				
				case 2:
				{
					goDownloadBai = goDigit;
					goDownloadBai.name = "DownloadBai";
				}
				break;
			}
		}
	}
	
	/// <summary>
	/// Negative values are ignored, which covers the -1 error signal. For example, 7 shows only the
	/// ones digit, 42 shows 4 and 2, and 100 shows all three, because the tens digit also shows at
	/// 100 or more.
	/// </summary>
	void ReflashDownloadPercent( int nPer )
	{
		if( nPer < 0 )
			return;
		
		int a=0;
		
		a = nPer % 10;
		
		goDownloadGe.GetComponent<SpriteRenderer>().sprite = spNum[a];
		goDownloadGe.GetComponent<SpriteRenderer>().enabled = true;
		
		a = nPer / 10 % 10;
		
		goDownloadShi.GetComponent<SpriteRenderer>().sprite = spNum[a];
		
		if( a != 0 || nPer >= 100 )
		{
			goDownloadShi.GetComponent<SpriteRenderer>().enabled = true;
		}
		else
		{
			goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
		}
		
		a = nPer / 100 % 10;
		
		goDownloadBai.GetComponent<SpriteRenderer>().sprite = spNum[a];
		
		if( nPer == 100 )
		{
			goDownloadBai.GetComponent<SpriteRenderer>().enabled = true;
		}
		else
		{
			goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
		}
	}
	
	/// <summary>
	/// Called each frame in state 2. A download with no progress for 30 seconds is stopped and
	/// restarted while nReDownloadNum is 0 to 5, so up to six restarts before the error panel. A -1
	/// from the downloader restarts while the count is below 5. Both paths share the counter.
	/// </summary>
	void DownloadFile()
	{
		
		if( nPercentCount < dl.percent )
		{
			nPercentCount = dl.percent;
			fPercentTime = Time.time;
		}
		else
		{
			if( Time.time - fPercentTime > 30 )
			{
				if( nReDownloadNum <= 5)
				{
					
					// Asks the running transfer to stop, then waits briefly before a new DownLoad
					// reuses the same static file name and URL.
					dl.m_bRun = false;
					Thread.Sleep(500); 
					
					
					nReDownloadNum++;
					
					Debug.Log(DownLoad.StrFileName);
					
					// The new instance reads the static StrFileName and StrUrl, which still point
					// at the current file.
					dl = new DownLoad();
					
					
					Debug.Log(DownLoad.StrUrl);
					
					GameObject.Find("New Text").GetComponent<TextMesh>().text = "ReDownload  " + nReDownloadNum;
					
					fPercentTime = Time.time;
					dl.percent = 0;
					nPercentCount = dl.percent;
					
					dl.Init();
					dl.OneThread();
						
					return;
				}
				else
				{
					dl.m_bRun = false;
					Thread.Sleep(100); 
					
					FW_StandScript.ShowGameObject( GameObject.Find ("notice_fileError") );
					GameObject.Find ("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadErroe;
					FW_StandScript.HideGameObject( GameObject.Find("notice_fileErrorok_push") );
					
					if(File.Exists( FW_StandScript.GetDatePath() + "/" + alNameList[nLessonIdx][0].ToString () + ".zip" ))
					{
				        File.Delete( FW_StandScript.GetDatePath() + "/" + alNameList[nLessonIdx][0].ToString () + ".zip" );
					}
					
					FW_StandScript.HideGameObject( GameObject.Find("dlding" + (nLessonIdx + 1) ) );
					FW_StandScript.ShowGameObject( GameObject.Find("dld" + (nLessonIdx + 1) ) );
					
					goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
					goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
					goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
					
					nCase = -1;
					
					return;
				}
			}
		}
		
		// When the transfer completes, the zip is unpacked into the data folder, and state -3
		// polls UnZipFloClass.bRun until the unpack finishes.
		if( dl.percent == 100 )
		{
			
			ReflashDownloadPercent(dl.percent);
			
			Debug.Log  ( FW_StandScript.GetDatePath() + "/" + alNameList[nLessonIdx][0].ToString () + ".zip" );
			
			string[] FileProperties = new string[2];
            FileProperties[0] = FW_StandScript.GetDatePath() + "/" + alNameList[nLessonIdx][0].ToString () + ".zip" ;
			
			Debug.Log(FileProperties[0]);
			
            FileProperties[1] = FW_StandScript.GetDatePath() ;
			
			Debug.Log(FileProperties[1]);
			
		    UnZipFloClass zipFile = new UnZipFloClass();
		    // Arguments: zip path, target folder, entry name and term index.
		    zipFile.unZipFile(FileProperties[0],FileProperties[1],alNameList[nLessonIdx][0].ToString (),nLessonIdx);
			
			Debug.Log("FileProperties[1]");
			
			nCase = -3;
			
			return;
			
		}
		else if( dl.percent == -1 )
		{
			
			Debug.Log( "nReDownloadNum = " + nReDownloadNum);
			
			
			if( nReDownloadNum >= 5 )
			{
				
				FW_StandScript.ShowGameObject( GameObject.Find ("notice_fileError") );
				
				
				// The downloader's static exception text decides between the disk-full and general
				// error messages.
				if( Regex.Matches(DownLoad.m_strException, "full").Count > 0 ) 
				{
					Debug.Log( "New TextfileError = Disk full" );
					GameObject.Find ("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadDiskFull;
				}
				else
				{
					Debug.Log( "New TextfileError = FW_WordSources.strDownload Erroe" );
					GameObject.Find ("New TextfileError").GetComponent<TextMesh>().text = FW_WordSources.strDownloadErroe;
				}
				FW_StandScript.HideGameObject( GameObject.Find("notice_fileErrorok_push") );
							
				
				if(nLessonIdx < alNameList.Length)
				{
					if (alNameList[nLessonIdx].Count > 0){
						if( File.Exists( FW_StandScript.GetDatePath() + "/" + alNameList[nLessonIdx][0].ToString () + ".zip" ) )
						{
					        File.Delete( FW_StandScript.GetDatePath() + "/" + alNameList[nLessonIdx][0].ToString () + ".zip" );
						}
					}
				}
				
				
				FW_StandScript.HideGameObject( GameObject.Find("dlding" + (nLessonIdx + 1) ) );
				
				FW_StandScript.ShowGameObject( GameObject.Find("dld" + (nLessonIdx + 1) ) );
				
				goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
				goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
				goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
				
				
				nCase = -1;
				
				
			}
			else
			{
				nReDownloadNum++;
				
				Debug.Log(DownLoad.StrFileName);
				
				dl = new DownLoad();
				
				
				Debug.Log(DownLoad.StrUrl);
				
				GameObject.Find("New Text").GetComponent<TextMesh>().text = "ReDownload  " + nReDownloadNum;
				
				fPercentTime = Time.time;
				dl.percent = 0;
				nPercentCount = dl.percent;
				
				dl.Init();
				dl.OneThread();
			}
		}
		
		// Checked every frame. Cancel stops the transfer, removes the partial zip and goes back to
		// idle; the next OK rebuilds the lists from the database.
		if( FW_StandScript.IsUpBtn( GameObject.Find("download_cancel")) == 2 )
		{
			as00[1].Play ();
			
			FW_StandScript.HideGameObject( GameObject.Find("dlding" + (nLessonIdx + 1) ) );
			
			FW_StandScript.ShowGameObject( GameObject.Find("dld" + (nLessonIdx + 1) ) );
			
			goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
			goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
			goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
			
			dl.m_bRun = false;
			Thread.Sleep(100); 
			
			if(File.Exists( FW_StandScript.GetDatePath() + "/" + alNameList[nLessonIdx][0].ToString () + ".zip" ))
			{
		        File.Delete( FW_StandScript.GetDatePath() + "/" + alNameList[nLessonIdx][0].ToString () + ".zip" );
			}
			
			nCase = 0;
			
			return;
		}
		
		// Shows the current percent. Values of -1 are ignored by ReflashDownloadPercent.
		ReflashDownloadPercent(dl.percent);
	}
	
	/// <summary>
	/// Deletes zips that could not be deleted earlier, because Update queued them in
	/// alDeleteFileList.
	/// </summary>
	void OnApplicationQuit( )
	{
		
		
		for(int a=0; a<FW_LoadingNewScript.alDeleteFileList.Count; a++ )
		{
			Debug.Log ( FW_LoadingNewScript.alDeleteFileList[a].ToString() );
			if ( File.Exists( FW_LoadingNewScript.alDeleteFileList[a].ToString () ) )
			{
				File.Delete( FW_LoadingNewScript.alDeleteFileList[a].ToString () );
			}
		}
		
		Thread.Sleep(1000); 
	}
    
}
