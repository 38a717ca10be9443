/*
 * Runs the startup loading scene as a per-frame state machine: Start prepares the device, picks a
 * per-user id and decides whether a local SQLite database must first be copied from the packaged
 * assets, and Update then dispatches on nCase each frame. Every request step creates a MyWWW
 * tagged through strNote and sets nCase to 0, and performBaseWWW polls it until a result arrives;
 * the tag then routes the result to a success or error handler that chooses the next nCase. The
 * sequence is: copy the database (new users only), check the app version, read or fetch the
 * student id, fetch the profile, fetch the resource version list, merge it with the local VerList
 * table, write the changed rows on a background thread, then load the start menu. Static fields
 * expose the user identity and database path, and static helpers write student, email and
 * recording rows to that same database.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using System;
using System.Linq;
using System.IO;
using System.Threading;
using Mono.Data.Sqlite;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;
using UnityEngine.SceneManagement;
public class FW_LoadingNewScript : MonoBehaviour {
    /// <summary>
    /// Reset to empty in InitUserData and sent as the "IP" field of the loading event.
    /// </summary>
    public static string m_strIP;
    /// <summary>
    /// 1 when no database file existed at startup; a new user who cancels the update prompt quits
    /// the app instead of continuing.
    /// </summary>
    public static int m_isNewPerson;
	/// <summary>
	/// Student id: 0 after InitUserData, -1 while GetLocalUserInfo finds no row, then the stored or
	/// server-issued id.
	/// </summary>
	public static int m_nSID = 0;
	/// <summary>
	/// Per-user id that names the database file and is persisted under the PlayerPrefs key "UUID".
	/// </summary>
	public static string m_strUID;
	public static string m_strUserName;
	public static string m_strPassword;
	public static string m_strEMail;
	public static string m_strHeadID;
	public static string m_strNickName;
    public static string m_strClass;
    /// <summary>
    /// Created empty in InitUserData.
    /// </summary>
    public static ArrayList alDeleteFileList;

    /// <summary>
    /// Server version rows parsed in ReflashResourseVer; it is allocated in InitUserData, so that
    /// must run first.
    /// </summary>
    private ArrayList alVerList;
    /// <summary>
    /// First holds the local VerList rows, then is reused as the queue of rows still to be written;
    /// the progress text is derived from how far this queue has shrunk.
    /// </summary>
    public static ArrayList alOldVerList;
    /// <summary>
    /// Set by InitDb from m_strUID; every database helper opens this path, so the static helpers
    /// depend on InitDb having run.
    /// </summary>
    public static string appDBPath;
    /// <summary>
    /// Template database packed inside the application archive, read through MyWWW because it is
    /// addressed with a jar URL rather than a plain file path.
    /// </summary>
    private string strDBSrcPath;

    /// <summary>
    /// Page opened when the user accepts the update prompt.
    /// </summary>
    private string m_strGetNewAPPAddr;

    //Status
    private int nCase;
    /// <summary>
    /// The single in-flight request; its strNote tag is what all three handlers switch on, so
    /// replacing it moves the flow to a new step.
    /// </summary>
    private MyWWW www;
    /// <summary>
    /// Connection object shared by ReflashResourseVer and the background writer, which each open
    /// and close it.
    /// </summary>
    public static DateBase m_db;

    /// <summary>
    /// Total rows queued for writing, fixed before the writer thread starts and used as the
    /// progress denominator.
    /// </summary>
    private int nUpDataCount;
    /// <summary>
    /// Created in getOnlineResList, where OneThread is started before the loading event is queued.
    /// </summary>
    public static UpdataForServer ufs;


    void Start()
    {
        // InitUserData must run before InitDb, because appDBPath is built from the m_strUID chosen
        // there; InitDb also sets the first nCase.
        InitSystem();
        InitUserData();
        FW_StandScript.HideGameObject(GameObject.Find("notice"));
        FW_StandScript.HideGameObject(GameObject.Find("notice_upsoft"));
        InitDb();
    }
    void Update()
    {
        // State codes: -2 two-button update prompt, -1 one-button notice, 0 polling the current
        // request, 1 to 3 the user and resource steps, 4 progress while the writer thread runs, 5
        // load the start menu.
        switch (nCase)
        {
            case -2:
                performLoadingMenuDoubleButtom();
                break;
            case -1:
                performLoadingMenuSingleButtom();
                break;
            case 0:
                performBaseWWW();
                break;
            case 1:
                GetLocalUserInfo();
                break;
            case 2:
                getOnlineUserInfo();
                break;
            case 3:
                getOnlineResList();
                break;
            case 4:
                if (nUpDataCount != 0)
                {
                    // Shows rows written over rows queued, e.g. with nUpDataCount 8 and 3 rows
                    // left in the queue the text is "5 / 8".
                    GameObject.Find("percentShow").GetComponent<TextMesh>().text = (nUpDataCount - alOldVerList.Count) + " / " + nUpDataCount;
                }
                else
                {
                    // Nothing differed from the local list, so there is no progress to show.
                    GameObject.Find("percentShow").GetComponent<TextMesh>().text = string.Empty;
                }
                break;
            case 5:
                SceneManager.LoadScene("FW_StartMenu");
                break;
        }
    }

    /// <summary>
    /// Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. it's becomes
    /// it''s. A null input returns null, which string concatenation then renders as an empty
    /// literal.
    /// </summary>
    static string EscapeSql(string strValue)
    {
        if (strValue == null)
        {
            return null;
        }
        return strValue.Replace("'", "''");
    }

    /// <summary>
    /// Called every frame while nCase is 0. MyWWW reports a failure as a string holding "error";
    /// a server reply is an object, whatever its fields hold.
    /// </summary>
    void performBaseWWW()
    {
        JsonData jd = www.WaitRequest();
        //"WaitRequest" means the web request
        //is still in progress.
        if (jd.ToJson().IndexOf("WaitRequest") != -1)//等待请求
        {
            return;
        }
        // Only a string reply is tested for "error"; a string without it is handed to the response
        // handler just like an object reply.
        if (jd.IsString && jd.ToString().IndexOf("error") != -1)
        {
            InitLoadingMenuError();
        }
        else
        {
            performLoadingMenuResponse(jd);
        }
    }

    /// <summary>
    /// Dispatches a finished request by its tag; each case either starts the next request, which
    /// leaves nCase at 0 so polling continues, or sets nCase to the next step.
    /// </summary>
    void performLoadingMenuResponse(JsonData jd)
    {
        switch (www.strNote)
        {
            case "loadDB3File":
                // The raw bytes of the packaged template become the per-user database at
                // appDBPath; the parsed reply is not used here. The version check is chained
                // immediately and polled from the next frame.
                File.WriteAllBytes(appDBPath, www.getBytes());
                www = new MyWWW();
                www.strNote = "getSoftwareVersion";
                www.InitWWW(FW_WordSources.strGetNewAppAddr);
                break;
            case "getSoftwareVersion":
                // The reply is keyed by the platform name in strTargetPlane, and its "ver" field
                // is compared as a float, e.g. a local 1.2 against a server 1.3 opens the update
                // prompt.
                float fSVersion = float.Parse(jd[FW_WordSources.strTargetPlane]["ver"].ToString());
                if (FW_WordSources.fSoftwareVer < fSVersion)//如果确实新版本
                {
                    m_strGetNewAPPAddr = "http://dl.app.example/app_android.html";
                    Debug.Log("m_strGetNewAPPAddr = " + m_strGetNewAPPAddr);
                    FW_StandScript.ShowGameObject(GameObject.Find("notice_upsoft"));
                    GameObject.Find("New Text_upsoft").GetComponent<TextMesh>().text = "是否要更新成新版本？";
                    // The pressed-state button objects are hidden so the prompt starts unpressed;
                    // nCase -2 hands input to performLoadingMenuDoubleButtom.
                    FW_StandScript.HideGameObject(GameObject.Find("notice_upsoft_ok_push"));
                    FW_StandScript.HideGameObject(GameObject.Find("notice_upsoft_cancel_push"));
                    nCase = -2;
                }
                else
                {
                    // Equal or older server version: continue with the local user record.
                    nCase = 1;
                }
                break;
            case "getSID":
                // A code of "0" means the server issued an id; it is stored with every profile
                // field blank, so the table now holds a row and later launches skip getSID.
                if (jd["code"].ToString() == "0")
                {
                    m_nSID = int.Parse(jd["sid"].ToString());
                    m_strUserName = string.Empty;
                    m_strPassword = string.Empty;
                    m_strEMail = string.Empty;
                    m_strHeadID = string.Empty;
                    m_strNickName = string.Empty;
                    m_strClass = string.Empty;
                    DateBase db = new DateBase("URI=file:" + appDBPath);
                    string strCom = "INSERT OR REPLACE INTO studentInfo" +
                        "(SID,userName,password,eMail,headID,nickName,ClassID) " +
                        "VALUES (" + m_nSID
                        + ",'" + EscapeSql(m_strUserName)
                        + "','" + EscapeSql(m_strPassword) + "'"
                        + ",'" + EscapeSql(m_strEMail) + "'"
                        + ",'" + EscapeSql(m_strHeadID) + "'"
                        + ",'" + EscapeSql(m_strNickName) + "'"
                        + ",'" + EscapeSql(m_strClass) + "')";

                    Debug.Log(strCom);
                    db.ExecuteQuery(strCom);
                    db.CloseSqlConnection();

                    nCase = 2;
                }
                else
                {
                    // A refused id is treated like a network failure: the notice is shown and
                    // nCase -1 waits for the OK button to quit.
                    FW_StandScript.ShowGameObject(GameObject.Find("notice"));
                    FW_StandScript.HideGameObject(GameObject.Find("notice_ok_push"));
                    GameObject.Find("notice_text").GetComponent<TextMesh>().text = "服务器连接失败，\n请稍后再试.";
                    nCase = -1;
                }
                break;
            case "getUserInfo":
                if (jd["code"].ToString() == "0")
                {
                    // The profile overwrites the row, but the password column is written as an
                    // empty string while m_strPassword keeps the value read locally.
                    m_strUserName = jd["sname"].ToString();
                    m_strEMail = jd["email"].ToString();
                    m_strHeadID = jd["head"].ToString();
                    m_strNickName = jd["nick"].ToString();
                    m_strClass = jd["cname"].ToString();
                    DateBase db = new DateBase("URI=file:" + appDBPath);
                    string strCom = "INSERT OR REPLACE INTO studentInfo" +
                        "(SID,userName,password,eMail,headID,nickName,ClassID) " +
                        "VALUES (" + m_nSID
                        + ",'" + EscapeSql(m_strUserName)
                        + "','" + string.Empty + "'"
                        + ",'" + EscapeSql(m_strEMail) + "'"
                        + ",'" + EscapeSql(m_strHeadID) + "'"
                        + ",'" + EscapeSql(m_strNickName) + "'"
                        + ",'" + EscapeSql(m_strClass) + "')";

                    Debug.Log(strCom);
                    db.ExecuteQuery(strCom);
                    db.CloseSqlConnection();
                }
                // Reached whatever the code was, so a refused profile still moves on to the
                // resource list.
                nCase = 3;
                break;
            //将资源初始为下载
            //搜索数据库，如果已有不添加，有就判断是否有更新
            //生成List
            case "getOnlineResList":
                // ReflashResourseVer sets nCase to 4 itself and starts the writer thread.
                ReflashResourseVer(jd);
                break;
        }
    }

    /// <summary>
    /// Maps a failed request to its next state: failing to copy the database or obtain an id is
    /// fatal (notice, nCase -1), while a failed version check, profile fetch or resource list skips
    /// ahead, the last one straight to the start menu with no merge.
    /// </summary>
    void InitLoadingMenuError()
    {
        
        switch (www.strNote)
        {
            case "loadDB3File":
                FW_StandScript.ShowGameObject(GameObject.Find("notice"));
                FW_StandScript.HideGameObject(GameObject.Find("notice_ok_push"));
                GameObject.Find("notice_text").GetComponent<TextMesh>().text = "数据文件加载错误，请检查APK完整性。";
                nCase = -1;
                break;
            case "getSoftwareVersion":
                //ignore this err, go next stap
                nCase = 1;
                break;
            case "getSID":
                FW_StandScript.ShowGameObject(GameObject.Find("notice"));
                FW_StandScript.HideGameObject(GameObject.Find("notice_ok_push"));
                GameObject.Find("notice_text").GetComponent<TextMesh>().text = "服务器连接失败，\n请稍后再试.";
                nCase = -1;
                break;
            case "getUserInfo":
                //ignore this err, go next stap
                nCase = 3;
                break;
            case "getOnlineResList":
                //ignore this err, go next stap
                nCase = 5;
                break;
        }
        
    }

    /// <summary>
    /// Only the version prompt uses two buttons; each branch fires when IsUpBtn returns 2 for that
    /// button.
    /// </summary>
    void performLoadingMenuDoubleButtom()
    {
        switch (www.strNote)
        {
            case "getSoftwareVersion":
                if (FW_StandScript.IsUpBtn(GameObject.Find("notice_upsoft_ok")) == 2)
                {
                    // After opening the download page only the notice remains, and nCase -1 leaves
                    // quitting as the one way out.
                    Application.OpenURL(m_strGetNewAPPAddr);
                    FW_StandScript.HideGameObject(GameObject.Find("notice_upsoft"));
                    FW_StandScript.ShowGameObject(GameObject.Find("notice"));
                    FW_StandScript.HideGameObject(GameObject.Find("notice_ok_push"));
                    GameObject.Find("notice_text").GetComponent<TextMesh>().text = "请在升级后再启动应用.";
                    nCase = -1;
                }
                else if (FW_StandScript.IsUpBtn(GameObject.Find("notice_upsoft_cancel")) == 2)
                {
                    // A new user has just copied the template database and has no prior state, so
                    // declining the update closes the app; others continue to the local user step.
                    if (m_isNewPerson == 1)
                    {
                        Application.Quit();
                    }
                    else
                    {
                        nCase = 1;
                    }
                }
                break;

        }
    }

    /// <summary>
    /// Shows the notice for the failed step every frame and quits once OK reports 2; getUserInfo
    /// and getOnlineResList never set -1, so they have no case.
    /// </summary>
    void performLoadingMenuSingleButtom()
    {
        switch (www.strNote)
        {
            case "loadDB3File":
                FW_StandScript.ShowGameObject(GameObject.Find("notice"));
                FW_StandScript.HideGameObject(GameObject.Find("notice_ok_push"));
                if (FW_StandScript.IsUpBtn(GameObject.Find("notice_ok")) == 2)
                {
                    Application.Quit();
                }
                break;

            case "getSoftwareVersion":

                // Reached after the update was accepted, when the notice has already been set up
                // in performLoadingMenuDoubleButtom.
                if (FW_StandScript.IsUpBtn(GameObject.Find("notice_ok")) == 2)
                {
                    Application.Quit();
                }
                break;
            case "getSID":
                FW_StandScript.ShowGameObject(GameObject.Find("notice"));
                FW_StandScript.HideGameObject(GameObject.Find("notice_ok_push"));
                if (FW_StandScript.IsUpBtn(GameObject.Find("notice_ok")) == 2)
                {
                    Application.Quit();
                }
                break;
        }
    }

    void getOnlineResList()//获取最新资源情况
    {
        // The request starts and nCase becomes 0 in the same call, so this method and the event
        // below run once per pass through state 3.
        www = new MyWWW();
        www.strNote = "getOnlineResList";
        www.InitWWW(FW_WordSources.strVerAddr);

        nCase = 0;
        ufs = new UpdataForServer();
        ufs.OneThread();
        JsonData act0 = new JsonData();

        //get System time
        act0["type"] = "loading";
        act0["isFirst"] = 0;
        // Whole seconds elapsed since a fixed local reference time, cast to int and turned into a
        // string.
        act0["startTime"] = (int)(System.DateTime.Now.Subtract(Convert.ToDateTime("1970-1-1 08:00:00"))).TotalSeconds + "";
        act0["UID"] = m_strUID;
        act0["SID"] = m_nSID;
        act0["IP"] = m_strIP;
        ufs.AddNewJsonData(act0.ToJson());
    }
    void getOnlineUserInfo()//获取服务器上的用户信息
    {
        www = new MyWWW();
        www.strNote = "getUserInfo";
        // The profile address is the base address with the numeric student id appended.
        www.InitWWW(FW_WordSources.strGetStudentInfo + m_nSID);
        
        nCase = 0;
    }
    void GetLocalUserInfo()
    {
        // Columns are read by position, so studentInfo's column order must match SID, userName,
        // password, eMail, headID, nickName, ClassID.
        DateBase db = new DateBase("URI=file:" + appDBPath); 
        //int SID, string userName, string eMail, string headID, string term
        SqliteDataReader reader = db.ExecuteQuery("select * from studentInfo");

        // -1 marks "no local student". If the table has several rows, the last one read wins.
        m_nSID = -1;
        while (reader.Read())
        {
            m_nSID = reader.GetInt32(0);
            m_strUserName = reader.GetString(1);
            m_strPassword = reader.GetString(2);
            m_strEMail = reader.GetString(3);
            m_strHeadID = reader.GetString(4);
            m_strNickName = reader.GetString(5);
            m_strClass = reader.GetString(6);
        }

        db.CloseSqlConnection();
        // An empty table leads to requesting an id for m_strUID; an existing row skips straight to
        // the profile fetch, so getSID runs only for a user with no stored row.
        if (m_nSID == -1)
        {
            www = new MyWWW();
            www.strNote = "getSID";
            www.InitWWW(FW_WordSources.strGetSID + m_strUID);

            nCase = 0;
        }
        else
        {
            nCase = 2;
        }

    }
    /// <summary>
    /// Server rows are arrays read by position: 0 name, 1 version, 2 address, 3 term, 4 MD5; the
    /// download flag starts at 0.
    /// </summary>
    void ReflashResourseVer(JsonData jd)
    {
        m_db = new DateBase("URI=file:" + appDBPath); 

        for (int i = 0; i < jd["rows"].Count; i++)
        {
            VerInfo vi = new VerInfo();
            vi.strName = jd["rows"][i][0].ToString();
            vi.fVer = float.Parse(jd["rows"][i][1].ToString());
            vi.strAddr = jd["rows"][i][2].ToString();
            vi.nDownload = 0;
            vi.nTerm = int.Parse(jd["rows"][i][3].ToString());
            vi.strMD5 = jd["rows"][i][4].ToString();
            alVerList.Add(vi);
        }

        // Local VerList columns are read by position: name, version, address, download, term, MD5.
        SqliteDataReader reader = m_db.ExecuteQuery("select * from VerList");
        alOldVerList = new ArrayList();
        if (reader.HasRows)
        {
            while (reader.Read())
            {
                VerInfo vi = new VerInfo();
                vi.strName = reader.GetString(0);
                vi.fVer = reader.GetFloat(1);
                vi.strAddr = reader.GetString(2);
                vi.nDownload = int.Parse(reader[3].ToString());
                vi.nTerm = int.Parse(reader[4].ToString());
                vi.strMD5 = reader.GetString(5);
                alOldVerList.Add(vi);
            }
        }
        Debug.Log("alOldVerList.Length = " + alOldVerList.Count);

        ArrayList alAddTmp = new ArrayList();//新增文件列表
        // Merge rule per server entry, matched by name: same version queues nothing; a different
        // version queues the server values with download 2 if the local flag was 1 or 2, else 0,
        // except that names containing "key" or "video" get 1 and are dropped; an unknown name is
        // queued with 0. Local names missing from the server are left untouched.
        for (int i = 0; i < alVerList.Count; i++)//历遍所有已知块
        {
            int k = 0;
            for (; k < alOldVerList.Count; k++)
            {
                if (((VerInfo)alOldVerList[k]).strName == ((VerInfo)alVerList[i]).strName)
                {
                    if (((VerInfo)alOldVerList[k]).fVer != ((VerInfo)alVerList[i]).fVer)//
                    {
                        Debug.Log("(VerInfo)alVerList[i]).strName = " + ((VerInfo)alVerList[i]).strName);
                        //差异
                        VerInfo viTmp = new VerInfo();
                        viTmp.strName = ((VerInfo)alVerList[i]).strName;
                        viTmp.fVer = ((VerInfo)alVerList[i]).fVer;
                        viTmp.strAddr = ((VerInfo)alVerList[i]).strAddr;

                        // Example: local lesson01 at 1.0 with download 1 and server 1.1 queues
                        // lesson01 1.1 with download 2.
                        if (((VerInfo)alOldVerList[k]).nDownload == 1)
                        {
                            viTmp.nDownload = 2;
                        }
                        else
                        {
                            if (((VerInfo)alOldVerList[k]).nDownload == 2)
                            {
                                viTmp.nDownload = 2;
                            }
                            else
                            {
                                viTmp.nDownload = 0;
                            }
                        }
                        if (viTmp.strName.IndexOf("key") != -1 || viTmp.strName.IndexOf("video") != -1)
                        {
                            viTmp.nDownload = 1;
                        }

                        viTmp.nTerm = ((VerInfo)alVerList[i]).nTerm;
                        viTmp.strMD5 = ((VerInfo)alVerList[i]).strMD5;

                        if (viTmp.nDownload != 1)
                        {
                            alAddTmp.Add(viTmp);
                        }

                    }

                    // Stops at the first local row with this name, so a later duplicate name is
                    // never compared.
                    break;//仅有一个03文件块

                }
            }

            // k reaches the count only when the inner loop ended without a match.
            if (k == alOldVerList.Count)//未知全部遍历完，并未找到
            {
                VerInfo viTmp = new VerInfo();
                viTmp.strName = ((VerInfo)alVerList[i]).strName;
                viTmp.fVer = ((VerInfo)alVerList[i]).fVer;
                viTmp.strAddr = ((VerInfo)alVerList[i]).strAddr;
                viTmp.nDownload = 0;
                viTmp.nTerm = ((VerInfo)alVerList[i]).nTerm;
                viTmp.strMD5 = ((VerInfo)alVerList[i]).strMD5;
                alAddTmp.Add(viTmp);
            }

        }
        // The local list is no longer needed, so alOldVerList becomes the write queue holding only
        // the queued entries.
        alOldVerList.Clear();
        Debug.Log("alAddTmp.Count = " + alAddTmp.Count);
        for (int i = 0; i < alAddTmp.Count; i++)
        {
            alOldVerList.Add(alAddTmp[i]);
        }

        // Progress is shown from here on; the writer thread started below sets 5 when done, so 4
        // must be set before it starts.
        nCase = 4;
        m_db.CloseSqlConnection();
        // Must be set while the queue is full, otherwise the progress fraction would start above
        // zero.
        nUpDataCount = alOldVerList.Count;
        Debug.Log("after alTmp alOldVerList.Count = " + alOldVerList.Count);
        GameObject.Find("percentShow").GetComponent<TextMesh>().text = string.Empty;

        Thread thread_InsertOrRePlaceVerList;

        // Writing on a background thread keeps frames updating for the progress text; IsBackground
        // lets the process exit without waiting for it.
        thread_InsertOrRePlaceVerList = new Thread(InsertOrRePlaceVerList);
        thread_InsertOrRePlaceVerList.IsBackground = true;
        thread_InsertOrRePlaceVerList.Start();
    }

    /// <summary>
    /// Drains the queue from its head, one row and one connection per iteration, removing each
    /// entry only after its write so the main thread's count tracks the rows still pending.
    /// </summary>
    void InsertOrRePlaceVerList()
    {
        //此块阻塞
        while (alOldVerList.Count != 0)
        {
            string strCom = "INSERT OR REPLACE INTO VerList(name,version,address,download,term,MD5,lesson) VALUES ";
            m_db = new DateBase("URI=file:" + appDBPath);
            string strAddr;
            if (((VerInfo)alOldVerList[0]).strAddr == string.Empty)
            {
                strAddr = string.Empty;
            }
            else
            {
                // Stored addresses are relative; the download base is prefixed unless the entry
                // has none.
                strAddr = FW_WordSources.strDownloadAddr + ((VerInfo)alOldVerList[0]).strAddr;
            }
            string lessonIndex = String.Empty;
            // The lesson column is the name's last character unless the name contains "test" or
            // "software" (-1); "a" stands for 10. Examples: lesson03 gives 3, video0a gives 10,
            // test1 gives -1.
            if (((VerInfo)alOldVerList[0]).strName.IndexOf("test") == -1 && ((VerInfo)alOldVerList[0]).strName.IndexOf("software") == -1)
            {
                lessonIndex = ((VerInfo)alOldVerList[0]).strName.Substring(((VerInfo)alOldVerList[0]).strName.Length - 1, 1);
            }
            else
            {
                lessonIndex = "-1";
            }
            if (lessonIndex == "a")
            {
                lessonIndex = "10";
            }
            // Version, download, term and lesson are inserted unquoted as numbers; the text fields
            // are escaped.
            strCom += "('" + EscapeSql(((VerInfo)alOldVerList[0]).strName) + "'"
                + "," + ((VerInfo)alOldVerList[0]).fVer
                + ",'" + EscapeSql(strAddr) + "'"
                + "," + ((VerInfo)alOldVerList[0]).nDownload
                + "," + ((VerInfo)alOldVerList[0]).nTerm
                + ",'" + EscapeSql(((VerInfo)alOldVerList[0]).strMD5) + "'"
                + "," + lessonIndex + "),";
            // Drops the trailing comma left by the single-row VALUES list.
            strCom = strCom.Substring(0, strCom.Length - 1);
            m_db.ExecuteQuery(strCom);
            m_db.CloseSqlConnection();
            alOldVerList.RemoveAt(0);
        }
        //完成后切换场景
        nCase = 5;
    }



    void InitDb()
    {
        //计算appDB位置
        appDBPath = FW_StandScript.GetDatePath() + "/" + m_strUID + ".db3";

        //计算SQLite位置
        strDBSrcPath = "jar:file://" + Application.dataPath + "!/assets/location.db3";
        Debug.Log("UNITY_ANDROID " + strDBSrcPath);
        Debug.Log("appDBPath = " + appDBPath);
        // A missing file marks a new user, who must first copy the template database before the
        // version check; an existing user goes straight to the version check.
        if (!File.Exists(appDBPath))
        {
            m_isNewPerson = 1;

            GameObject.Find("New Text").GetComponent<MeshRenderer>().enabled = true;

            www = new MyWWW();
            www.strNote = "loadDB3File";
            www.InitWWW(strDBSrcPath);
            nCase = 0;
        }
        else
        {

            m_isNewPerson = 0;
            GameObject.Find("New Text").GetComponent<MeshRenderer>().enabled = false;
            www = new MyWWW();
            www.strNote = "getSoftwareVersion";
            www.InitWWW(FW_WordSources.strGetNewAppAddr);
            nCase = 0;
        }
    }

    /// <summary>
    /// Chooses m_strUID and resets the per-launch fields; the list of local versions is allocated
    /// here for ReflashResourseVer.
    /// </summary>
    void InitUserData()
    {
        m_nSID = 0;
        m_strIP = string.Empty;
        

        alVerList = new ArrayList();
        m_isNewPerson = 0;

        // PlayerPrefs returns an empty string when the key was never saved, which marks a first
        // run.
        string strUUID = PlayerPrefs.GetString("UUID");
        Debug.Log("strUUID = " + strUUID);
        if (strUUID == string.Empty)
        {
            // First run: the six m_nOpenToPhone flags are reset to 0.
            for (int i = 0; i < 6; i++) {
                PlayerPrefs.SetInt("m_nOpenToPhone" + i, 0);
            }
            //是否有db3模版
            string path = FW_StandScript.GetDatePath() + "/";
            // Reusing the name of the first .db3 in the listing lets an existing database be
            // picked up again when the saved preference is gone; with none, the device identifier
            // is used.
            string[] list = Directory.GetFiles(path, "*");

            string getDB3 = string.Empty;
            for (int i = 0; i < list.Length; i++)
            {
                FileInfo fi = new FileInfo(list[i]);
                if (fi.Extension == ".db3")
                {
                    getDB3 = list[i];
                    Debug.Log("list = " + getDB3);
                    break;
                }
            }
            if (getDB3 != string.Empty)
            {
                m_strUID = Path.GetFileNameWithoutExtension(getDB3);
            }
            else
            {
                m_strUID = SystemInfo.deviceUniqueIdentifier;
            }

            Debug.Log(m_strUID);
            PlayerPrefs.SetString("UUID", m_strUID);
        }
        else
        {
            m_strUID = strUUID;
        }

        //删除失败、退出时再删的文件
        alDeleteFileList = new ArrayList();

    }

    /// <summary>
    /// Sets up display and power settings, deletes leftover zip archives, and configures zip entry
    /// name decoding.
    /// </summary>
    void InitSystem()
    {
        //Destroy test file
        InitCanvasMatch();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        QualitySettings.SetQualityLevel(2);

        // Deletes test1 to test6 plus, for i 0 to 5 and j 1 to 10, five archive kinds named with i
        // and j, where j 10 is written as "a": e.g. exercise05.zip or lesson3a.zip.
        for (int i = 0; i < 6; i++)
        {
            if (File.Exists(FW_StandScript.GetDatePath() + "/test" + (i + 1) + ".zip"))
            {
                File.Delete(FW_StandScript.GetDatePath() + "/test" + (i + 1) + ".zip");
            }
            for (int j = 1; j <= 10; j++)
            {
                if (j < 10)//
                {
                    if (File.Exists(FW_StandScript.GetDatePath() + "/exercise" + i + j + ".zip"))
                    {
                        File.Delete(FW_StandScript.GetDatePath() + "/exercise" + i + j + ".zip");
                    }
                    if (File.Exists(FW_StandScript.GetDatePath() + "/key" + i + j + ".zip"))
                    {
                        File.Delete(FW_StandScript.GetDatePath() + "/key" + i + j + ".zip");
                    }
                    if (File.Exists(FW_StandScript.GetDatePath() + "/lesson" + i + j + ".zip"))
                    {
                        File.Delete(FW_StandScript.GetDatePath() + "/lesson" + i + j + ".zip");
                    }
                    if (File.Exists(FW_StandScript.GetDatePath() + "/video" + i + j + ".zip"))
                    {
                        File.Delete(FW_StandScript.GetDatePath() + "/video" + i + j + ".zip");
                    }
                    if (File.Exists(FW_StandScript.GetDatePath() + "/writeword" + i + j + ".zip"))
                    {
                        File.Delete(FW_StandScript.GetDatePath() + "/writeword" + i + j + ".zip");
                    }
                }
                else
                {
                    if (File.Exists(FW_StandScript.GetDatePath() + "/exercise" + i + "a.zip"))
                    {
                        File.Delete(FW_StandScript.GetDatePath() + "/exercise" + i + "a.zip");
                    }
                    if (File.Exists(FW_StandScript.GetDatePath() + "/key" + i + "a.zip"))
                    {
                        File.Delete(FW_StandScript.GetDatePath() + "/key" + i + "a.zip");
                    }
                    if (File.Exists(FW_StandScript.GetDatePath() + "/lesson" + i + "a.zip"))
                    {
                        File.Delete(FW_StandScript.GetDatePath() + "/lesson" + i + "a.zip");
                    }
                    if (File.Exists(FW_StandScript.GetDatePath() + "/video" + i + "a.zip"))
                    {
                        File.Delete(FW_StandScript.GetDatePath() + "/video" + i + "a.zip");
                    }
                    if (File.Exists(FW_StandScript.GetDatePath() + "/writeword" + i + "a.zip"))
                    {
                        File.Delete(FW_StandScript.GetDatePath() + "/writeword" + i + "a.zip");
                    }
                }
            }
        }
        //解决传输乱码
        ZipStrings.CodePage = System.Text.Encoding.UTF8.CodePage;
        

    }

    public static void InitCanvasMatch()
    {
        float fScreenHeight = Screen.height;
        float fScreenWidth = Screen.width;
        // Aspect ratios up to 1.86 match the canvas to width (0), wider screens to height (1):
        // 1920x1080 is 1.78 and matches width, 2340x1080 is 2.17 and matches height.
        if (fScreenWidth / fScreenHeight <= 1.86f)
        {
            GameObject.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight = 0;
        }
        else
        {
            GameObject.Find("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight = 1;
        }

    }

    public static void UpdataStudentInfo(int nSID, string strUserName, string strPassword, string strEMail,
        string strHeadID, string strNickName, string strClass)
    {
        try
        {
            DateBase db = new DateBase("URI=file:" + appDBPath);
            // Clearing the table before inserting keeps exactly one student row, which is what
            // GetLocalUserInfo reads.
            db.ExecuteQuery("delete from studentInfo");


            string strCom = "INSERT OR REPLACE INTO studentInfo" +
                "(SID,userName,password,eMail,headID,nickName,ClassID) VALUES (" + nSID + ",'" + EscapeSql(strUserName)
                + "','" + EscapeSql(strPassword) + "'"
                + ",'" + EscapeSql(strEMail) + "'"
                + ",'" + EscapeSql(strHeadID) + "'"
                + ",'" + EscapeSql(strNickName) + "'"
                + ",'" + EscapeSql(strClass) + "')";
            Debug.Log("UpdataStudentInfo SID = " + nSID);

            db.ExecuteQuery(strCom);
            db.CloseSqlConnection();
        }
        catch (Exception ex)
        {
            // Exceptions are only logged, so callers get no signal that the write did not happen.
            Debug.Log("UpdataStudentInfo = " + ex);
        }
    }

    public static void UpdataEmailInfo(int id, int isRead,
        string title, string date, int top, string content)
    {
        DateBase db = new DateBase("URI=file:" + appDBPath);


        // Upserts one email row; id, isRead and top are inserted as numbers, the text fields
        // escaped.
        string strCom = "INSERT OR REPLACE INTO EmailList(id,isRead,title,date,top,content)" +
            " VALUES (" + id + "," + isRead + ",'" + EscapeSql(title) + "','" + EscapeSql(date) + "'," + top + ",'" + EscapeSql(content) + "')";
        Debug.Log(strCom);
        db.ExecuteQuery(strCom);
        db.CloseSqlConnection();

    }

    public static void UpdataRecordList(string strRecordPath, int nUpload, string strUploadTime, string strMusicName = "")
    {
        DateBase db = new DateBase("URI=file:" + appDBPath);


        string strCom;
        // With the default empty music name, musicName is left as stored and only the upload
        // fields change.
        if (strMusicName == string.Empty)
        {
            strCom = "UPDATE RecordList SET upload = " + nUpload + ",uploadTime = '" + EscapeSql(strUploadTime) + "' WHERE recordPath = '" + EscapeSql(strRecordPath) + "'";
        }
        else
        {
            strCom = "UPDATE RecordList SET upload = " + nUpload + ",uploadTime = '" + EscapeSql(strUploadTime) + "',musicName = '" + EscapeSql(strMusicName) + "' WHERE recordPath = '" + EscapeSql(strRecordPath) + "'";
        }
        Debug.Log(strCom);
        db.ExecuteQuery(strCom);
        db.CloseSqlConnection();
    }
    public static void DeleteRecordList(string strRecordPath)
    {
        DateBase db = new DateBase("URI=file:" + appDBPath);

        // Removes every row whose recordPath matches.
        string strCom = "DELETE FROM RecordList WHERE recordPath = '" + EscapeSql(strRecordPath) + "'";
        Debug.Log(strCom);
        db.ExecuteQuery(strCom);
        db.CloseSqlConnection();
    }
    public static void AddRecordList(string strRecordPath, 
        string acc0, string acc1, string acc2, 
        int nUpload, string strUploadTime, string strPlayTime, string strMusicID, string strMusicName,string strRecordTime)
    {
        DateBase db = new DateBase("URI=file:" + appDBPath);


        // Plain INSERT of one recording row; acc0 to acc2 map to the three accompaniment columns
        // in order.
        string strCom = "INSERT INTO RecordList(recordPath,accompaniment0,Accompaniment1,Accompaniment2," + 
            "upload,uploadTime,playTime,musicID,musicName,recordTime)" +
            " VALUES ('" + EscapeSql(strRecordPath) + "','" + EscapeSql(acc0) + "','" + EscapeSql(acc1) + "','" + EscapeSql(acc2) + "'," + nUpload + ",'" + EscapeSql(strUploadTime) +
            "','" + EscapeSql(strPlayTime) + "','" + EscapeSql(strMusicID) + "','" + EscapeSql(strMusicName) + "','" + EscapeSql(strRecordTime) + "')";
        Debug.Log(strCom);
        db.ExecuteQuery(strCom);
        db.CloseSqlConnection();
    }
}
