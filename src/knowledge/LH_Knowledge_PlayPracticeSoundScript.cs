/*
 * Drives a practice screen where one toggle plays three backing tracks (an accompaniment and two
 * guzheng parts, each on its own button's AudioSource) while the microphone records, and a
 * clickable sound list chooses which files those tracks load. Each Update first moves the play bar
 * from the accompaniment's playback time, then turns toggle changes into starting or stopping
 * playback and recording, and then handles list clicks. Picking a subject resets the shared upload
 * and save state in LH_GlobalParagram and loads each track synchronously through WWWLoadClip,
 * which returns its result in the clip field. When the accompaniment ends, the trimmed recording
 * in the static clip_record goes to the pop panel, or a notice asks the user to record first.
 */
using UnityEngine;

namespace knowledge
{
    /// <summary>
    /// RequireComponent makes Unity add an AudioSource to this object; the track audio itself plays
    /// on the three button objects found in Init.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class LH_Knowledge_PlayPracticeSoundScript : MonoBehaviour
    {
        public Sprite Normal_PlaySp;
        public Sprite PressDown_PressDownSp;

        public Sprite sp_SoundSubjectNormal;
        public Sprite sp_SoundSubjectChoosed;

        private GameObject	accompanimentBtnGO;
        private GameObject	guzheng01BtnGO;
        private GameObject	guzheng02BtnGO;
        private GameObject	shitingBtnGO;
        private RaycastHit	hit;
        private Ray			ray;
        /// <summary>
        /// Set on a mouse press over a list subject and cleared on release or when the pointer
        /// leaves the subjects, so a subject is chosen only when both the press and the release
        /// land on the list.
        /// </summary>
        private bool		isClickSubjectDown;

        private GameObject	playRedBarGO;
        private GameObject	playTimeTextGO;
        private GameObject	playSoundNameGO;

        /// <summary>
        /// Raycast filter for list subjects; Init sets it to 256, which has only bit 8 set, so rays
        /// hit colliders on that one layer only.
        /// </summary>
        private LayerMask mask_soundSubject;
        /// <summary>
        /// Static so other scripts can read it; holds the microphone take, is set to null whenever
        /// a new subject is picked, and is trimmed to the recorded span by StopRecordSound.
        /// </summary>
        public static AudioClip clip_record;

        private string accompanimentSoundName;
        private string guzheng1SoundName;
        private string guzheng2SoundName;
        private bool isPlayingSound;
        /// <summary>
        /// Output slot of WWWLoadClip: each load overwrites it, so the caller must copy it onto an
        /// AudioSource before starting the next load.
        /// </summary>
        private AudioClip clip;
        /// <summary>
        /// Fraction of the accompaniment already played, from 0 at the start of the clip to 1 at
        /// its end.
        /// </summary>
        private float currentPlayPoint;
        private bool isSoundPlayingOver;
        public	static bool isPopPanelOfPop;		//	用来锁定弹出弹窗（could not open track 0问题）

        void Start ()
        {
            Init();
        }

        /// <summary>
        /// Both statics are reset here because static fields keep their values across scene loads.
        /// </summary>
        void Init()
        {
            clip_record = null;

            GetComponent<LH_ToggleScript>().IsToggleOn = false;
            GetComponentInChildren<SpriteRenderer>().sprite = Normal_PlaySp;

            // GameObject.Find only returns active objects, so these buttons and labels must be
            // active when Start runs; all three track sources get the same 0.65 volume.
            accompanimentBtnGO = GameObject.Find("PanelOfRightDown/ToggleOfAccompaniment");
            guzheng01BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng1");
            guzheng02BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng2");
            shitingBtnGO = GameObject.Find("PanelOfRightUp/ToggleOfShiting"); 
            accompanimentBtnGO.GetComponent<AudioSource>().volume = 0.65f;
            guzheng01BtnGO .GetComponent<AudioSource>().volume = 0.65f;
            guzheng02BtnGO.GetComponent<AudioSource>().volume = 0.65f;

            isClickSubjectDown = false;

            playRedBarGO = GameObject.Find("PanelOfRightUp/PanelOfPlayBar/SpriteOfPlayRedBar");
            playTimeTextGO = GameObject.Find("PanelOfRightUp/TextOfPlayTime");
            playSoundNameGO = GameObject.Find("PanelOfRightUp/TextOfSoundListName");
            currentPlayPoint = 0;

            // Puts the red bar at its left end (-4.3) and shows 00:00 before any track is loaded.
            InitPlayBarPosition();
            isPlayingSound = false;
            mask_soundSubject.value = 256;
            playSoundNameGO.GetComponent<TextMesh>().text = string.Empty;

            isPopPanelOfPop = false;
        }

        /// <summary>
        /// The order matters: the bar follows playback first, the toggle is handled next, and list
        /// clicks come last, so a subject picked in this frame reaches the playback logic on the
        /// next frame.
        /// </summary>
        void Update ()
        {
            CheckIsPlayingSound();
            DoSwitchSpAndPlayOrPause();
            SoundListSubjectClick();
        }

        /// <summary>
        /// The play button's sprite stores the last handled state: while the toggle is on but the
        /// sprite is still Normal_PlaySp, the start branch runs once and swaps the sprite, and
        /// stopping works the same way in reverse. Nothing happens while the accompaniment has no
        /// clip.
        /// </summary>
        void DoSwitchSpAndPlayOrPause()
        {
            if (accompanimentBtnGO.GetComponent<AudioSource>().clip != null)    //有音频才响应试听按钮的点击
            {
                if ( GetComponent<LH_ToggleScript>().IsToggleOn )
                {
                    if ((GetComponentInChildren<SpriteRenderer>().sprite).name != PressDown_PressDownSp.name )
                    {
                        // Sets the shared shitingState to -1, then greys out the shiting button
                        // and disables its toggle script for as long as playback and recording
                        // run.
                        LH_GlobalParagram.shitingState = -1;

                        shitingBtnGO.GetComponent<LH_ToggleScript>().enabled = false;
                        shitingBtnGO.GetComponentInChildren<SpriteRenderer>().material.color = new Color(159f/255f,159f/255f,159f/255f,1);

                        GetComponentInChildren<SpriteRenderer>().sprite = PressDown_PressDownSp;
                        PlaySound();
                        // The times are zeroed before each take so the guard in StopRecordSound,
                        // which needs time_stopRecord at 0, passes exactly once for this take.
                        LH_GlobalParagram.time_startRecord = 0f;	//录音时间每次录制时归零
                        LH_GlobalParagram.time_stopRecord = 0f;
                        LH_GlobalParagram.time_recordSpend = 0f;

                        if (!guzheng01BtnGO.GetComponent<AudioSource>().mute)
                        {
                            LH_GlobalParagram.currentGuzhengXName = "筝二";
                        }
                        else if (!guzheng02BtnGO.GetComponent<AudioSource>().mute)
                        {
                            LH_GlobalParagram.currentGuzhengXName = "筝一";
                        }

                        Invoke("StartRecordSound",0.09f);		//设置一定的延迟时间播放录音以避免开始录音时有杂音
                        // The start time is stamped now, 0.09 s before the microphone starts, so
                        // it is already nonzero when StartRecordSound runs.
                        LH_GlobalParagram.time_startRecord = Time.timeSinceLevelLoad;
                    }

                    // While shitingState is 1, the end-of-playback check is skipped in both the on
                    // and the off branch.
                    if (LH_GlobalParagram.shitingState != 1)
                    {
                        IsPlayingOver();
                    }

                }
                else
                {
                    // Runs once per toggle-off: it re-enables and restores the shiting button,
                    // stops all three tracks, and stops recording, which also trims clip_record.
                    if ((GetComponentInChildren<SpriteRenderer>().sprite).name != Normal_PlaySp.name )
                    {
                        shitingBtnGO.GetComponent<LH_ToggleScript>().enabled = true;
                        shitingBtnGO.GetComponentInChildren<SpriteRenderer>().material.color = new Color(1,1,1,1);

                        GetComponentInChildren<SpriteRenderer>().sprite = Normal_PlaySp;
                        StopSound();
                        StopRecordSound();
                    }

                    if (LH_GlobalParagram.shitingState != 1)
                    {
                        IsPlayingOver();
                    }
                }
            }
        }

        /// <summary>
        /// Each source is stopped before Play so the three tracks restart from 0 together; a track
        /// whose clip is null stays silent.
        /// </summary>
        void PlaySound()
        {
            //按钮的渲染器再声音播放时要保持激活状态
            accompanimentBtnGO.GetComponent<AudioSource>().enabled = true;
            guzheng01BtnGO.GetComponent<AudioSource>().enabled = true;
            guzheng02BtnGO.GetComponent<AudioSource>().enabled = true;

            accompanimentBtnGO.GetComponent<AudioSource>().Stop();
            guzheng01BtnGO.GetComponent<AudioSource>().Stop();
            guzheng02BtnGO.GetComponent<AudioSource>().Stop();

            if (accompanimentBtnGO.GetComponent<AudioSource>().clip != null  && !accompanimentBtnGO.GetComponent<AudioSource>().isPlaying ) 
                accompanimentBtnGO.GetComponent<AudioSource>().Play();

            if (guzheng01BtnGO.GetComponent<AudioSource>().clip != null  && !guzheng01BtnGO.GetComponent<AudioSource>().isPlaying ) 
                guzheng01BtnGO.GetComponent<AudioSource>().Play();

            if (guzheng02BtnGO.GetComponent<AudioSource>().clip != null  && !guzheng02BtnGO.GetComponent<AudioSource>().isPlaying ) 
                guzheng02BtnGO.GetComponent<AudioSource>().Play();
				
        }

        void PauseSound()
        {
            accompanimentBtnGO.GetComponent<AudioSource>().Pause();
            guzheng01BtnGO.GetComponent<AudioSource>().Pause();
            guzheng02BtnGO.GetComponent<AudioSource>().Pause();
        }

        void StopSound()
        {
            accompanimentBtnGO.GetComponent<AudioSource>().Stop();
            guzheng01BtnGO.GetComponent<AudioSource>().Stop();
            guzheng02BtnGO.GetComponent<AudioSource>().Stop();
        }

        void SoundListSubjectClick()
        {
            // GameObject.Find sees only active objects, so clicks work again as soon as both
            // panels are hidden.
            if (GameObject.Find("ONorOFFbetweenShowHide") || GameObject.Find("PanelOfPop"))		//升起音频切换面板和pop弹窗时，不响应鼠标事件
            {
                return;
            }

            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Casts a ray from the camera through the mouse, up to 100 units and only on the
            // subject layer; the collider's parent must be tagged "sound" and carry
            // LH_Knowledge_SoundClassScript.
            if( Physics.Raycast(ray,out hit,100,mask_soundSubject) )
            {
                if (hit.transform.parent.tag == "sound")
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        isClickSubjectDown = true;
                        AudioSource.PlayClipAtPoint(LH_GlobalParagram.clickclip,transform.position,1f);			//	播放单击时候音效
                    }

                    // A release over a subject after a press completes the choice: playback stops,
                    // the toggles reset, the subject's IDs are copied into LH_GlobalParagram, and
                    // the per-recording upload and save fields go back to -1 or null.
                    if (isClickSubjectDown && Input.GetMouseButtonUp(0))
                    {
                        //重置试听按钮的状态
                        if ( shitingBtnGO.GetComponent<LH_ToggleScript>().enabled )
                        {
                            shitingBtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = false;
                        }
                        accompanimentBtnGO.GetComponent<AudioSource>().Stop();
                        LH_GlobalParagram.shitingState = 0;

                        clip_record = null;
                        GetComponent<LH_ToggleScript>().IsToggleOn = false;

                        LH_GlobalParagram.currentSoundID = hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().ID;
                        LH_GlobalParagram.currentSoundName = hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Sound_Name;
                        LH_GlobalParagram.currentVideoName = hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Video_Name;

                        Debug.Log("currentSoundID = " +  LH_GlobalParagram.currentVideoName);

                        LH_GlobalParagram.isUpload_currentRecordClip = -1;
                        LH_GlobalParagram.isSave_currentRecordClip = -1;
                        LH_GlobalParagram.uploadTime_currentRecordClip = null;
                        LH_GlobalParagram.saveTime_currentRecordClip = null;
                        LH_GlobalParagram.filepath_soundWaveSave = null;

                        LH_GlobalParagram.url_soundMp3Upload = null;
                        LH_GlobalParagram.filepath_soundMp3Save = null;
                        LH_GlobalParagram.isOver_UploadThread = -1;

                        // Every other list entry is matched by object name and drawn with the
                        // normal sprite and brown text; the hit entry is then highlighted with the
                        // chosen sprite and white text.
                        for (int i=0;i<LH_Knowledge_CreateSoundListScript.soundListGridChildren.Count;i++)
                        {
                            if (hit.transform.parent.name != LH_Knowledge_CreateSoundListScript.soundListGridChildren[i].name )
                            {
                                LH_Knowledge_CreateSoundListScript.soundListGridChildren[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = sp_SoundSubjectNormal;
                                LH_Knowledge_CreateSoundListScript.soundListGridChildren[i].transform.GetChild(1).GetComponent<TextMesh>().color = new Color(143f/255f,68f/255f,42f/255f);
                            }

                        }


                        hit.transform.parent.GetChild(0).GetComponent<SpriteRenderer>().sprite = sp_SoundSubjectChoosed;
                        hit.transform.parent.GetChild(1).GetComponent<TextMesh>().color = new Color(1,1,1);

                        // A "Null" accompaniment source is replaced by testXXX, so the next check
                        // takes the load branch and reads testXXX from the EC folder.
                        if ( hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Source_01 == "Null" )
                        {
                            hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Source_01 = "testXXX";
                        }

                        // A track with a source gets IsBan 1 and loads its file; a track without
                        // one has its clip and path cleared, gets IsBan -1, and has its toggle set
                        // on. With a source, the accompaniment toggle is set off and the guzheng
                        // toggles are set on.
                        if ( hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Source_01 != "Null" && ! string.IsNullOrEmpty(hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Source_01 ))
                        {
                            accompanimentBtnGO.GetComponent<LH_ToggleScript>().IsBan = 1;
                            accompanimentBtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = false;

                            if ( hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Source_01 == "testXXX")
                            {
	                          LH_GlobalParagram.accompaniment_LoadPath = "file://" + FW_StandScript.GetDatePath() + "/EC/testXXX"+LH_GlobalParagram.clip_Suffix;
                            }else{
                                  // Path example: m_nSelectIndex 2 and m_nLessonIdx 0 give
                                  // ".../writeword21/" + source + clip_Suffix, with the lesson
                                  // number counted from one.
                                  LH_GlobalParagram.accompaniment_LoadPath = "file://" + FW_StandScript.GetDatePath() + "/writeword" + FW_LessonMenuScript.m_nSelectIndex.ToString() + (FW_LessonMenuScript.m_nLessonIdx+1).ToString() + "/"+ hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Source_01 + LH_GlobalParagram.clip_Suffix;
                            }

                            // WWWLoadClip leaves the shared field clip null on failure or timeout.
                            WWWLoadClip(LH_GlobalParagram.accompaniment_LoadPath, 3.5f, LH_GlobalParagram.clip_AudioType);
                            // Each load can block for up to 3.5 s, so a click that loads all three
                            // tracks can hold a single frame for about 10.5 s.
                            accompanimentBtnGO.GetComponent<AudioSource>().clip =  clip;
                        }
                        else
                        {
                            accompanimentBtnGO.GetComponent<AudioSource>().clip = null;
                            LH_GlobalParagram.accompaniment_LoadPath = null;
                            accompanimentBtnGO.GetComponent<LH_ToggleScript>().IsBan = -1;
                            accompanimentBtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = true;
                        }

                        if ( hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Source_02 != "Null" && ! string.IsNullOrEmpty(hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Source_02 ))
                        {
                            guzheng01BtnGO.GetComponent<LH_ToggleScript>().IsBan = 1;
                            guzheng01BtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = true;

                            LH_GlobalParagram.guzhengone_LoadPath = "file://" + FW_StandScript.GetDatePath() + "/writeword" + FW_LessonMenuScript.m_nSelectIndex.ToString() + (FW_LessonMenuScript.m_nLessonIdx+1).ToString() + "/"+ hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Source_02 + LH_GlobalParagram.clip_Suffix;
                            WWWLoadClip(LH_GlobalParagram.guzhengone_LoadPath,3.5f, LH_GlobalParagram.clip_AudioType);
                            guzheng01BtnGO.GetComponent<AudioSource>().clip =  clip;
                        }
                        else
                        {
                            guzheng01BtnGO.GetComponent<AudioSource>().clip = null;
                            LH_GlobalParagram.guzhengone_LoadPath = null;
                            guzheng01BtnGO.GetComponent<LH_ToggleScript>().IsBan = -1;
                            guzheng01BtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = true;
                        }

                        if ( hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Source_03 != "Null" && ! string.IsNullOrEmpty(hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Source_03 ))
                        {
                            guzheng02BtnGO.GetComponent<LH_ToggleScript>().IsBan = 1;
                            guzheng02BtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = true;

                            LH_GlobalParagram.guzhengtwo_LoadPath = "file://" + FW_StandScript.GetDatePath() + "/writeword" + FW_LessonMenuScript.m_nSelectIndex.ToString() + (FW_LessonMenuScript.m_nLessonIdx+1).ToString() + "/"+ hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Source_03 + LH_GlobalParagram.clip_Suffix;
                            WWWLoadClip( LH_GlobalParagram.guzhengtwo_LoadPath, 3.5f, LH_GlobalParagram.clip_AudioType);
                            guzheng02BtnGO.GetComponent<AudioSource>().clip =  clip;
                        }
                        else
                        {
                            guzheng02BtnGO.GetComponent<AudioSource>().clip = null;
                            LH_GlobalParagram.guzhengtwo_LoadPath = null;
                            guzheng02BtnGO.GetComponent<LH_ToggleScript>().IsBan = -1;
                            guzheng02BtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = true;
                        }

                        // Resets the bar and shows the chosen name; clearing isClickSubjectDown
                        // stops the same press from firing twice.
                        InitPlayBarPosition();
                        playSoundNameGO.GetComponent<TextMesh>().text = hit.transform.parent.GetComponent<LH_Knowledge_SoundClassScript>().Sound_Name;

                        isClickSubjectDown = false;

                    }

                    // Drops a pending press once the button is no longer held, even if the release
                    // happened off a subject.
                    if (isClickSubjectDown)
                    {
                        if (!Input.GetMouseButton(0) )
                        {
                            isClickSubjectDown = false;

                        }
                    }
                    
                }
                else
                {
                    // The ray hit something that is not a list subject, so any pending press is
                    // dropped.
                    isClickSubjectDown = false;
                }
            }
            else
            {
                isClickSubjectDown = false;
            }
        }

