/*
 * Saves the current recorded take as a WAV file and adds it to the record list when its 3D button
 * fires. A press acts only if the shared recorded clip exists and has a positive length, and it
 * first stops the pop-up playback and the three backing sources. If the take is marked unsaved
 * (-1), it picks a free file path, writes the file, adds a list entry, shows a notice and marks
 * the take saved (1). A take already marked 1 only gets a notice. The button's first child shrinks
 * to 0.8 while pressed.
 */
using UnityEngine;

namespace knowledge
{
    [RequireComponent(typeof(LH_3DButtonScript))]
    public class LH_Knowledge_PopSaveBtnScript : MonoBehaviour
    {
        public Sprite Normal_SaveSp;
        public Sprite PressDown_SaveSp;

        Transform childTrans_sprite;

        GameObject pop_toggleOfPlayGO;
        GameObject accompanimentBtnGO;
        GameObject guzheng01BtnGO;
        GameObject guzheng02BtnGO;

        void Awake()
        {
            pop_toggleOfPlayGO = GameObject.Find("PanelOfPop/ToggleOfPlay");
        }

        // Use this for initialization
        void Start()
        {
            Init();
        }

        void Init()
        {
            GetComponentInChildren<SpriteRenderer>().sprite = Normal_SaveSp;

            childTrans_sprite = GetComponent<Transform>().GetChild(0);

            accompanimentBtnGO = GameObject.Find("PanelOfRightDown/ToggleOfAccompaniment");

            guzheng01BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng1");
            guzheng02BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng2");
        }

        // Update is called once per frame
        void Update()
        {
            DoSwitchSp();
            DoSave();
        }

        void DoSwitchSp()
        {
            if (GetComponent<LH_3DButtonScript>().IsSwitch == 1)
            {
                if (childTrans_sprite.localScale.x != 0.8f && childTrans_sprite.localScale.y != 0.8f)
                {//sca按钮切换大小和图片 维度改变
                    childTrans_sprite.localScale = new Vector3(0.8f, 0.8f, 1);//改变大小
                }
            }
            else
            {
                if (childTrans_sprite.localScale.x != 1.0f && childTrans_sprite.localScale.y != 1.0f)
                {//还原按钮切换大小和图片 维度改变
                    childTrans_sprite.localScale = new Vector3(1, 1, 1);//old
                }
            }
        }

