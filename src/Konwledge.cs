/*
 * Shows a paged grid of lesson thumbnails, four per page, and plays the video tied to the tapped
 * thumbnail. Start calls GetJson, which reads the lesson's JSON, loads one thumbnail per listed
 * name through Load and builds the page-indicator objects; Start then fills the four slots with
 * the first page. Update runs a small state machine in isplayMovie: state 0 runs Choice for
 * raycast input, state 1 checks that the chosen video exists, and state 2 decrypts it to a fixed
 * file and plays it. Page, KLnum and Knowsprite are shared by GetJson and Choice, so GetJson has
 * to finish before any paging.
 */
using System;
using System.Collections.Generic;

using System.IO;

using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class Konwledge : MonoBehaviour
{
    /// <summary>
    /// Playback state read by Update: 0 waits for input, 1 checks for the selected video, 2
    /// decrypts and plays it; every path through 1 or 2 ends back at 0.
    /// </summary>
    private int isplayMovie;
    private string Json;
    private List<LessonSource> lessonS = new List<LessonSource>();
    private List<name> lessonN = new List<name>();
    /// <summary>
    /// Parsed keys collected by GetJson, one LessonKey per entry of the JSON key array.
    /// </summary>
    private List<LessonKey> LK = new List<LessonKey>();
    /// <summary>
    /// Every thumbnail in JSON order, flattened across keys; page p shows indices 4p to 4p+3, and
    /// each sprite's name holds its key's source rather than its file name.
    /// </summary>
    private List<Sprite> Knowsprite = new List<Sprite>();
    RaycastHit hit;
    public AudioSource Click;
    /// <summary>
    /// Source name of the last tapped thumbnail; Update uses it both for the existence check and
    /// for the encrypted file name.
    /// </summary>
    private string Name;
    /// <summary>
    /// Total thumbnail count set by GetJson; it bounds every slot fill and decides when the right
    /// arrow hides.
    /// </summary>
    private int KLnum;
    /// <summary>
    /// Zero-based page index, changed by the indicators and the arrows.
    /// </summary>
    private int Page;
    public GameObject right;
    public GameObject left;
    public GameObject Loading;
    public SpriteRenderer[] Ksprite;
    void Start()
    {
        FW_LoadingNewScript.InitCanvasMatch(); // 2015-12-9 适配分辨率
        // GetJson must run first: it fills Knowsprite and KLnum, which the slot loop below reads.
        GetJson();
        isplayMovie = 0;
        // Assumes four renderers are assigned. With fewer than four thumbnails the slots past the
        // last one are left empty.
        for (int i = 0; i < 4; i++)
        {
            Ksprite[i].sprite = i < KLnum ? Knowsprite[i] : null;
            // These colliders let the raycast in Choice hit the slots; a slot whose sprite is null
            // still has one, so Choice checks the sprite before acting.
            Ksprite[i].gameObject.AddComponent<BoxCollider>();
        }

    }
    /// <summary>
    /// Progress callback handed to FileEncrypt.DecryptFile; its body is empty, so progress is not
    /// shown anywhere.
    /// </summary>
    public void RefreshFileProgress(int max, int value)
    {
    }
    
    void Update()
    {
        // Escape returns to the lesson menu at once, before any pending playback state is handled.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.LoadLevel("FW_LessonMenu");
            return;
        }
        switch (isplayMovie)
        {
            case 1:
                // The lesson folder comes from the menu's indices: m_nSelectIndex 0 with
                // m_nLessonIdx 2 gives lesson03, while m_nLessonIdx 9 gives (m_nSelectIndex + 1)
                // followed by 0, so index 0 gives lesson10. If no .mp4 is found, the loading
                // overlay is hidden and input resumes.
                if (File.Exists(FW_StandScript.GetDatePath() + "/lesson" + (FW_LessonMenuScript.m_nLessonIdx != 9 ? "" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) : (FW_LessonMenuScript.m_nSelectIndex + 1) + "0") + "/" + Name + ".mp4"))
                {
                     isplayMovie = 2;	                

                }
                else
                {

                   Loading.SetActive(false);
                    isplayMovie = 0;

                }
                break;
            case 0:
                Choice();
                break;

            case 2:
                
                // Decryption always targets MovieAssets/Move.mp4, so the folder is created first;
                // every play uses that same file name.
                if (!Directory.Exists(Application.persistentDataPath + "/MovieAssets/"))
                {
                    Directory.CreateDirectory(Application.persistentDataPath + "/MovieAssets/");
                }
                if (FW_LessonMenuScript.m_nLessonIdx != 9)
                {
                    // Uses the same folder naming as state 1, but reads from persistentDataPath
                    // with the FW_WordSources.strVideoExe extension instead of .mp4.
                    FileEncrypt.DecryptFile(Application.persistentDataPath + "/lesson" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) + "/" + Name + FW_WordSources.strVideoExe, "lz12348765", Application.persistentDataPath + "/MovieAssets/Move.mp4", RefreshFileProgress);
                }
                else
                {
                    FileEncrypt.DecryptFile(Application.persistentDataPath + "/lesson" + (FW_LessonMenuScript.m_nSelectIndex + 1) + "0/" + Name + FW_WordSources.strVideoExe, "lz12348765", Application.persistentDataPath + "/MovieAssets/Move.mp4", RefreshFileProgress);
                    
                }
                
                // Playback starts right after DecryptFile returns; the overlay is then hidden and
                // Update drops back to state 0.
                Handheld.PlayFullScreenMovie("file://" + Application.persistentDataPath + "/MovieAssets/Move.mp4", Color.black, FullScreenMovieControlMode.Full);
                Loading.SetActive(false);
                isplayMovie = 0;
                break;
        }

    }
    /// <summary>
    /// Handles one frame of input under the mouse. Each target plays the click sound on button down
    /// and acts on button up over that target, whichever object the press began on, because the
    /// raycast is repeated every frame.
    /// </summary>
    private void Choice()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Nothing happens when the ray hits no collider.
        if (Physics.Raycast(ray, out hit))
        {
            // Releasing over 退出 returns to the lesson menu.
            if (hit.collider.name == "退出")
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
            if (hit.collider.tag == "knowledge")
            {
                if (Input.GetMouseButtonDown(0))
                    Click.Play();
                // Empty slots keep their collider, so the null-sprite test stops a tap on an empty
                // slot from starting playback.
                if (Input.GetMouseButtonUp(0) && hit.collider.GetComponent<SpriteRenderer>().sprite != null)
                {

                    // The sprite name is the key's source set in GetJson, so every thumbnail under
                    // one key opens the same video.
                    Name = hit.collider.GetComponent<SpriteRenderer>().sprite.name;
                    Debug.Log(Name);
                    Loading.SetActive(true);
                    // Update handles state 1 on the next frame and checks for the file.
                    isplayMovie = 1;
                }
            }
                

            if (hit.collider.tag == "xiabiao")
            {
                if (Input.GetMouseButtonDown(0))
                    Click.Play();
                if (Input.GetMouseButtonUp(0))
                {  
                    // GetJson names the indicator objects by page index, so the name parses
                    // straight to Page.
                    Page= Int32.Parse(hit.collider.name);
                    for (int i = 0; i < 4; i++)
                    {
                        // Example: KLnum 10 and Page 2 show thumbnails 8 and 9 and clear the last
                        // two slots.
                        Ksprite[i].sprite = 4 * Page + i < KLnum ? Knowsprite[4 * Page + i] : null;
                    }
                    right.SetActive(true);
                    left.SetActive(true);
                    if (Page == 0)
                    {
                        left.SetActive(false); right.SetActive(true); 
                    }
                    // On the last page the right arrow is hidden.
                    if(4 * (Page + 1) >= KLnum){
                        right.SetActive(false);
                    }
                    // All indicators are reset to the plain sprite, then the one at position Page
                    // in the FindGameObjectsWithTag result gets the highlighted sprite.
                    for (int i = 0; i < GameObject.FindGameObjectsWithTag("xiabiao").Length; i++)
                    {
                        GameObject.FindGameObjectsWithTag("xiabiao")[i].GetComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1", typeof(Sprite)) as Sprite;
                    }
                    GameObject.FindGameObjectsWithTag("xiabiao")[Page].GetComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1A", typeof(Sprite)) as Sprite;
                }
            }
            if (hit.collider.name == "箭头左")
            {
                if (Input.GetMouseButtonDown(0))
                    Click.Play();
                if (Input.GetMouseButtonUp(0))
                {
                    // Steps back one page; a full page sets all four slots, otherwise only the
                    // slots that have a thumbnail are set.
                    Page--;
                    if (KLnum >= 4 * (Page + 1))
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            Ksprite[i].sprite = Knowsprite[4 * Page + i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < KLnum - 4 * Page; i++)
                        {
                            Ksprite[i].sprite = Knowsprite[4 * Page + i];
                        }
                    }
                    // The left arrow hides only on page 0, and the right arrow is shown again
                    // after any step left.
                    if(Page==0)
                    left.SetActive(false);
                    right.SetActive(true);
                    for (int i = 0; i < GameObject.FindGameObjectsWithTag("xiabiao").Length; i++)
                    {
                        GameObject.FindGameObjectsWithTag("xiabiao")[i].GetComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1", typeof(Sprite)) as Sprite;
                    }
                    GameObject.FindGameObjectsWithTag("xiabiao")[Page].GetComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1A", typeof(Sprite)) as Sprite;
                }
            }
            if (hit.collider.name == "箭头右")
            {
                if (Input.GetMouseButtonDown(0))
                    Click.Play();
                if (Input.GetMouseButtonUp(0))
                {
                    // Steps forward one page; on a partial page the slots past the last thumbnail
                    // are set to null.
                    Page++;
                    if (KLnum >= 4 * (Page + 1))
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            Ksprite[i].sprite = Knowsprite[4 * Page + i];
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            if (i < KLnum - 4 * Page)
                            { Ksprite[i].sprite = Knowsprite[4 * Page + i]; }
                            else
                            { Ksprite[i].sprite = null; }

                        }
                       
                    }
                    // Example: KLnum 8 and moving to Page 1 gives 4 * 2 = 8 >= 8, so the right
                    // arrow hides.
                    if (4 * (Page + 1) >= KLnum)
                    {
                        right.SetActive(false);
                    }
                   left.SetActive(true);
                    for (int i = 0; i < GameObject.FindGameObjectsWithTag("xiabiao").Length; i++)
                    {
                        GameObject.FindGameObjectsWithTag("xiabiao")[i].GetComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1", typeof(Sprite)) as Sprite;
                    }
                    GameObject.FindGameObjectsWithTag("xiabiao")[Page].GetComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1A", typeof(Sprite)) as Sprite;
                }
            }
        }
    }

    /// <summary>
    /// Reads Guzheng{m_nSelectIndex + 1}.json from the EC folder, picks the lesson entry for the
    /// current indices and walks its key array. Each key holds one source and a names array, and
    /// every name loads one thumbnail, so KLnum is the total of all names across keys. It then
    /// creates one page indicator per page.
    /// </summary>
    private void GetJson()
    {
        StreamReader sr = new StreamReader(FW_StandScript.GetDatePath() + "/EC/Guzheng" + (FW_LessonMenuScript.m_nSelectIndex + 1) + ".json");

        Json = sr.ReadToEnd();
        sr.Close();
        JsonData jd = JsonMapper.ToObject(Json);
        // For m_nSelectIndex 0 and m_nLessonIdx 2 the entry read is lesson03.
        JsonData jdLesson = jd["lesson" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1)];
        JsonData Key = jdLesson["key"];
        Debug.Log(Key.Count);
        int count = 0;

        for (int i = 0; i < Key.Count; i++)
        {
            LessonSource LS = new LessonSource();
            List<LessonSource> LSlist = new List<LessonSource>();
            LS.source = Key[i]["source"].ToString();
            LSlist.Add(LS);
            JsonData names = Key[i]["name"];
            Debug.Log(names.Count);
            List<name> N = new List<name>();
            for (int j = 0; j < names.Count; j++)
            {
                name n = new name();
                n.keyname = names[j].ToString();
                N.Add(n);
                Sprite thumbnail = Load(names[j].ToString());
                // Replaces the file name that Load set with the key's source; Choice later reads
                // this name to pick the video.
                thumbnail.name = LS.source;
                Knowsprite.Add(thumbnail);
                count++;
            }
            LessonKey key = new LessonKey();
            key.name = N;
            key.Source = LSlist;
            LK.Add(key);
            
        }
        KLnum = count;
        Debug.Log(KLnum);
        // More than one page of thumbnails shows the right arrow; with four or fewer it keeps
        // whatever state the scene gave it.
        if (KLnum > 4)
        {
            right.SetActive(true);
        }
        // A single thumbnail gets no page indicators.
        if (KLnum == 1)
        {
        }
        else
        {
            // One indicator is made per page: KLnum / 4 when it divides evenly, otherwise one
            // more. Both outcomes of this parity test run the same layout code.
            if (KLnum / 4 % 2 == 0)
            {
                if (KLnum % 4 == 0)
                {
                    float HarfW = 0.0f;
                    for (int j = KLnum / 4; j > 0; j--)
                    {
                        GameObject sXia = new GameObject();
                        sXia.transform.parent = GameObject.Find("知识点视频").transform;
                        sXia.AddComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1", typeof(Sprite)) as Sprite;
                        // Indicators sit under 知识点视频, spaced 0.2 apart from -(KLnum / 4 - 1) *
                        // 0.1; with KLnum 8 the two land at -0.1 and 0.1.
                        sXia.transform.localPosition = new Vector3(-((KLnum / 4 - 1) * 0.1f) + HarfW, -3.62f, -3f);
                        HarfW += 0.2f;
                        sXia.transform.localScale = new Vector3(1.56f, 1.56f, 1.56f);
                        // Names run 0, 1, 2 in creation order, giving the page index Choice
                        // parses; the first one made, page 0, starts highlighted.
                        sXia.name = (KLnum / 4 - j).ToString();
                        sXia.AddComponent<BoxCollider>();
                        sXia.tag = "xiabiao";
                        if (j == KLnum / 4)
                        {
                            sXia.GetComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1A", typeof(Sprite)) as Sprite;
                        }
                    }
                }
                else
                {
                    float HarfW = 0.0f;
                    // Example: KLnum 10 makes three indicators at -0.1, 0.1 and 0.3, for pages 0
                    // to 2.
                    for (int j = KLnum / 4 + 1; j > 0; j--)
                    {
                        GameObject sXia = new GameObject();
                        sXia.transform.parent = GameObject.Find("知识点视频").transform;
                        sXia.AddComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1", typeof(Sprite)) as Sprite;
                        sXia.transform.localPosition = new Vector3(-((KLnum / 4 - 1) * 0.1f) + HarfW, -3.62f, -3f);
                        HarfW += 0.2f;
                        sXia.transform.localScale = new Vector3(1.56f, 1.56f, 1.56f);
                        sXia.name = (KLnum / 4 + 1 - j).ToString();
                        sXia.AddComponent<BoxCollider>();
                        sXia.tag = "xiabiao";
                        if (j == KLnum / 4 + 1)
                        {
                            sXia.GetComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1A", typeof(Sprite)) as Sprite;
                        }
                    }
                }
            }
            else
            {
                if (KLnum % 4 == 0)
                {
                    float HarfW = 0.0f;

                    for (int j = KLnum / 4; j > 0; j--)
                    {
                        GameObject sXia = new GameObject();
                        sXia.transform.parent = GameObject.Find("知识点视频").transform;
                        sXia.AddComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1", typeof(Sprite)) as Sprite;
                        sXia.transform.localPosition = new Vector3(-((KLnum / 4 - 1) * 0.1f) + HarfW, -3.62f, -3f);
                        HarfW += 0.2f;
                        sXia.transform.localScale = new Vector3(1.56f, 1.56f, 1.56f);
                        sXia.name = (KLnum / 4 - j).ToString();
                        sXia.AddComponent<BoxCollider>();
                        sXia.tag = "xiabiao";
                        if (j == KLnum / 4)
                        {
                            sXia.GetComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1A", typeof(Sprite)) as Sprite;
                        }
                    }
                }
                else
                {
                    float HarfW = 0.0f;
                    for (int j = KLnum / 4 + 1; j > 0; j--)
                    {
                        GameObject sXia = new GameObject();
                        sXia.transform.parent = GameObject.Find("知识点视频").transform;
                        sXia.AddComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1", typeof(Sprite)) as Sprite;
                        sXia.transform.localPosition = new Vector3(-((KLnum / 4 - 1) * 0.1f) + HarfW, -3.62f, -3f);
                        HarfW += 0.2f;
                        sXia.transform.localScale = new Vector3(1.56f, 1.56f, 1.56f);
                        sXia.name = (KLnum / 4 + 1 - j).ToString();
                        sXia.AddComponent<BoxCollider>();
                        sXia.tag = "xiabiao";
                        if (j == KLnum / 4 + 1)
                        {
                            sXia.GetComponent<SpriteRenderer>().sprite = Resources.Load("Knowledge/知识点视频-1A", typeof(Sprite)) as Sprite;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Reads EC/{filePath}.jpg whole into memory and wraps it in a sprite with a centred pivot. The
    /// 300 by 372 size is only a starting size: LoadImage resizes the texture to the decoded image,
    /// so the sprite rect uses the size after loading.
    /// </summary>
    public Sprite Load(string filePath)
    {
        Debug.Log(filePath);

        FileStream fileStream = new FileStream(FW_StandScript.GetDatePath() + "/EC/" + filePath + ".jpg", FileMode.Open,FileAccess.Read);

        fileStream.Seek(0, SeekOrigin.Begin);



        byte[] bytes = new byte[fileStream.Length];

        fileStream.Read(bytes, 0, (int)fileStream.Length);

        fileStream.Close();
        fileStream.Dispose();
        fileStream = null;

        int width = 300;

        int height = 372;

        Texture2D texture = new Texture2D(width, height);

        texture.LoadImage(bytes);
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        // GetJson replaces this name with the key's source.
        sprite.name = filePath;
        return sprite;
    }

}
/// <summary>
/// Parsed form of one key entry; GetJson fills Source with exactly one item per key and name with
/// one entry per thumbnail.
/// </summary>
class LessonKey
{
    public List<name> name { get; set; }
    public List<LessonSource> Source { get; set; }
}
class name
{
    public string keyname { get; set; }
}
class LessonSource
{
    public string source { get; set; }
}
