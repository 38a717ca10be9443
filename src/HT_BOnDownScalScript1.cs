/*
 * Shrinks a UI element to 0.9 of its size while it is pressed and restores the saved size on
 * release, playing the AudioSource on Main Camera at release. UpClick restores v3, so it needs
 * Down to have run first, or it applies the default zero vector.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;

public class HT_BOnDownScalScript1 : MonoBehaviour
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
        // Absolute values that ignore v3: a press sets 90 and a release sets 100 on every axis, so
        // after any click the object rests at 100 whatever its scale was before.
        gameObject.transform.localScale = new Vector3(90, 90, 90);
    }

    void OnMouseUp()
    {
        gameObject.transform.localScale = new Vector3(100, 100, 100);
    }
}
