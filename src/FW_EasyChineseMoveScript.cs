/*
 * Slides this object 0.1 units per frame toward x = -4.6 while it is the start menu's selected
 * button, and back toward x = -5.6 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
public class FW_EasyChineseMoveScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		GameObject selectbtn = GameObject.Find ("Main Camera").GetComponent<FW_StartMenuNewScript> ().goSelectButtom;
		Vector3 vTemp = this.gameObject.transform.position;
		if (selectbtn == this.gameObject) {
			// Snapping to the end value stops the 0.1 steps from overshooting it.
			if (vTemp.x < -4.6f) {
				vTemp.x += 0.1f;
			} else {
				vTemp.x = -4.6f;
			}
			
		} else {
			if (vTemp.x > -5.6f) {
				vTemp.x -= 0.1f;
			} else {
				vTemp.x = -5.6f;
			}
		}
		this.transform.position = vTemp;
	}
}
