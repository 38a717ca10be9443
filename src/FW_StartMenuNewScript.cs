using System;
using UnityEngine;
using System.Collections;
using Mono.Data.Sqlite;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using knowledge;

public class FW_StartMenuNewScript : MonoBehaviour
{
    /// <summary>
    /// Every AudioSource on "Main Camera". Only index 1 is played, as the click sound, so the
    /// camera needs at least two sources; state -3 waits until that sound stops before it acts.
    /// </summary>
    AudioSource[] as00;					//声音组件

    /// <summary>
    /// Login frame. InitSystem finds it while it is still active and then deactivates it, because
    /// GameObject.Find does not return inactive objects.
    /// </summary>
    private GameObject goCDK_frame;		//带获得验证码的输入框
    /// <summary>
    /// Time.time at which a verification code was requested. Zero means no countdown is running,
    /// and performRegister resets it to zero when the 60 seconds have passed.
    /// </summary>
    private float fGetCheckNum;			//验证码60秒倒计时

    /// <summary>
    /// Index 0..5 of the term being opened or downloaded, or -1 when there is none. It indexes
    /// strDownloadName and strTermTestAddr, and it is static, so InitLesson can use it in its query
    /// just before the main menu scene loads.
    /// </summary>
    public static int m_nSelectIndex;	//当前选中的学期号
    /// <summary>
    /// Set while a term button is held down and cleared on release; nothing in this class reads it.
    /// </summary>
    public GameObject goSelectButtom;	//当前选中的学期按钮

    /// <summary>
    /// Static list of VerInfo rows for the selected term. InitSystem creates a new list and
    /// InitLesson fills it before FW_MainMenu is loaded.
    /// </summary>
    public static ArrayList m_alVerList;	//版本号数组

    //下载提示
    private Sprite[] spNum;             //下载进度数字图片
    private GameObject goDownloadBai;
    private GameObject goDownloadShi;
    private GameObject goDownloadGe;
    
    //获得下载地址;
    string[] strTermTestAddr = new string[6];       //test页面下载地址
    /// <summary>
    /// Set only for terms whose VerList download flag is not 1. The value names both the zip file
    /// and the argument passed to unZipFile.
    /// </summary>
    string[] strDownloadName = new string[6];     //下载文件名，学期+test

    //获得软件状态及设置中需要提示的信息
    DateBase db;        //本地数据库

    //是否开启学期
    public static bool[] m_bOpenTerm = new bool[6];
    /// <summary>
    /// 1 means the term is unlocked for this phone. Values come from the server "unlock" map or
    /// from the PlayerPrefs cache that CheckLock writes.
    /// </summary>
    public static int[] m_nOpenToPhone = new int[6];
    /// <summary>
    /// Server unlockMsg, shown when a logged-in user taps a locked term. A null or empty value
    /// falls back to a default text.
    /// </summary>
    string m_strSettingRemind;

    private int nCase;                  //状态	-3 单击 播放声音等待  -2 二按钮 -1 单按钮 0 等待服务器返回 1 登录注册界面 2文件下载 3解压文件 4解压完毕 5 一般状态
    /// <summary>
    /// Shared request object. Its strNote tells performBaseWWW, the dialog handlers and
    /// waitPlaySound which branch to run.
    /// </summary>
    MyWWW www;                          // 简单的 WWW 类
    MyWWW wwwEmail;                     //请求邮件
    //打开下载和更新按钮 判断下载进度
    DownLoad dl;
    /// <summary>
    /// Time.time of the last rise in the download percent, used by downLoadFile to stop a download
    /// that has stalled for more than 30 seconds.
    /// </summary>
    float fPercentTime;
    /// <summary>
    /// Highest download percent seen so far, compared against dl.percent on each frame.
    /// </summary>
    int nPercentCount;
    /// <summary>
    /// Set in state 3: [0] is the zip path and [1] the extract folder. performDownloadOver reads
    /// [0] so it can delete the zip after success.
    /// </summary>
    string[] FileProperties;
    //邮箱设置
    DateBase lh_dbOfEmail;
    /// <summary>
    /// Each string is checked with Contains, so only a row whose whole JSON text matches an earlier
    /// row is skipped.
    /// </summary>
    List<string> lh_emailJDFromSql = new List<string>();//把本地邮件数据库每一封邮件保存为jsonString遵循api保存到lh_emailJDFromSql中
    /// <summary>
    /// performEmail appends the rewritten response here; it runs at most once per scene load
    /// because wwwEmail is nulled afterwards.
    /// </summary>
    System.Text.StringBuilder lh_emailJDStrBuilder = new System.Text.StringBuilder();//用来组合换行符的Sting
    string lh_emailJDStr;//通过Api接口返回的jsonData转化为的String
    JsonData lh_emailJD = new JsonData();//通过Api接口返回的jsonData
    /// <summary>
    /// During the new-mail check, counts the local rows whose id differs from one server item; it
    /// is reset to 0 after each item.
    /// </summary>
    int lh_number;//用来判断id的统计

    /// <summary>
    /// InitSystem must run first: it finds and hides scene objects and reads VerList. Local mail is
    /// loaded before the request is sent so that performEmail has something to compare against.
    /// </summary>
    void Start()
    {
        InitSystem();
        ReadEmailDataFromSql();
        
        //请求邮件数据
        wwwEmail = new MyWWW();
        wwwEmail.strNote = "getEmailData";
        // The mail response is only read in Update while nCase is 5, so it waits until any lock
        // check has finished.
        wwwEmail.InitWWW(FW_WordSources.strAddr + "app/bbs.php?type=getbbsbysys&sys=s_a&sid=" + FW_LoadingNewScript.m_nSID);

        // With no stored user name there is nothing to check, so the menu goes straight to the
        // idle state 5.
        if (FW_LoadingNewScript.m_strUserName != string.Empty)
        {
            WWWForm form = new WWWForm();
            form.AddField("type", "checkLock");
            form.AddField("phone", FW_LoadingNewScript.m_strUserName);
            form.AddField("sid", FW_LoadingNewScript.m_nSID);
            
            www = new MyWWW();
            www.strNote = "CheckLock";
            www.InitWWW(FW_WordSources.strAddr + "app/user.php", form);
            // State 0 makes performBaseWWW poll this CheckLock request every frame.
            nCase = 0;
        }
        else
        {
            nCase = 5;
        }
    }