        /// <summary>
        /// Follows the same steps as PlaySound: enable each source, stop it, then play every track
        /// that has a clip.
        /// </summary>
        void ClickThenStartPlaySound()
        {
            //按钮的渲染器再声音播放时要保持激活状态
            accompanimentBtnGO.GetComponent<AudioSource>().enabled = true;
            guzheng01BtnGO.GetComponent<AudioSource>().enabled = true;
            guzheng02BtnGO.GetComponent<AudioSource>().enabled = true;

            accompanimentBtnGO.GetComponent<AudioSource>().Stop();
            guzheng01BtnGO.GetComponent<AudioSource>().Stop();
            guzheng02BtnGO.GetComponent<AudioSource>().Stop();

            if (accompanimentBtnGO.GetComponent<AudioSource>().clip != null  && !accompanimentBtnGO.GetComponent<AudioSource>().isPlaying ) 
                accompanimentBtnGO.GetComponent<AudioSource>().Play();

            if (guzheng01BtnGO.GetComponent<AudioSource>().clip != null  && !guzheng01BtnGO.GetComponent<AudioSource>().isPlaying ) 
                guzheng01BtnGO.GetComponent<AudioSource>().Play();

            if (guzheng02BtnGO.GetComponent<AudioSource>().clip != null  && !guzheng02BtnGO.GetComponent<AudioSource>().isPlaying ) 
                guzheng02BtnGO.GetComponent<AudioSource>().Play();
        }

