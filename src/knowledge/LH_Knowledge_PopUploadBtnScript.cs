/*
 * Uploads the current recorded take as MP3 when its 3D button fires and records the outcome in the
 * local record list. A press with a non-empty take stops all playback. If the take is not yet
 * uploaded (-1), UploadSoundFile shows a waiting overlay, encodes the clip, builds the request
 * address in shared state and starts LH_MyThread on a worker thread, noting the start time. On
 * each frame without a press, UpdateLocalDataBaseWhenUploadOver polls the shared finish flag,
 * parses the JSON reply into success or failure, updates the record list and hides the overlay, or
 * gives up after time_waitUpload seconds.
 */
using UnityEngine;

namespace knowledge
{
    [RequireComponent(typeof(LH_3DButtonScript))]
    public class LH_Knowledge_PopUploadBtnScript : MonoBehaviour
    {
        public Sprite Normal_UploadSp;
        public Sprite PressDown_UploadSp;

        const string url_upload = "http://upload.example/app/upload.php";

        /// <summary>
        /// Kept so the poll step can abort it on a reply or a timeout.
        /// </summary>
        System.Threading.Thread uploadThread;

        Transform childTrans_sprite;
        GameObject pop_toggleOfPlayGO;
        GameObject accompanimentBtnGO;
        GameObject guzheng01BtnGO;
        GameObject guzheng02BtnGO;

        /// <summary>
        /// -1 means no upload is pending; otherwise it holds the timeSinceLevelLoad at which the
        /// worker started.
        /// </summary>
        float time_startUpload = 0.0f;
        /// <summary>
        /// Timeout in seconds, set to 5 in Init.
        /// </summary>
        float time_waitUpload = 0.0f;//只要大于0就好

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
            GetComponentInChildren<SpriteRenderer>().sprite = Normal_UploadSp;

            // Holds the bare address until UploadSoundFile overwrites it with the full query.
            LH_GlobalParagram.url_soundMp3Upload = url_upload;

            childTrans_sprite = GetComponent<Transform>().GetChild(0);
            accompanimentBtnGO = GameObject.Find("PanelOfRightDown/ToggleOfAccompaniment");

            guzheng01BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng1");
            guzheng02BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng2");

            time_waitUpload = 5.0f;
            time_startUpload = -1;
        }