    void Update()
    {
        //new Email
        for (int i = 0; i < 6; i++) 
        {
            // All six per-term "New!" markers are forced hidden at the start of every frame.
            GameObject.Find("New!"+i).GetComponent<Renderer>().enabled = false;
        }
             
        if (wwwEmail != null && nCase == 5)
        {
            JsonData jd = wwwEmail.WaitRequest();
            // The notice request is polled while the menu is idle. A response containing "error"
            // ends it without handling it. Only other responses reach performEmail.
            if (jd.ToJson().IndexOf("WaitRequest") != -1)
            {
            }
            else if (jd.ToJson().IndexOf("error") != -1)
            {
                wwwEmail = null;
            }
            else
            {
                performEmail(jd);
                wwwEmail = null;
            }
        }
        
        // Outside the idle state the quit button is drawn in its unpressed sprite, so a dialog
        // opened by quit does not leave it looking pressed.
        if (nCase != 5)
        {
            GameObject.Find("button_quit").GetComponent<SpriteRenderer>().enabled = true;
            GameObject.Find("button_quit_push").GetComponent<SpriteRenderer>().enabled = false;
        }
        // While the no-net notice is shown over the download background, the download cancel
        // button is reset to its unpressed sprite.
        if (GameObject.Find("notice_nonet").GetComponent<SpriteRenderer>().enabled == true && GameObject.Find("diban").GetComponent<SpriteRenderer>().enabled == true)
        {
            GameObject.Find("download_cancel").GetComponent<SpriteRenderer>().enabled = true;
            GameObject.Find("download_cancel_push").GetComponent<SpriteRenderer>().enabled = false;
        }

        // Each state handler may set nCase. The new state takes effect on the next frame, not
        // later in this one.
        switch (nCase)
        {
            case -3:
                waitPlaySound();
                break;
            case -2:
                performStartMenuDoubleButtom();
                break; 
            case -1:
                performStartMenuSingleButtom();
                break;
            case 0:
                performBaseWWW();
                break;
            case 1:
                performRegister();
                break;
            case 2:
                downLoadFile();
                break;
            case 3:
                //打开文件，解压 
                FileProperties = new string[2];
                // The zip path matches the one DownLoad.StrFileName was given for the same term in
                // performStartMenuDoubleButtom.
                FileProperties[0] = FW_StandScript.GetDatePath() + "/" + strDownloadName[m_nSelectIndex] + ".zip";
                Debug.Log(FileProperties[0]);
                FileProperties[1] = FW_StandScript.GetDatePath();
                Debug.Log(FileProperties[1]);
                UnZipFloClass zf1 = new UnZipFloClass();
                zf1.unZipFile(FileProperties[0], FileProperties[1], strDownloadName[m_nSelectIndex], m_nSelectIndex);
                Debug.Log("FileProperties[1]");
                nCase = 4;
                break;
            case 4:
                performDownloadOver();
                break;
            case 5:
                Perform();
                break;
        }
    }

    //一般状态
    void Perform()
    {
        // Buttons are checked in a fixed order and at most one of them is handled per frame. A
        // value of 2 from IsUpBtn is treated as a completed click.
        if (FW_StandScript.IsUpBtn(GameObject.Find("uploadVideo")) == 2)
        {
            // Records this scene's name in LH_GlobalParagram.sceneName_Manage before switching to
            // "myzuoping".
            LH_GlobalParagram.sceneName_Manage = "FW_StartMenu";
            SceneManager.LoadScene("myzuoping");
        }		//展示区显示 
        else if (FW_StandScript.IsUpBtn(GameObject.Find("button_quit")) == 2 || Input.GetKeyUp(KeyCode.Escape))
        {
            // Quit does not leave at once. It opens the two-button notice with the note
            // "quitApplaction", logs a close event, and enters state -2.
            as00[1].Play();
            FW_StandScript.ShowGameObject(GameObject.Find("notice_download"));
            www = new MyWWW();
            www.strNote = "quitApplaction";
            FW_StandScript.HideGameObject(GameObject.Find("notice_download_ok_push"));
            FW_StandScript.HideGameObject(GameObject.Find("notice_download_cancel_push"));
            GameObject.Find("New Text_download").GetComponent<TextMesh>().text = "确认要退出应用吗？";

            JsonData jd = new JsonData();
            jd["type"] = "start";
            // Seconds between now and 1970-01-01 08:00 local time, cast to int. This equals Unix
            // time when the device clock is set to UTC+8. The same computation appears in
            // waitPlaySound and InitLesson.
            DateTime dt1 = Convert.ToDateTime("1970-1-1 08:00:00");
            TimeSpan ts1 = DateTime.Now.Subtract(dt1);
            jd["closeTime"] = ((int)ts1.TotalSeconds).ToString();
            jd["UID"] = FW_LoadingNewScript.m_strUID;
            jd["SID"] = FW_LoadingNewScript.m_nSID;
            jd["IP"] = FW_LoadingNewScript.m_strIP;
            // The event is handed to FW_LoadingNewScript.ufs as JSON text with type, time, UID,
            // SID and IP.
            FW_LoadingNewScript.ufs.AddNewJsonData(jd.ToJson());

            nCase = -2;
        }
        else if (FW_StandScript.IsUpBtn(GameObject.Find("BScan")) == 2)
        {
            // Scan, data and setting all require a login. Without a user name they open the login
            // frame in state 1 instead.
            if (FW_LoadingNewScript.m_strUserName == string.Empty)
            {
                goCDK_frame.SetActive(true);
                nCase = 1;
                return;
            }
            //启动播放器和导学播放器
            SceneManager.LoadScene("PlayMovie");
        }		//扫描界面
        else if (FW_StandScript.IsUpBtn(GameObject.Find("data")) == 2)
        {
            if (FW_LoadingNewScript.m_strUserName == string.Empty)
            {
                goCDK_frame.SetActive(true);
                nCase = 1;
                return;
            }
            www = new MyWWW();
            www.strNote = "ToDataManager";
            // The scene change is delayed to state -3, so the click sound finishes before
            // FW_DataManager loads.
            as00[1].Play();
            nCase = -3;
        }		//资源管理
        else if (FW_StandScript.IsUpBtn(GameObject.Find("setting")) == 2)
        {
            // Unlike data, setting plays the click sound before the login check, so the sound also
            // plays when the login frame opens.
            as00[1].Play();
            if (FW_LoadingNewScript.m_strUserName == string.Empty)
            {
                goCDK_frame.SetActive(true);
                nCase = 1;
                return;
            }
            www = new MyWWW();
            www.strNote = "ToSetting";
            nCase = -3;
        }		//设置
        else if (FW_StandScript.IsUpBtn(GameObject.Find("mail")) == 2)
        {
            // Mail needs no login.
            as00[1].Play();           
            //邮箱
            www = new MyWWW();
            www.strNote = "ToEmail";
            nCase = -3;
        }
        else
        {
            // Term buttons are named chin0..chin5, and the loop index i is the term index used in
            // every per-term array.
            for (int i = 0; i < 6; i++)
            {
                if (FW_StandScript.IsDownBtn(GameObject.Find("chin" + i)) == 2)
                {
                    goSelectButtom = GameObject.Find("chin" + i);
                }

                // Any release state of 1 or more clears the held button; only 2 goes on to act on
                // the term.
                if (FW_StandScript.IsUpBtn(GameObject.Find("chin" + i)) >= 1)
                {
                    goSelectButtom = null;

                    if (FW_StandScript.IsUpBtn(GameObject.Find("chin" + i)) == 2)
                    {
                        //检查是否是锁定状态
                        if (m_nOpenToPhone[i] == 1)
                        {
                            if (m_bOpenTerm[i]==true)
                            {
                                www = new MyWWW();
                                www.strNote = "ToMainMenu";
                                m_nSelectIndex = i;
                                nCase = -3;
                            }
                            else
                            {
                                // The index is set before the dialog because CheckDownload reads
                                // strDownloadName and strTermTestAddr at m_nSelectIndex.
                                m_nSelectIndex = i;
                                FW_StandScript.ShowGameObject(GameObject.Find("notice_download"));
                                GameObject.Find("New Text_download").GetComponent<TextMesh>().text = "资源更新，是否下载？";
                                FW_StandScript.HideGameObject(GameObject.Find("notice_download_ok_push"));
                                FW_StandScript.HideGameObject(GameObject.Find("notice_download_cancel_push"));
                                www = new MyWWW();
                                www.strNote = "CheckDownload";
                                nCase = -2;
                            }
                        }
                        else if (FW_LoadingNewScript.m_strUserName == string.Empty)
                        {
                            goCDK_frame.SetActive(true);
                            nCase = 1;

                        }
                        else
                        {
                            // A missing unlock message falls back to the built-in default text.
                            if(m_strSettingRemind == string.Empty || m_strSettingRemind == null)
                            {
                                GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = "未获得激活信息，\n请在线获得激活信息。";
                            }
                            else
                            {
                                GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = m_strSettingRemind;
                            }
                            FW_StandScript.ShowGameObject(GameObject.Find("notice_nonet"));
                            FW_StandScript.HideGameObject(GameObject.Find("notice_nonet_ok_push"));
                            
                            www = new MyWWW();
                            www.strNote = "perfomPhoneLogin";
                            // State -1 with the note "perfomPhoneLogin" makes the OK button return
                            // to idle state 5.
                            nCase = -1;
                        }
                    }
                }
            }
        }
    }