        /// <summary>
        /// While the pop panel is hidden, the bar follows the accompaniment whenever it has a clip,
        /// even when it is stopped at time 0; while the panel is shown, the bar stays reset.
        /// </summary>
        void CheckIsPlayingSound()
        {
            if (! LH_Knowledge_FinishBtnScript.panelOfPop.activeSelf )
            {
                if (accompanimentBtnGO.GetComponent<AudioSource>().clip != null)
                {
                    isPlayingSound = true;
                    MovePlayBarPositionAndUpdatePlayTime();
                }
                else
                {
                    isPlayingSound = false;
                }
            }
            else
            {
                isPlayingSound = false;
                InitPlayBarPosition();
            }			
        }

        void InitPlayBarPosition()
        {
            playRedBarGO.transform.localPosition = new Vector3(-4.3f,0,0);
            playTimeTextGO.GetComponent<TextMesh>().text = "00:00";
        }

        void MovePlayBarPositionAndUpdatePlayTime()
        {
            // Example: 30 s into a 120 s clip gives 0.25, so x = -4.3 + 4.3 × 0.25 = -3.225; the
            // bar reaches 0 at the end of the clip.
            currentPlayPoint = accompanimentBtnGO.GetComponent<AudioSource>().time/accompanimentBtnGO.GetComponent<AudioSource>().clip.length;
            playRedBarGO.transform.localPosition = new Vector3(-4.3f + (8.6f/2)*currentPlayPoint,0,0);
            // The cast applies to time before dividing: 75.9 s becomes 75 and is shown as 01:15.
            playTimeTextGO.GetComponent<TextMesh>().text = string.Format("{0:00}:{1:00}",(int)accompanimentBtnGO.GetComponent<AudioSource>().time/60,(int)accompanimentBtnGO.GetComponent<AudioSource>().time%60 );
        }

