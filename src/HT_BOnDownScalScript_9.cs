/*
 * Squashes a UI element unevenly while it is pressed and restores the scale Down saved when
 * UpClick runs, also playing the AudioSource on Main Camera. The mouse callbacks set fixed sizes
 * with the same proportions.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;

public class HT_BOnDownScalScript_9 : MonoBehaviour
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
        // Y shrinks twice as much as X and Z; for example (1,1,1) becomes (0.6,0.3,0.6) until
        // UpClick restores v3.
        gameObject.GetComponent<RectTransform>().localScale =
            new Vector3(gameObject.GetComponent<RectTransform>().localScale.x * 0.6f,
            gameObject.GetComponent<RectTransform>().localScale.y * 0.3f,
            gameObject.GetComponent<RectTransform>().localScale.z * 0.6f);
    }
    public void UpClick(BaseEventData data)
    {
        GameObject.Find("Main Camera").GetComponent<AudioSource>().Play();
        gameObject.GetComponent<RectTransform>().localScale = v3;
    }

    void OnMouseDown()
    {
        // Fixed sizes keeping Y at half of X and Z: a press sets (0.6,0.3,0.6) and a release sets
        // (0.8,0.4,0.8).
        gameObject.transform.localScale = new Vector3(0.6f, 0.3f, 0.6f);
    }

    void OnMouseUp()
    {
        gameObject.transform.localScale = new Vector3(0.8f, 0.4f, 0.8f);
    }
}