    //弹出单按钮提示框
    void performStartMenuSingleButtom()
    {
        // One-button notice. strNote decides where OK leads: login result and download outcome go
        // to idle state 5, and a phone-code error goes back to the login frame in state 1.
        switch (www.strNote)
        {
            case "perfomPhoneLogin":
                if (FW_StandScript.IsUpBtn(GameObject.Find("notice_nonet_ok")) == 2)
                {
                    as00[1].Play();
                    FW_StandScript.HideGameObject(GameObject.Find("notice_nonet"));
                    // Closing the notice restores its default text, so a later notice that sets no
                    // text of its own shows that default.
                    GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = "软件版本更新，\n请下载并更新.";
                    nCase = 5;
                }
                break;
            case "GetPhoneCode":
                if (FW_StandScript.IsUpBtn(GameObject.Find("notice_nonet_ok")) == 2)
                {
                    as00[1].Play();
                    FW_StandScript.HideGameObject(GameObject.Find("notice_nonet"));
                    GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = "软件版本更新，\n请下载并更新.";
                    nCase = 1;
                }
                break;
            case "performDownload":
                if (FW_StandScript.IsUpBtn(GameObject.Find("notice_nonet_ok")) == 2)
                {
                    // After a download outcome, the three progress digits and the download
                    // background are hidden together with the notice.
                    goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
                    goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
                    goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
                    as00[1].Play();
                    FW_StandScript.HideGameObject(GameObject.Find("diban"));
                    FW_StandScript.HideGameObject(GameObject.Find("notice_nonet"));
                    GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = "软件版本更新，\n请下载并更新.";
                    nCase = 5;
                }
                break;
        }
    }

    //弹出确认取消按钮提示框
    void performStartMenuDoubleButtom()
    {
        // Two-button notice. Cancel always hides it and returns to state 5, and OK acts on the
        // note.
        switch (www.strNote)
        {
            case "quitApplaction":
                if (FW_StandScript.IsUpBtn(GameObject.Find("notice_download_ok")) == 2)
                {
                    as00[1].Play();
                    // Quitting is done in waitPlaySound once the click sound has stopped.
                    nCase = -3;
                }
                else if (FW_StandScript.IsUpBtn(GameObject.Find("notice_download_cancel")) == 2)
                {
                    as00[1].Play();
                    FW_StandScript.HideGameObject(GameObject.Find("notice_download"));
                    nCase = 5;
                }
                break;
            case "CheckDownload":
                if (FW_StandScript.IsUpBtn(GameObject.Find("notice_download_ok")) == 2)
                {
                    as00[1].Play();
                    // The download background stays visible during states 2 to 4 and holds the
                    // progress digits.
                    FW_StandScript.ShowGameObject(GameObject.Find("diban"));
                    FW_StandScript.HideGameObject(GameObject.Find("notice_download"));
                    dl = new DownLoad();
                    // DownLoad's file name and URL are static and must be set before Init and
                    // OneThread. Any zip already at that path is deleted first.
                    DownLoad.StrFileName = FW_StandScript.GetDatePath() + "/" + strDownloadName[m_nSelectIndex].ToString() + ".zip";
                    if (File.Exists(DownLoad.StrFileName))
                    {
                        File.Delete(DownLoad.StrFileName);
                    }
                    Debug.Log(DownLoad.StrFileName);
                    DownLoad.StrUrl = strTermTestAddr[m_nSelectIndex].ToString();
                    Debug.Log(DownLoad.StrUrl);
                    dl.Init();
                    // Starts the download thread. From now on dl.percent is polled: 100 means done
                    // and -1 means failed.
                    dl.OneThread();
                    nCase = 2;
                    // Starts the stall timer at the moment the download begins.
                    fPercentTime = Time.time;
                    nPercentCount = dl.percent;
                }
                else if (FW_StandScript.IsUpBtn(GameObject.Find("notice_download_cancel")) == 2)
                {
                    as00[1].Play();
                    FW_StandScript.HideGameObject(GameObject.Find("notice_download"));
                    nCase = 5;
                }
                break;
        }
    }

    //等待声音播放完毕
    void waitPlaySound()
    {
        if (as00[1].isPlaying == false)
        {
            switch (www.strNote)
            {
                case "quitApplaction":
                    UnityEngine.Application.Quit();
                    break;
                case "ToDataManager":
                    JsonData jd2 = new JsonData();
                    jd2["type"] = "DataManagerStart";
                    DateTime dt2 = Convert.ToDateTime("1970-1-1 08:00:00");
                    TimeSpan ts2 = DateTime.Now.Subtract(dt2);
                    jd2["DataManagerTime"] = ((int)ts2.TotalSeconds).ToString();
                    jd2["UID"] = FW_LoadingNewScript.m_strUID;
                    jd2["SID"] = FW_LoadingNewScript.m_nSID;
                    jd2["IP"] = FW_LoadingNewScript.m_strIP;
                    FW_LoadingNewScript.ufs.AddNewJsonData(jd2.ToJson());
                    // The DataManagerStart event is logged first, then the scene loads.
                    SceneManager.LoadScene("FW_DataManager");
                    break;
                case "ToSetting":
                    SceneManager.LoadScene(FW_WordSources.strSettingSence);
                    break;
                case "ToEmail":
                     JsonData jd3 = new JsonData();
                     jd3["type"] = "mailStart";
                     DateTime dt3 = Convert.ToDateTime("1970-1-1 08:00:00");
                     TimeSpan ts3 = DateTime.Now.Subtract(dt3);
                     jd3["mailTime"] = ((int)ts3.TotalSeconds).ToString();
                     jd3["UID"] = FW_LoadingNewScript.m_strUID;
                     jd3["SID"] = FW_LoadingNewScript.m_nSID;
                     jd3["IP"] = FW_LoadingNewScript.m_strIP;
                     FW_LoadingNewScript.ufs.AddNewJsonData(jd3.ToJson());
                     
                     SceneManager.LoadScene("LH_EmailScene");
                     break;
                case "ToMainMenu":
                    // InitLesson fills the static m_alVerList for the chosen term and logs
                    // termStart before FW_MainMenu loads.
                    InitLesson();
                    SceneManager.LoadScene("FW_MainMenu");
                    break;
            }
        }
    }


