/*
 * Builds a paged list of sound entries from a JSON file chosen by the lesson menu, then preselects
 * one entry and loads its audio tracks into three toggle buttons. On its first Update it reads the
 * file and creates up to five empty page objects under the grid, sized by the entry count. It then
 * fills the pages with one subject per JSON entry, nine per page, each carrying its id, name and
 * track names plus a background and a name label. In the same frame it picks the subject addressed
 * by the static page and slot fields and loads each non-empty track through WWWLoadClip, which
 * leaves its result in the shared clip field. It publishes the choice and cleared recording state
 * through LH_GlobalParagram. Pages must exist before subjects, because each subject is parented to
 * a page by index.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using LitJson;

namespace knowledge
{
    public class LH_Knowledge_CreateSoundListScript : MonoBehaviour
    {
        int page_Index;                                                 //共生成多个页的列表

        /// <summary>
        /// Slot of the next subject within its page, 0 to 8. It wraps to 0 after the ninth subject,
        /// in step with the i / 9 page choice.
        /// </summary>
        int subjectIndex_inPage;                                        //判断生成哪个曲子项目
        /// <summary>
        /// Running count of subjects placed across all pages. It starts at 0 and grows by one per
        /// entry, so for the single build it equals the loop index i.
        /// </summary>
        int subjectIndex_inSoundList;                                   //当前生成的曲目在曲库中的index

        /// <summary>
        /// Parent of the page objects. Subjects and the default selection are reached through its
        /// children by page index, so the pages must be its first children, in order.
        /// </summary>
        GameObject soundListGrid;                                  //sound_List下的所有曲子项目

        public Sprite sp_subjectBG;                   //曲子项目的背景图

        /// <summary>
        /// Replaces sp_subjectBG on child 0 of the preselected subject. That child is the
        /// background because it is created at sibling index 0.
        /// </summary>
        public Sprite sp_DefaultFirstSoundChoosed;                    //默认选中第一个列表项目时，改变背景

        bool isCreateSoundList;                                         //曲目列表是否已经生成
        /// <summary>
        /// Set in the same frame as isCreateSoundList, so InitDefaultSound runs once, right after
        /// the list is built.
        /// </summary>
        bool isFinishCreateSoundList;                                   //曲目列表是否生成完毕

        string filePath;

        GameObject accompanimentBtnGO;
        GameObject guzheng01BtnGO;
        GameObject guzheng02BtnGO;
        GameObject playSoundNameGO;

        float subjectPositionY;

        public static IEnumerator wwwloadclip;
        /// <summary>
        /// Only WWWLoadClip writes it. InitDefaultSound copies it into a toggle's AudioSource right
        /// after each call.
        /// </summary>
        AudioClip clip;

        /// <summary>
        /// Page and slot of the subject selected when the list is built. Being static they survive
        /// scene loads, and the exit button sets both back to 0.
        /// </summary>
        public static int nSoundListGridIdx;
        public static int nSoundListGridPage;
        

        void Start()
        {
            Init();            
        }
        
        /// <summary>
        /// Resets the build counters and caches scene objects. GameObject.Find returns only active
        /// objects, so the grid, toggles and name label must be active when this component starts.
        /// </summary>
        void Init()
        {
            page_Index = 0;
            // The first subject takes slot 0 of the first page, whichever page is stored.
            subjectIndex_inPage = 0;
            subjectIndex_inSoundList = 0;

            soundListGrid = GameObject.Find("PanelOfSoundList/GridOfSoundList");

            isCreateSoundList = false;
            isFinishCreateSoundList = false;

            // The file number is the select index plus one, so a select index of 2 reads
            // EC/Guzheng3.json under the data path.
            filePath = FW_StandScript.GetDatePath() + "/EC/Guzheng" + (FW_LessonMenuScript.m_nSelectIndex + 1) + ".json";

            // Local Y of the next subject: 2.5 for the first on a page, each later subject 0.36
            // lower, and every new page starts again at 2.5.
            subjectPositionY = 2.5f;

            accompanimentBtnGO = GameObject.Find("PanelOfRightDown/ToggleOfAccompaniment");
            guzheng01BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng1");
            guzheng02BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng2");
            playSoundNameGO = GameObject.Find("PanelOfRightUp/TextOfSoundListName");

            // Replaces the static list, so subjects from an earlier instance are dropped and this
            // build's subjects are added in creation order.
            soundListGridChildren = new List<GameObject>();
        }

        void Update()
        {
            #region
            // While an object named ONorOFFbetweenShowHide is active, the exit button's collider
            // is disabled; once that object is gone, the collider is enabled again. This is
            // checked every frame.
            if (GameObject.Find("ONorOFFbetweenShowHide") != null)
            {
                GameObject.Find("ButtonOfExit").GetComponent<BoxCollider>().enabled = false;
            }
            else
            {
                GameObject.Find("ButtonOfExit").GetComponent<BoxCollider>().enabled = true;
            }
            #endregion

            // The key is built by string concatenation, so select index 2 and lesson index 0 give
            // lesson21; the parentheses make the lesson number add before joining. The file is
            // read and parsed separately for each of the two calls.
            if (isCreateSoundList == false)
            {
                // Pages must be created first, because each subject is parented with GetChild(i /
                // 9) on the grid.
                CreateSoundListPageGameObject("lesson" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1), StrTobeJsonData(ReadDataFromLocalFile(filePath)));
                CreateSoundList("lesson" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1), StrTobeJsonData(ReadDataFromLocalFile(filePath)));
                isFinishCreateSoundList = true;
                isCreateSoundList = true;
            }

            // Because both flags are set in the block above, the default subject is chosen in the
            // same frame the list is built, after all subjects exist.
            if (isFinishCreateSoundList == true)
            {
                InitDefaultSound();
                isFinishCreateSoundList = false;
            }
        }


        #region    Analyze data
        //read data from the local json file
        string ReadDataFromLocalFile(string filePath)
        {
            // Reads the whole file synchronously on the main thread. If this throws, the flags in
            // Update are never set, so the build is attempted again on the next frame.
            StreamReader streamReader = new StreamReader(filePath);
            string content = streamReader.ReadToEnd();
            streamReader.Close();
            return content;
        }

        //transform string to JsonData
        JsonData StrTobeJsonData(string str)
        {
            // Parses into LitJson's JsonData tree. The callers index it as
            // root[lessonX]["music"][i], with the fields id, name, source1, source2 and the array
            // 2chongzou.
            return JsonMapper.ToObject(str);
        }
        #endregion


        /// <summary>
        /// The test value is whole pages plus a tenth per leftover entry. For example, 9 entries
        /// give 1 + 0 = 1, one page; 10 give 1 + 0.1 = 1.1, two pages; 45 give 5, five pages. The
        /// leftover term is at most 0.8, so it pushes the value past a whole number only when a
        /// page is partly filled. With 0 entries one page is still made; above 45 it logs an error
        /// and makes none.
        /// </summary>
        void CreateSoundListPageGameObject(string lessonX, JsonData jsonData)
        {
            if (((jsonData[lessonX]["music"].Count / 9) + (0.1f * (jsonData[lessonX]["music"].Count % 9))) <= 1f)
            {
                GameObject page0 = new GameObject("Page01");
                page0.transform.parent = soundListGrid.transform;
                // Only the first page sits at z 0; every later page gets the same x and y with z
                // -600.
                page0.transform.localPosition = new Vector3(0f, -0.68f, 0f);
                page0.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
            }
            else if (((jsonData[lessonX]["music"].Count / 9) + (0.1f * (jsonData[lessonX]["music"].Count % 9))) <= 2f)
            {
                GameObject page0 = new GameObject("Page01");
                page0.transform.parent = soundListGrid.transform;
                page0.transform.localPosition = new Vector3(0f, -0.68f, 0f);
                page0.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                // Explicit sibling indices keep the pages as children 0 to n-1 of the grid, which
                // the GetChild(i / 9) lookup relies on.
                page0.transform.SetSiblingIndex(0);

                GameObject page1 = new GameObject("Page02");
                page1.transform.parent = soundListGrid.transform;
                page1.transform.localPosition = new Vector3(0f, -0.68f, -600f);
                page1.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page1.transform.SetSiblingIndex(1);
            }
            else if (((jsonData[lessonX]["music"].Count / 9) + (0.1f * (jsonData[lessonX]["music"].Count % 9))) <= 3f)
            {
                GameObject page0 = new GameObject("Page01");
                page0.transform.parent = soundListGrid.transform;
                page0.transform.localPosition = new Vector3(0f, -0.68f, 0f);
                page0.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page0.transform.SetSiblingIndex(0);

                GameObject page1 = new GameObject("Page02");
                page1.transform.parent = soundListGrid.transform;
                page1.transform.localPosition = new Vector3(0f, -0.68f, -600f);
                page1.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page1.transform.SetSiblingIndex(1);

                GameObject page2 = new GameObject("Page03");
                page2.transform.parent = soundListGrid.transform;
                page2.transform.localPosition = new Vector3(0f, -0.68f, -600f);
                page2.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page2.transform.SetSiblingIndex(2);
            }
            else if (((jsonData[lessonX]["music"].Count / 9) + (0.1f * (jsonData[lessonX]["music"].Count % 9))) <= 4f)
            {
                GameObject page0 = new GameObject("Page01");
                page0.transform.parent = soundListGrid.transform;
                page0.transform.localPosition = new Vector3(0f, -0.68f, 0f);
                page0.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page0.transform.SetSiblingIndex(0);

                GameObject page1 = new GameObject("Page02");
                page1.transform.parent = soundListGrid.transform;
                page1.transform.localPosition = new Vector3(0f, -0.68f, -600f);
                page1.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page1.transform.SetSiblingIndex(1);

                GameObject page2 = new GameObject("Page03");
                page2.transform.parent = soundListGrid.transform;
                page2.transform.localPosition = new Vector3(0f, -0.68f, -600f);
                page2.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page2.transform.SetSiblingIndex(2);

                GameObject page3 = new GameObject("Page04");
                page3.transform.parent = soundListGrid.transform;
                page3.transform.localPosition = new Vector3(0f, -0.68f, -600f);
                page3.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page3.transform.SetSiblingIndex(3);
            }
            else if (((jsonData[lessonX]["music"].Count / 9) + (0.1f * (jsonData[lessonX]["music"].Count % 9))) <= 5f)
            {
                GameObject page0 = new GameObject("Page01");
                page0.transform.parent = soundListGrid.transform;
                page0.transform.localPosition = new Vector3(0f, -0.68f, 0f);
                page0.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page0.transform.SetSiblingIndex(0);

                GameObject page1 = new GameObject("Page02");
                page1.transform.parent = soundListGrid.transform;
                page1.transform.localPosition = new Vector3(0f, -0.68f, -600f);
                page1.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page1.transform.SetSiblingIndex(1);

                GameObject page2 = new GameObject("Page03");
                page2.transform.parent = soundListGrid.transform;
                page2.transform.localPosition = new Vector3(0f, -0.68f, -600f);
                page2.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page2.transform.SetSiblingIndex(2);

                GameObject page3 = new GameObject("Page04");
                page3.transform.parent = soundListGrid.transform;
                page3.transform.localPosition = new Vector3(0f, -0.68f, -600f);
                page3.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page3.transform.SetSiblingIndex(3);


                GameObject page4 = new GameObject("Page05");
                page4.transform.parent = soundListGrid.transform;
                page4.transform.localPosition = new Vector3(0f, -0.68f, -600f);
                page4.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
                page4.transform.SetSiblingIndex(4);
            }
            else
            {
                Debug.LogError("jsondata is wrong,soundlist count over 55.");
                return;
            }
        }

        void CreateSoundList(string lessonX, JsonData jsonData)
        {
            #region    未取得正确的单元编号或该单元无任何课件，返回。
            // With an empty music array no subjects are built, but the page made by
            // CreateSoundListPageGameObject remains.
            if (jsonData[lessonX]["music"].Count <= 0)
            {
                return;
            }
            #endregion

            #region    生成该单元的每个曲子项目Subject

            CreateSoundListSubjectGameObject(lessonX, jsonData);
            #endregion
        }

        /// <summary>
        /// Every subject built is appended here in list order. The field is null until an
        /// instance's Init assigns a new list.
        /// </summary>
        public static List<GameObject> soundListGridChildren = null;

        /// <summary>
        /// Builds one subject per music entry, in JSON order. Subject i goes to page i / 9 at the
        /// next slot and Y position, so entry i = 9 opens the second page at slot 0 and Y 2.5.
        /// </summary>
        void CreateSoundListSubjectGameObject(string lessonX, JsonData jsonData)
        {
            for (int i = 0; i < jsonData[lessonX]["music"].Count; i++)
            {
                #region    Subject

                GameObject subject = new GameObject(jsonData[lessonX]["music"][i]["id"].ToString());
                subject.transform.parent = soundListGrid.transform.GetChild(i / 9);
                subject.tag = "sound";
                // The sibling index equals the slot, so InitDefaultSound can reach the subject
                // with GetChild(slot) on its page.
                subject.transform.SetSiblingIndex(subjectIndex_inPage);
                // Y is 2.5 at slot 0, 2.14 at slot 1, and 2.5 - 8 × 0.36 = -0.38 at slot 8.
                subject.transform.localPosition = new Vector3(0f, subjectPositionY, 0f);
                subject.transform.localScale = new Vector3(1f, 1f, 1f);
                subject.AddComponent<LH_Knowledge_SoundClassScript>();
                subject.GetComponent<LH_Knowledge_SoundClassScript>().ID = jsonData[lessonX]["music"][i]["id"].ToString();
                subject.GetComponent<LH_Knowledge_SoundClassScript>().Sound_Name = jsonData[lessonX]["music"][i]["name"].ToString();
                // An entry with no source1, empty first two 2chongzou items and a name without
                // 自定义练习 gets Source_Num "0" and no sources. The && chain stops at the first false
                // test, so 2chongzou is read here only when source1 is empty.
                if (string.IsNullOrEmpty(jsonData[lessonX]["music"][i]["source1"].ToString()) && (string.IsNullOrEmpty(jsonData[lessonX]["music"][i]["2chongzou"][0].ToString())) && (string.IsNullOrEmpty(jsonData[lessonX]["music"][i]["2chongzou"][1].ToString())) && (subject.GetComponent<LH_Knowledge_SoundClassScript>().Sound_Name.IndexOf("自定义练习") < 0))
                {
                    subject.GetComponent<LH_Knowledge_SoundClassScript>().Source_Num = "0";
                }
                else
                {
                    // Otherwise a present source1 becomes Source_01. A name containing 自定义练习 with
                    // no source1 gets the fixed name testXXX, which InitDefaultSound loads from
                    // the EC folder instead of the lesson folder.
                    if (!string.IsNullOrEmpty(jsonData[lessonX]["music"][i]["source1"].ToString()))
                    {
                        subject.GetComponent<LH_Knowledge_SoundClassScript>().Source_01 = jsonData[lessonX]["music"][i]["source1"].ToString();
                    }
                    else if(subject.GetComponent<LH_Knowledge_SoundClassScript>().Sound_Name.IndexOf("自定义练习") >= 0)
                    {
                        subject.GetComponent<LH_Knowledge_SoundClassScript>().Source_01 = "testXXX";
                    }

                    // The first two 2chongzou items fill Source_02 and Source_03 in order. Further
                    // items are ignored, and with fewer items the remaining sources keep their
                    // defaults.
                    for (int sourceCount = 0; sourceCount < jsonData[lessonX]["music"][i]["2chongzou"].Count; sourceCount++)
                    {
                        if (sourceCount == 0)
                        {
                            subject.GetComponent<LH_Knowledge_SoundClassScript>().Source_02 = jsonData[lessonX]["music"][i]["2chongzou"][sourceCount].ToString();
                        }
                        else if (sourceCount == 1)
                        {
                            subject.GetComponent<LH_Knowledge_SoundClassScript>().Source_03 = jsonData[lessonX]["music"][i]["2chongzou"][sourceCount].ToString();
                        }
                    }
                }

                // Both indices are stored as strings: Index_inPage runs from 0 to 8, and
                // Index_inSoundList is the position in the whole list.
                subject.GetComponent<LH_Knowledge_SoundClassScript>().Index_inPage = subjectIndex_inPage.ToString();
                subject.GetComponent<LH_Knowledge_SoundClassScript>().Index_inSoundList = subjectIndex_inSoundList.ToString();

                // Video_Name is set only when source2 is non-empty. InitDefaultSound publishes it
                // as currentVideoName.
                if (jsonData[lessonX]["music"][i]["source2"].ToString() != string.Empty)
                {
                    subject.GetComponent<LH_Knowledge_SoundClassScript>().Video_Name = jsonData[lessonX]["music"][i]["source2"].ToString();
                }
                #endregion

                #region    Subject BackGround

                // The background is child 0 of the subject, and InitDefaultSound relies on that
                // index to swap in the highlight sprite.
                GameObject subjectBG = new GameObject("sp_subjectBG");
                subjectBG.transform.parent = subject.transform;
                subjectBG.transform.SetSiblingIndex(0);
                subjectBG.layer = 8;
                subjectBG.transform.localPosition = new Vector3(0f, 0f, 0f);
                subjectBG.transform.localScale = new Vector3(1f, 1f, 1f);
                subjectBG.AddComponent<SpriteRenderer>();
                subjectBG.GetComponent<SpriteRenderer>().sprite = sp_subjectBG;
                subjectBG.AddComponent<BoxCollider>();
                subjectBG.GetComponent<BoxCollider>().isTrigger = false;

                #endregion

                #region    Subject Song Name

                GameObject subjectSongName = new GameObject("text_subjectName");
                subjectSongName.transform.parent = subject.transform;
                subjectSongName.transform.SetSiblingIndex(1);
                // The label is child 1, offset by -0.5 on z from the subject's origin, where the
                // background sits.
                subjectSongName.transform.localPosition = new Vector3(0f, 0f, -0.5f);
                subjectBG.transform.localScale = new Vector3(1f, 1f, 1f);
                subjectSongName.AddComponent<TextMesh>();
                subjectSongName.GetComponent<TextMesh>().characterSize = 0.08f;
                subjectSongName.GetComponent<TextMesh>().fontSize = 20;
                subjectSongName.GetComponent<TextMesh>().alignment = TextAlignment.Center;
                subjectSongName.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
                subjectSongName.GetComponent<TextMesh>().text = jsonData[lessonX]["music"][i]["name"].ToString();

                // Only entry 0 gets a white label; every other entry uses brown (RGB 143, 68, 42),
                // whichever subject InitDefaultSound highlights.
                if (i == 0)
                {
                    subjectSongName.GetComponent<TextMesh>().color = new Color(1f, 1f, 1f);
                }
                else
                {
                    subjectSongName.GetComponent<TextMesh>().color = new Color(143f / 255f, 68f / 255f, 42f / 255f);
                }
                #endregion

                soundListGridChildren.Add(subject);

                subjectIndex_inPage++;
                // After slot 8 the next subject starts a new page: the slot returns to 0 and Y to
                // 2.5, matching the i / 9 page switch.
                if (subjectIndex_inPage > 8)
                {
                    subjectIndex_inPage = 0;
                    subjectPositionY = 2.5f;
                }
                else
                {
                    subjectPositionY = subjectPositionY - 0.36f;
                }
                subjectIndex_inSoundList = subjectIndex_inSoundList + 1;
            }
        }

        /// <summary>
        /// Works on the subject at page nSoundListGridPage, slot nSoundListGridIdx; both must
        /// address an existing subject. Each of Source_01 to Source_03 drives one toggle, and a
        /// track is used only when its source is non-empty and not the literal text Null.
        /// </summary>
        void InitDefaultSound()
        {
            LH_GlobalParagram.shitingState = 0;                                                                 //初始化试听状态

            //1
            if (soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Source_01 != "Null" && !string.IsNullOrEmpty(soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Source_01))
            {
                // With a source, the accompaniment toggle gets IsBan 1 and starts off, while the
                // two guzheng toggles below start on.
                accompanimentBtnGO.GetComponent<LH_ToggleScript>().IsBan = 1;
                accompanimentBtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = false;
                if (soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Source_01 == "testXXX")
                {
                    // testXXX resolves to the EC folder. Other sources resolve under writeword
                    // plus the select index and the one-based lesson index, for example
                    // writeword21/<source> followed by clip_Suffix.
                    LH_GlobalParagram.accompaniment_LoadPath = "file://" + FW_StandScript.GetDatePath() + "/EC/testXXX" + LH_GlobalParagram.clip_Suffix;
                }
                else
                {
                    LH_GlobalParagram.accompaniment_LoadPath = "file://" + FW_StandScript.GetDatePath() + "/writeword" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) + "/" + soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Source_01 + LH_GlobalParagram.clip_Suffix;
                }
                // Loads synchronously, waiting up to 3.5 s, and then reads the shared field clip.
                // If the load fails or times out, the track gets no clip.
                WWWLoadClip(LH_GlobalParagram.accompaniment_LoadPath, 3.5f, LH_GlobalParagram.clip_AudioType);
                accompanimentBtnGO.GetComponent<AudioSource>().clip = clip;
            }
            else
            {
                // Without a source the track gets no clip and a null path, and its toggle gets
                // IsBan -1 and IsToggleOn true.
                accompanimentBtnGO.GetComponent<AudioSource>().clip = null;
                LH_GlobalParagram.accompaniment_LoadPath = null;
                accompanimentBtnGO.GetComponent<LH_ToggleScript>().IsBan = -1;
                accompanimentBtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = true;
            }

            //2
            if (soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Source_02 != "Null" && !string.IsNullOrEmpty(soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Source_02))
            {
                Debug.Log("source_02");
                guzheng01BtnGO.GetComponent<LH_ToggleScript>().IsBan = 1;
                guzheng01BtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = true;

                // Same path rule as the accompaniment, but without the testXXX case.
                LH_GlobalParagram.guzhengone_LoadPath = "file://" + FW_StandScript.GetDatePath() + "/writeword" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) + "/" + soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Source_02 + LH_GlobalParagram.clip_Suffix;

                WWWLoadClip(LH_GlobalParagram.guzhengone_LoadPath, 3.5f, LH_GlobalParagram.clip_AudioType);
                guzheng01BtnGO.GetComponent<AudioSource>().clip = clip;
            }
            else
            {
                guzheng01BtnGO.GetComponent<AudioSource>().clip = null;
                LH_GlobalParagram.guzhengone_LoadPath = null;
                guzheng01BtnGO.GetComponent<LH_ToggleScript>().IsBan = -1;
                guzheng01BtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = true;
            }

            //3
            if (soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Source_03 != "Null" && !string.IsNullOrEmpty(soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Source_03))
            {
                Debug.Log("source_03");
                guzheng02BtnGO.GetComponent<LH_ToggleScript>().IsBan = 1;
                guzheng02BtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = true;
                
                LH_GlobalParagram.guzhengtwo_LoadPath = "file://" + FW_StandScript.GetDatePath() + "/writeword" + FW_LessonMenuScript.m_nSelectIndex + (FW_LessonMenuScript.m_nLessonIdx + 1) + "/" + soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Source_03 + LH_GlobalParagram.clip_Suffix;

                WWWLoadClip(LH_GlobalParagram.guzhengtwo_LoadPath, 3.5f, LH_GlobalParagram.clip_AudioType);
                guzheng02BtnGO.GetComponent<AudioSource>().clip = clip;
            }
            else
            {
                guzheng02BtnGO.GetComponent<AudioSource>().clip = null;
                LH_GlobalParagram.guzhengtwo_LoadPath = null;
                guzheng02BtnGO.GetComponent<LH_ToggleScript>().IsBan = -1;
                guzheng02BtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = true;
            }

            // The name label in the upper right panel shows the selected subject's name.
            playSoundNameGO.GetComponent<TextMesh>().text = soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Sound_Name;

            //默认第一个列表内容被点击
            LH_GlobalParagram.currentSoundID = soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().ID;
            LH_GlobalParagram.currentSoundName = soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Sound_Name;
            // Video_Name was set only for entries with a non-empty source2.
            LH_GlobalParagram.currentVideoName = soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetComponent<LH_Knowledge_SoundClassScript>().Video_Name;
            Debug.Log("LH_GlobalParagram.currentSoundID = " + LH_GlobalParagram.currentSoundID);

            // Clears the recording, saving and upload state kept in LH_GlobalParagram, so nothing
            // from an earlier subject carries over. The flags go to -1, and the paths and times go
            // to null.
            LH_GlobalParagram.isUpload_currentRecordClip = -1;
            LH_GlobalParagram.isSave_currentRecordClip = -1;
            LH_GlobalParagram.uploadTime_currentRecordClip = null;
            LH_GlobalParagram.saveTime_currentRecordClip = null;
            LH_GlobalParagram.isOver_UploadThread = -1;
            LH_GlobalParagram.filepath_soundWaveSave = null;
            LH_GlobalParagram.url_soundMp3Upload = null;
            LH_GlobalParagram.filepath_soundMp3Save = null;

            // Marks the selection by replacing the background sprite on child 0; all other
            // subjects keep sp_subjectBG.
            soundListGrid.transform.GetChild(nSoundListGridPage).GetChild(nSoundListGridIdx).GetChild(0).GetComponent<SpriteRenderer>().sprite = sp_DefaultFirstSoundChoosed;
        }

        /// <summary>
        /// Spins on the main thread until the request finishes or the timeout runs out, so the
        /// frame stalls for up to the timeout. The result goes into the clip field, which is null on
        /// error or timeout.
        /// </summary>
        void WWWLoadClip(string filepathLoad, float timeout, AudioType audiotype = AudioType.OGGVORBIS)
        {
            // Cleared first, so a caller that reads clip after a failure or timeout gets null
            // rather than the previous track.
            clip = null;
            WWW www = new WWW(filepathLoad);

            // realtimeSinceStartup keeps advancing inside this busy loop and ignores
            // Time.timeScale. For example, a call at 10.0 s with timeout 3.5 stops polling at 13.5
            // s.
            float timerequest = Time.realtimeSinceStartup + timeout;
            while (Time.realtimeSinceStartup < timerequest)
            {
                if (www.isDone == true)
                {
                    if (www.error == null)
                    {
                        Debug.Log("www is success...");
                        // The clip is 2D, not streamed, and decoded as the given type. The calls
                        // here always pass LH_GlobalParagram.clip_AudioType instead of the OGG
                        // Vorbis default.
                        clip = www.GetAudioClip(false, false, audiotype);
                    }
                    else
                    {
                        Debug.Log("网络异常 www.error = " + www.error);
                    }
                    www.Dispose();
                    return;
                }
            }//while timout
            // Reached only when the deadline passes before isDone; clip stays null.
            Debug.Log("网络超时 www.error = " + www.error);
            www.Dispose();
        }
    }
}
