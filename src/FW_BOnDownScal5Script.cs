using UnityEngine;

/// <summary>
/// Press feedback runs only while three notice sprites are hidden and no object named CDK_frame
/// exists. CDK_frame is checked by its presence, not its renderer, so it may be absent.
/// </summary>
public class FW_BOnDownScal5Script : MonoBehaviour 
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnMouseDown()
	{
		if(!GameObject.Find("notice_nonet").GetComponent<SpriteRenderer>().enabled && //如果不显示网络设置提示
				!GameObject.Find("notice_download").GetComponent<SpriteRenderer>().enabled && //如果不显示下载提示
				!GameObject.Find("diban").GetComponent<SpriteRenderer>().enabled && //如果不显示CDK界面
				GameObject.Find("CDK_frame")==null) //如果CDK输入框未出现
		{
			gameObject.transform.localScale=new Vector3(0.8f, 0.8f, 0.8f);
		}
	}
	
	void OnMouseUp()
	{		
		if(!GameObject.Find("notice_nonet").GetComponent<SpriteRenderer>().enabled && //如果不显示网络设置提示
				!GameObject.Find("notice_download").GetComponent<SpriteRenderer>().enabled && //如果不显示下载提示
				!GameObject.Find("diban").GetComponent<SpriteRenderer>().enabled && //如果不显示CDK界面
				GameObject.Find("CDK_frame")==null) //如果CDK输入框未出现
		{
			gameObject.transform.localScale=new Vector3(1f, 1f, 1f);
		}
	}
}