    //等待获得服务器返回值
    void performBaseWWW()
    {
        //请求一产数据
        JsonData jd = www.WaitRequest();
        // While pending, WaitRequest's JSON contains "WaitRequest". Any finished response whose
        // JSON text contains "error" anywhere goes to the error branch.
        if (jd.ToJson().IndexOf("WaitRequest") != -1)
        {
            return;
        }
        else if (jd.ToJson().IndexOf("error") != -1)
        {
            InitStartMenuError();
        }
        else
        {
            performStartMenuResponse(jd);
        }
    }

    //获得服务器错误反馈处理
    void InitStartMenuError()
    {
        // Handles the server error answer for the note that made the request.
        switch(www.strNote)
        {
            case "CheckLock":
                for (int i = 0; i < 6; i++)
                {
                    // Offline fallback to the unlock flags cached in PlayerPrefs. A term that was
                    // never cached reads as 0, meaning locked.
                    m_nOpenToPhone[i] = PlayerPrefs.GetInt("m_nOpenToPhone" + i);
                }

                nCase = 5;
                break;
            case "perfomPhoneLogin":
                // A failed login closes the login frame and shows a one-button notice; OK then
                // returns to state 5.
                goCDK_frame.SetActive(false);
                GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = "登录失败，请重新登录";
                FW_StandScript.ShowGameObject(GameObject.Find("notice_nonet"));
                FW_StandScript.HideGameObject(GameObject.Find("notice_nonet_ok_push"));
                nCase = -1;
                break;
            case "GetPhoneCode":
                GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = "电话号码错误";
                FW_StandScript.ShowGameObject(GameObject.Find("notice_nonet"));
                FW_StandScript.HideGameObject(GameObject.Find("notice_nonet_ok_push"));
                nCase = -1;
                break;
        }
    }

    //处理服务器返回的数据
    void performStartMenuResponse(JsonData jd)
    {
        // Handles the server answer for the note that made the request. A "code" of 0 means
        // success.
        switch(www.strNote)
        {
            case "CheckLock":
                if (int.Parse(jd["code"].ToString()) == 0)
                {
                    m_strSettingRemind = jd["unlockMsg"].ToString();
                    // The "unlock" object is keyed "1".."6", and key i+1 goes to index i. For
                    // example, {"1":1,"2":0,...} sets m_nOpenToPhone[0]=1 and m_nOpenToPhone[1]=0.
                    JsonData jdOpenToPhone = JsonMapper.ToObject<JsonData>(jd["unlock"].ToJson());
                    for (int i = 0; i < 6; i++)
                    {
                        // Caches each flag so that a later CheckLock error can restore them.
                        PlayerPrefs.SetInt("m_nOpenToPhone" + i, int.Parse(jdOpenToPhone[(i + 1).ToString()].ToString()));
                        m_nOpenToPhone[i] = PlayerPrefs.GetInt("m_nOpenToPhone" + i);
                    }
                }
                // A non-zero code also ends in state 5, and the flags keep their earlier values.
                nCase = 5;
                break;
            case "perfomPhoneLogin":
                if (int.Parse(jd["code"].ToString()) == 0)
                {
                    FW_LoadingNewScript.m_strClass = jd["cname"].ToString();
                    FW_LoadingNewScript.m_strNickName = jd["nick"].ToString();
                    FW_LoadingNewScript.m_strUserName = jd["sname"].ToString();

                    FW_LoadingNewScript.m_nSID = int.Parse(jd["sid"].ToString());
                    // On login the flags are set in memory only; this path does not write
                    // PlayerPrefs.
                    m_strSettingRemind = jd["unlockMsg"].ToString();
                    JsonData jdOpenToPhone = JsonMapper.ToObject<JsonData>(jd["unlock"].ToJson());
                    for (int i = 0; i < 6; i++)
                    {
                        m_nOpenToPhone[i] = int.Parse(jdOpenToPhone[(i + 1).ToString()].ToString());
                    }
                    GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = "登录成功";
                    // The stored user name ends up as the phone number typed in InputField_Phone,
                    // replacing the sname value set above.
                    FW_LoadingNewScript.m_strUserName = GameObject.Find("InputField_Phone").GetComponent<InputField>().text;
                    // studentInfo is emptied before UpdataStudentInfo writes, so only one user row
                    // remains after a login.
                    DateBase db = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
                    db.ExecuteQuery("delete from studentInfo");
                    db.CloseSqlConnection();
                    // Writes the single student row using the sid from the response and the user
                    // fields set just above.
                    FW_LoadingNewScript.UpdataStudentInfo(int.Parse(jd["sid"].ToString()), FW_LoadingNewScript.m_strUserName,
                                                            FW_LoadingNewScript.m_strPassword, string.Empty, FW_LoadingNewScript.m_strHeadID,
                                                            FW_LoadingNewScript.m_strNickName, FW_LoadingNewScript.m_strClass);
                    
                }
                else
                {
                    GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = "登录失败，请重新登录";
                }
                // Success and failure share this tail: the login frame closes and a one-button
                // notice shows the result under the note "perfomPhoneLogin".
                goCDK_frame.SetActive(false);

                FW_StandScript.ShowGameObject(GameObject.Find("notice_nonet"));
                FW_StandScript.HideGameObject(GameObject.Find("notice_nonet_ok_push"));
                nCase = -1;
                break;
            case "GetPhoneCode":
                if (int.Parse(jd["code"].ToString()) == 0)
                {
                    string strValidate = jd["validateCode"].ToString();
                    // After the code is sent, the user returns to the login frame to type it, and
                    // the 60-second countdown keeps running there.
                    nCase = 1;
                }
                else
                {
                    GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = "电话号码错误";
                    FW_StandScript.ShowGameObject(GameObject.Find("notice_nonet"));
                    FW_StandScript.HideGameObject(GameObject.Find("notice_nonet_ok_push"));
                    nCase = -1;
                }
                break;
        }
    }

