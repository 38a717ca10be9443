/*
 * Runs a profile settings screen: it fills the nickname, phone and class fields from static values
 * held by FW_LoadingNewScript, and its button handlers show and hide notice panels. Three network
 * actions run as per-frame state machines: nickname change, class lookup followed by class join,
 * and logout. A handler sets a counter to 0, and on the next Update the matching poller sends a
 * WWW request and moves to 1. The poller then checks the request each frame until it finishes,
 * parses the JSON reply, updates the UI and stored profile, and resets the counter to -1. While a
 * request is pending the hc object is shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;
using UnityEngine.UI;
public class newSetting : MonoBehaviour
{
    /// <summary>
    /// Played with PlayOneShot at the start of each button handler.
    /// </summary>
    public AudioSource Click;//等键
    /// <summary>
    /// One request field is shared by the nickname, class lookup, class join and logout flows; each
    /// flow assigns it in state 0 and reads it in state 1.
    /// </summary>
    WWW www;
    float wwwtime;
   
    public Text Name;//修改用户名  按钮
    public Text Class;//修改班级名  
    public Text UseTime;//使用时长
    public Text Glod;//积分
    public Text Plone;//手机号

    public InputField InName;
    public InputField InClass;
    public InputField OnName;
    public InputField OnClass;
    public GameObject NameNotice;
    public GameObject ClassNotice;
    public GameObject LogOffNotice;
    public GameObject ReviseNotice;
    public GameObject JoinClassNotice;
    public GameObject revise;
    public GameObject reviseuesr;
    public GameObject JoinClass;
    public GameObject JoinClassuesr;
    public GameObject hc;
    public GameObject black;
    public GameObject Exitnotice;

    public GameObject ReviseName;
    public GameObject ReviseClass;


    // Use this for initialization
    void Start()
    {
        Debug.Log(FW_LoadingNewScript.m_strUserName);
        Debug.Log(FW_LoadingNewScript.m_strClass);
		Plone.text = FW_LoadingNewScript.m_strUserName;
        // When no nickname is saved, the nickname field shows the user name instead.
        if (FW_LoadingNewScript.m_strNickName == string.Empty)
        {

            InName.text = FW_LoadingNewScript.m_strUserName;

        }
        else
        {

            InName.text = FW_LoadingNewScript.m_strNickName;

        }

        if (FW_LoadingNewScript.m_strUserName != string.Empty)
        {

            Plone.text = FW_LoadingNewScript.m_strUserName;

        }

        InClass.text = FW_LoadingNewScript.m_strClass;
    }

    // Update is called once per frame
    void Update()
    {

        // Each poller does nothing while its counter is -1, so calling all four every frame costs
        // work only once a request has been started.
        GetUserName();

        Getclassname();

        GetJoinclass();

        LogOut();



        // While an object with this name exists, it turns at -60 degrees per second about its
        // local z-axis; Find is called twice each frame.
        if (GameObject.Find("缓冲箭头"))
        {
            GameObject.Find("缓冲箭头").transform.Rotate(0, 0, -60 * Time.deltaTime, Space.Self);
        }


    }

    /// <summary>
    /// Result code parsed from the last class lookup reply.
    /// </summary>
    int code;

    public void ExitNoticeOk()
    {
        Click.PlayOneShot(Click.clip);
        SceneManager.LoadScene("FW_StartMenu");
    }

    public void EXit()
    {
        Click.PlayOneShot(Click.clip);
        // Leaves only when no dialog is open (iscg is 0), and sets the flag so a repeat click does
        // nothing.
        if (iscg == 0)
        {
            iscg = 1;
            SceneManager.LoadScene("FW_StartMenu");
        }


    }

    public void zuoping()
    {
        Click.PlayOneShot(Click.clip);
        if (iscg == 0)
        {
            iscg = 1;
            SceneManager.LoadScene("myzuoping");
            // LoadScene finishes on a later frame, so this value is already set when the new scene
            // starts.
            knowledge.LH_GlobalParagram.sceneName_Manage = "me";
        }
    }

    //修改用户名
    public void InputRevise()
    {
        Click.PlayOneShot(Click.clip);
        if (iscg == 0)
        {

            black.SetActive(true);
            iscg = 1;

            ReviseName.SetActive(true);
        }

    }

    public void InputReviseuser()
    {
        Click.PlayOneShot(Click.clip);
        // The text is captured when the confirm prompt opens, so later edits to OnName do not
        // change what ReviseueserOK checks and sends.
        CName = OnName.text;
        NameNotice.SetActive(true);
        NameNotice.transform.GetChild(2).GetComponent<Text>().text = "是否确定修改昵称？";
    }

    public void InputReviseuesrCancle()
    {
        Click.PlayOneShot(Click.clip);
        iscg = 0;
        black.SetActive(false);
        ReviseName.SetActive(false);
    }

    public void ReviseueserOK()
    {
        Click.PlayOneShot(Click.clip);
        // The nickname captured when the prompt opened is the one checked and sent, so an empty
        // nickname never reaches the server.
        if (CName == string.Empty)
        {
            NameNotice.SetActive(false);
            ReviseNotice.SetActive(true);
            ReviseNotice.transform.GetChild(2).gameObject.GetComponent<Text>().text = "昵称不能为空！";

        }

        else
        {
            ReviseName.SetActive(false);
            NameNotice.SetActive(false);

            // The waiting object appears and isname becomes 0, so GetUserName sends the request on
            // the next Update; iscg stays 1 until the reply is handled.
            hc.SetActive(true);
            isname = 0;
        }




    }

    public void ReviseueserCancle()
    {
        Click.PlayOneShot(Click.clip);
        iscg = 0;
        black.SetActive(false);
        NameNotice.SetActive(false);

        ReviseName.SetActive(true);
    }

    //用户退出
    public void LogOff()
    {
        Click.PlayOneShot(Click.clip);
        if (iscg == 0)
        {
            black.SetActive(true);
            iscg = 1;
            LogOffNotice.SetActive(true);
        }
    }
    public void Logofffalse()
    {
        Click.PlayOneShot(Click.clip);
        iscg = 0;
        black.SetActive(false);
        LogOffNotice.SetActive(false);
    }
    public void LogoffOK()
    {
        Click.PlayOneShot(Click.clip);
        // Starts the logout flow. LogOffNotice stays visible until LogOut sees the request finish.
        hc.SetActive(true);
        islogout = 0;
    }
    //加入班级
    public void InputJoinClass()
    {
        Click.PlayOneShot(Click.clip);
        if (iscg == 0)
        {
            black.SetActive(true);
            iscg = 1;
            ReviseClass.SetActive(true);

        }
    }
    /// <summary>
    /// Skips any confirm step: the code typed into OnClass is captured and looked up on the next
    /// Update.
    /// </summary>
    public void InputJoinClassuesr()
    {
        Click.PlayOneShot(Click.clip);
        hc.SetActive(true);
        CClass = OnClass.text;
        isclassname = 0;

    }
    public void InputJoinClassuesrCancle()
    {
        Click.PlayOneShot(Click.clip);
        iscg = 0;
        black.SetActive(false);
        ReviseClass.SetActive(false);


    }

    //加入班级确认
    //隐藏提升班级
    public void ClassNoticeOK()
    {
        Click.PlayOneShot(Click.clip);
        iscg = 0;
        black.SetActive(false);
        ClassNotice.SetActive(false);
    }

    //加入班级
    public void JoinClassOK()
    {
        Click.PlayOneShot(Click.clip);
        iscg = 0;
        hc.SetActive(true);
        JoinClassNotice.SetActive(false);
        isjoinclass = 0;
    }
    /// <summary>
    /// Declining the join empties and locks the class field, and puts back the join button in place
    /// of its edit state.
    /// </summary>
    public void JoinClassFalse()
    {
        Click.PlayOneShot(Click.clip);
        iscg = 0;
        black.SetActive(false);
        JoinClassNotice.SetActive(false);
        InClass.text = string.Empty;
        InClass.interactable = false;
        JoinClass.SetActive(true);
        JoinClassuesr.SetActive(false);
    }

    public void ReviseNoticeOK()
    {
        Click.PlayOneShot(Click.clip);
        iscg = 0;
        black.SetActive(false);
        ReviseNotice.SetActive(false);
    }
    //网路连接
    int isclassname = -1;
    int isjoinclass = -1;
    int isname = -1;
    int islogout = -1;
    /// <summary>
    /// 0 when no dialog is open. The Input and LogOff handlers act only while it is 0, and set it
    /// to 1.
    /// </summary>
    int iscg = 0;
    /// <summary>
    /// Nickname and class code captured from the input fields when a request is started.
    /// </summary>
    string CName;
    string CClass;
    string sid;

    public void Getclassname()
    {
        switch (isclassname)
        {
            case 0:
                Debug.Log(FW_WordSources.strAddr + "/app/student.php?type=getClassInfo&ccode=" + CClass);
                // EscapeURL keeps spaces or & in the typed code from breaking the query string,
                // and a null code is sent as empty.
                www = new WWW(FW_WordSources.strAddr + "/app/student.php?type=getClassInfo&ccode=" + WWW.EscapeURL(CClass ?? string.Empty));
                wwwtime = Time.time;
                isclassname = 1;
                break;
            case 1:
                // Nothing happens until the request has finished, so this case runs again on every
                // frame until then.
                if (www.isDone)
                {
                    // An empty body is treated as a lost connection; a non-empty one is parsed as
                    // JSON with a numeric code field.
                    if (www.text != string.Empty)
                    {
                        JsonData jd = JsonMapper.ToObject(www.text);
                        code = int.Parse(jd["code"].ToString());
                        // A nonzero code means the class code was rejected, so the field, input
                        // and CClass are cleared before the notice is shown.
                        if (code != 0)
                        {
                            hc.SetActive(false);
                            InClass.text = string.Empty;
                            ClassNotice.SetActive(true);
                            ClassNotice.transform.GetChild(2).gameObject.GetComponent<Text>().text = "班级码输入错误!";
                            isclassname = -1;
                            OnClass.text = string.Empty;
                            CClass = string.Empty;
                        }
                        else
                        {
                            // Code 0 puts the reply's cname into a join prompt. CClass is kept for
                            // GetJoinclass, which JoinClassOK starts.
                            hc.SetActive(false);
                            JoinClassNotice.SetActive(true);
                            JoinClassNotice.transform.GetChild(2).GetComponent<Text>().text = "是否加入" + jd["cname"].ToString() + "班级？";
                            isclassname = -1;
                        }
                    }
                    else
                    {
                        hc.SetActive(false);
                        ClassNotice.SetActive(true);
                        ClassNotice.transform.GetChild(2).gameObject.GetComponent<Text>().text = "没有互联网连接。\n请确保Internet连接并重试。";
                        isclassname = -1;
                    }

                }

                break;
        }
    }

    public void GetJoinclass()
    {
        switch (isjoinclass)
        {
            case 0:

                Debug.Log(FW_WordSources.strAddr + "app/student.php?type=changeInfo&sid=" + FW_LoadingNewScript.m_nSID + "&ccode=" + CClass);
                // Joins the class by sending the current session id together with the class code
                // that was accepted.
                www = new WWW(FW_WordSources.strAddr + "app/student.php?type=changeInfo&sid=" + FW_LoadingNewScript.m_nSID + "&ccode=" + WWW.EscapeURL(CClass ?? string.Empty));
                wwwtime = Time.time;
                isjoinclass = 1;
                break;
            case 1:
                if (www.isDone)
                {
                    if (www.text != string.Empty)
                    {
                        string reply = www.text;


                        JsonData jd = JsonMapper.ToObject(reply);




                        // Only a zero code is handled further; any other code just hides the
                        // waiting object and ends the flow, with no notice shown.
                        if (int.Parse(jd["code"].ToString()) == 0)
                        {
                            hc.SetActive(false);
                            // IndexOf at 1 or later finds the key anywhere after the opening brace
                            // of a JSON object. A reply that carries msg is shown as a message,
                            // and one without it counts as a successful join.
                            if (reply.IndexOf("msg") >= 1)
                            {
                                Debug.Log(jd["msg"].ToString());
                                // The message is compared as exact text; any other message is shown
                                // as the server wrote it.
                                if (jd["msg"].ToString() == "You have already joined this class")
                                {
                                    Debug.Log(www.text);
                                    Debug.Log("已经加入班级");
                                    ReviseClass.SetActive(false);
                                    // Clears the code field inside the join panel, its third
                                    // child, so the panel opens empty next time.
                                    ReviseClass.transform.GetChild(2).GetComponent<InputField>().text = string.Empty;
                                    ClassNotice.SetActive(true);
                                    ClassNotice.transform.GetChild(2).gameObject.GetComponent<Text>().text = "已经加入班级！";
                                    // Saves the current profile values again through
                                    // UpdataStudentInfo, with an empty fourth argument.
                                    FW_LoadingNewScript.UpdataStudentInfo(FW_LoadingNewScript.m_nSID, FW_LoadingNewScript.m_strUserName, FW_LoadingNewScript.m_strPassword, string.Empty, FW_LoadingNewScript.m_strHeadID, FW_LoadingNewScript.m_strNickName, FW_LoadingNewScript.m_strClass);
                                    isjoinclass = -1;
                                }
                                else
                                {
                                    ClassNotice.SetActive(true);
                                    ClassNotice.transform.GetChild(2).gameObject.GetComponent<Text>().text = jd["msg"].ToString();
                                    isjoinclass = -1;
                                }
                            }
                            else
                            {
                                Debug.Log(www.text);
                                // When the reply names the class, that name replaces the class
                                // field and the static class name before the profile is saved.
                                if (reply.IndexOf("cname") >= 1)
                                {
                                    InClass.text = jd["cname"].ToString();
                                    FW_LoadingNewScript.m_strClass = jd["cname"].ToString();
                                }


                                ReviseClass.SetActive(false);
                                CClass = string.Empty;
                                Debug.Log("用户修改成功");
                                ClassNotice.SetActive(true);
                                ClassNotice.transform.GetChild(2).gameObject.GetComponent<Text>().text = "加入班级成功！";
                                FW_LoadingNewScript.UpdataStudentInfo(FW_LoadingNewScript.m_nSID, FW_LoadingNewScript.m_strUserName, FW_LoadingNewScript.m_strPassword, string.Empty, FW_LoadingNewScript.m_strHeadID, FW_LoadingNewScript.m_strNickName, FW_LoadingNewScript.m_strClass);
                                isjoinclass = -1;
                            }
                        }
                        else
                        {
                            hc.SetActive(false);
                            isjoinclass = -1;
                        }
                    }
                    else
                    {
                        hc.SetActive(false);
                        ClassNotice.SetActive(true);
                        ClassNotice.transform.GetChild(2).gameObject.GetComponent<Text>().text = "No internet connection.\nPlease ensure internet connection and retry.";
                        isjoinclass = -1;
                    }

                }
                break;
        }
    }
    public void LogOut()
    {

        switch (islogout)
        {
            case 0:


                // Asks the server for a new session id for the device identifier m_strUID; the
                // reply's sid then replaces m_nSID.
                www = new WWW(FW_WordSources.strAddr + "app/student.php?type=getSid&mac=" + FW_LoadingNewScript.m_strUID);


                wwwtime = Time.time;

                islogout = 1;

                break;
            case 1:


                if (www.isDone)
                {
                    // The logout prompt and the waiting object are hidden as soon as the request
                    // ends, whatever the reply.
                    LogOffNotice.SetActive(false);
                    hc.SetActive(false);
                    if (www.text != string.Empty)
                    {


                        string msgStr = www.text;
                        JsonData jd = JsonMapper.ToObject(msgStr);
                        Debug.Log(msgStr);
                        //退出登陆清空表里得东西
                    
                        FW_LoadingNewScript.m_nSID = int.Parse(jd["sid"].ToString());

                        // Puts the nickname and class controls back in their non-editing state and
                        // empties the name labels and stored profile strings.
                        InName.interactable = false;

                        revise.SetActive(true);
                        reviseuesr.SetActive(false);

                        JoinClass.SetActive(true);
                        JoinClassuesr.SetActive(false);

                        Name.text = string.Empty;
                        Class.text = string.Empty;

                        FW_LoadingNewScript.m_strUserName = string.Empty;
                        FW_LoadingNewScript.m_strClass = string.Empty;
                        FW_LoadingNewScript.m_strNickName = string.Empty;

                        // Resets the first six entries of m_nOpenToPhone to 0.
                        for (int i = 0; i < 6; i++)
                        {
                            FW_StartMenuNewScript.m_nOpenToPhone[i] = 0;
                        }

                        // Opens the local database file at appDBPath through a URI=file:
                        // connection string.
                        DateBase db = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
                        // Removes every row from the local studentInfo table; the save call below
                        // then writes back only the new session id.
                        db.ExecuteQuery("delete from studentInfo");
                        db.CloseSqlConnection();

                        // Saves the new sid with every other profile field empty.
                        FW_LoadingNewScript.UpdataStudentInfo(FW_LoadingNewScript.m_nSID, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                        // ExitNoticeOk plays the click and loads the start menu scene.
                        Exitnotice.SetActive(true);
                        islogout = -1;
                    }
                    else
                    {
                        ReviseNotice.SetActive(true);
                        ReviseNotice.transform.GetChild(2).gameObject.GetComponent<Text>().text = "没有互联网连接。\n请确保Internet连接并重试。";
                        islogout = -1;
                    }

                }
                break;
        }
    }


    //修改用户名 
    public void GetUserName()
    {

        switch (isname)
        {
            case 0:

              
                Debug.Log(FW_WordSources.strAddr + "app/student.php?type=changeInfo&nick=" + CName + "&sid=" + FW_LoadingNewScript.m_nSID);
                // The nickname is escaped for the query string, and a null nickname is sent as
                // empty.
                www = new WWW(FW_WordSources.strAddr + "app/student.php?type=changeInfo&nick=" + WWW.EscapeURL(CName ?? string.Empty) + "&sid=" + FW_LoadingNewScript.m_nSID);
                wwwtime = Time.time;
                isname = 1;
                break;
            case 1:
                if (www.isDone)
                {
                    // The waiting object is hidden as soon as the request ends, before the reply
                    // is read.
                    hc.SetActive(false);
                    if (www.text != string.Empty)
                    {
                        Debug.Log(www.text);
                        JsonData jd = JsonMapper.ToObject(www.text);
                        // A nonzero code is a refusal: the notice says so and the saved nickname stays.
                        if (int.Parse(jd["code"].ToString()) != 0)
                        {
                            ReviseNotice.SetActive(true);
                            ReviseNotice.transform.GetChild(2).gameObject.GetComponent<Text>().text = "修改失败！";
                            isname = -1;
                            break;
                        }
                        // On code 0 the captured nickname goes to the label, the input field and
                        // the static nickname, and then into the saved profile.
                        Name.text = CName;
                        InName.text = CName;
                        FW_LoadingNewScript.m_strNickName = CName;
                        ReviseName.SetActive(false);
                        revise.SetActive(true);
                        InName.interactable = false;
                        reviseuesr.SetActive(false);
                        ReviseNotice.SetActive(true);
						ReviseNotice.transform.GetChild(2).gameObject.GetComponent<Text>().text = "修改成功！";
                        FW_LoadingNewScript.UpdataStudentInfo(FW_LoadingNewScript.m_nSID, FW_LoadingNewScript.m_strUserName, FW_LoadingNewScript.m_strPassword, string.Empty, FW_LoadingNewScript.m_strHeadID, CName, FW_LoadingNewScript.m_strClass);
                        isname = -1;

                    }
                    else
                    {
                        // With an empty reply the label falls back to the stored nickname, and the
                        // edit controls return to their locked state.
                        Name.text = FW_LoadingNewScript.m_strNickName;
                        revise.SetActive(true);
                        InName.interactable = false;
                        reviseuesr.SetActive(false);
                        ReviseNotice.SetActive(true);
                        ReviseNotice.transform.GetChild(2).gameObject.GetComponent<Text>().text = "没有互联网连接。\n请确保Internet连接并重试。";
                        isname = -1;
                    }

                }
                break;
        }
    }
}
