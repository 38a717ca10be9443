/*
 * Shrinks a UI element while it is pressed and restores it on release, playing the AudioSource on
 * the object named Main Camera at release. Down saves the scale and UpClick puts it back, so
 * UpClick needs Down to run first. The mouse callbacks set fixed sizes instead.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;

public class HT_BOnDownScalScript : MonoBehaviour
{
    #region 成员变量
    Vector3 v3;
    Vector2 v2;
    #endregion

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Down(BaseEventData data)
    {
        // Saved before shrinking so UpClick can undo it; for example (1,1,1) becomes (0.9,0.9,0.9)
        // and returns to (1,1,1).
        v3 = gameObject.GetComponent<RectTransform>().localScale;
        gameObject.GetComponent<RectTransform>().localScale =
            new Vector3(gameObject.GetComponent<RectTransform>().localScale.x * 0.9f,
            gameObject.GetComponent<RectTransform>().localScale.y * 0.9f,
            gameObject.GetComponent<RectTransform>().localScale.z * 0.9f);
    }
    public void UpClick(BaseEventData data)
    {
        GameObject.Find("Main Camera").GetComponent<AudioSource>().Play();
        gameObject.GetComponent<RectTransform>().localScale = v3;
    }

    void OnMouseDown()
    {
        // Absolute values that ignore v3: a press sets 0.9 and a release sets 1 on every axis.
        gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
    }

    void OnMouseUp()
    {
        gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }
}