        void DoSave()
        {
            if (GetComponent<LH_3DButtonScript>().IsDoSth)
            {
                // A missing or empty take is ignored, but IsDoSth is still cleared below, so the
                // press is consumed.
                if (LH_Knowledge_PlayPracticeSoundScript.clip_record != null
                    && LH_Knowledge_PlayPracticeSoundScript.clip_record.length > 0.0f)
                {

                    pop_toggleOfPlayGO.GetComponent<LH_ToggleScript>().IsToggleOn = false;

                    pop_toggleOfPlayGO.GetComponent<AudioSource>().Stop();

                    accompanimentBtnGO.GetComponent<AudioSource>().Stop();

                    guzheng01BtnGO.GetComponent<AudioSource>().Stop();

                    guzheng02BtnGO.GetComponent<AudioSource>().Stop();


                    // -1 means unsaved and 1 means saved; any other value leaves the press with
                    // nothing beyond stopping playback.
                    if (LH_GlobalParagram.isSave_currentRecordClip == -1)
                    {
                        Debug.Log("...save...");
                        //修改录音列表
                        LH_GlobalParagram.saveTime_currentRecordClip = System.DateTime.Now.ToString("yyyyMMddHHmmss");
                        Debug.Log("currentSoundID = " + LH_GlobalParagram.currentSoundID);
                        // The file name joins user ID, save timestamp and sound ID with no
                        // separators, inside the WaveSave folder of the date path.
                        LH_GlobalParagram.filepath_soundWaveSave = FW_StandScript.GetDatePath() + "/WaveSave/" + LH_GlobalParagram.userID + LH_GlobalParagram.saveTime_currentRecordClip + LH_GlobalParagram.currentSoundID + ".wav";

                        //存储出错解决方法，避免保存的同名文件
                        int nSuffix = 0;
                        // Each retry rebuilds from the base name, so taken names go name.wav,
                        // name(0).wav, name(1).wav and so on until one is free.
                        while (System.IO.File.Exists(LH_GlobalParagram.filepath_soundWaveSave))
                        {
                            LH_GlobalParagram.filepath_soundWaveSave = FW_StandScript.GetDatePath() + "/WaveSave/" + LH_GlobalParagram.userID + LH_GlobalParagram.saveTime_currentRecordClip + LH_GlobalParagram.currentSoundID + "(" + nSuffix + ").wav";
                            nSuffix++;
                        }

                        // The file is written after the path is settled, and the list entry below
                        // uses that same final path.
                        SaveRecordSoundWave();

                        Debug.Log("LH_GlobalParagram.playtime_currentRecordClip = " + LH_GlobalParagram.playtime_currentRecordClip);
                        // The name field is built as the sound ID followed by the guzheng name in
                        // brackets; the upload state and time are passed as they stand for this
                        // take.
                        FW_LoadingNewScript.AddRecordList(
                            LH_GlobalParagram.filepath_soundWaveSave,
                            LH_GlobalParagram.accompaniment_LoadPath,
                            LH_GlobalParagram.guzhengone_LoadPath,
                            LH_GlobalParagram.guzhengtwo_LoadPath,
                            LH_GlobalParagram.isUpload_currentRecordClip,
                            LH_GlobalParagram.uploadTime_currentRecordClip,
                            LH_GlobalParagram.playtime_currentRecordClip,
                            LH_GlobalParagram.currentSoundID + "(" + LH_GlobalParagram.currentGuzhengXName + ")",
                            LH_GlobalParagram.currentSoundName,
                            LH_GlobalParagram.saveTime_currentRecordClip);

                        // The notice object is reused: its first child's text is replaced, then
                        // the notice is shown if hidden.
                        LH_Knowledge_InitElement.onoff_noticeShowHideGO.transform.GetChild(0).GetComponent<TextMesh>().text = "保存成功。";
                        if (LH_Knowledge_InitElement.onoff_noticeShowHideGO.activeSelf == false)
                        {
                            LH_Knowledge_InitElement.onoff_noticeShowHideGO.SetActive(true);
                        }

                        // Once the take is marked 1, later presses only show the already-saved
                        // notice.
                        LH_GlobalParagram.isSave_currentRecordClip = 1;
                    }
                    else if (LH_GlobalParagram.isSave_currentRecordClip == 1)
                    {
                        LH_Knowledge_InitElement.onoff_noticeShowHideGO.transform.GetChild(0).GetComponent<TextMesh>().text = "已保存。";
                        if (LH_Knowledge_InitElement.onoff_noticeShowHideGO.activeSelf == false)
                        {
                            LH_Knowledge_InitElement.onoff_noticeShowHideGO.SetActive(true);
                        }
                    }
                }

                // Cleared whether or not a take existed, so each press is handled once.
                GetComponent<LH_3DButtonScript>().IsDoSth = false;
            }
        }

        void SaveRecordSoundWave()
        {
            Debug.Log("filepath_soundWaveSave = " + LH_GlobalParagram.filepath_soundWaveSave);

            Debug.Log("clip_record = " + LH_Knowledge_PlayPracticeSoundScript.clip_record.length);

            // Relies on DoSave having checked clip_record and settled the path.
            RecordMic.SaveRecord(LH_Knowledge_PlayPracticeSoundScript.clip_record, RecordMic.EncodeFormat.Wave, LH_GlobalParagram.filepath_soundWaveSave);
        }
    }
}
