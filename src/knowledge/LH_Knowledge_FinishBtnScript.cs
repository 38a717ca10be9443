/*
 * Drives the finish button of recording practice: each frame it tints the sprite grey while
 * LH_3DButtonScript reports IsSwitch == 1, and handles a click flagged by IsDoSth. On a click it
 * stops the three backing tracks and either shows the notice popup asking for a recording, or, for
 * a clip longer than zero, resets the take's upload and save globals in LH_GlobalParagram, trims
 * the recorded clip and opens the pop panel to play it. The recorded clip and the notice object
 * come from static fields of LH_Knowledge_PlayPracticeSoundScript and LH_Knowledge_InitElement, so
 * a click relies on those being set first.
 */
using UnityEngine;
namespace knowledge
{
    [RequireComponent(typeof(LH_3DButtonScript))]
    public class LH_Knowledge_FinishBtnScript : MonoBehaviour
    {
        public Sprite Normal_FinishSp;
        public static GameObject panelOfPop;
        public static GameObject pop_toggleOfPlayGO;
        public GameObject panelRightUp_toggleOfPlayGO;
        GameObject accompanimentBtnGO;
        GameObject guzheng01BtnGO;
        GameObject guzheng02BtnGO;
        Transform childTrans_sprite;
        GameObject soundName_3DText;
        /// <summary>
        /// Reused every frame so that only its rgb channels change; its alpha keeps the value set
        /// in Init.
        /// </summary>
        Color c;
        void Start()
        {
            Init();
        }
        private void Init()
        {
            GetComponent<SpriteRenderer>().sprite = Normal_FinishSp;
            // GameObject.Find returns only active objects, so the pop panel and its children are
            // looked up here before the panel is deactivated; doing the deactivation first would
            // leave these lookups null.
            panelOfPop = GameObject.Find("PanelOfPop");
            soundName_3DText = GameObject.Find("PanelOfPop/TextOfSoundName");
            pop_toggleOfPlayGO = GameObject.Find("PanelOfPop/ToggleOfPlay");
            panelOfPop.SetActive(false);
            // Keeps the other script's flag in step with the panel just hidden.
            LH_Knowledge_PlayPracticeSoundScript.isPopPanelOfPop = false;
            panelRightUp_toggleOfPlayGO = GameObject.Find("PanelOfRightUp/ToggleOfPlay");
            accompanimentBtnGO = GameObject.Find("PanelOfRightDown/ToggleOfAccompaniment");
            guzheng01BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng1");
            guzheng02BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng2");
            c = new Color(255f, 255f, 255f, 255f);
        }
        void Update()
        {
            DoSwitchSp();
            DoFinish();
        }
        private void DoSwitchSp()
        {
            // The colour is written every frame, so the tint follows the button state with no
            // separate event.
            if (GetComponent<LH_3DButtonScript>().IsSwitch != 1)
            {
                c.r = 255f; c.g = 255f; c.b = 255f;
                GetComponent<SpriteRenderer>().color = c;
            }
            else
            {
                // 159/255 is about 0.62 per channel, a mid grey tint while the button is switched.
                c.r = 159f / 255f; c.g = 159f / 255f; c.b = 159f / 255f;
                GetComponent<SpriteRenderer>().color = c;
            }
        }
        private void DoFinish()
        {
            // IsDoSth is a one-shot request and is cleared at the end whatever branch runs, so one
            // click is handled once; a clip of length zero matches neither branch and only clears
            // the flag.
            if (!GetComponent<LH_3DButtonScript>().IsDoSth) { return; }
            if (LH_Knowledge_PlayPracticeSoundScript.clip_record == null)
            {
                // The notice object is the static set in LH_Knowledge_InitElement.Start; the
                // message asks the user to record first.
                if (LH_Knowledge_InitElement.onoff_noticeShowHideGO.activeSelf != true) { LH_Knowledge_InitElement.onoff_noticeShowHideGO.SetActive(true); }
                LH_Knowledge_InitElement.onoff_noticeShowHideGO.transform.GetChild(0).GetComponent<TextMesh>().text = "未录制音频，请先录音。";
                panelRightUp_toggleOfPlayGO.GetComponent<LH_ToggleScript>().IsToggleOn = false;
                accompanimentBtnGO.GetComponent<AudioSource>().Stop();
                guzheng01BtnGO.GetComponent<AudioSource>().Stop();
                guzheng02BtnGO.GetComponent<AudioSource>().Stop();
            }
            else if (LH_Knowledge_PlayPracticeSoundScript.clip_record.length > 0.0f)
            {
                panelRightUp_toggleOfPlayGO.GetComponent<LH_ToggleScript>().IsToggleOn = false;
                accompanimentBtnGO.GetComponent<AudioSource>().Stop();
                guzheng01BtnGO.GetComponent<AudioSource>().Stop();
                guzheng02BtnGO.GetComponent<AudioSource>().Stop();
                // -1 and null clear the upload and save state of the current take before the new
                // result is shown.
                LH_GlobalParagram.isUpload_currentRecordClip = -1;
                LH_GlobalParagram.isSave_currentRecordClip = -1;
                LH_GlobalParagram.uploadTime_currentRecordClip = null;
                LH_GlobalParagram.saveTime_currentRecordClip = null;
                LH_GlobalParagram.filepath_soundWaveSave = null;
                LH_GlobalParagram.url_soundMp3Upload = null;
                LH_GlobalParagram.filepath_soundMp3Save = null;
                LH_GlobalParagram.isOver_UploadThread = -1;
                // Runs before the play time is read, so the time comes from the trimmed clip: a
                // length of 3.2 s gives Ceil 4, stored as "4".
                StopRecordSound();
                LH_GlobalParagram.playtime_currentRecordClip = Mathf.Ceil(LH_Knowledge_PlayPracticeSoundScript.clip_record.length).ToString();
                Finish();
            }
            GetComponent<LH_3DButtonScript>().IsDoSth = false;
        }
        private void Finish()
        {
            soundName_3DText.GetComponent<TextMesh>().text = LH_GlobalParagram.currentSoundName;
            panelOfPop.SetActive(true);
            // The pop toggle's AudioSource gets the clip as it stands after trimming.
            pop_toggleOfPlayGO.GetComponent<AudioSource>().clip = LH_Knowledge_PlayPracticeSoundScript.clip_record;
        }
        private void StopRecordSound()
        {
            RecordMic.StopRecord();
            // Trims only when a start time was recorded and no stop time yet; once time_stopRecord
            // is set, later clicks skip this block until something resets it to zero.
            if (LH_GlobalParagram.time_stopRecord == 0f && LH_GlobalParagram.time_startRecord != 0f)
            {
                LH_GlobalParagram.time_stopRecord = Time.timeSinceLevelLoad;
                LH_GlobalParagram.time_recordSpend = LH_GlobalParagram.time_stopRecord - LH_GlobalParagram.time_startRecord;
                AudioClip take = LH_Knowledge_PlayPracticeSoundScript.clip_record;
                float lengthOfSecond = take.length;
                float sampleCount = take.samples;
                // Samples per second of the recorded clip: 441000 samples over 10 s gives 44100.
                float rate = sampleCount / lengthOfSecond;
                // With rate 44100 and 3.2 s spent recording, the buffer holds 141120 samples, the
                // head of the recording.
                float[] firstData = new float[(int)(rate * LH_GlobalParagram.time_recordSpend)];
                take.GetData(firstData, 0);
                // Replaces the shared clip with a new mono 44100 Hz clip sized to the time
                // actually spent recording.
                LH_Knowledge_PlayPracticeSoundScript.clip_record = AudioClip.Create("RecordedSound", (int)(LH_GlobalParagram.time_recordSpend * rate), 1, 44100, false, false);
                LH_Knowledge_PlayPracticeSoundScript.clip_record.SetData(firstData, 0);
            }
        }
    }
}
