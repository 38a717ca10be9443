/*
 * Runs a 15-question listening and reading quiz scene in Unity. It reads one exercise JSON file,
 * draws 15 distinct questions at random, lays out each question's pictures, text and audio, reads
 * the answer from a mouse raycast and scores it, then shows a statistics panel with time, score
 * and grade. Update drives the flow through integer state fields: isJudge moves between choosing
 * (0), judging (1), loading the next question (2) and showing results (3), while isdown and
 * isPlaySound fetch and play each listening clip. Answers are recognized by GameObject name: the
 * layout code renames option objects to the answer strings, and the click handler compares the
 * clicked collider's name with the question's fields. TopicNowNumber, ScoreNowNumber, Gametime and
 * the TrueAnswer/FalseAnswer arrays are shared by all these steps and are reset together on retry.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using System;

/// <summary>
/// The scene must fill the public arrays to at least the sizes the code indexes. name needs six
/// entries, and each of the first four needs four TextMesh children. option needs four entries.
/// option3Dtext needs a UI Text at index 0 and TextMesh components at indices 3 to 5. Times and
/// StatisticalTime need four entries, and Topic, Score and the two statistical score arrays need at
/// least two each.
/// </summary>
public class ceshiText : MonoBehaviour
{
    //计时器时间UI文字
    public GameObject[] Times = new GameObject[4];
    //Topic为题目下标底座
    public GameObject[] Topic = new GameObject[2];
    //score为积分UI文字
    public GameObject[] Score = new GameObject[3];
    //record为录音挡板
    public GameObject record;

    //wait题目
    public GameObject wait;

    //Grade为试题的等级
    public SpriteRenderer Grade;
    //Comment为试题的评价
    public SpriteRenderer Comment;
    //option3Dtext为3D文本
    public GameObject[] option3Dtext = new GameObject[18];
    //option为试题中的选项图片
    public SpriteRenderer[] option = new SpriteRenderer[4];
    //optionOne为试题中的唯一一个非选项图片
    public SpriteRenderer optionOne = new SpriteRenderer();
    //TrueAnswer为试题中回答的正确数组
    public string[] TrueAnswer = new string[15];
    //FalseAnswer为试题中回答的错误数组
    public string[] FalseAnswer = new string[15];
    //Sound为播放录音的音频
    public AudioSource Sound;
    //optionChange为对选项图片判断
    public GameObject[] optionChange = new GameObject[2];
    //name为选项物体
    public GameObject[] name = new GameObject[6];
    //TextIter为设置区
    public GameObject TextInter;
    //StatisticalIter为统计区
    public GameObject StatisticalInter;
    //Click控制点击打击音效
    public AudioSource Click;
    //isWrong控制错误打击音效
    public AudioSource isWrong;
    //动画
    public GameObject animation;
    //转圈
    public GameObject Zz;

    //StatisticalTime时间统计区域UI文字
    public SpriteRenderer[] StatisticalTime = new SpriteRenderer[4];
    //StatisticalTrueScore正确得分
    public SpriteRenderer[] StatisticalTrueScore = new SpriteRenderer[3];
    //StatisticalFalseScore错误得分
    public SpriteRenderer[] StatisticalFalseScore = new SpriteRenderer[3];

    //hit射线检测点击的物体
    private RaycastHit hit;
    //Json中的途
    private string Json;
    //Answer监测正确答案
    private string Answer;
    //isJudge判断执行方法
    private int isJudge = -1;
    //Gametime为计时器的时间
    private int Gametime;
    //TopicNowNumber为当前试题
    private int TopicNowNumber;
    //ScoreNowNumber为当前的积分
    private int ScoreNowNumber;
    //isPlaySound为播放录音判断
    private int isPlaySound;
    //playwait为播放等待时间
    private float playwait = 0;
    //isruning监测游戏是否进行
    private bool isruning = true;
    //isplay监测是否播放过录音
    private bool isplay;
    //ischose监测是否做出选择
    private bool ischose;
    //www获取录音
    WWW www;
    //isdown
    private int isdown = -1;
    //我听范围的4个试题
    private List<content> Zitherhearing = new List<content>();
    //我听范围的3个试题
    private List<content> ZitherRead = new List<content>();
    //随即出现的全部的试题
    private List<content> ZitherAll = new List<content>();
    //听类型的数据
    List<content> ContentListen = new List<content>();
    //读类型的数据
    List<content> ContentRead = new List<content>();
    //全类型的数据
    List<content> ContentAll = new List<content>();
    //听力数据
    public GameObject listen;
    //转场遮罩
    public GameObject zhezhao;
    //遮罩位置
    private float Y = 0.2f;
    private float Y1 = 0.4f;
    //游戏开始时间
    private string GamebeginTime;
    //遮罩变大的数值
    float bianda = 0.01f;
    float bianxiao = 0.01f;
    /// <summary>
    /// AddEvent, AddEvent1 and AddEvent2 assign these clip and event fields in Start, so any values
    /// set in the Inspector are replaced at run time.
    /// </summary>
    public AnimationEvent MEvent;
    public AnimationEvent MEvent1;
    public AnimationEvent MEvent2;
    public AnimationClip Clip;
    public AnimationClip Clip1;
    public AnimationClip Clip2;

    private float nexttime = 0;
    //指挥问题计数
    int yuying ;

    /// <summary>
    /// Start sets the canvas match, registers the countdown click events, and defers all quiz setup
    /// by three seconds. Until WaitAndStart finishes, isJudge stays -1 and isdown stays -1, so
    /// Update reads no clicks and polls no download; only Escape and the idle PlaySound state run.
    /// </summary>
    void Start()
    {
        FW_LoadingNewScript.InitCanvasMatch();
        AddEvent();
        AddEvent1();
        AddEvent2();

        StartCoroutine(WaitAndStart(3f));
    }
    /// <summary>
    /// Loads the clip at resource path 倒计时 and adds an event calling p1Sound at 0 seconds.
    /// AddEvent1 and AddEvent2 load the same path and add events at 1 and 2 seconds, so one clip
    /// receives three click events a second apart.
    /// </summary>
    public void AddEvent()
    {
        Clip = Resources.Load("倒计时", typeof(AnimationClip)) as AnimationClip;

        MEvent = new AnimationEvent();
        MEvent.functionName = "p1Sound";
        MEvent.time = 0f;
        Clip.AddEvent(MEvent);
    }
    /// <summary>
    /// Same as AddEvent, but the event fires one second into the clip.
    /// </summary>
    public void AddEvent1()
    {
        Clip1 = Resources.Load("倒计时", typeof(AnimationClip)) as AnimationClip;

        MEvent1 = new AnimationEvent();
        MEvent1.functionName = "p1Sound";
        MEvent1.time = 1f;
        Clip1.AddEvent(MEvent1);
    }
    /// <summary>
    /// Same as AddEvent, but the event fires two seconds into the clip.
    /// </summary>
    public void AddEvent2()
    {
        Clip2 = Resources.Load("倒计时", typeof(AnimationClip)) as AnimationClip;

        MEvent2 = new AnimationEvent();
        MEvent2.functionName = "p1Sound";
        MEvent2.time = 2f;
        Clip2.AddEvent(MEvent2);
    }
    /// <summary>
    /// Reached only by name from the animation events added in Start, so the functionName strings
    /// there must keep matching this method's name.
    /// </summary>
    public void p1Sound()
    {
        Click.Play();
    }
    /// <summary>
    /// The steps must run in this order. Sound must be taken from record before any clip can play.
    /// GetJson must fill ContentAll before ZitherInit draws from it. ZitherInit must fill ZitherAll
    /// before Loading indexes it with TopicNowNumber. isJudge is set to 0 only after all of that,
    /// which is what lets Update begin calling Choice.
    /// </summary>
    IEnumerator WaitAndStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Zz.SetActive(false);
        //赋值
        Sound = record.GetComponent<AudioSource>();
        //计时器赋值
        InvokeRepeating("gameTime", Time.deltaTime, 1);
        //为TopicNowNumber试题赋初值
        TopicNumber();
        // Logs the same JSON path GetJson builds for lesson indices other than 9; the lesson-9
        // path is not logged.
        Debug.Log(FW_StandScript.GetDatePath() + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + "" + (FW_LessonMenuScript.m_nLessonIdx + 1 + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + "" + (FW_LessonMenuScript.m_nLessonIdx + 1) +".json"));
        GetJson();
        ZitherInit();
        Loading();
        isJudge = 0;
        wait.SetActive(false);
    }

    /// <summary>
    /// Used by the retry button. Unlike WaitAndStart, it does not reread the JSON, because
    /// ContentAll still holds the parsed questions. It redraws 15 questions, refreshes the number
    /// and score displays, and lays out the first question. isJudge is not touched here; it is
    /// already 0 from Statistical.
    /// </summary>
    IEnumerator WaitAndRestart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        Zz.SetActive(false);
        // Statistical cancelled the timer, so it is started again here. Gametime was already reset
        // to 0 by the retry click.
        InvokeRepeating("gameTime", Time.deltaTime, 1);
        ZitherInit();
        TopicNumber(); 
        ScoreNumber();
        Loading();
        wait.SetActive(false);
    }
    /// <summary>
    /// Each frame first services audio, then the isJudge state. Escape leaves for the lesson menu
    /// before either runs.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.LoadLevel("FW_LessonMenu");
            return;
        }
        PlaySound();
        // isdown is 1 while a listening clip is downloading. The clip is taken only once the
        // request is done and the feedback sound on isWrong has finished, so the new question's
        // audio does not start over the correct/wrong sound. Setting isPlaySound to 1 hands
        // playback to PlaySound, and resetting isdown stops this polling.
        switch (isdown)
        {
            case 1:
                if (www.isDone&&!isWrong.isPlaying)
                {
                    // The file is decoded as MPEG audio, matching the .mp3 name linshi requests;
                    // the two flags ask for a 2D clip that is streamed.
                    Sound.clip = www.GetAudioClip(false, true, AudioType.MPEG);
                    isPlaySound = 1;
                    isdown=-1;
                }
                break;
         }
        // isJudge states: 0 waits for a click through Choice; 1 judges the chosen answer; 2 clears
        // the old layout and loads the question at the new TopicNowNumber; 3 switches to the
        // statistics panel.
        switch (isJudge)
        {
            case 0:
                Choice();
                break;
            case 1:
                // linshiJudge clears ischose before its first yield, so only one coroutine starts
                // per answer, even though isJudge stays 1 through the two-second wait. Choice is
                // not called during that time, so further clicks are ignored until the next
                // question appears.
                if (ischose)
                {
                    StartCoroutine(linshiJudge());
                }
                break;
            case 2:
                // Return must run before Loading. Loading writes only the fields its question type
                // uses and relies on everything else being blank and back in its default position.
                Return();
                Loading();
                isJudge = 0;
                break;
            // Statistical sets isJudge back to 0, so this case runs for a single frame. After
            // that, Choice handles clicks on the statistics panel, including the retry button.
            case 3:
                 Debug.Log("11111111111111111");
                TextInter.SetActive(false);
                StatisticalInter.SetActive(true);
                Statistical();
                break;

        }
    }
    //恢复初值
    private void Return()
    {
        // Clears every picture and text a layout may have filled. It also undoes the changes made
        // by the true/false and single-picture types: optionChange[0] goes back to its centered
        // position with its second child shown, slots 2 and 3 are shown again, and slots 4 and 5
        // are hidden.
        for (int i = 0; i < option.Length; i++)
        {
            option[i].sprite = null;
        }
        listen.SetActive(false);
        // Type 051 moves this panel to the right; the position is restored here so the next
        // question starts from the default place.
        optionChange[0].transform.localPosition = new Vector3(0f, 1.2f, -0.1f);
        option3Dtext[0].GetComponent<Text>().text = string.Empty;
        option3Dtext[3].GetComponent<TextMesh>().text = string.Empty;
        option3Dtext[4].GetComponent<TextMesh>().text = string.Empty;
        option3Dtext[5].GetComponent<TextMesh>().text = string.Empty;
        optionOne.sprite = null;
        optionChange[0].SetActive(true);
        optionChange[0].transform.GetChild(1).gameObject.SetActive(true);
        optionChange[1].SetActive(false);
        option[0].sprite = null;
        option[1].sprite = null;

        name[2].SetActive(true);
        name[3].SetActive(true);
        name[4].SetActive(false);
        name[5].SetActive(false);
            // Each of the first four slot objects has four TextMesh lines written by ChangeS. All
            // four are blanked because ChangeS leaves lines it does not need untouched, so a
            // shorter next answer would otherwise keep old text.
            for (int a = 0; a < 4; a++)
            {
                name[a].transform.GetChild(0).GetComponent<TextMesh>().text = string.Empty;
                name[a].transform.GetChild(1).GetComponent<TextMesh>().text = string.Empty;
                name[a].transform.GetChild(2).GetComponent<TextMesh>().text = string.Empty;
                name[a].transform.GetChild(3).GetComponent<TextMesh>().text = string.Empty;
            }
    }
    //获取json数据并且解析
    private void GetJson()
    {
       
        StreamReader sr;
        // Builds the path from the menu selection. Ordinary lessons use m_nSelectIndex and
        // m_nLessonIdx + 1; for example, 2 and 3 give <data path>/exercise24/exercise24.json.
        // Lesson index 9 instead uses m_nSelectIndex + 1 and m_nLessonIdx - 9, so 2 and 9 give
        // /exercise30/exercise30.json. linshi repeats the same two rules for audio and Load
        // repeats them for pictures, so a change here must be made there too.
        if (FW_LessonMenuScript.m_nLessonIdx != 9)
        {
            sr = new StreamReader(FW_StandScript.GetDatePath() + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + "" + (FW_LessonMenuScript.m_nLessonIdx + 1 + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + "" + (FW_LessonMenuScript.m_nLessonIdx + 1) + ".json"));
        }
        else
        {
            sr = new StreamReader(FW_StandScript.GetDatePath() + "/exercise" + (FW_LessonMenuScript.m_nSelectIndex + 1) + "" + (FW_LessonMenuScript.m_nLessonIdx - 9 + "/exercise" + (FW_LessonMenuScript.m_nSelectIndex + 1) + "" + (FW_LessonMenuScript.m_nLessonIdx - 9) + ".json"));
        }
        // The whole file is read into Json in one call, and the reader is closed before parsing.
        Json = sr.ReadToEnd();
        sr.Close();
        // The root is expected to hold a content array, and each element to hold all fourteen keys
        // read below, because each is indexed by name without a check.
        JsonData js = JsonMapper.ToObject(Json);
        JsonData jd = js["content"];
        Debug.Log(jd.Count);
        // Each element is copied into ContentAll, and again as a separate new object into
        // ContentListen or ContentRead. type is kept as a string, such as 021, so its leading
        // zeros survive for the exact string comparisons in linshi.
        for (int i = 0; i < jd.Count; i++)
        {
            
            //content 是声明的结构体
            content ss = new content();
            ss.id = jd[i]["id"].ToString();
            ss.type = jd[i]["type"].ToString();
            ss.sound = jd[i]["sound"].ToString();
            ss.questionC = jd[i]["questionC"].ToString();
            ss.picture = jd[i]["picture"].ToString();
            ss.Ranswer = jd[i]["Ranswer"].ToString();
            ss.answerTuA = jd[i]["answerTuA"].ToString();
            ss.answerTuB = jd[i]["answerTuB"].ToString();
            ss.answerTuC = jd[i]["answerTuC"].ToString();
            ss.answerTuD = jd[i]["answerTuD"].ToString();
            ss.answerCA = jd[i]["answerCA"].ToString();
            ss.answerCB = jd[i]["answerCB"].ToString();
            ss.answerCC = jd[i]["answerCC"].ToString();
            ss.answerCD = jd[i]["answerCD"].ToString();
            //把所有的数据存放进来
            ContentAll.Add(ss);
            // The split uses the numeric value: int.Parse reads 051 as 51, which goes to
            // ContentListen and is counted in yuying; 101 goes to ContentRead.
            if (int.Parse(jd[i]["type"].ToString()) < 100)
            {
                yuying++;
                content ssa = new content();
                ssa.id = jd[i]["id"].ToString();
                ssa.type = jd[i]["type"].ToString();
                ssa.sound = jd[i]["sound"].ToString();
                ssa.questionC = jd[i]["questionC"].ToString();
                ssa.picture = jd[i]["picture"].ToString();
                ssa.Ranswer = jd[i]["Ranswer"].ToString();
                ssa.answerTuA = jd[i]["answerTuA"].ToString();
                ssa.answerTuB = jd[i]["answerTuB"].ToString();
                ssa.answerTuC = jd[i]["answerTuC"].ToString();
                ssa.answerTuD = jd[i]["answerTuD"].ToString();
                ssa.answerCA = jd[i]["answerCA"].ToString();
                ssa.answerCB = jd[i]["answerCB"].ToString();
                ssa.answerCC = jd[i]["answerCC"].ToString();
                ssa.answerCD = jd[i]["answerCD"].ToString();

                //把存放听的数据放入
                ContentListen.Add(ssa);
            }
            else
            {
                content ssd = new content();
                ssd.id = jd[i]["id"].ToString();
                ssd.type = jd[i]["type"].ToString();
                ssd.sound = jd[i]["sound"].ToString();
                ssd.questionC = jd[i]["questionC"].ToString();
                ssd.picture = jd[i]["picture"].ToString();
                ssd.Ranswer = jd[i]["Ranswer"].ToString();
                ssd.answerTuA = jd[i]["answerTuA"].ToString();
                ssd.answerTuB = jd[i]["answerTuB"].ToString();
                ssd.answerTuC = jd[i]["answerTuC"].ToString();
                ssd.answerTuD = jd[i]["answerTuD"].ToString();
                ssd.answerCA = jd[i]["answerCA"].ToString();
                ssd.answerCB = jd[i]["answerCB"].ToString();
                ssd.answerCC = jd[i]["answerCC"].ToString();
                ssd.answerCD = jd[i]["answerCD"].ToString();
                //把存放读的数据放入
                ContentRead.Add(ssd);
            }
        }
    }

    //筝类型回答的入口
    private void ZitherInit()
    {
        // Clearing first matters on retry, where ZitherInit runs again on the same list.
        ZitherAll.Clear();
        //生成随机数
        int[] a = GetRandomArray(15, 0, ContentAll.Count - 1);
        // Takes 15 distinct indices into ContentAll, so the JSON must hold at least 15 questions.
        // With fewer, GetRandomArray cannot find 15 different values and does not return.
        for (int i = 0; i < 15; i++)
        {
            ZitherAll.Add(ContentAll[a[i]]);
        }
        // Sorting by the type string puts listening questions, whose types start with 0, before
        // reading questions, whose types start with 1, for the three-digit types linshi handles.
        // For example, 011, 051, 101, 131. Questions of the same type keep the random order of the
        // draw.
        ZitherAll.Sort(delegate(content x, content y)
        {
            int ret = x.type.CompareTo(y.type);
            if (ret == 0)
            {
                ret = x.type.CompareTo(y.type);
            }
            return ret;
        }
       );
     
    }
    //开始听题用的资源赋值；
    private void Loading()
    {
        // Lays out the question at TopicNowNumber. For listening types (numeric value up to 100)
        // it then sets isdown, so Update picks up the mp3 request that linshi has just started.
        linshi();
        if (int.Parse(ZitherAll[TopicNowNumber].type) <= 100)
        {
            isdown = 1;
        }
            
    }

    /// <summary>
    /// Lays out ZitherAll[TopicNowNumber] by its type string. Listening types start an mp3 request
    /// from the same exercise folder as the JSON, such as &lt;data
    /// path&gt;/exercise24/&lt;sound&gt;.mp3. For four-option types, GetRandomArray(4, 0, 3) gives
    /// a shuffle such as {2, 0, 3, 1}: answer A goes to slot 2, B to slot 0, and so on. Each slot
    /// object is renamed to its answer string so a click can be matched by collider name.
    /// True/false types rename slots 0 and 1 to R and W.
    /// </summary>
    private void linshi()
    {
        if (int.Parse(ZitherAll[TopicNowNumber].type) <= 100)
        {
            Debug.Log(ZitherAll[TopicNowNumber].type);
            if (FW_LessonMenuScript.m_nLessonIdx != 9)
            {
                www = new WWW("file:///" + FW_StandScript.GetDatePath() + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + "" + (FW_LessonMenuScript.m_nLessonIdx + 1 + "/" + ZitherAll[TopicNowNumber].sound + ".mp3"));
            }
            else
            {
                www = new WWW("file:///" + FW_StandScript.GetDatePath() + "/exercise" + (FW_LessonMenuScript.m_nSelectIndex + 1) + "" + (FW_LessonMenuScript.m_nLessonIdx - 9 + "/" + ZitherAll[TopicNowNumber].sound + ".mp3"));
            }

            // A type string not named in these branches gets no layout beyond what Return left,
            // although its audio request has already been started above.
            if (ZitherAll[TopicNowNumber].type == "011")
            {
                // Type 011 shows the listen panel centered and puts the four answer pictures into
                // the option renderers; both optionChange panels are hidden.
                listen.SetActive(true);
                listen.transform.localPosition = new Vector3(0f, 1.375f, -0.1f);
                int[] b = GetRandomArray(4, 0, 3);
                optionChange[0].SetActive(false);
                optionChange[1].SetActive(false);
                // The code pairs option[k] with name[k]: the picture for a slot goes into
                // option[b[i]], and the same b[i] picks the object renamed below.
                option[b[0]].sprite = Load(ZitherAll[TopicNowNumber].answerTuA);
                option[b[1]].sprite = Load(ZitherAll[TopicNowNumber].answerTuB);
                option[b[2]].sprite = Load(ZitherAll[TopicNowNumber].answerTuC);
                option[b[3]].sprite = Load(ZitherAll[TopicNowNumber].answerTuD);
                // Renaming makes the answer checkable. linshichose compares the clicked collider's
                // name with answerTuA to answerTuD, and linshiJudge compares that name with
                // Ranswer.
                name[b[0]].name = ZitherAll[TopicNowNumber].answerTuA;
                name[b[1]].name = ZitherAll[TopicNowNumber].answerTuB;
                name[b[2]].name = ZitherAll[TopicNowNumber].answerTuC;
                name[b[3]].name = ZitherAll[TopicNowNumber].answerTuD;
            }
            else if (ZitherAll[TopicNowNumber].type == "021")
            {
                // Type 021 shows the listen panel and the question text, and the four text answers
                // are wrapped into the shuffled slots.
                listen.SetActive(true);
                listen.transform.localPosition = new Vector3(0f, 1.375f, -0.1f);
                int[] b = GetRandomArray(4, 0, 3);
                optionChange[0].SetActive(false);
                optionChange[1].SetActive(false);
                option3Dtext[0].GetComponent<Text>().text = ZitherAll[TopicNowNumber].questionC;
                // Each text answer is wrapped over the four TextMesh children of its slot, eight
                // characters per line.
                ChangeS(name[b[0]].transform.GetChild(0).gameObject, name[b[0]].transform.GetChild(1).gameObject, name[b[0]].transform.GetChild(2).gameObject, name[b[0]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCA, 8);
                ChangeS(name[b[1]].transform.GetChild(0).gameObject, name[b[1]].transform.GetChild(1).gameObject, name[b[1]].transform.GetChild(2).gameObject, name[b[1]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCB, 8);
                ChangeS(name[b[2]].transform.GetChild(0).gameObject, name[b[2]].transform.GetChild(1).gameObject, name[b[2]].transform.GetChild(2).gameObject, name[b[2]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCC, 8);
                ChangeS(name[b[3]].transform.GetChild(0).gameObject, name[b[3]].transform.GetChild(1).gameObject, name[b[3]].transform.GetChild(2).gameObject, name[b[3]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCD, 8);
                name[b[0]].name = ZitherAll[TopicNowNumber].answerCA;
                name[b[1]].name = ZitherAll[TopicNowNumber].answerCB;
                name[b[2]].name = ZitherAll[TopicNowNumber].answerCC;
                name[b[3]].name = ZitherAll[TopicNowNumber].answerCD;
            }
            else if (ZitherAll[TopicNowNumber].type == "022")
            {
                // Type 022 uses the same text answers as 021 but shows optionChange[1] and does
                // not activate the listen panel.
                int[] b = GetRandomArray(4, 0, 3);
                optionChange[0].SetActive(false);
                optionChange[1].SetActive(true);
                option3Dtext[0].GetComponent<Text>().text = ZitherAll[TopicNowNumber].questionC;
                ChangeS(name[b[0]].transform.GetChild(0).gameObject, name[b[0]].transform.GetChild(1).gameObject, name[b[0]].transform.GetChild(2).gameObject, name[b[0]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCA, 8);
                ChangeS(name[b[1]].transform.GetChild(0).gameObject, name[b[1]].transform.GetChild(1).gameObject, name[b[1]].transform.GetChild(2).gameObject, name[b[1]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCB, 8);
                ChangeS(name[b[2]].transform.GetChild(0).gameObject, name[b[2]].transform.GetChild(1).gameObject, name[b[2]].transform.GetChild(2).gameObject, name[b[2]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCC, 8);
                ChangeS(name[b[3]].transform.GetChild(0).gameObject, name[b[3]].transform.GetChild(1).gameObject, name[b[3]].transform.GetChild(2).gameObject, name[b[3]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCD, 8);
                name[b[0]].name = ZitherAll[TopicNowNumber].answerCA;
                name[b[1]].name = ZitherAll[TopicNowNumber].answerCB;
                name[b[2]].name = ZitherAll[TopicNowNumber].answerCC;
                name[b[3]].name = ZitherAll[TopicNowNumber].answerCD;
            }
            else if (ZitherAll[TopicNowNumber].type == "041"|| ZitherAll[TopicNowNumber].type == "042")
            {
                // Types 041 and 042 show the question text with two fixed answer pictures loaded
                // from 测试界面 instead of answers from the file.
                optionChange[0].SetActive(false);
                optionChange[1].SetActive(true);
                option3Dtext[0].GetComponent<Text>().text = ZitherAll[TopicNowNumber].questionC;
                option[0].sprite = Resources.Load("测试界面/正", typeof(Sprite)) as Sprite;
                option[1].sprite = Resources.Load("测试界面/误", typeof(Sprite)) as Sprite;
                // True/false answers are recorded as R or W, so for these types Ranswer is
                // expected to be one of those two letters.
                name[0].name = "R";
                name[1].name = "W";
                // Slots 2 and 3 are hidden and slots 4 and 5 shown for the two-choice layout;
                // Return reverses this before the next question.
                name[2].SetActive(false);
                name[3].SetActive(false);
                name[4].SetActive(true);
                name[5].SetActive(true);
            }
            else if (ZitherAll[TopicNowNumber].type == "051")
            {
                // Type 051 shows a single picture from the file next to the listen panel, with the
                // same R/W choice as 041.
                listen.SetActive(true);
                optionChange[0].SetActive(true);
                // Type 051 places the picture panel to the right and the listen panel to the left,
                // and hides the picture panel's second child. Return resets both.
                optionChange[0].transform.localPosition = new Vector3(0.56f, 1.2f, -0.1f);
                listen.transform.localPosition = new Vector3(-1.68f, 1.375f, -0.1f);
                optionChange[1].SetActive(false);
                optionChange[0].transform.GetChild(1).gameObject.SetActive(false);
                optionOne.sprite = Load(ZitherAll[TopicNowNumber].picture);
                option[0].sprite = Resources.Load("测试界面/正", typeof(Sprite)) as Sprite;
                option[1].sprite = Resources.Load("测试界面/误", typeof(Sprite)) as Sprite;
                name[0].name = "R";
                name[1].name = "W";
                name[2].SetActive(false);
                name[3].SetActive(false);
                name[4].SetActive(true);
                name[5].SetActive(true);
            }
        }
        else
        {
            Debug.Log(ZitherAll[TopicNowNumber].type);
            // Reading types have no audio. The record control is hidden, no request is made, and
            // isdown stays -1.
            record.SetActive(false);
            if (ZitherAll[TopicNowNumber].type == "101" || ZitherAll[TopicNowNumber].type == "102")
            {
                // The question text is split across option3Dtext[3] to [5], eight characters per
                // line, by ChangeS_1.
                ChangeS_1(option3Dtext[3], option3Dtext[4], option3Dtext[5], ZitherAll[TopicNowNumber].questionC, 8);
                optionChange[0].SetActive(true);
                optionChange[1].SetActive(false);
                optionOne.sprite = Load(ZitherAll[TopicNowNumber].picture);
                option[0].sprite = Resources.Load("测试界面/正", typeof(Sprite)) as Sprite;
                option[1].sprite = Resources.Load("测试界面/误", typeof(Sprite)) as Sprite;
                name[0].name = "R";
                name[1].name = "W";
                name[2].SetActive(false);
                name[3].SetActive(false);
                name[4].SetActive(true);
                name[5].SetActive(true);
            }
            else if (ZitherAll[TopicNowNumber].type == "141")
            {
                // Type 141 is a text-only true/false question: it shows the question and the R/W
                // choice, with no picture.
                optionChange[0].SetActive(false);
                optionChange[1].SetActive(true);
                option3Dtext[0].GetComponent<Text>().text = ZitherAll[TopicNowNumber].questionC;
                option[0].sprite = Resources.Load("测试界面/正", typeof(Sprite)) as Sprite;
                option[1].sprite = Resources.Load("测试界面/误", typeof(Sprite)) as Sprite;
                name[0].name = "R";
                name[1].name = "W";
                name[2].SetActive(false);
                name[3].SetActive(false);
                name[4].SetActive(true);
                name[5].SetActive(true);
            }
            else if (ZitherAll[TopicNowNumber].type == "111"|| ZitherAll[TopicNowNumber].type == "112")
            {

                // Types 111 and 112 combine a wrapped question, a picture from the file and four
                // shuffled text answers.
                int[] b = GetRandomArray(4, 0, 3);
                ChangeS_1(option3Dtext[3], option3Dtext[4], option3Dtext[5], ZitherAll[TopicNowNumber].questionC, 8);
                optionChange[0].SetActive(true);
                optionChange[1].SetActive(false);
                ChangeS(name[b[0]].transform.GetChild(0).gameObject, name[b[0]].transform.GetChild(1).gameObject, name[b[0]].transform.GetChild(2).gameObject, name[b[0]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCA, 8);
                ChangeS(name[b[1]].transform.GetChild(0).gameObject, name[b[1]].transform.GetChild(1).gameObject, name[b[1]].transform.GetChild(2).gameObject, name[b[1]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCB, 8);
                ChangeS(name[b[2]].transform.GetChild(0).gameObject, name[b[2]].transform.GetChild(1).gameObject, name[b[2]].transform.GetChild(2).gameObject, name[b[2]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCC, 8);
                ChangeS(name[b[3]].transform.GetChild(0).gameObject, name[b[3]].transform.GetChild(1).gameObject, name[b[3]].transform.GetChild(2).gameObject, name[b[3]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCD, 8);
                optionOne.sprite = Load(ZitherAll[TopicNowNumber].picture);
                name[b[0]].name = ZitherAll[TopicNowNumber].answerCA;
                name[b[1]].name = ZitherAll[TopicNowNumber].answerCB;
                name[b[2]].name = ZitherAll[TopicNowNumber].answerCC;
                name[b[3]].name = ZitherAll[TopicNowNumber].answerCD;
            }
            else if (ZitherAll[TopicNowNumber].type == "122"|| ZitherAll[TopicNowNumber].type=="121")
            {
                // Types 121 and 122 show the question in option3Dtext[0] and four shuffled text
                // answers, with no picture.
                option3Dtext[0].GetComponent<Text>().text = ZitherAll[TopicNowNumber].questionC;
                int[] b = GetRandomArray(4, 0, 3);
                optionChange[0].SetActive(false);
                optionChange[1].SetActive(true);
                ChangeS(name[b[0]].transform.GetChild(0).gameObject, name[b[0]].transform.GetChild(1).gameObject, name[b[0]].transform.GetChild(2).gameObject, name[b[0]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCA, 8);
                ChangeS(name[b[1]].transform.GetChild(0).gameObject, name[b[1]].transform.GetChild(1).gameObject, name[b[1]].transform.GetChild(2).gameObject, name[b[1]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCB, 8);
                ChangeS(name[b[2]].transform.GetChild(0).gameObject, name[b[2]].transform.GetChild(1).gameObject, name[b[2]].transform.GetChild(2).gameObject, name[b[2]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCC, 8);
                ChangeS(name[b[3]].transform.GetChild(0).gameObject, name[b[3]].transform.GetChild(1).gameObject, name[b[3]].transform.GetChild(2).gameObject, name[b[3]].transform.GetChild(3).gameObject, ZitherAll[TopicNowNumber].answerCD, 8);
                name[b[0]].name = ZitherAll[TopicNowNumber].answerCA;
                name[b[1]].name = ZitherAll[TopicNowNumber].answerCB;
                name[b[2]].name = ZitherAll[TopicNowNumber].answerCC;
                name[b[3]].name = ZitherAll[TopicNowNumber].answerCD;
            }
            else if (ZitherAll[TopicNowNumber].type == "131" || ZitherAll[TopicNowNumber].type == "132")
            {
                // Types 131 and 132 show the question text with four shuffled answer pictures, and
                // name the slots after the picture file names.
                option3Dtext[0].GetComponent<Text>().text = ZitherAll[TopicNowNumber].questionC;
                int[] b = GetRandomArray(4, 0, 3);
                optionChange[0].SetActive(false);
                optionChange[1].SetActive(true);
                option[b[0]].sprite = Load(ZitherAll[TopicNowNumber].answerTuA);
                option[b[1]].sprite = Load(ZitherAll[TopicNowNumber].answerTuB);
                option[b[2]].sprite = Load(ZitherAll[TopicNowNumber].answerTuC);
                option[b[3]].sprite = Load(ZitherAll[TopicNowNumber].answerTuD);
                name[b[0]].name = ZitherAll[TopicNowNumber].answerTuA;
                name[b[1]].name = ZitherAll[TopicNowNumber].answerTuB;
                name[b[2]].name = ZitherAll[TopicNowNumber].answerTuC;
                name[b[3]].name = ZitherAll[TopicNowNumber].answerTuD;
            }
        }
    }


    /// <summary>
    /// Lays out a question from two separate lists: Zitherhearing for indices 0 to 6, and
    /// ZitherRead from index 7 on, read at TopicNowNumber - 7. For example, question index 9 uses
    /// ZitherRead[2]. It handles fewer type strings than linshi.
    /// </summary>
    private void yiqian()
    {

        if (TopicNowNumber < 7)
        {
            Debug.Log(int.Parse(Zitherhearing[TopicNowNumber].type));
            if (int.Parse(Zitherhearing[TopicNowNumber].type) <= 100)
            {
                Debug.Log("file:///" + FW_StandScript.GetDatePath() + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + "" + (FW_LessonMenuScript.m_nLessonIdx + 1+"/" + Zitherhearing[TopicNowNumber].sound + ".mp3"));
                if (FW_LessonMenuScript.m_nLessonIdx != 9)
                {
                    www = new WWW("file:///" + FW_StandScript.GetDatePath() + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + "" + (FW_LessonMenuScript.m_nLessonIdx + 1 + "/" + Zitherhearing[TopicNowNumber].sound + ".mp3"));
                }
                else
                {
                    www = new WWW("file:///" + FW_StandScript.GetDatePath() + "/exercise" + (FW_LessonMenuScript.m_nSelectIndex+1) + "" + (FW_LessonMenuScript.m_nLessonIdx-9 + "/" + Zitherhearing[TopicNowNumber].sound + ".mp3"));
                }

                
                // The branches mirror linshi's listening layouts, reading fields from
                // Zitherhearing instead of ZitherAll.
                if (Zitherhearing[TopicNowNumber].type == "011")
                {
                    int[] b = GetRandomArray(4, 0, 3);
                    optionChange[0].SetActive(false);
                    optionChange[1].SetActive(false);
                    option[b[0]].sprite = Load(Zitherhearing[TopicNowNumber].answerTuA);
                    option[b[1]].sprite = Load(Zitherhearing[TopicNowNumber].answerTuB);
                    option[b[2]].sprite = Load(Zitherhearing[TopicNowNumber].answerTuC);
                    option[b[3]].sprite = Load(Zitherhearing[TopicNowNumber].answerTuD);
                    name[b[0]].name = Zitherhearing[TopicNowNumber].answerTuA;
                    name[b[1]].name = Zitherhearing[TopicNowNumber].answerTuB;
                    name[b[2]].name = Zitherhearing[TopicNowNumber].answerTuC;
                    name[b[3]].name = Zitherhearing[TopicNowNumber].answerTuD;
                }
                else if (Zitherhearing[TopicNowNumber].type == "022" || Zitherhearing[TopicNowNumber].type == "021")
                {
                    int[] b = GetRandomArray(4, 0, 3);
                    optionChange[0].SetActive(false);
                    optionChange[1].SetActive(true);
                    option3Dtext[0].GetComponent<Text>().text= Zitherhearing[TopicNowNumber].questionC;
                    ChangeS(name[b[0]].transform.GetChild(0).gameObject, name[b[0]].transform.GetChild(1).gameObject, name[b[0]].transform.GetChild(2).gameObject, name[b[0]].transform.GetChild(3).gameObject, Zitherhearing[TopicNowNumber].answerCA, 8);
                    ChangeS(name[b[1]].transform.GetChild(0).gameObject, name[b[1]].transform.GetChild(1).gameObject, name[b[1]].transform.GetChild(2).gameObject, name[b[1]].transform.GetChild(3).gameObject, Zitherhearing[TopicNowNumber].answerCB, 8);
                    ChangeS(name[b[2]].transform.GetChild(0).gameObject, name[b[2]].transform.GetChild(1).gameObject, name[b[2]].transform.GetChild(2).gameObject, name[b[2]].transform.GetChild(3).gameObject, Zitherhearing[TopicNowNumber].answerCC, 8);
                    ChangeS(name[b[3]].transform.GetChild(0).gameObject, name[b[3]].transform.GetChild(1).gameObject, name[b[3]].transform.GetChild(2).gameObject, name[b[3]].transform.GetChild(3).gameObject, Zitherhearing[TopicNowNumber].answerCD, 8);
                    name[b[0]].name = Zitherhearing[TopicNowNumber].answerCA;
                    name[b[1]].name = Zitherhearing[TopicNowNumber].answerCB;
                    name[b[2]].name = Zitherhearing[TopicNowNumber].answerCC;
                    name[b[3]].name = Zitherhearing[TopicNowNumber].answerCD;
                }
                else if (Zitherhearing[TopicNowNumber].type == "041" || Zitherhearing[TopicNowNumber].type == "042")
                {
                    optionChange[0].SetActive(false);
                    optionChange[1].SetActive(true);
                    option3Dtext[0].GetComponent<Text>().text = Zitherhearing[TopicNowNumber].questionC;
                    option[0].sprite = Resources.Load("测试界面/正", typeof(Sprite)) as Sprite;
                    option[1].sprite = Resources.Load("测试界面/误", typeof(Sprite)) as Sprite;
                    name[0].name = "R";
                    name[1].name = "W";
                    name[2].SetActive(false);
                    name[3].SetActive(false);
                    name[4].SetActive(true);
                    name[5].SetActive(true);
                }
                else if (Zitherhearing[TopicNowNumber].type == "051")
                {
                    optionChange[1].SetActive(false);
                    optionChange[0].transform.GetChild(1).gameObject.SetActive(false);
                    optionOne.sprite = Load(Zitherhearing[TopicNowNumber].picture);
                    option[0].sprite = Resources.Load("测试界面/正", typeof(Sprite)) as Sprite;
                    option[1].sprite = Resources.Load("测试界面/误", typeof(Sprite)) as Sprite;
                    name[0].name = "R";
                    name[1].name = "W";
                    name[2].SetActive(false);
                    name[3].SetActive(false);
                    name[4].SetActive(true);
                    name[5].SetActive(true);
                }
            }
        }
        else
        {
            // The read branch picks ZitherRead by TopicNowNumber - 7, so the first seven questions
            // must come from Zitherhearing for the offset to line up.
            if (ZitherRead[TopicNowNumber-7].type == "101" || ZitherRead[TopicNowNumber-7].type == "102")
            {
                option3Dtext[3].GetComponent<Text>().text= ZitherRead[TopicNowNumber-7].questionC;
                optionChange[1].SetActive(false);
                optionOne.sprite = Load(ZitherRead[TopicNowNumber - 7].picture);
                option[0].sprite = Resources.Load("测试界面/正", typeof(Sprite)) as Sprite;
                option[1].sprite = Resources.Load("测试界面/误", typeof(Sprite)) as Sprite;
                name[0].name = "R";
                name[1].name = "W";
                name[2].SetActive(false);
                name[3].SetActive(false);
                name[4].SetActive(true);
                name[5].SetActive(true);
            }
            else if (ZitherRead[TopicNowNumber-7].type == "141")
            {
                optionChange[0].SetActive(false);
                optionChange[1].SetActive(true);
                option3Dtext[0].GetComponent<Text>().text = ZitherRead[TopicNowNumber - 7].questionC;
                option[0].sprite = Resources.Load("测试界面/正", typeof(Sprite)) as Sprite;
                option[1].sprite = Resources.Load("测试界面/误", typeof(Sprite)) as Sprite;
                name[0].name = "R";
                name[1].name = "W";
                name[2].SetActive(false);
                name[3].SetActive(false);
                name[4].SetActive(true);
                name[5].SetActive(true);
            }
            else if (ZitherRead[TopicNowNumber-7].type == "111")
            {

                int[] b = GetRandomArray(4, 0, 3);
                option3Dtext[3].GetComponent<Text>().text= ZitherRead[TopicNowNumber-7].questionC;
                ChangeS(name[b[0]].transform.GetChild(0).gameObject, name[b[0]].transform.GetChild(1).gameObject, name[b[0]].transform.GetChild(2).gameObject, name[b[0]].transform.GetChild(3).gameObject, ZitherRead[TopicNowNumber - 7].answerCA, 8);
                ChangeS(name[b[1]].transform.GetChild(0).gameObject, name[b[1]].transform.GetChild(1).gameObject, name[b[1]].transform.GetChild(2).gameObject, name[b[1]].transform.GetChild(3).gameObject, ZitherRead[TopicNowNumber - 7].answerCB, 8);
                ChangeS(name[b[2]].transform.GetChild(0).gameObject, name[b[2]].transform.GetChild(1).gameObject, name[b[2]].transform.GetChild(2).gameObject, name[b[2]].transform.GetChild(3).gameObject, ZitherRead[TopicNowNumber - 7].answerCC, 8);
                ChangeS(name[b[3]].transform.GetChild(0).gameObject, name[b[3]].transform.GetChild(1).gameObject, name[b[3]].transform.GetChild(2).gameObject, name[b[3]].transform.GetChild(3).gameObject, ZitherRead[TopicNowNumber - 7].answerCD, 8);
                optionOne.sprite = Load(ZitherRead[TopicNowNumber - 7].picture);
                name[b[0]].name = ZitherRead[TopicNowNumber - 7].answerCA;
                name[b[1]].name = ZitherRead[TopicNowNumber - 7].answerCB;
                name[b[2]].name = ZitherRead[TopicNowNumber - 7].answerCC;
                name[b[3]].name = ZitherRead[TopicNowNumber - 7].answerCD;
            }
            else if (ZitherRead[TopicNowNumber-7].type == "122")
            {
                option3Dtext[0].GetComponent<Text>().text= ZitherRead[TopicNowNumber-7].questionC;
                int[] b = GetRandomArray(4, 0, 3);
                optionChange[0].SetActive(false);
                optionChange[1].SetActive(true);
                ChangeS(name[b[0]].transform.GetChild(0).gameObject, name[b[0]].transform.GetChild(1).gameObject, name[b[0]].transform.GetChild(2).gameObject, name[b[0]].transform.GetChild(3).gameObject, ZitherRead[TopicNowNumber - 7].answerCA, 8);
                ChangeS(name[b[1]].transform.GetChild(0).gameObject, name[b[1]].transform.GetChild(1).gameObject, name[b[1]].transform.GetChild(2).gameObject, name[b[1]].transform.GetChild(3).gameObject, ZitherRead[TopicNowNumber - 7].answerCB, 8);
                ChangeS(name[b[2]].transform.GetChild(0).gameObject, name[b[2]].transform.GetChild(1).gameObject, name[b[2]].transform.GetChild(2).gameObject, name[b[2]].transform.GetChild(3).gameObject, ZitherRead[TopicNowNumber - 7].answerCC, 8);
                ChangeS(name[b[3]].transform.GetChild(0).gameObject, name[b[3]].transform.GetChild(1).gameObject, name[b[3]].transform.GetChild(2).gameObject, name[b[3]].transform.GetChild(3).gameObject, ZitherRead[TopicNowNumber - 7].answerCD, 8);
                name[b[0]].name = ZitherRead[TopicNowNumber - 7].answerCA;
                name[b[1]].name = ZitherRead[TopicNowNumber - 7].answerCB;
                name[b[2]].name = ZitherRead[TopicNowNumber - 7].answerCC;
                name[b[3]].name = ZitherRead[TopicNowNumber - 7].answerCD;
            }
            else if (ZitherRead[TopicNowNumber - 7].type == "131" || ZitherRead[TopicNowNumber - 7].type == "132")
            {
                option3Dtext[0].GetComponent<Text>().text = ZitherRead[TopicNowNumber - 7].questionC;
                int[] b = GetRandomArray(4, 0, 3);
                optionChange[0].SetActive(false);
                optionChange[1].SetActive(true);
                option[b[0]].sprite = Load(ZitherRead[TopicNowNumber - 7].answerTuA);
                option[b[1]].sprite = Load(ZitherRead[TopicNowNumber - 7].answerTuB);
                option[b[2]].sprite = Load(ZitherRead[TopicNowNumber - 7].answerTuC);
                option[b[3]].sprite = Load(ZitherRead[TopicNowNumber - 7].answerTuD);
                name[b[0]].name = ZitherRead[TopicNowNumber - 7].answerTuA;
                name[b[1]].name = ZitherRead[TopicNowNumber - 7].answerTuB;
                name[b[2]].name = ZitherRead[TopicNowNumber - 7].answerTuC;
                name[b[3]].name = ZitherRead[TopicNowNumber - 7].answerTuD;
            }
        }
    }
    //为打印文本做准备
    public void ChangeS(GameObject one,GameObject two,GameObject three,GameObject four,string st,int chang)
    {
        // Splits st into lines of chang characters over up to four TextMesh objects. With chang 8:
        // 5 characters go on two alone; 12 give 8 on two and 4 on three; 20 give 8 on one, 8 on
        // two and 4 on three; 30 give 8 each on one to three and 6 on four. Beyond 32 characters,
        // all the rest goes on four. Lines not written keep their previous text, which is why
        // Return blanks them first.
        if (st.Length <= chang)
        {
            two.GetComponent<TextMesh>().text = st;
        }
        else if (st.Length > chang && st.Length <2*chang+1)
        {
            two.GetComponent<TextMesh>().text = st.Substring(0, chang);
            three.GetComponent<TextMesh>().text = st.Substring(chang, st.Length - chang);
        }
        else if(st.Length>2*chang && st.Length<3*chang+1)
        {
            one.GetComponent<TextMesh>().text = st.Substring(0, chang);
            two.GetComponent<TextMesh>().text = st.Substring(chang, chang);
            three.GetComponent<TextMesh>().text = st.Substring(2*chang, st.Length-2*chang);
        }
        else
        {
            one.GetComponent<TextMesh>().text = st.Substring(0, chang);
            two.GetComponent<TextMesh>().text = st.Substring(chang, chang);
            three.GetComponent<TextMesh>().text = st.Substring(2*chang, chang);
            four.GetComponent<TextMesh>().text = st.Substring(3*chang, st.Length-3*chang);
        }
    }
    public void ChangeS_1(GameObject one, GameObject two, GameObject three, string st, int chang)
    {
        // A three-line version of ChangeS. Up to chang characters go on two; up to 2*chang go on
        // one and two; anything longer goes on one, two and three, with all the rest on three.
        // With chang 8, a 20-character question gives 8, 8 and 4. A 12-character one fills one and
        // two here, where ChangeS fills two and three.
        if (st.Length <= chang)
        {
            two.GetComponent<TextMesh>().text = st;
        }
        else if (st.Length > chang && st.Length < 2 * chang + 1)
        {
            one.GetComponent<TextMesh>().text = st.Substring(0, chang);
            two.GetComponent<TextMesh>().text = st.Substring(chang, st.Length - chang);
        }
        else
        {
                one.GetComponent<TextMesh>().text = st.Substring(0, chang);
                two.GetComponent<TextMesh>().text = st.Substring(chang, chang);
                three.GetComponent<TextMesh>().text = st.Substring(2 * chang, st.Length - 2 * chang);
        }
        
    }
    //播放录音时的方法
    public void PlaySound()
    {
        // isPlaySound steps through one play cycle. State 1 starts the clip; Update sets it once
        // the download is done, and clicking 录音 sets it again. State 2 waits for the clip to end
        // and replays it after a two-second pause. State 3 waits for the second play to end, shows
        // the replay prompt and restarts the record animation, then returns to 0, where nothing
        // happens. Each trigger therefore plays the clip twice.
        switch (isPlaySound)
        {
            case 1:
                // The record animation is stopped and its first child's scale reset to 1, so the
                // control is still while the clip plays.
                record.GetComponentInChildren<Animation>().Stop();
                record.transform.GetChild(0).localScale = new Vector3(1, 1, 1);
                record.GetComponentInChildren<TextMesh>().text = "播放中...";
                Sound.Play();
                isPlaySound = 2;
                break;
            case 2:
                if (!Sound.isPlaying)
                {
                    // playwait adds up frame time only while the clip is silent, so the pause
                    // counts from the end of the first play. For example, a 3-second clip plays
                    // again at about 5 seconds.
                    playwait += Time.deltaTime;
                    if (playwait >= 2)
                    {
                        // The label is set again for the second play.
                        record.GetComponentInChildren<TextMesh>().text = "播放中...";
                        Sound.Play();
                        isPlaySound = 3;
                        playwait = 0;
                    }
                }
                break;
            case 3:
                if (!Sound.isPlaying)
                {
                    record.GetComponentInChildren<TextMesh>().text = "点击重播";
                    // playwait is zeroed so the next cycle starts its pause from nothing;
                    // linshiJudge also zeroes it when an answer interrupts playback.
                    playwait = 0;
                    record.GetComponentInChildren<Animation>().Play("fangsuo");
                    isplay = true;
                    isPlaySound = 0;
                }
                break;
        }
    }

    //计时器
    public void gameTime()
    {
        // Called once a second by InvokeRepeating. It shows Gametime as two minute digits and two
        // second digits; for example, 754 seconds shows 1, 2, 3, 4 for 12:34. Statistical cancels
        // the repetition.
        Gametime++;
        Times[0].GetComponent<TextMesh>().text = (Gametime / 60 / 10).ToString();
        Times[1].GetComponent<TextMesh>().text = (Gametime / 60 % 10).ToString();
        Times[2].GetComponent<TextMesh>().text = (Gametime % 60 / 10).ToString();
        Times[3].GetComponent<TextMesh>().text = (Gametime % 60 % 10).ToString();
    }

    //试题的文本转换
    public void TopicNumber()
    {
        // Shows the 1-based question number, with the tens digit hidden below 10. For indices 9 to
        // 14, the tens digit is 1 and the units digit is index - 9, so index 9 shows 10 and index
        // 14 shows 15. At 15 or above neither branch runs, which is the case right after the last
        // answer.
        if (TopicNowNumber < 9)
        {
            Topic[0].SetActive(false);
            Topic[1].GetComponent<TextMesh>().text = (TopicNowNumber + 1).ToString();
        }
        else if(TopicNowNumber<15)
        {
            Topic[0].SetActive(true);
            Topic[0].GetComponent<TextMesh>().text = 1.ToString();
            Topic[1].GetComponent<TextMesh>().text = (TopicNowNumber-9).ToString();
        }
    }

    //积分的文本转换
    public void ScoreNumber()
    {
        // The score moves in steps of 10, and Score[1] gets the tens digit: 70 shows 7. From 100
        // up, Score[0] shows the hundreds digit, so 130 shows 1 and 3. Score[0] is hidden below
        // 100.
        if (ScoreNowNumber == 0)
        {
            Score[0].SetActive(false);
            Score[1].GetComponent<TextMesh>().text = 0.ToString();
        }
        else if (ScoreNowNumber < 100)
        {
            Score[0].SetActive(false);
            Score[1].GetComponent<TextMesh>().text = (ScoreNowNumber / 10).ToString();
        }
        else
        {
            Score[0].SetActive(true);
            Score[0].GetComponent<TextMesh>().text = (ScoreNowNumber / 100).ToString();
            Score[1].GetComponent<TextMesh>().text = ((ScoreNowNumber-100) / 10).ToString();
        }
    }
    //选择题目
    public void Choice()
    {
        //检测我的点击的信号
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        //检测点击的位置是啥
        if (Physics.Raycast(ray, out hit))
        {
            // Plays the click sound on a press over any collider whenever an object named 退出
            // exists in the scene, whatever was actually hit.
            if (GameObject.Find("退出"))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                }
            }

            //返回菜单
            if (hit.collider.name == "退出")
            {
                // Each button reacts in two steps: the press frame plays the click, and the
                // release frame performs the action. Both need the pointer over that collider in
                // the frame they happen.
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    // Same scene change as Escape in Update.
                    Application.LoadLevel("FW_LessonMenu");
                }
            }
            if (hit.collider.name== "退出01")
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    Application.LoadLevel("FW_LessonMenu");
                }
            }
            //看到图片
            if (hit.collider.name == "问题框")
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    // Opens the zoom overlay and copies in the sprite of the clicked frame's first
                    // child; clicking 遮罩 closes the overlay and clears that sprite.
                    zhezhao.SetActive(true);
                    zhezhao.transform.GetChild(0).transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = hit.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite;
                }
            }
            //看到图片
            if (hit.collider.name == "遮罩")
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    zhezhao.SetActive(false);
                    zhezhao.transform.GetChild(0).transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = null;
                }
            }
            if (hit.collider.name == "再来一次")
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                Debug.Log("123");
                // Retry resets the timer, answers, score and question index, then shows the
                // waiting screen. WaitAndRestart draws a new set of questions after 2.5 seconds.
                // isJudge is already 0 from Statistical, so clicks keep working during the wait.
                if (Input.GetMouseButtonUp(0))
                {
                    Zz.SetActive(true);
                    Gametime = 0;
                    // TrueAnswer's length bounds both arrays, so FalseAnswer must be at least as
                    // long; both are declared with 15 entries, one per question.
                    for (int i = 0; i < TrueAnswer.Length; i++)
                    {
                        TrueAnswer[i] = null;
                        FalseAnswer[i] = null;
                    }
                    TextInter.SetActive(true);
                    StatisticalInter.SetActive(false);
                    record.SetActive(true);
                    Gametime = 0;
                    ScoreNowNumber = 0;
                    TopicNowNumber = 0;
                    TopicNumber();
                    ScoreNumber();
                    Return();
                    wait.SetActive(true);
                    StartCoroutine(WaitAndRestart(2.5f));
                }
            }
            // Answer clicks are checked only after the named buttons, and only when the raycast
            // hit something.
            linshichose();
        }
    }

    private void linshichose()
    {
        // Matches the clicked collider's name against every answer string of the current question,
        // plus R, W and the 录音 control. On release, it stores the name in Answer and sets isJudge
        // to 1, which makes Update start linshiJudge. Both text and picture answers are checked,
        // because linshi names the slots after whichever set the type uses.
        if (hit.collider.name == ZitherAll[TopicNowNumber].answerCA)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Click.Play();
            }
            if (Input.GetMouseButtonUp(0))
            {
                ischose = true;
                Answer = hit.collider.gameObject.name;
                Debug.Log(Answer);
                isJudge = 1;
                Debug.Log(Answer);
            }
        }

        //哪个选项被选
        if (hit.collider.name == ZitherAll[TopicNowNumber].answerCB)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Click.Play();
            }
            if (Input.GetMouseButtonUp(0))
            {
                ischose = true;
                Answer = hit.collider.gameObject.name;
                isJudge = 1;
                Debug.Log(Answer);
            }
        }

        //哪个选项被选
        if (hit.collider.name == ZitherAll[TopicNowNumber].answerCC)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Click.Play();
            }
            if (Input.GetMouseButtonUp(0))
            {
                ischose = true;
                Answer = hit.collider.gameObject.name;
                isJudge = 1;
                Debug.Log(Answer);
            }
        }

        //哪个选项被选
        if (hit.collider.name == ZitherAll[TopicNowNumber].answerCD)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Click.Play();
            }
            if (Input.GetMouseButtonUp(0))
            {
                ischose = true;
                Answer = hit.collider.gameObject.name;
                isJudge = 1;
                Debug.Log(Answer);
            }
        }


        //哪个选项被选
        if (hit.collider.name == ZitherAll[TopicNowNumber].answerTuA)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Click.Play();
            }
            if (Input.GetMouseButtonUp(0))
            {
                ischose = true;
                Answer = hit.collider.gameObject.name;
                isJudge = 1;
                Debug.Log(Answer);
            }
        }

        //哪个选项被选
        if (hit.collider.name == ZitherAll[TopicNowNumber].answerTuB)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Click.Play();
            }
            if (Input.GetMouseButtonUp(0))
            {
                ischose = true;
                Answer = hit.collider.gameObject.name;
                isJudge = 1;
                Debug.Log(Answer);
            }
        }

        //哪个选项被选
        if (hit.collider.name == ZitherAll[TopicNowNumber].answerTuC)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Click.Play();
            }
            if (Input.GetMouseButtonUp(0))
            {
                ischose = true;
                Answer = hit.collider.gameObject.name;
                isJudge = 1;
                Debug.Log(Answer);
            }
        }

        //哪个选项被选
        if (hit.collider.name == ZitherAll[TopicNowNumber].answerTuD)
        {
            if (Input.GetMouseButtonDown(0))
            {
                Click.Play();
            }
            if (Input.GetMouseButtonUp(0))
            {
                ischose = true;
                Answer = hit.collider.gameObject.name;
                isJudge = 1;
                Debug.Log(Answer);
            }
        }

        //哪个选项被选
        if (hit.collider.name == "R" || hit.collider.name == "W")
        {
            if (Input.GetMouseButtonDown(0))
            {
                Click.Play();
            }
            if (Input.GetMouseButtonUp(0))
            {
                ischose = true;
                Answer = hit.collider.gameObject.name;
                isJudge = 1;
                Debug.Log(Answer);
            }
        }


        //哪个选项被选
        if (hit.collider.name == "录音")
        {
            if (Input.GetMouseButtonDown(0))
            {
                Click.Play();
            }
            if (Input.GetMouseButtonUp(0))
            {
                // Stopping first lets PlaySound restart the two-play cycle from state 1, even
                // while a clip is playing.
                Sound.Stop();
                isPlaySound = 1;
            }
        }
    }
    //这个可能暂时没用了
    private void yiqianchose()
    {
        // Same matching as linshichose, but against Zitherhearing for indices below 7 and
        // ZitherRead[TopicNowNumber - 7] from index 7 on. The 录音 control is checked only in the
        // first branch.
        if (TopicNowNumber < 7)
        {
            if (hit.collider.name == Zitherhearing[TopicNowNumber].answerCA)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    Debug.Log(Answer);
                    isJudge = 1;
                }
            }

            //哪个选项被选
            if (hit.collider.name == Zitherhearing[TopicNowNumber].answerCB)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }

            //哪个选项被选
            if (hit.collider.name == Zitherhearing[TopicNowNumber].answerCC)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }

            //哪个选项被选
            if (hit.collider.name == Zitherhearing[TopicNowNumber].answerCD)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }


            //哪个选项被选
            if (hit.collider.name == Zitherhearing[TopicNowNumber].answerTuA)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }

            //哪个选项被选
            if (hit.collider.name == Zitherhearing[TopicNowNumber].answerTuB)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }

            //哪个选项被选
            if (hit.collider.name == Zitherhearing[TopicNowNumber].answerTuC)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }

            //哪个选项被选
            if (hit.collider.name == Zitherhearing[TopicNowNumber].answerTuD)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }

            //哪个选项被选
            if (hit.collider.name == "R" || hit.collider.name == "W")
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }


            //哪个选项被选
            if (hit.collider.name == "录音")
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    Sound.Stop();
                    isPlaySound = 1;
                }
            }
        }
        else
        {
            if (hit.collider.name == ZitherRead[TopicNowNumber-7].answerCA)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    Debug.Log(Answer);
                    isJudge = 1;
                }
            }

            //哪个选项被选
            if (hit.collider.name == ZitherRead[TopicNowNumber-7].answerCB)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }

            //哪个选项被选
            if (hit.collider.name == ZitherRead[TopicNowNumber-7].answerCC)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }

            //哪个选项被选
            if (hit.collider.name == ZitherRead[TopicNowNumber-7].answerCD)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }


            //哪个选项被选
            if (hit.collider.name == ZitherRead[TopicNowNumber-7].answerTuA)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }

            //哪个选项被选
            if (hit.collider.name == ZitherRead[TopicNowNumber-7].answerTuB)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }

            //哪个选项被选
            if (hit.collider.name == ZitherRead[TopicNowNumber-7].answerTuC)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }

            //哪个选项被选
            if (hit.collider.name == ZitherRead[TopicNowNumber-7].answerTuD)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }

            //哪个选项被选
            if (hit.collider.name == "R" || hit.collider.name == "W")
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Click.Play();
                }
                if (Input.GetMouseButtonUp(0))
                {
                    ischose = true;
                    Answer = hit.collider.gameObject.name;
                    isJudge = 1;
                    Debug.Log(Answer);
                }
            }
        }
    }

    //判断答案并且加分
    IEnumerator Judge()
    {
        // Scores the answer against the split lists: indices 0 to 6 use Zitherhearing, and later
        // ones use ZitherRead at index - 7. Listening answers wait two seconds, refresh the
        // displays, hide the record control from index 7 on, and move isJudge to 2. Reading
        // answers do not refresh the displays or set isJudge to 2, and they set isJudge to 3 when
        // the index reaches 14.
        if (TopicNowNumber < 15)
        {
            if (TopicNowNumber < 7)
            {
                //停止此前的声音
                Sound.Stop();
                Sound.clip = null;
                ischose = false;
                // A correct answer adds 10 and records the question id in TrueAnswer at its index;
                // a wrong one records it in FalseAnswer.
                if (Answer == Zitherhearing[TopicNowNumber].Ranswer)
                {
                    isWrong.clip = Resources.Load("Song/正确", typeof(AudioClip)) as AudioClip;
                    isWrong.Play();
                    TrueAnswer[TopicNowNumber] = Zitherhearing[TopicNowNumber].id;
                    ScoreNowNumber += 10;
                    //加载正确的动画
                    animation.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Animation/correct", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
                    Debug.Log("正确");
                }
                else
                {
                    isWrong.clip = Resources.Load("Song/错误", typeof(AudioClip)) as AudioClip;
                    isWrong.Play();
                    FalseAnswer[TopicNowNumber] = Zitherhearing[TopicNowNumber].id;
                    //加载错误的动画
                    animation.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Animation/fail", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
                    Debug.Log("错误");
                }
                TopicNowNumber++;
                yield return new WaitForSeconds(2f);
                TopicNumber();
                ScoreNumber();
                // From index 7 on, the next question comes from the reading list, which has no
                // audio.
                if (TopicNowNumber > 6)
                {
                   
                    
                        record.SetActive(false);
                    
                }
                isJudge = 2;
                //释放动画内存
                animation.GetComponent<Animator>().runtimeAnimatorController = null;
            }
            else
            {
                //停止此前的声音
                Sound.Stop();
                Sound.clip = null;
                ischose = false;
                if (Answer == ZitherRead[TopicNowNumber-7].Ranswer)
                {
                    isWrong.clip = Resources.Load("Song/正确", typeof(AudioClip)) as AudioClip;
                    isWrong.Play();
                    TrueAnswer[TopicNowNumber] = ZitherRead[TopicNowNumber-7].id;
                    ScoreNowNumber += 10;
                    //加载正确的动画
                    animation.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Animation/correct", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
                    Debug.Log("正确");
                }
                else
                {
                    isWrong.clip = Resources.Load("Song/错误", typeof(AudioClip)) as AudioClip;
                    isWrong.Play();
                    FalseAnswer[TopicNowNumber] = ZitherRead[TopicNowNumber-7].id;
                    //加载错误的动画
                    animation.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Animation/fail", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
                    Debug.Log("错误");
                }
                TopicNowNumber++;
                yield return new WaitForSeconds(2f);
                //释放动画内存
                animation.GetComponent<Animator>().runtimeAnimatorController = null;
                if (TopicNowNumber == 14)
                {
                    isJudge = 3;
                }
            }
        }
    }


    /// <summary>
    /// Scores the current answer. A match with Ranswer adds 10 and stores the question id in
    /// TrueAnswer at the question's index; otherwise the id goes to FalseAnswer at that index. Over
    /// 15 questions the score is therefore at most 150. The feedback sound and animation play
    /// during a two-second wait, after which the index has moved on and the displays are refreshed.
    /// </summary>
    IEnumerator linshiJudge()
    {
        if (TopicNowNumber < 15)
        {
            
                //停止此前的声音
                Sound.Stop();
                // Playback state is reset so PlaySound does not replay the old clip after the next
                // question loads.
                Sound.clip = null;
                isPlaySound = 0;
                playwait = 0;
                ischose = false;
                if (Answer == ZitherAll[TopicNowNumber].Ranswer)
                {
                    isWrong.clip = Resources.Load("Song/正确", typeof(AudioClip)) as AudioClip;
                    isWrong.Play();
                    TrueAnswer[TopicNowNumber] = ZitherAll[TopicNowNumber].id;
                    ScoreNowNumber += 10;
                    //加载正确的动画
                    animation.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Animation/correct", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
                    Debug.Log("正确");
                }
                else
                {
                    isWrong.clip = Resources.Load("Song/错误", typeof(AudioClip)) as AudioClip;
                    isWrong.Play();
                    FalseAnswer[TopicNowNumber] = ZitherAll[TopicNowNumber].id;
                    //加载错误的动画
                    animation.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Animation/fail", typeof(RuntimeAnimatorController)) as RuntimeAnimatorController;
                    Debug.Log("错误");
                }
                // The index moves before the wait, but isJudge stays 1 until the wait ends, so the
                // next layout is not drawn while the feedback plays.
                TopicNowNumber++;
                yield return new WaitForSeconds(2f);
                TopicNumber();
                ScoreNumber();
                // The bound check keeps ZitherAll from being indexed at 15 after the last answer.
                // The record control is hidden once the next question is a reading type. Because
                // of the sort in ZitherInit, it stays hidden for the rest of the round, and only
                // the retry click shows it again.
                if (TopicNowNumber < 15)
                {
                    if (int.Parse(ZitherAll[TopicNowNumber].type) > 100)
                    {
                        record.SetActive(false);
                    }
                }
                // Setting 2 and then 3 with no yield between means Update sees only 3 after the
                // fifteenth answer, so no layout is attempted past the end of ZitherAll.
                isJudge = 2;
                //释放动画内存
                animation.GetComponent<Animator>().runtimeAnimatorController = null;
                if (TopicNowNumber == 15)
                {
                    isJudge = 3;
                }
                
            
        }
    }

    //做Statistical的准备
    public void Statistical()
    {
        // Resetting isJudge to 0 keeps this from running again next frame and lets Choice handle
        // the statistics panel. TopicNowNumber is reset so that linshichose, which Choice still
        // calls, reads ZitherAll[0] rather than index 15.
        isJudge = 0;
        TopicNowNumber = 0;
        CancelInvoke("gameTime");
        // The time is shown as digit sprites loaded by name from 统计幕, one per digit, using the
        // same minutes-and-seconds split as gameTime.
        StatisticalTime[0].sprite = Resources.Load("统计幕/" + Gametime / 60 / 10, typeof(Sprite)) as Sprite;
        StatisticalTime[1].sprite = Resources.Load("统计幕/" + Gametime / 60 % 10, typeof(Sprite)) as Sprite;
        StatisticalTime[2].sprite = Resources.Load("统计幕/" + Gametime % 60 / 10, typeof(Sprite)) as Sprite;
        StatisticalTime[3].sprite = Resources.Load("统计幕/" + Gametime % 60 % 10, typeof(Sprite)) as Sprite;
        StatisticalFalseScore[1].gameObject.SetActive(true);
        // The false side shows the points missed, 150 minus the score, and the true side shows the
        // score, both as digit sprites. For 30, the false side shows 1 and 2 (120); for 70 it
        // shows 8 (80); for 100 it shows 5 (50); for 120 it shows 3 (30); at 150 it is hidden. The
        // true side shows 7 for 70, and 1 and 2 for 120.
        if (ScoreNowNumber < 100)
        {
            StatisticalTrueScore[0].gameObject.SetActive(false);
            StatisticalTrueScore[1].sprite = Resources.Load("统计幕/" + ScoreNowNumber / 10, typeof(Sprite)) as Sprite;
            // At 50 or below, the points missed are 100 or more, so the hundreds digit is shown as
            // 1 and the tens digit as (50 - score) / 10.
            if (ScoreNowNumber <= 50)
            {
                StatisticalFalseScore[0].gameObject.SetActive(true);
                StatisticalFalseScore[0].sprite = Resources.Load("统计幕/" + 1, typeof(Sprite)) as Sprite;
                StatisticalFalseScore[1].sprite = Resources.Load("统计幕/" + (50 - ScoreNowNumber) / 10, typeof(Sprite)) as Sprite;
            }
            else
            {
                StatisticalFalseScore[0].gameObject.SetActive(false);
                StatisticalFalseScore[1].sprite = Resources.Load("统计幕/" + (150 - ScoreNowNumber) / 10, typeof(Sprite)) as Sprite;
            }

        }
        else if (ScoreNowNumber == 100)
        {
            StatisticalFalseScore[0].gameObject.SetActive(false);
            StatisticalFalseScore[1].sprite = Resources.Load("统计幕/" + 5, typeof(Sprite)) as Sprite;
            StatisticalTrueScore[0].gameObject.SetActive(true);
            StatisticalTrueScore[0].sprite = Resources.Load("统计幕/" + 1, typeof(Sprite)) as Sprite;
            StatisticalTrueScore[1].sprite = Resources.Load("统计幕/" + 0, typeof(Sprite)) as Sprite;
        }
        else if (ScoreNowNumber > 100 && ScoreNowNumber < 150)
        {
            StatisticalFalseScore[0].gameObject.SetActive(false);
            StatisticalFalseScore[1].sprite = Resources.Load("统计幕/" + (150 - ScoreNowNumber) / 10, typeof(Sprite)) as Sprite;
            StatisticalTrueScore[0].gameObject.SetActive(true);
            StatisticalTrueScore[0].sprite = Resources.Load("统计幕/" + ScoreNowNumber / 100, typeof(Sprite)) as Sprite;
            StatisticalTrueScore[1].sprite = Resources.Load("统计幕/" + (ScoreNowNumber - 100) / 10, typeof(Sprite)) as Sprite;
        }
        else
        {
            StatisticalFalseScore[0].gameObject.SetActive(false);
            StatisticalFalseScore[1].gameObject.SetActive(false);
            StatisticalTrueScore[0].gameObject.SetActive(true);
            StatisticalTrueScore[0].sprite = Resources.Load("统计幕/" + ScoreNowNumber / 100, typeof(Sprite)) as Sprite;
            StatisticalTrueScore[1].sprite = Resources.Load("统计幕/" + (ScoreNowNumber - 100) / 10, typeof(Sprite)) as Sprite;
        }

        // Grades by score. Since the score moves in steps of 10, the reachable values are 150 for
        // S, 140 for A, 110 to 130 for B, 80 to 100 for C, and 70 or below for D.
        if (ScoreNowNumber == 150)
        {
            Grade.sprite = Resources.Load("统计幕/S", typeof(Sprite)) as Sprite;
            Comment.GetComponentInChildren<Text>().text = "完美，你有学音乐的天赋！";
        }
        else if (ScoreNowNumber < 150 && ScoreNowNumber >= 135)
        {
            Grade.sprite = Resources.Load("统计幕/A", typeof(Sprite)) as Sprite;
            Comment.GetComponentInChildren<Text>().text = "真棒，你回答的真好！";
        }
        else if (ScoreNowNumber < 135 && ScoreNowNumber >= 105)
        {
            Grade.sprite = Resources.Load("统计幕/B", typeof(Sprite)) as Sprite;
            Comment.GetComponentInChildren<Text>().text = "厉害，请保持下去！";
        }
        else if (ScoreNowNumber < 105 && ScoreNowNumber >= 75)
        {
            Grade.sprite = Resources.Load("统计幕/C", typeof(Sprite)) as Sprite;
            Comment.GetComponentInChildren<Text>().text = "不坏，相信你能做的更好！";
        }
        else
        {
            Grade.sprite = Resources.Load("统计幕/D", typeof(Sprite)) as Sprite;
            Comment.GetComponentInChildren<Text>().text = "真遗憾，重新试一次吧！";
        }
    }

    //图片加载   
    public Sprite Load(string filePath)
    {
        // Reads a PNG from the same exercise folder used for the JSON and wraps it in a sprite
        // pivoted at its center. For example, m_nSelectIndex 2 and m_nLessonIdx 3 give <data
        // path>/exercise24/<filePath>.png. The file must exist, since FileMode.Open throws when it
        // does not.
        FileStream files;
        if (FW_LessonMenuScript.m_nLessonIdx != 9)
        {
            files = new FileStream(FW_StandScript.GetDatePath() + "/exercise" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) + "/" + filePath + ".png", FileMode.Open, FileAccess.Read);
        }
        else
        {
            files = new FileStream(FW_StandScript.GetDatePath() + "/exercise" + (FW_LessonMenuScript.m_nSelectIndex+1) + (FW_LessonMenuScript.m_nLessonIdx - 9) + "/" + filePath + ".png", FileMode.Open, FileAccess.Read);
        }
        files.Seek(0, SeekOrigin.Begin);
        // The buffer is sized from the file length, and the whole file is read into it before the
        // stream is closed.
        byte[] bytes = new byte[files.Length];
        files.Read(bytes, 0, (int)files.Length);
        files.Close();
        files.Dispose();
        files = null;
        int width = 300;
        int height = 372;
        // The 300 by 372 size is only a starting size; LoadImage resizes the texture to the image.
        // That is why the sprite rectangle uses texture.width and texture.height read after
        // loading.
        Texture2D texture = new Texture2D(width, height);
        texture.LoadImage(bytes);
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        return sprite;
    }

    //生成随机数的方法
    public static int[] GetRandomArray(int Number, int minNum, int maxNum)
    {
        // Returns Number distinct integers from minNum to maxNum inclusive. Random.Range with int
        // arguments excludes its upper bound, hence maxNum + 1. A value already in b makes the
        // loop redraw the same position. GetRandomArray(4, 0, 3) thus yields a shuffle of 0 to 3,
        // such as {2, 0, 3, 1}. Number must not exceed maxNum - minNum + 1, or no new value can be
        // found.
        int j;
        int[] b = new int[Number];
        for (int i = 0; i < Number; i++)
        {

            int n = UnityEngine.Random.Range(minNum, maxNum + 1);

            //判断随机产生的n值是否与本数组中相同，如有相同则i-1,重新循环一遍；如果不同则赋值给b[i];
            int Temp = 0;
            for (j = 0; j < i; j++)
            {
                if (b[j] == n)
                {
                    Temp = Temp + 1;
                }
            }
            if (Temp == 0)
            {
                b[i] = n;
            }
            else
            {
                // Decrementing i makes the for loop retry the same position. Draws get slower as
                // the range fills; for example, the last of 4 values in 0 to 3 is found with
                // chance 1/4 per draw.
                i = i - 1;
            }

        }
        return b;
    }
}