    /// <summary>
    /// Reads every EmailList row in column order id, isRead, title, date, top, content. int.Parse
    /// throws if the id, isRead or top column is not numeric.
    /// </summary>
    void ReadEmailDataFromSql()
    {
        string strDBPath = FW_LoadingNewScript.appDBPath;
        lh_dbOfEmail = new DateBase("URI=file:" + strDBPath);
        SqliteDataReader reader;
        reader = lh_dbOfEmail.ExecuteQuery("select * from EmailList");
        while (reader.Read())
        {
            //重复id的数据（该数据在数据库中被更新后会重复）忽略
            if (!(lh_emailJDFromSql.Contains(CreateLocalEmailJson(0,int.Parse(reader[0].ToString()), int.Parse(reader[1].ToString()), reader[2].ToString(), reader[3].ToString(), int.Parse(reader[4].ToString()), reader[5].ToString()))))
            {
                lh_emailJDFromSql.Add(CreateLocalEmailJson(0,int.Parse(reader[0].ToString()), int.Parse(reader[1].ToString()), reader[2].ToString(), reader[3].ToString(), int.Parse(reader[4].ToString()), reader[5].ToString()));
                Debug.Log("-----lh_emailJDFromSql[i]=" + lh_emailJDFromSql[lh_emailJDFromSql.Count - 1]);
            }
        }
        lh_dbOfEmail.CloseSqlConnection();
    }

    /// <summary>
    /// Returns one message as JSON text. For example, (0, 7, 1, "t", "d", 0, "c") gives
    /// {"code":0,"bbs":{"id":7,"isRead":1,"title":"t","date":"d","top":0,"content":"c"}}. Here
    /// "bbs" is a single object, while in the server response it is an array.
    /// </summary>
    public string CreateLocalEmailJson(int code, int id, int isRead, string title, string date, int top, string content)
    {
        JsonData lh_jdTemp = new JsonData();
        lh_jdTemp["code"] = code;
        lh_jdTemp["bbs"] = new JsonData();
        lh_jdTemp["bbs"]["id"] = id;
        lh_jdTemp["bbs"]["isRead"] = isRead;
        lh_jdTemp["bbs"]["title"] = title;
        lh_jdTemp["bbs"]["date"] = date;
        lh_jdTemp["bbs"]["top"] = top;
        lh_jdTemp["bbs"]["content"] = content;
        return lh_jdTemp.ToJson();
    }

    //开始读取配置文件
    void InitSystem()
    {
        // Every object used later is found here while active, before the notices and the
        // background are hidden.
        FW_LoadingNewScript.InitCanvasMatch();
        as00 = GameObject.Find("Main Camera").GetComponents<AudioSource>();
        GameObject.Find("loading").GetComponent<SpriteRenderer>().enabled = false;
        goCDK_frame = GameObject.Find("CDK_frame");
        goCDK_frame.SetActive(false);
        // No term is selected at start.
        m_nSelectIndex = -1;
        goSelectButtom = null;

        // The static list is replaced on each load of this scene, so rows from an earlier visit
        // are dropped.
        m_alVerList = new ArrayList();

        GameObject.Find("cx1").GetComponent<SpriteRenderer>().enabled = false;
        GameObject.Find("cx2").GetComponent<SpriteRenderer>().enabled = false;

        FW_StandScript.HideGameObject(GameObject.Find("notice_download"));
        FW_StandScript.HideGameObject(GameObject.Find("notice_nonet"));
        FW_StandScript.HideGameObject(GameObject.Find("diban"));

        // "New!" with no number is the mail marker; performEmail may show it again.
        GameObject.Find("New!").GetComponent<Renderer>().enabled = false;
        //下载进度显示
        InitPercentNum();
        //检查一下“下载”  “更新”   “锁”  显示状态 0的学期的下载更新不用管；test页面不能下载为空；下载更新显示
        CheckCanDownloadFile();
    }
    //检查一下“下载”  “更新”   “锁”  显示状态
    void CheckCanDownloadFile()
    {
        // Only VerList rows whose name contains "test" are read. They set each term's address,
        // download name, open flag and lock icon.
        db = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
        SqliteDataReader reader;
        reader = db.ExecuteQuery("select * from VerList where name like '%test%'");
        while (reader.Read())
        {
            // The last character of the name is the term number. For example, a name ending in "3"
            // gives index 2. A non-digit throws in int.Parse, and 0 or 7..9 fall outside the
            // six-slot arrays.
            string unit = reader[0].ToString().Substring(reader[0].ToString().Length - 1);
            int nIndex = int.Parse(unit) - 1;
            strTermTestAddr[nIndex] = reader[2].ToString();
            // Column 3 is the download flag: 1 means the term's content is already local.
            if (int.Parse(reader[3].ToString()) == 1)
            {
                GameObject.Find("New!0").GetComponent<Renderer>().enabled = false;
                m_bOpenTerm[nIndex] = true;
            }
            else
            {
                //新学期，需要下载
                strDownloadName[nIndex] = reader[0].ToString();
                GameObject.Find("New!"+nIndex).GetComponent<Renderer>().enabled = false;
                m_bOpenTerm[nIndex] = false;
            }

            // An empty address marks a term that cannot be downloaded, so its lock icon is shown.
            if (strTermTestAddr[nIndex].ToString() == string.Empty)
            {
                //加锁
                GameObject.Find("lock"+nIndex).GetComponent<Renderer>().enabled = true;
            }
            else
            {
                //解锁
                GameObject.Find("lock" + nIndex).GetComponent<Renderer>().enabled = false;
            }
        }
        db.CloseSqlConnection();
    }
    //获得下载进度
    void InitPercentNum()
    {
        // Loads the digit sprites from Resources and builds three hidden SpriteRenderer objects
        // under Canvas for the ones, tens and hundreds digits.
        spNum = UnityEngine.Resources.LoadAll<Sprite>("FW_Image/LessonNum");
        Debug.Log("spNum = " + spNum.Length);
        //获得个位
        goDownloadGe = new GameObject();
        goDownloadGe.AddComponent<SpriteRenderer>();
        goDownloadGe.GetComponent<SpriteRenderer>().sprite = spNum[0];
        goDownloadGe.transform.parent = GameObject.Find("Canvas").transform;
        // The digits run right to left: ones at x=4, tens at x=-23, hundreds at x=-43, all at the
        // same y and z.
        goDownloadGe.transform.localPosition = new Vector3(4, -126, -9502);
        goDownloadGe.transform.localScale = new Vector3(70, 80, 1);
        goDownloadGe.name = "DownloadGe";
        goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;

        //获得十位
        goDownloadShi = new GameObject();
        goDownloadShi.AddComponent<SpriteRenderer>();
        goDownloadShi.GetComponent<SpriteRenderer>().sprite = spNum[0];
        goDownloadShi.transform.parent = GameObject.Find("Canvas").transform;
        goDownloadShi.transform.localPosition = new Vector3(-23, -126, -9502);
        goDownloadShi.transform.localScale = new Vector3(70, 80, 1);
        goDownloadShi.name = "DownloadShi";
        goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;

        //获得百位
        goDownloadBai = new GameObject();
        goDownloadBai.AddComponent<SpriteRenderer>();
        goDownloadBai.GetComponent<SpriteRenderer>().sprite = spNum[0];
        goDownloadBai.transform.parent = GameObject.Find("Canvas").transform;
        goDownloadBai.transform.localPosition = new Vector3(-43, -126, -9502);
        goDownloadBai.transform.localScale = new Vector3(70, 80, 1);
        goDownloadBai.name = "DownloadBai";
        goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
    }

