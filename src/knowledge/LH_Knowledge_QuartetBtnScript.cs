/*
 * Stops recording and the backing tracks when its 3D button fires, then trims the shared recorded
 * clip to the span actually recorded. The button is tinted grey while LH_3DButtonScript reports
 * IsSwitch == 1. On a press, the three backing sources stop and the ToggleOfPlay and
 * ToggleOfShiting toggles are switched off. StopRecordSound then ends capture and trims the clip,
 * and IsDoSth is cleared so each press is handled once.
 */
using UnityEngine;

namespace knowledge
{
    [RequireComponent(typeof(LH_3DButtonScript))]
    public class LH_Knowledge_QuartetBtnScript : MonoBehaviour
    {
        public Sprite Normal_QuartetSp;

        GameObject accompanimentBtnGO;
        GameObject guzheng01BtnGO;
        GameObject guzheng02BtnGO;

        GameObject playPracticeSoundToggle;

        Transform childTrans_sprite;
        GameObject shitingBtnGO;

        Color c;

        // Use this for initialization
        void Start()
        {
            Init();
        }

        void Init()
        {
            GetComponent<SpriteRenderer>().sprite = Normal_QuartetSp;

            accompanimentBtnGO = GameObject.Find("PanelOfRightDown/ToggleOfAccompaniment");

            guzheng01BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng1");
            guzheng02BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng2");

            playPracticeSoundToggle = GameObject.Find("PanelOfRightUp/ToggleOfPlay");

            shitingBtnGO = GameObject.Find("PanelOfRightUp/ToggleOfShiting");

            c = new Color(255f, 255f, 255f, 255f);
        }

        // Update is called once per frame
        void Update()
        {
            DoSwitchSp();
            DoQuartet();
        }

        void DoSwitchSp()
        {
            if (GetComponent<LH_3DButtonScript>().IsSwitch != 1)
            {
                c.r = 255f;
                c.g = 255f;
                c.b = 255f;

                GetComponent<SpriteRenderer>().color = c;
            }
            else
            {
                // 200 / 255 is about 0.78 per channel, a grey tint.
                c.r = 200f / 255f;
                c.g = 200f / 255f;
                c.b = 200f / 255f;

                GetComponent<SpriteRenderer>().color = c;
            }
        }

        void DoQuartet()
        {
            if (GetComponent<LH_3DButtonScript>().IsDoSth)
            {
                accompanimentBtnGO.GetComponent<AudioSource>().Stop();

                guzheng01BtnGO.GetComponent<AudioSource>().Stop();

                guzheng02BtnGO.GetComponent<AudioSource>().Stop();

                playPracticeSoundToggle.GetComponent<LH_ToggleScript>().IsToggleOn = false;

                shitingBtnGO.GetComponent<LH_ToggleScript>().IsToggleOn = false;

                StopRecordSound();
                
                GetComponent<LH_3DButtonScript>().IsDoSth = false;
            }
        }

        void StopRecordSound()
        {
            RecordMic.StopRecord();

            // Trims once per take: the stop time must still be 0 with a start time set, and
            // setting the stop time below makes repeat presses leave the clip alone.
            if (LH_GlobalParagram.time_stopRecord == 0 && LH_GlobalParagram.time_startRecord != 0
                && LH_Knowledge_PlayPracticeSoundScript.clip_record != null)
            {//clip of AudioSource is not null
                LH_GlobalParagram.time_stopRecord = Time.timeSinceLevelLoad;

                LH_GlobalParagram.time_recordSpend = LH_GlobalParagram.time_stopRecord - LH_GlobalParagram.time_startRecord;

                AudioClip take = LH_Knowledge_PlayPracticeSoundScript.clip_record;

                float lengthOfSecond = take.length;
                float samplesLength = take.samples;
                // Samples per second are derived from the clip: 441000 samples over 10 s gives
                // 44100.
                float sampleRate = samplesLength / lengthOfSecond;
                // The buffer covers only the recorded span from the clip's start: 44100 per second
                // for 3.5 s gives 154350 samples.
                float[] samples = new float[(int)(sampleRate * LH_GlobalParagram.time_recordSpend)];
                take.GetData(samples, 0);

                // The trimmed samples go into a new mono clip at 44100 Hz that replaces the shared
                // one.
                LH_Knowledge_PlayPracticeSoundScript.clip_record = AudioClip.Create("RecordedSound", (int)(LH_GlobalParagram.time_recordSpend * sampleRate), 1, 44100, false, false);
                LH_Knowledge_PlayPracticeSoundScript.clip_record.SetData(samples, 0);
            }
        }
    }
}
