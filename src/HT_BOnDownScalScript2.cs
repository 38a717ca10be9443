/*
 * Gives a UI button and a clickable object pressed-state feedback by scaling them. Down and
 * UpClick take event data, so event triggers can call them. Down stores the scale and shrinks the
 * object, and UpClick plays a sound and puts the stored scale back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HT_BOnDownScalScript2 : MonoBehaviour {

    /// <summary>
    /// Scale saved by Down and restored by UpClick.
    /// </summary>
    Vector3 v3 = new Vector3();

    Vector2 v2 = new Vector2();

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    public void Down(BaseEventData data)
    {
        // Saves the scale before shrinking, so UpClick can undo it exactly; a scale of (1,1,1)
        // becomes (0.9,0.9,0.9).
        v3 =gameObject.GetComponent<RectTransform>().localScale;
        gameObject.GetComponent<RectTransform>().localScale = new Vector3(
            gameObject.GetComponent<RectTransform>().localScale.x * 0.9f, 
            gameObject.GetComponent<RectTransform>().localScale.y * 0.9f, 
            gameObject.GetComponent<RectTransform>().localScale.z * 0.9f);
       

    }

    public void UpClick(BaseEventData data)
    {
        // The AudioSource on the object named "Main Camera" plays on release, before the scale is
        // restored.
        GameObject.Find("Main Camera").GetComponent<AudioSource>().Play();

        gameObject.GetComponent<RectTransform>().localScale = v3;
    }

    private void OnMouseDown()
    {

        // These mouse handlers set fixed scales rather than relative ones: 1.8 while pressed and
        // 2.0 on release, whatever the scale was before.
        gameObject.transform.localScale = new Vector3(1.8f,1.8f,1.8f);

    }

    private void OnMouseUp()
    {



        gameObject.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);
    }


}