    //注册界面
    void performRegister()
    {
        // Cancel resets the code button and its countdown, closes the frame and returns to idle.
        if (FW_StandScript.IsUpBtn(GameObject.Find("notice_cdk_cancel")) == 2)
        {
            as00[1].Play();
            GameObject.Find("notice_cdk_getCode").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            GameObject.Find("notice_cdk_getCodeText").GetComponent<TextMesh>().text = "获得验证码";
            GameObject.Find("notice_cdk_getCode").GetComponent<BoxCollider>().enabled = true;
            fGetCheckNum = 0;
            goCDK_frame.SetActive(false);
            nCase = 5;
        }
        else if (FW_StandScript.IsUpBtn(GameObject.Find("notice_cdk_ok")) == 2)
        {
            // Sends the phone, sid and typed code to FW_WordSources.strSubmitPhone. State 0 then
            // waits for the "perfomPhoneLogin" answer.
            as00[1].Play();
            string strPhone = GameObject.Find("InputField_Phone").GetComponent<InputField>().text;
            WWWForm form = new WWWForm();
            form.AddField("type", "phoneLogin");
            form.AddField("phone", strPhone);
            form.AddField("sid", FW_LoadingNewScript.m_nSID);
            form.AddField("validateCode", GameObject.Find("InputField_Code").GetComponent<InputField>().text);

            www = new MyWWW();
            www.strNote = "perfomPhoneLogin";
            www.InitWWW(FW_WordSources.strSubmitPhone, form);
            //重置获得验证码
            GameObject.Find("notice_cdk_getCode").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            GameObject.Find("notice_cdk_getCodeText").GetComponent<TextMesh>().text = "获得验证码";
            GameObject.Find("notice_cdk_getCode").GetComponent<BoxCollider>().enabled = true;
            fGetCheckNum = 0;

            nCase = 0;
        }
        else if (FW_StandScript.IsUpBtn(GameObject.Find("notice_cdk_getCode")) == 2 && GameObject.Find("notice_cdk_getCodeText").GetComponent<TextMesh>().text == "获得验证码")
        {
            as00[1].Play();
            string strPhone = GameObject.Find("InputField_Phone").GetComponent<InputField>().text;
            WWWForm form = new WWWForm();
            form.AddField("type", "sendValidateSms");
            form.AddField("phone", strPhone);
            Debug.Log(strPhone);
            // The token is Md5Sum of the phone number, a hyphen, and the phone number again. For
            // example, phone "123" gives Md5Sum("123-123").
            form.AddField("token", FW_StandScript.Md5Sum(strPhone + "-" + strPhone));

            www = new MyWWW();
            www.strNote = "GetPhoneCode";
            www.InitWWW(FW_WordSources.strSubmitPhone, form);

            // During the countdown the button is greyed and its collider disabled, so it cannot be
            // clicked.
            GameObject.Find("notice_cdk_getCode").GetComponent<SpriteRenderer>().color = new Color(0.5725490196f, 0.5725490196f, 0.5725490196f, 1);
            GameObject.Find("notice_cdk_getCodeText").GetComponent<TextMesh>().text = "60秒后获得";
            GameObject.Find("notice_cdk_getCode").GetComponent<BoxCollider>().enabled = false;
            fGetCheckNum = Time.time;

            nCase = 0;
        }

        // performRegister runs only in state 1, so the label is not updated while state 0 waits
        // for the SMS answer. Example: requested at t=10.0 and now t=25.4 gives 60-15 = "45秒后获得";
        // from t=70 the button is restored.
        if (fGetCheckNum != 0 && (GameObject.Find("notice_cdk_getCodeText").GetComponent<TextMesh>().text != "获得验证码"))
        {
            GameObject.Find("notice_cdk_getCodeText").GetComponent<TextMesh>().text = 60 - (int)(Time.time - fGetCheckNum) + "秒后获得";

            if (Time.time - fGetCheckNum >= 60)
            {
                GameObject.Find("notice_cdk_getCode").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                GameObject.Find("notice_cdk_getCodeText").GetComponent<TextMesh>().text = "获得验证码";
                GameObject.Find("notice_cdk_getCode").GetComponent<BoxCollider>().enabled = true;
                fGetCheckNum = 0;
            }
        }
    }