        /// <summary>
        /// Called every frame while the accompaniment has a clip and shitingState isn't 1; it
        /// counts as the end a null clip, a time within 0.02 s of the clip length, or the toggle
        /// being on while the source has stopped.
        /// </summary>
        void IsPlayingOver()
        {
            // While the toggle is on, a backing track that stopped has ended too: a frame slower
            // than 0.02 s can pass the end, and then time is back at 0.
            if (accompanimentBtnGO.GetComponent<AudioSource>().clip == null )
            {
                isSoundPlayingOver = true;
                Debug.Log("Clip of Audio Source is null!!!");
            }
            else if (Mathf.Abs(accompanimentBtnGO.GetComponent<AudioSource>().time - accompanimentBtnGO.GetComponent<AudioSource>().clip.length) <= 0.02f
                || (GetComponent<LH_ToggleScript>().IsToggleOn && !accompanimentBtnGO.GetComponent<AudioSource>().isPlaying))
            {
                isSoundPlayingOver = true;

                // With no recording, it shows the notice panel with a record-first message and
                // switches the toggle off; the next frame's off branch then restores the play
                // sprite and stops recording.
                if ( clip_record == null )
                {
                    if (! LH_Knowledge_InitElement.onoff_noticeShowHideGO.activeSelf)
                    {
                        LH_Knowledge_InitElement.onoff_noticeShowHideGO.SetActive(true);
                    }

                    LH_Knowledge_InitElement.onoff_noticeShowHideGO.transform.GetChild(0).GetComponent<TextMesh>().text = "未录制音频，请先录音。";

                    GetComponent<LH_ToggleScript>().IsToggleOn = false;	//播放完毕，弹出提示框的时候将按钮设置为抬起状态
                    accompanimentBtnGO.GetComponent<AudioSource>().Stop();
                    guzheng01BtnGO.GetComponent<AudioSource>().Stop();
                    guzheng02BtnGO.GetComponent<AudioSource>().Stop();
                }

                else
                {
                    // isPopPanelOfPop keeps the panel from reopening on every frame after the
                    // first end; in this code only Init resets it.
                    if ( !isPopPanelOfPop )
                    {
                        FinishPlayingPopPanelOfPop();
                    }
                }
            }

            else
            {
                isSoundPlayingOver = false;
            }
        }

