/*
 * Handles the close button of the PanelOfPop popup. It shows the normal or pressed sprite
 * according to the LH_3DButtonScript switch state. When that script flags an action, it clears the
 * recorded clip held by LH_Knowledge_PlayPracticeSoundScript, hides the popup and stops the
 * popup's play source and all three track sources.
 */
using UnityEngine;

namespace knowledge
{
    [RequireComponent(typeof(LH_3DButtonScript))]
    public class LH_Knowledge_ExitPopScript : MonoBehaviour
    {
        public Sprite Normal_ExitPopSp;
        public Sprite PressDown_ExitPopSp;

        GameObject panel_Pop;

        GameObject pop_toggleOfPlayGO;
        GameObject accompanimentBtnGO;
        GameObject guzheng01BtnGO;
        GameObject guzheng02BtnGO;

        void Awake()
        {
            // GameObject.Find skips inactive objects, so the play toggle must be found while
            // PanelOfPop is active. After DoExitPop hides the panel, this lookup would fail.
            pop_toggleOfPlayGO = GameObject.Find("PanelOfPop/ToggleOfPlay");
        }

        void Start()
        {
            Init();
        }

        void Init()
        {
            GetComponentInChildren<SpriteRenderer>().sprite = Normal_ExitPopSp;

            panel_Pop = GameObject.Find("PanelOfPop");

            accompanimentBtnGO = GameObject.Find("PanelOfRightDown/ToggleOfAccompaniment");
            guzheng01BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng1");
            guzheng02BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng2");
        }

        void Update()
        {
            DoSwitchSp();
            DoExitPop();
        }

        void DoSwitchSp()
        {
            // Sprites are compared by name, so the renderer is reassigned only when the pressed
            // state changes.
            if (GetComponent<LH_3DButtonScript>().IsSwitch != 1)
            {
                if (GetComponentInChildren<SpriteRenderer>().sprite.name != Normal_ExitPopSp.name)
                {
                    GetComponentInChildren<SpriteRenderer>().sprite = Normal_ExitPopSp;
                }
            }
            else
            {
                if (GetComponentInChildren<SpriteRenderer>().sprite.name != PressDown_ExitPopSp.name)
                {
                    GetComponentInChildren<SpriteRenderer>().sprite = PressDown_ExitPopSp;
                }
            }
        }

        void DoExitPop()
        {
            if (GetComponent<LH_3DButtonScript>().IsDoSth == false)
            {
                return;
            }
            LH_Knowledge_PlayPracticeSoundScript.clip_record = null;
            panel_Pop.SetActive(false);
            LH_Knowledge_PlayPracticeSoundScript.isPopPanelOfPop = false;
            ExitPop();
            // Clearing IsDoSth makes the close run once per flagged action.
            GetComponent<LH_3DButtonScript>().IsDoSth = false;
        }

        void ExitPop()
        {
            pop_toggleOfPlayGO.GetComponent<LH_ToggleScript>().IsToggleOn = false;
            pop_toggleOfPlayGO.GetComponent<AudioSource>().Stop();
            accompanimentBtnGO.GetComponent<AudioSource>().Stop();
            guzheng01BtnGO.GetComponent<AudioSource>().Stop();
            guzheng02BtnGO.GetComponent<AudioSource>().Stop();
        }
    }
}