    /// <summary>
    /// Appends VerList rows for the selected term to m_alVerList: first the row with lesson -1,
    /// then lessons 1..10 in order. Each lesson query opens and closes its own connection.
    /// </summary>
    void InitLesson()
    {
        db = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
        SqliteDataReader reader;
        reader = db.ExecuteQuery("select * from VerList where term = " + m_nSelectIndex + " and lesson = -1");
        while (reader.Read())
        {
            VerInfo VI = new VerInfo();
            // Column order is name, version, address, download flag, term, MD5. The download flag
            // and term go through int.Parse, so a non-numeric value throws.
            VI.strName = reader.GetString(0);
            VI.fVer = reader.GetFloat(1);
            VI.strAddr = reader.GetString(2);
            VI.nDownload = int.Parse(reader[3].ToString());
            VI.nTerm = int.Parse(reader[4].ToString());
            VI.strMD5 = reader.GetString(5);
            Debug.Log("i = -1  " + reader.GetString(2));
            m_alVerList.Add(VI);
        }
        db.CloseSqlConnection();

        // Lessons above 10 are never queried.
        for (int i = 0; i < 10; i++)
        {
            db = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
            reader = db.ExecuteQuery("select * from VerList where term = " + m_nSelectIndex + " and lesson = " + (i + 1));
            if (reader.HasRows)
            {
                while (reader.Read())
                {
                    VerInfo VI = new VerInfo();
                    VI.strName = reader.GetString(0);
                    VI.fVer = reader.GetFloat(1);
                    VI.strAddr = reader.GetString(2);
                    VI.nDownload = int.Parse(reader[3].ToString());
                    VI.nTerm = int.Parse(reader[4].ToString());
                    VI.strMD5 = reader.GetString(5);
                    Debug.Log("i = " + i + "   " + reader.GetString(2));
                    m_alVerList.Add(VI);
                }
            }
            db.CloseSqlConnection();
        }


        // Logs a termStart event with the term index and a start time computed the same way as the
        // close time.
        JsonData jd = new JsonData();
        jd["type"] = "termStart";
        jd["termIdx"] = m_nSelectIndex;
        DateTime dt1 = Convert.ToDateTime("1970-1-1 08:00:00");
        TimeSpan ts1 = DateTime.Now.Subtract(dt1);
        jd["startTime"] = ((int)ts1.TotalSeconds).ToString();
        jd["UID"] = FW_LoadingNewScript.m_strUID;
        jd["SID"] = FW_LoadingNewScript.m_nSID;
        jd["IP"] = FW_LoadingNewScript.m_strIP;
        FW_LoadingNewScript.ufs.AddNewJsonData(jd.ToJson());
    }
    //下载文件方法
    void downLoadFile()
    {
        // Stall detection. Any rise in percent restarts the 30-second timer. For example, if the
        // percent stays at 42 from t=100, the download is stopped at the first frame after t=130.
        if (nPercentCount < dl.percent)
        {
            nPercentCount = dl.percent;
            fPercentTime = Time.time;
        }
        else
        {
            if (Time.time - fPercentTime > 30)
            {
                //超过时间30s 下载速度为零
                dl.m_bRun = false;
                System.Threading.Thread.Sleep(100);
                FW_StandScript.ShowGameObject(GameObject.Find("notice_nonet"));
                GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = FW_WordSources.strDownloadErroe;
                FW_StandScript.HideGameObject(GameObject.Find("notice_nonet_ok_push"));
                if (File.Exists(FW_StandScript.GetDatePath() + "/" + strDownloadName[m_nSelectIndex] + ".zip"))
                {
                    File.Delete(FW_StandScript.GetDatePath() + "/" + strDownloadName[m_nSelectIndex] + ".zip");
                }
                // The term is deselected and a one-button notice under "performDownload" is shown;
                // OK then hides the progress UI and returns to state 5.
                m_nSelectIndex = -1;

                www = new MyWWW();
                www.strNote = "performDownload";
                nCase = -1;
                return;
            }
        }
        // 100 hands over to the unzip step in state 3, and -1 reports a failure.
        if (dl.percent == 100)
        {
            nCase = 3;
        }
        else if (dl.percent == -1)
        {
            FW_StandScript.ShowGameObject(GameObject.Find("notice_nonet"));
            // An exception text containing "full" is shown as a disk-full message; any other
            // failure gets the general download error.
            if(Regex.Matches(DownLoad.m_strException, "full").Count > 0)
            {
                GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = FW_WordSources.strDownloadDiskFull;
            }
            else
            {
                GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = FW_WordSources.strDownloadErroe;
            }
            
            FW_StandScript.HideGameObject(GameObject.Find("notice_nonet_ok_push"));
            if (File.Exists(FW_StandScript.GetDatePath() + "/" + strDownloadName[m_nSelectIndex] + ".zip"))
            {
                File.Delete(FW_StandScript.GetDatePath() + "/" + strDownloadName[m_nSelectIndex] + ".zip");
            }
            m_nSelectIndex = -1;

            www = new MyWWW();
            www.strNote = "performDownload";
            nCase = -1;
            return;
        }

        // Cancel stops the thread, hides the progress digits and background, and removes the
        // partial file named in DownLoad.StrFileName.
        if (FW_StandScript.IsUpBtn(GameObject.Find("download_cancel")) == 2)
        {
            as00[1].Play();
            goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
            goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
            goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
            dl.m_bRun = false;
            FW_StandScript.HideGameObject(GameObject.Find("diban"));
            System.Threading.Thread.Sleep(100);
            if (File.Exists(DownLoad.StrFileName))
            {
                File.Delete(DownLoad.StrFileName);
            }
            nCase = 5; 
        }
        else
        {
            // The progress display is refreshed only when the download is neither finished, failed
            // nor cancelled.
            ReflashDownloadPercent(dl.percent);
        }
    }

    /// <summary>
    /// Expects nPer in 0..100. Examples: 7 shows only "7"; 42 shows "4" and "2"; 100 shows all
    /// three digits, since the tens digit is hidden only when it is 0 and nPer is below 100.
    /// </summary>
    void ReflashDownloadPercent(int nPer)
    {
        int nShow;
        nShow = nPer % 10;
        goDownloadGe.GetComponent<SpriteRenderer>().sprite = spNum[nShow];
        goDownloadGe.GetComponent<SpriteRenderer>().enabled = true;

        nShow = nPer / 10 % 10;
        goDownloadShi.GetComponent<SpriteRenderer>().sprite = spNum[nShow];

        if (nShow == 0 && nPer < 100)
        {
            goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
        }
        else
        {
            goDownloadShi.GetComponent<SpriteRenderer>().enabled = true;
        }
        
        nShow = nPer / 100 % 10;
        goDownloadBai.GetComponent<SpriteRenderer>().sprite = spNum[nShow];

        // The hundreds digit is shown only for exactly 100.
        if (nPer == 100)
        {
            goDownloadBai.GetComponent<SpriteRenderer>().enabled = true;
        }
        else
        {
            goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
        }
    }

    //下载完毕后的父界面
    void performDownloadOver()
    {
        // While UnZipFloClass.bRun is true, only the waiting spinner is turned. Once it is false,
        // m_strException decides between disk full, a general error, and success.
        if(UnZipFloClass.bRun == false)
        {
            Debug.Log("UnZipFloClass.bRun = " + UnZipFloClass.bRun);
            GameObject.DestroyObject(UnZipFloClass.goWaitting);

            // The disk-full case is checked first and returns early, so it never reaches the
            // general error branch.
            if(Regex.Matches(UnZipFloClass.m_strException, "full").Count > 0)
            {
                goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
                goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
                goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;

                FW_StandScript.ShowGameObject(GameObject.Find("notice_nonet"));
                GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = FW_WordSources.strDownloadDiskFull;
                FW_StandScript.HideGameObject(GameObject.Find("notice_nonet_ok_push"));

                www = new MyWWW();
                www.strNote = "performDownload";
                nCase = -1;
                return;
            }

            // Any other non-empty exception text is reported as a download error. m_nSelectIndex
            // is not reset on this path.
            if (UnZipFloClass.m_strException != string.Empty)
            {
                GameObject.Find("New!" + m_nSelectIndex).GetComponent<Renderer>().enabled = false;

                goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
                goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
                goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;

                FW_StandScript.ShowGameObject(GameObject.Find("notice_nonet"));
                GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = FW_WordSources.strDownloadErroe;
                FW_StandScript.HideGameObject(GameObject.Find("notice_nonet_ok_push"));
                
                www = new MyWWW();
                www.strNote = "performDownload";
                nCase = -1;
            }
            else
            {
                string strFileName = string.Empty;
                // On success the term is marked open in memory and in VerList, matched by its name
                // with single quotes doubled for SQL.
                m_bOpenTerm[m_nSelectIndex] = true;
                db = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
                string strOpenTerm = "UPDATE VerList SET download = " + 1 + " where name = '"
                                + strDownloadName[m_nSelectIndex].ToString().Replace("'", "''") + "'";
                Debug.Log(strOpenTerm);
                db.ExecuteQuery(strOpenTerm);
                db.CloseSqlConnection();

                strFileName = FileProperties[0];
                GameObject.Find("New!" + m_nSelectIndex).GetComponent<Renderer>().enabled = false;
                // The index is cleared only after every use of it in this branch.
                m_nSelectIndex = -1;

                goDownloadGe.GetComponent<SpriteRenderer>().enabled = false;
                goDownloadShi.GetComponent<SpriteRenderer>().enabled = false;
                goDownloadBai.GetComponent<SpriteRenderer>().enabled = false;
                // If the zip cannot be deleted now, its path is added to
                // FW_LoadingNewScript.alDeleteFileList for later deletion.
                try
                {
                    File.Delete(strFileName);
                }
                catch (Exception ex)
                {
                    Debug.Log("delete Exception: " + ex.ToString());
                    FW_LoadingNewScript.alDeleteFileList.Add(strFileName);
                }

                FW_StandScript.ShowGameObject(GameObject.Find("notice_nonet"));
                GameObject.Find("nonet_New Text").GetComponent<TextMesh>().text = FW_WordSources.strDownloadSuccess;
                FW_StandScript.HideGameObject(GameObject.Find("notice_nonet_ok_push"));
                Debug.Log("case -13 notice_fileError");
                www = new MyWWW();
                www.strNote = "performDownload";
                nCase = -1;
            }
        }
        else
        {
            // Turns the spinner at -360/60*20 = -120 degrees per second, scaled by frame time.
            UnZipFloClass.goWaitting.transform.Rotate(new Vector3(0, 0, -360.0f / 60 * Time.deltaTime * 20));
        }

    }

