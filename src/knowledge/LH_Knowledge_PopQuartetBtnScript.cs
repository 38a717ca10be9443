/*
 * Closes the pop-up playback panel when its 3D button fires. Each frame, DoSwitchSp shrinks the
 * button's first child to 0.8 while LH_3DButtonScript reports IsSwitch == 1 and restores it
 * otherwise. On a press, DoQuartetClosePop turns the panel's play toggle off, stops the take and
 * all three backing sources, hides the panel and clears the shared open flag.
 */
using UnityEngine;

namespace knowledge
{
    [RequireComponent(typeof(LH_3DButtonScript))]
    public class LH_Knowledge_PopQuartetBtnScript : MonoBehaviour
    {
        public Sprite Normal_QuartetSp;
        public Sprite PressDown_QuartetSp;

        GameObject panel_Pop;
        GameObject pop_toggleOfPlayGO;
        GameObject accompanimentBtnGO;
        GameObject guzheng01BtnGO;
        GameObject guzheng02BtnGO;

        Transform childTrans_sprite;

        void Awake()
        {
            // Found in Awake while the panel is still active; GameObject.Find would miss it once
            // the panel is hidden.
            pop_toggleOfPlayGO = GameObject.Find("PanelOfPop/ToggleOfPlay");
        }

        // Use this for initialization
        void Start()
        {
            Init();
        }

        void Init()
        {
            GetComponentInChildren<SpriteRenderer>().sprite = Normal_QuartetSp;

            panel_Pop = GameObject.Find("PanelOfPop");

            accompanimentBtnGO = GameObject.Find("PanelOfRightDown/ToggleOfAccompaniment");

            guzheng01BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng1");
            guzheng02BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng2");

            childTrans_sprite = GetComponent<Transform>().GetChild(0);
        }

        // Update is called once per frame
        void Update()
        {
            DoSwitchSp();
            DoQuartetClosePop();
        }

        void DoSwitchSp()
        {
            if (GetComponent<LH_3DButtonScript>().IsSwitch == 1)
            {
                if (childTrans_sprite.localScale.x != 0.8f && childTrans_sprite.localScale.y != 0.8f)
                {//sca按钮切换大小和图片 维度改变
                    // Set only when the scale differs, so a held press writes it once.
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

        void DoQuartetClosePop()
        {
            if (GetComponent<LH_3DButtonScript>().IsDoSth)
            {
                // Sounds are stopped before the panel is hidden, since scripts on an inactive
                // object get no Update to stop them.
                Quartet();

                panel_Pop.SetActive(false);

                LH_Knowledge_PlayPracticeSoundScript.isPopPanelOfPop = false;

                // Clearing IsDoSth makes each press act once.
                GetComponent<LH_3DButtonScript>().IsDoSth = false;
            }
        }

        void Quartet()
        {
            pop_toggleOfPlayGO.GetComponent<LH_ToggleScript>().IsToggleOn = false;

            pop_toggleOfPlayGO.GetComponent<AudioSource>().Stop();

            accompanimentBtnGO.GetComponent<AudioSource>().Stop();

            guzheng01BtnGO.GetComponent<AudioSource>().Stop();

            guzheng02BtnGO.GetComponent<AudioSource>().Stop();
        }
    }
}
