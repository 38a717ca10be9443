/*
 * Page buttons for the sound list: each child of GridOfSoundList is one page, shown at z 0 and
 * parked at z -600 when hidden. A button with btnEnum 0 steps back and one with 1 steps forward,
 * moving the shared LH_GlobalParagram.currentPage and swapping the two pages' positions. Each
 * frame the button sprite follows LH_3DButtonScript.IsSwitch, and a click is read from IsDoSth and
 * cleared once handled.
 */
using UnityEngine;
namespace knowledge
{
    [RequireComponent(typeof(LH_3DButtonScript))]
    public class LH_Knowledge_PageBtnScript : MonoBehaviour
    {
        public int btnEnum = 0;
        //0:LastPage, 1:NextPage
        GameObject soundGridList;
        public Sprite NormalSp_LastPageBtn;
        public Sprite PressDownSp_NextPageBtn;
        void Start()
        {
            Init();
        }
        private void Init()
        {
            soundGridList = GameObject.Find("GridOfSoundList");
            // Every page button runs this in Start, so the first page is shown and all others are
            // parked whichever button starts first.
            SoundGridListPositionInit();
        }
        private void SoundGridListPositionInit()
        {
            if (soundGridList.transform.childCount > 0)
            {
                soundGridList.transform.GetChild(0).localPosition = new Vector3(0f, -0.68f, 0f);
                for (int i = 1; i < soundGridList.transform.childCount; i++)
                { soundGridList.transform.GetChild(i).localPosition = new Vector3(0f, -0.68f, -600.0f); }
            }
        }
        void Update()
        {
            DoSwitchSp();
            DoTurnPage();
        }
        private void DoSwitchSp()
        {
            if (GetComponent<LH_3DButtonScript>().IsSwitch != 1)
            {
                // Comparing sprite names avoids reassigning the same sprite every frame.
                if (GetComponentInChildren<SpriteRenderer>().sprite.name != NormalSp_LastPageBtn.name)
                { GetComponentInChildren<SpriteRenderer>().sprite = NormalSp_LastPageBtn; }
            }
            else
            {
                if (GetComponentInChildren<SpriteRenderer>().sprite.name != PressDownSp_NextPageBtn.name)
                { GetComponentInChildren<SpriteRenderer>().sprite = PressDownSp_NextPageBtn; }
            }
        }
        /// <summary>
        /// Turns the page either way; btnEnum decides which.
        /// </summary>
        private void DoTurnPage()
        {
            if (!GetComponent<LH_3DButtonScript>().IsDoSth) { return; }
            if (btnEnum == 0)
            {
                // Already on the first page: the click is consumed with nothing moved.
                if (LH_GlobalParagram.currentPage == 0) { GetComponent<LH_3DButtonScript>().IsDoSth = false; return; }
                LH_GlobalParagram.beforeCurrentPage = LH_GlobalParagram.currentPage;
                LH_GlobalParagram.currentPage--;
                // The page being left is parked and the new one brought to z 0, so only one page
                // sits in front.
                soundGridList.transform.GetChild(LH_GlobalParagram.beforeCurrentPage).localPosition = new Vector3(0f, -0.68f, -600.0f);
                soundGridList.transform.GetChild(LH_GlobalParagram.currentPage).localPosition = new Vector3(0f, -0.68f, 0f);
            }
            else if (btnEnum == 1)
            {
                // With 3 pages the last index is 2; at currentPage 2 a next click is consumed with
                // no change.
                if (LH_GlobalParagram.currentPage == soundGridList.transform.childCount - 1) { GetComponent<LH_3DButtonScript>().IsDoSth = false; return; }
                LH_GlobalParagram.beforeCurrentPage = LH_GlobalParagram.currentPage;
                LH_GlobalParagram.currentPage++;
                soundGridList.transform.GetChild(LH_GlobalParagram.beforeCurrentPage).localPosition = new Vector3(0f, -0.68f, -600.0f);
                soundGridList.transform.GetChild(LH_GlobalParagram.currentPage).localPosition = new Vector3(0f, -0.68f, 0f);
            }
            GetComponent<LH_3DButtonScript>().IsDoSth = false;
        }
    }
}