    //EmailUI
    void performEmail(JsonData jd)
    {
        // Adds "isRead":"0" before every "date key in the response text. The split removes "date
        // (matched case-insensitively) and the append puts it back. For example,
        // {"title":"A","date":"x"} becomes {"title":"A","isRead":"0","date":"x"}.
        lh_emailJDStr = jd.ToJson();
        string[] strSplitForReadState = Regex.Split(lh_emailJDStr, "\"date", RegexOptions.IgnoreCase);
        for (int i = 0; i < strSplitForReadState.Length; i++)
        {
            if (i < (strSplitForReadState.Length - 1))
            {
                lh_emailJDStrBuilder.Append(strSplitForReadState[i]);
                lh_emailJDStrBuilder.Append("\"isRead\":\"0\",\"date");
            }
            if (i == (strSplitForReadState.Length - 1))
            {
                lh_emailJDStrBuilder.Append(strSplitForReadState[i]);
            }
        }
        lh_emailJDStr = lh_emailJDStrBuilder.ToString();
        lh_emailJD = JsonMapper.ToObject(lh_emailJDStr);

        //还没有数据存储到本地
        if (lh_emailJDFromSql.Count <= 0)
        {
            GameObject.Find("New!").GetComponent<Renderer>().enabled = true;
            GameObject.Find("loading").GetComponent<SpriteRenderer>().enabled = false;
            nCase = 5;
            for (int i = 0; i < lh_emailJD["bbs"].Count; i++)
            {
                Debug.Log("----lh_emailJD[bbs][i][isRead] = " + lh_emailJD["bbs"][i]["isRead"].ToString());
                FW_LoadingNewScript.UpdataEmailInfo(int.Parse(lh_emailJD["bbs"][i]["id"].ToString()), int.Parse(lh_emailJD["bbs"][i]["isRead"].ToString()), lh_emailJD["bbs"][i]["title"].ToString(), lh_emailJD["bbs"][i]["date"].ToString(), int.Parse(lh_emailJD["bbs"][i]["top"].ToString()), lh_emailJD["bbs"][i]["content"].ToString());
            }
        }
        else if (lh_emailJDFromSql.Count >= 1)
        {
            // Copies each local isRead flag onto the server message with the same id, comparing
            // ids as text, so read messages stay read.
            for (int i = 0; i < lh_emailJDFromSql.Count; i++)
            {
                JsonData lh_jdTemp1 = JsonMapper.ToObject(lh_emailJDFromSql[i].ToString());
                for (int j = 0; j < lh_emailJD["bbs"].Count; j++)
                {
                    if (lh_jdTemp1["bbs"]["id"].ToString() == lh_emailJD["bbs"][j]["id"].ToString())
                    {
                        lh_emailJD["bbs"][j]["isRead"] = int.Parse(lh_jdTemp1["bbs"]["isRead"].ToString());
                        Debug.Log("---again--lh_emailJD[bbs][j][isRead] = " + lh_emailJD["bbs"][j]["isRead"]);
                    }
                }
            }
            // Any unread local row shows the mail marker.
            for (int i = 0; i < lh_emailJDFromSql.Count; i++)
            {
                JsonData lh_jdTemp1 = JsonMapper.ToObject(lh_emailJDFromSql[i].ToString());
                if (int.Parse(lh_jdTemp1["bbs"]["isRead"].ToString()) == 0)
                {
                    Debug.Log("----isRead==0");
                    GameObject.Find("New!").GetComponent<Renderer>().enabled = true;
                    GameObject.Find("loading").GetComponent<SpriteRenderer>().enabled = false;
                    nCase = 5;
                    break;
                }
            }
            // A server message is new when its id differs from every local row. For example, with
            // local ids 1 and 2 and a server id 3, lh_number reaches 2, which equals Count, so the
            // marker is shown and the search stops.
            for (int i = 0; i < lh_emailJD["bbs"].Count; i++)
            {
                for (int j = 0; j < lh_emailJDFromSql.Count; j++)
                {
                    JsonData lh_jdTemp1 = JsonMapper.ToObject(lh_emailJDFromSql[j].ToString());
                    Debug.Log("----lh_emailJD[bbs][i][id].ToString() == " + lh_emailJD["bbs"][i]["id"].ToString());
                    Debug.Log("----lh_jdTemp1[bbs][id].ToString() == " + lh_jdTemp1["bbs"]["id"].ToString());
                    if (lh_emailJD["bbs"][i]["id"].ToString() != lh_jdTemp1["bbs"]["id"].ToString())
                    {

                        lh_number++;
                    }
                }
                if (lh_number == lh_emailJDFromSql.Count)
                {
                    Debug.Log("----id不存在");
                    GameObject.Find("New!").GetComponent<Renderer>().enabled = true;
                    lh_number = 0;
                    GameObject.Find("loading").GetComponent<SpriteRenderer>().enabled = false;
                    nCase = 5;
                    break;
                }
                else
                {
                    lh_number = 0;
                }
            }

            // Writes every server message back with its merged isRead flag, then hides the loading
            // sprite and stays idle.
            for (int i = 0; i < lh_emailJD["bbs"].Count; i++)
            {
                Debug.Log("----lh_emailJD[bbs][i][isRead] = " + lh_emailJD["bbs"][i]["isRead"].ToString());
                FW_LoadingNewScript.UpdataEmailInfo(int.Parse(lh_emailJD["bbs"][i]["id"].ToString()), int.Parse(lh_emailJD["bbs"][i]["isRead"].ToString()), lh_emailJD["bbs"][i]["title"].ToString(), lh_emailJD["bbs"][i]["date"].ToString(), int.Parse(lh_emailJD["bbs"][i]["top"].ToString()), lh_emailJD["bbs"][i]["content"].ToString());
            }
            GameObject.Find("loading").GetComponent<SpriteRenderer>().enabled = false;
            nCase = 5;
        }
    }

}
