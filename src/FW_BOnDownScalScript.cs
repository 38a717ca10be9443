using UnityEngine;

/// <summary>
/// Uses the same checks as FW_BOnDownScal5Script, for a button whose resting scale is 100.
/// </summary>
public class FW_BOnDownScalScript : MonoBehaviour 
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
			// 80 is 0.8 of the resting 100, the same shrink ratio the other buttons use.
			gameObject.transform.localScale=new Vector3(80f, 80f, 80f);
		}
	}
	
	void OnMouseUp()
	{
		if(!GameObject.Find("notice_nonet").GetComponent<SpriteRenderer>().enabled && //如果不显示网络设置提示
				!GameObject.Find("notice_download").GetComponent<SpriteRenderer>().enabled && //如果不显示下载提示
				!GameObject.Find("diban").GetComponent<SpriteRenderer>().enabled && //如果不显示CDK界面
				GameObject.Find("CDK_frame")==null) //如果CDK输入框未出现
		{
			gameObject.transform.localScale=new Vector3(100f, 100f, 100f);
		}
	}
}
