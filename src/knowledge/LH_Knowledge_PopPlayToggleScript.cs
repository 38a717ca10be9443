/*
 * Plays back a recorded take from the pop-up panel, driven every frame by the on/off state of the
 * LH_ToggleScript on the same object. Update first tests whether the take has ended and, if so,
 * stops this source, the accompaniment and both guzheng sources and switches the toggle off. It
 * then moves the white progress bar and time text while a clip is loaded. Last, it matches the
 * button sprite to the toggle and plays or pauses all four sources together. The bar and text are
 * found in Awake, the three backing buttons in Init from Start.
 */
using UnityEngine;

namespace knowledge
{
    [RequireComponent(typeof(LH_ToggleScript))]
    [RequireComponent(typeof(AudioSource))]
    public class LH_Knowledge_PopPlayToggleScript : MonoBehaviour
    {
        public Sprite Normal_PlaySp;
        public Sprite PressDown_PauseSp;

        /// <summary>
        /// The three backing-button objects and their AudioSource are dereferenced every frame
        /// without null checks, so each path must resolve to an object carrying one.
        /// </summary>
        GameObject pop_playWhiteBarGO;
        GameObject pop_playTimeTextGO;
        GameObject accompanimentBtnGO;
        GameObject guzheng01BtnGO;
        GameObject guzheng02BtnGO;

        bool isPlayOver;//是否已经播放结束

        /// <summary>
        /// Played fraction of the clip, from 0 at the start to 1 at the end, recomputed each frame
        /// in MovePopPlayWhiteBarPositionAndUpdatePlayTime.
        /// </summary>
        float currentPlayPoint = 0.0f;

        void Awake()
        {
            // GameObject.Find returns only active objects, so the pop panel must be active when
            // this component wakes.
            pop_playWhiteBarGO = GameObject.Find("PanelOfPop/PanelOfPlay/SpriteOfWhiteBar");
            pop_playTimeTextGO = GameObject.Find("PanelOfPop/PanelOfPlay/TextOfPlayTime");
        }

        // Use this for initialization
        void Start()
        {
            Init();
        }

        void Init()
        {
            // Starts off, with the play sprite, so nothing plays until the toggle is switched on.
            GetComponent<LH_ToggleScript>().IsToggleOn = false;
            GetComponentInChildren<SpriteRenderer>().sprite = Normal_PlaySp;

            InitPopPlayWhiteBarPositionAndPlayTime();

            accompanimentBtnGO = GameObject.Find("PanelOfRightDown/ToggleOfAccompaniment");

            isPlayOver = false;

            guzheng01BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng1");
            guzheng02BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng2");
        }

        // Update is called once per frame
        void Update()
        {
            // Order matters: the end check can switch the toggle off, and the last step then sees
            // it off and pauses instead of starting the stopped take again.
            CheckisPlayOver();
            CheckIsPlayingSound();
            DoSwitchSpAndPlayOrPause();
        }

        void CheckIsPlayingSound()
        {
            // Skipped without a clip, since the progress step reads clip.length.
            if (GetComponent<AudioSource>().clip != null)
            {
                MovePopPlayWhiteBarPositionAndUpdatePlayTime();
            }
        }

        void DoSwitchSpAndPlayOrPause()
        {
            if (GetComponent<LH_ToggleScript>().IsToggleOn)
            {
                //ToggleOfPlay按钮开启状态
                if (GetComponentInChildren<SpriteRenderer>().sprite.name != PressDown_PauseSp.name)
                {//切换图片
                    // The sprite is assigned only when its name differs, so a held state changes
                    // the renderer once.
                    GetComponentInChildren<SpriteRenderer>().sprite = PressDown_PauseSp;
                }

                // Called every frame while on; PlaySound only starts sources that are not already
                // playing.
                PlaySound();
            }
            else
            {
                //ToggleOfPlay按钮未开启状态
                if (GetComponentInChildren<SpriteRenderer>().sprite.name != Normal_PlaySp.name)
                {//切换图片
                    GetComponentInChildren<SpriteRenderer>().sprite = Normal_PlaySp;
                }

                PauseSound();
            }
        }

        void PlaySound()
        {
            // The accompaniment is started together with this source, keyed on this source's
            // isPlaying rather than its own.
            if (GetComponent<AudioSource>().clip != null && (GetComponent<AudioSource>().isPlaying == false))
            {//加载音乐 没有在播放状态
                GetComponent<AudioSource>().Play();
                accompanimentBtnGO.GetComponent<AudioSource>().Play();
            }

            // Each guzheng source is started on its own, and only when it holds a clip.
            if (guzheng01BtnGO.GetComponent<AudioSource>().clip != null && !guzheng01BtnGO.GetComponent<AudioSource>().isPlaying)
            {
                guzheng01BtnGO.GetComponent<AudioSource>().Play();
            }

            if (guzheng02BtnGO.GetComponent<AudioSource>().clip != null && !guzheng02BtnGO.GetComponent<AudioSource>().isPlaying)
            {
                guzheng02BtnGO.GetComponent<AudioSource>().Play();
            }
        }