        /// <summary>
        /// StopRecordSound runs first so clip_record is trimmed before its length is read; a 12.3 s
        /// take is stored as "13". Then the tracks stop, the toggle turns off, and the pop panel
        /// opens with the recording on its play toggle.
        /// </summary>
        void FinishPlayingPopPanelOfPop()	//弹出标签播放面板
        {
            StopRecordSound();
            LH_GlobalParagram.playtime_currentRecordClip = Mathf.Ceil(clip_record.length).ToString();	//	完整数据时长，小数向上取整

            StopSound();			//播放完成后停止原先的播放
            GetComponent<LH_ToggleScript>().IsToggleOn = false;
            LH_Knowledge_FinishBtnScript.panelOfPop.SetActive(true);

            isPopPanelOfPop = true;
            LH_Knowledge_FinishBtnScript.pop_toggleOfPlayGO.GetComponent<AudioSource>().clip = clip_record;

        }

        /// <summary>
        /// Runs through Invoke 0.09 s after the toggle turns on; it stamps the start time only if
        /// nothing has set it yet, then stores RecordMic's result in clip_record.
        /// </summary>
        void StartRecordSound()
        {
            if (LH_GlobalParagram.time_startRecord == 0)
            {
                LH_GlobalParagram.time_startRecord = Time.timeSinceLevelLoad;
            }

            clip_record = RecordMic.StartRecord(clip_record,600);
        }
		
