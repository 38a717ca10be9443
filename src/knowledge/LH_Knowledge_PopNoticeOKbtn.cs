/*
 * Drives the notice popup's OK button. Each frame it shows the pressed or normal sprite according
 * to LH_3DButtonScript.IsSwitch. When that script sets IsDoSth, it hides the shared notice panel,
 * clears its text, and resets IsDoSth so the action runs once per click.
 */
using UnityEngine;

namespace knowledge
{
    public class LH_Knowledge_PopNoticeOKbtn : MonoBehaviour
    {
        public Sprite Normal_OKSp;
        public Sprite PressDown_OKSp;

        private Transform childTrans_sprite;

        void Start ()
        {
            Init();
        }

        void Init()
        {
            // The first child holds the SpriteRenderer that DoSwitchSp swaps.
            childTrans_sprite = GetComponent<Transform>().GetChild(0);
            childTrans_sprite.GetComponent<SpriteRenderer>().sprite = Normal_OKSp;
        }

        void Update ()
        {
            DoSwitchSp();
            DoOKclick();
        }

        void DoSwitchSp()
        {
            // Sprites are compared by name so the renderer is reassigned only when the state
            // changes.
            if (GetComponent<LH_3DButtonScript>().IsSwitch != 1)
            {
                if ( (childTrans_sprite.GetComponent<SpriteRenderer>().sprite).name != Normal_OKSp.name )
                {
                    childTrans_sprite.GetComponent<SpriteRenderer>().sprite = Normal_OKSp;
                }
            }
            else
            {
                if ( (childTrans_sprite.GetComponent<SpriteRenderer>().sprite).name != PressDown_OKSp.name )
                {
                    childTrans_sprite.GetComponent<SpriteRenderer>().sprite = PressDown_OKSp;
                }
            }
        }

        void DoOKclick()
        {
            if (! GetComponent<LH_3DButtonScript>().IsDoSth )
            {
                return ;
            }

            if (LH_Knowledge_InitElement.onoff_noticeShowHideGO.activeSelf)
            {
                LH_Knowledge_InitElement.onoff_noticeShowHideGO.SetActive(false);
            }

            // The text is cleared even when the panel was already hidden.
            LH_Knowledge_InitElement.onoff_noticeShowHideGO.transform.GetChild(0).GetComponent<TextMesh>().text = null;	//清空提示弹窗上的文字

            GetComponent<LH_3DButtonScript>().IsDoSth = false;
        }
    }

}
