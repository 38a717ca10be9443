/*
 * Exit button that shows a normal or pressed sprite according to LH_3DButtonScript. When that
 * script flags an action, it returns to the FW_LessonMenu scene and resets the static list
 * selection and current page to 0.
 */
using UnityEngine;

namespace knowledge
{
    [RequireComponent(typeof(LH_3DButtonScript))]
    public class LH_Knowledge_ExitSceneBtnScript : MonoBehaviour
    {
        public Sprite Normal_ExitSp;
        public Sprite PressDown_ExitSp;

        void Start()
        {
            Init();
        }

        void Init()
        {
            GetComponentInChildren<SpriteRenderer>().sprite = Normal_ExitSp;
        }

        void Update()
        {
            DoSwitchSp();
            DoExitScene();
        }

        void DoSwitchSp()
        {
            if (GetComponent<LH_3DButtonScript>().IsSwitch != 1)
            {
                if (GetComponentInChildren<SpriteRenderer>().sprite.name != Normal_ExitSp.name)
                {
                    GetComponentInChildren<SpriteRenderer>().sprite = Normal_ExitSp;
                }
            }
            else
            {
                if (GetComponentInChildren<SpriteRenderer>().sprite.name != PressDown_ExitSp.name)
                {
                    GetComponentInChildren<SpriteRenderer>().sprite = PressDown_ExitSp;
                }
            }
        }

        void DoExitScene()
        {
            if (GetComponent<LH_3DButtonScript>().IsDoSth == false)
            {
                return;
            }

            // LoadScene switches scenes on the next frame, so the resets below still run in this
            // one.
            UnityEngine.SceneManagement.SceneManager.LoadScene("FW_LessonMenu");
            GetComponent<LH_3DButtonScript>().IsDoSth = false;

            // With both indices at 0, the next list built preselects the first subject on the
            // first page.
            LH_Knowledge_CreateSoundListScript.nSoundListGridIdx = 0;
            LH_Knowledge_CreateSoundListScript.nSoundListGridPage = 0;
            LH_GlobalParagram.currentPage = 0;
        }
    }
}
