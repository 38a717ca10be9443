using UnityEngine;

/// <summary>
/// 文件名：点击按钮脚本
///功能描述：切换按钮与按下按钮
/// </summary>
public class FW_ButtomOnDownScript : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	/// <summary>
	/// Hides this sprite and shows the sibling named with a "_push" suffix, so "btn" pairs with
	/// "btn_push".
	/// </summary>
	void  OnMouseDown ()
	{
		//功能描述：如果按钮未发生改变，则进行按钮切换
		if(transform.GetComponent<Renderer>().enabled!=false)
		{
			gameObject.GetComponent<Renderer>().enabled=false;
			GameObject.Find(gameObject.name+"_push").GetComponent<Renderer>().enabled=true;
		}
	
	}
	
	/// <summary>
	/// Swaps back only if the pushed image is showing.
	/// </summary>
	void OnMouseUp()
	{
	
	
		//功能描述：如果按钮之前被按下了，则进行按钮切换
		if(GameObject.Find(gameObject.name+"_push").GetComponent<Renderer>().enabled!=false)
		{
			gameObject.GetComponent<Renderer>().enabled=true;
			GameObject.Find(gameObject.name+"_push").GetComponent<Renderer>().enabled=false;

		}
	}
}
