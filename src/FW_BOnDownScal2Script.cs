using UnityEngine;

/// <summary>
/// Shrinks to 0.8 on press and restores 1 on release, with no conditions.
/// </summary>
public class FW_BOnDownScal2Script : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnMouseDown()
	{
		gameObject.transform.localScale=new Vector3(0.8f, 0.8f, 0.8f);
	}
	
	void OnMouseUp()
	{		
		gameObject.transform.localScale=new Vector3(1f, 1f, 1f);
	}
}
