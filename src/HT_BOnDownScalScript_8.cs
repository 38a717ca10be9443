/*
 * Shrinks a UI element to 0.6 of its size while it is pressed and restores the size Down saved
 * when UpClick runs, also playing the AudioSource on Main Camera. The mouse callbacks use fixed
 * sizes instead.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;

public class HT_BOnDownScalScript_8 : MonoBehaviour
{
    #region 成员变量
    Vector3 v3;
    Vector2 v2;
    #endregion

    // Use this for initialization
    void Start()
    {

    }


    public void Down(BaseEventData data)
    {
        v3 = gameObject.GetComponent<RectTransform>().localScale;
        // Relative shrink: an element resting at 0.8 drops to 0.48 here, while OnMouseDown would
        // set 0.6.
        gameObject.GetComponent<RectTransform>().localScale =
            new Vector3(gameObject.GetComponent<RectTransform>().localScale.x * 0.6f,
            gameObject.GetComponent<RectTransform>().localScale.y * 0.6f,
            gameObject.GetComponent<RectTransform>().localScale.z * 0.6f);
    }
    public void UpClick(BaseEventData data)
    {
        GameObject.Find("Main Camera").GetComponent<AudioSource>().Play();
        gameObject.GetComponent<RectTransform>().localScale = v3;
    }

    void OnMouseDown()
    {
        // Fixed sizes: a press gives 0.6 and a release 0.8 on every axis, independent of v3.
        gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
    }

    void OnMouseUp()
    {
        gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
    }
}