        /// <summary>
        /// The guard limits the trim to once per take: time_stopRecord becomes nonzero here and is
        /// zeroed again only when the toggle next turns on. It also needs a start time and an
        /// existing recording.
        /// </summary>
        void StopRecordSound()
        {

            RecordMic.StopRecord();

            if (LH_GlobalParagram.time_stopRecord == 0 && LH_GlobalParagram.time_startRecord != 0 && clip_record != null )
            {
                LH_GlobalParagram.time_stopRecord = Time.timeSinceLevelLoad;	//计算录音时间:录下来片段的时间

                LH_GlobalParagram.time_recordSpend = LH_GlobalParagram.time_stopRecord - LH_GlobalParagram.time_startRecord;

                AudioClip clip_inputData = clip_record;			//	整个录音片段
                float lengths = clip_inputData.length;
                float samples = clip_inputData.samples;
                // The sample rate is derived as the whole clip's samples per second; for example,
                // 441000 samples over 10 s gives 44100, and a 2.5 s take then copies 110250
                // samples into a new one-channel clip.
                float sampleRate = samples/lengths;

                float[] data_input = new float[(int)(sampleRate * LH_GlobalParagram.time_recordSpend)];

                clip_inputData.GetData(data_input,0);		//得到录音片段数据
                clip_record = AudioClip.Create("RecordedSound",(int)(LH_GlobalParagram.time_recordSpend * sampleRate),1,44100,false,false);
                clip_record.SetData(data_input,0);
            }
        }
            

        /// <summary>
        /// Blocks the calling frame in a busy loop until the file loads or the timeout in real
        /// seconds passes; the result is left in clip, null on failure.
        /// </summary>
        void WWWLoadClip(string filepathLoad, float timeout, AudioType audiotype = AudioType.OGGVORBIS)
        {
            // Cleared first so that a failed or timed-out load never leaves the previous track's
            // clip in place.
            clip = null;
			
            WWW www = new WWW(filepathLoad);
            float timeStart = Time.realtimeSinceStartup;
            // The loop polls isDone without yielding, so the frame and its rendering wait until
            // the load finishes or the timeout passes.
            while (Time.realtimeSinceStartup < timeStart + timeout)
            {
                if (www.isDone)
                {
                    if (www.error == null)
                    {
                        Debug.Log("www is success...");
                        clip = www.GetAudioClip(false,false,audiotype);
						
                    }
                    else
                    {
                        Debug.Log ("网络异常 www.error = " + www.error);
                    }
                    www.Dispose();
                    return ;
                }
            }
            Debug.Log ("网络超时 www.error = " + www.error);
            www.Dispose();
        }
	
    }

}