        // Update is called once per frame
        void Update()
        {
            DoSwitchSp();
            DoUpload();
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

        void DoUpload()
        {
            if (GetComponent<LH_3DButtonScript>().IsDoSth)
            {
                if (LH_Knowledge_PlayPracticeSoundScript.clip_record != null
                && LH_Knowledge_PlayPracticeSoundScript.clip_record.length > 0.0f)
                {

                    pop_toggleOfPlayGO.GetComponent<LH_ToggleScript>().IsToggleOn = false;

                    pop_toggleOfPlayGO.GetComponent<AudioSource>().Stop();

                    accompanimentBtnGO.GetComponent<AudioSource>().Stop();

                    guzheng01BtnGO.GetComponent<AudioSource>().Stop();

                    guzheng02BtnGO.GetComponent<AudioSource>().Stop();


                    // -1 means not uploaded; 1 only gets a notice, and any other value does
                    // nothing beyond stopping playback.
                    if (LH_GlobalParagram.isUpload_currentRecordClip == -1)
                    {
                        Debug.Log("...upload...");
                        UploadSoundFile();
                    }
                    else if (LH_GlobalParagram.isUpload_currentRecordClip == 1)
                    {
                        LH_Knowledge_InitElement.onoff_noticeShowHideGO.transform.GetChild(0).GetComponent<TextMesh>().text = "已上传。";
                        if (LH_Knowledge_InitElement.onoff_noticeShowHideGO.activeSelf == false)
                        {
                            LH_Knowledge_InitElement.onoff_noticeShowHideGO.SetActive(true);
                        }
                    }
                }

                GetComponent<LH_3DButtonScript>().IsDoSth = false;
            }
            else
            {
                // Polling runs on every frame except the one that handles a press.
                UpdateLocalDataBaseWhenUploadOver();
            }
        }

        void UploadSoundFile()
        {
            // The overlay stays up until a reply or the timeout hides it.
            LH_GlobalParagram.huanchong_GO.GetComponent<LH_HuanChong>().enabled = true;
            LH_GlobalParagram.huanchong_GO.SetActive(true);

            //数据转换
            LH_GlobalParagram.byte_clipToMp3 = RecordMic.ConvertWaveClipToMp3byteArrayFile(LH_Knowledge_PlayPracticeSoundScript.clip_record, 128);

            Debug.Log("byte_clipToMp3 = " + LH_GlobalParagram.byte_clipToMp3.Length);

            //执行传输线程
            LH_MyThread uploader;
            // Query values are appended as they stand: sound 12, user 7 and playtime 30 give
            // ?filename=12.mp3&sid=7&playtime=30.
            LH_GlobalParagram.url_soundMp3Upload = url_upload
                + "?filename=" + LH_GlobalParagram.currentSoundID + ".mp3"
                + "&sid=" + LH_GlobalParagram.userID
                + "&playtime=" + LH_GlobalParagram.playtime_currentRecordClip;

            LH_GlobalParagram.uploadTime_currentRecordClip = System.DateTime.Now.ToString("yyyyMMddHHmmss");
            // The name format is user#sound#time.mp3, using the upload timestamp set just above.
            LH_GlobalParagram.filepath_soundMp3Save = LH_GlobalParagram.userID + "#" + LH_GlobalParagram.currentSoundID + "#" + LH_GlobalParagram.uploadTime_currentRecordClip + ".mp3";

            uploader = new LH_MyThread("UploadMp3Thread");
            // Every shared value above is set before the worker starts.
            uploadThread = new System.Threading.Thread(new System.Threading.ThreadStart(uploader.Run));
            uploadThread.Start();
            uploadThread.IsBackground = true;

            // Starts the timeout clock checked in the poll step.
            time_startUpload = Time.timeSinceLevelLoad;
        }

        void UpdateLocalDataBaseWhenUploadOver()
        {
            //修改本地数据库记录
            if (LH_GlobalParagram.isOver_UploadThread == 1)
            {
                // A finish flag of 1 means a reply is in http_response; clearing the timer here
                // keeps the timeout branch below from also firing this frame.
                uploadThread.Abort();
                time_startUpload = -1;
                Debug.Log("http_response = " + LH_GlobalParagram.http_response);

                LitJson.JsonData json = LitJson.JsonMapper.ToObject(LH_GlobalParagram.http_response);
                string str_uploadSoundName = string.Empty;
                // Any code other than "0" counts as a failure.
                if (json["code"].ToString() == "0")
                {//上传成功
                    LH_GlobalParagram.isUpload_currentRecordClip = 1;
                    LH_Knowledge_InitElement.onoff_noticeShowHideGO.transform.GetChild(0).GetComponent<TextMesh>().text = "上传成功。";
                    if (LH_Knowledge_InitElement.onoff_noticeShowHideGO.activeSelf == false)
                    {
                        LH_Knowledge_InitElement.onoff_noticeShowHideGO.SetActive(true);
                    }

                    // A reply without songName keeps the stored name.
                    if (json.ContainsKey("songName"))
                    {
                        str_uploadSoundName = json["songName"].ToString();
                    }
                }
                else
                {//上传失败
                    // Failure resets the take to -1, so a later press uploads again.
                    LH_GlobalParagram.isUpload_currentRecordClip = -1;
                    LH_Knowledge_InitElement.onoff_noticeShowHideGO.transform.GetChild(0).GetComponent<TextMesh>().text = "上传失败，请稍后重试。";
                    if (LH_Knowledge_InitElement.onoff_noticeShowHideGO.activeSelf == false)
                    {
                        LH_Knowledge_InitElement.onoff_noticeShowHideGO.SetActive(true);
                    }
                }

                // The record is located by the WAV path from the last save.
                FW_LoadingNewScript.UpdataRecordList(
                    LH_GlobalParagram.filepath_soundWaveSave,
                    LH_GlobalParagram.isUpload_currentRecordClip,
                    LH_GlobalParagram.uploadTime_currentRecordClip,
                    str_uploadSoundName);

                // Resetting the flag keeps this reply from being handled again next frame.
                LH_GlobalParagram.isOver_UploadThread = -1;

                LH_GlobalParagram.huanchong_GO.SetActive(false);
            }

            if (time_startUpload != -1)
            {
                // With the 5 s wait, an upload started at 10.0 s fails on the first frame after
                // 15.0 s if no reply has been flagged.
                if (Time.timeSinceLevelLoad - time_startUpload > time_waitUpload)
                {
                    uploadThread.Abort();
                    LH_GlobalParagram.isUpload_currentRecordClip = -1;
                    LH_Knowledge_InitElement.onoff_noticeShowHideGO.transform.GetChild(0).GetComponent<TextMesh>().text = "上传失败，请稍后重试。";
                    if (LH_Knowledge_InitElement.onoff_noticeShowHideGO.activeSelf == false)
                    {
                        LH_Knowledge_InitElement.onoff_noticeShowHideGO.SetActive(true);
                    }

                    FW_LoadingNewScript.UpdataRecordList(
                        LH_GlobalParagram.filepath_soundWaveSave,
                        LH_GlobalParagram.isUpload_currentRecordClip,
                        LH_GlobalParagram.uploadTime_currentRecordClip,
                        string.Empty);

                    // Clears the flag here and the timer below, so neither branch runs again until
                    // the next upload.
                    LH_GlobalParagram.isOver_UploadThread = -1;

                    LH_GlobalParagram.huanchong_GO.SetActive(false);

                    time_startUpload = -1;
                }
            }
        }
    }
}
