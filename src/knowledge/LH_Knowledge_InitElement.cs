/*
 * Prepares the notice popup at scene start: it finds PanelOfPopNotice and its children, hides the
 * show/hide child, clears the notice text and sets the OK button sprite. The show/hide child is
 * kept in a static field so the finish button can reveal it later and write a message into it.
 */
using UnityEngine;
namespace knowledge
{
    public class LH_Knowledge_InitElement : MonoBehaviour
    {
        GameObject pop_noticeGO;
        public static GameObject onoff_noticeShowHideGO;
        GameObject noticeText;
        GameObject btn_noticeOK;
        public Sprite sp_noticeOKbtn;
        void Start()
        {
            Init();
            InitElement();
        }
        private void Init()
        {
            pop_noticeGO = GameObject.Find("PanelOfPopNotice");
            // Transform.Find also finds inactive children, so these lookups work whether or not
            // the child is shown.
            onoff_noticeShowHideGO = pop_noticeGO.transform.Find("ONorOFFbetweenShowHide").gameObject;
            noticeText = pop_noticeGO.transform.Find("ONorOFFbetweenShowHide/TextOfNotice").gameObject;
            btn_noticeOK = pop_noticeGO.transform.Find("ONorOFFbetweenShowHide/ButtonOfOK").gameObject;
        }
        private void InitElement()
        {
            // Starts hidden; the finish button activates it when no recording exists.
            onoff_noticeShowHideGO.SetActive(false);
            noticeText.GetComponent<TextMesh>().text = null;
            btn_noticeOK.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = sp_noticeOKbtn;
        }
    }
}