        void PauseSound()
        {
            // Runs every frame while off; Pause keeps each source's position, so switching on
            // again resumes there. The accompaniment pauses only when both it and this source have
            // clips.
            if (GetComponent<AudioSource>().clip != null && accompanimentBtnGO.GetComponent<AudioSource>().clip != null)
            {//加载音乐 暂停
                GetComponent<AudioSource>().Pause();
                accompanimentBtnGO.GetComponent<AudioSource>().Pause();
            }

            if (guzheng01BtnGO.GetComponent<AudioSource>().clip != null)
            {
                guzheng01BtnGO.GetComponent<AudioSource>().Pause();
            }

            if (guzheng02BtnGO.GetComponent<AudioSource>().clip != null)
            {
                guzheng02BtnGO.GetComponent<AudioSource>().Pause();
            }
        }

        void InitPopPlayWhiteBarPositionAndPlayTime()
        {
            // Local x = 0 is the bar's start, matching a played fraction of 0 in the move step.
            pop_playWhiteBarGO.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);

            pop_playTimeTextGO.transform.GetComponent<TextMesh>().text = "00:00";
        }

        void MovePopPlayWhiteBarPositionAndUpdatePlayTime()
        {
            currentPlayPoint = GetComponent<AudioSource>().time / GetComponent<AudioSource>().clip.length;
            // The fraction is scaled to 4 local units: 30 s into a 120 s clip gives 30 / 120 =
            // 0.25 and x = 1.0.
            pop_playWhiteBarGO.transform.localPosition = new Vector3(0.0f + 4.0f * currentPlayPoint, 0.0f, 0.0f);

            // Elapsed time comes from this AudioSource, but the total comes from clip_record; the
            // two agree only when this source is playing clip_record. Both are rounded to whole
            // seconds before the split. Example: 75 s of 129.6 s shows "01:15/02:10".
            pop_playTimeTextGO.GetComponent<TextMesh>().text
                = string.Format("{0:00}:{1:00}/{2:00}:{3:00}",
                (int)(GetComponent<AudioSource>().time + 0.5f) / 60,
                (int)(GetComponent<AudioSource>().time + 0.5f) % 60,
                (int)(LH_Knowledge_PlayPracticeSoundScript.clip_record.length + 0.5f) / 60,
                (int)(LH_Knowledge_PlayPracticeSoundScript.clip_record.length + 0.5f) % 60);
        }

        /// <summary>
        /// 检查是否播放结束？
        /// </summary>
        void CheckisPlayOver()
        {
            // With no clip the take counts as over, and the progress display is skipped by
            // CheckIsPlayingSound. A take that stopped while the pause sprite shows is over too: a
            // frame slower than 0.02 s can pass the end, and then time is back at 0.
            if (GetComponent<AudioSource>().clip == null)
            {
                isPlayOver = true;
                Debug.Log("Clip of Audio Source is null!!!");
            }
            else if (Mathf.Abs(GetComponent<AudioSource>().time - GetComponent<AudioSource>().clip.length) <= 0.02f
                || (!GetComponent<AudioSource>().isPlaying && GetComponentInChildren<SpriteRenderer>().sprite.name == PressDown_PauseSp.name))
            {//当前播放进度 and 音乐总长度 差值不超过0.02f
                // Stop rather than Pause, so every source rewinds together for the next play; the
                // guzheng sources are touched only when they hold a clip.
                isPlayOver = true;

                GetComponent<AudioSource>().Stop();

                accompanimentBtnGO.GetComponent<AudioSource>().Stop();

                if (guzheng01BtnGO.GetComponent<AudioSource>().clip != null)
                {
                    guzheng01BtnGO.GetComponent<AudioSource>().Stop();
                }

                if (guzheng02BtnGO.GetComponent<AudioSource>().clip != null)
                {
                    guzheng02BtnGO.GetComponent<AudioSource>().Stop();
                }

                // With the toggle off, DoSwitchSpAndPlayOrPause restores the play sprite this same
                // frame, which keeps the not-playing test from firing again next frame.
                GetComponent<LH_ToggleScript>().IsToggleOn = false;
            }
            else
            {
                isPlayOver = false;
            }
        }
    }
}
