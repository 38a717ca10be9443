using UnityEngine;

/// <summary>
/// Shrinks the button to 0.8 while pressed and restores 1 on release, but only while all five
/// notice sprites are hidden. Each named object must exist in the scene and carry a SpriteRenderer.
/// </summary>
public class FW_BOnDownScal1Script : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnMouseDown()
	{
		if(!GameObject.Find("notice_nonet").GetComponent<SpriteRenderer>().enabled && //如果不显示无网络设置界面
				!GameObject.Find("notice").GetComponent<SpriteRenderer>().enabled && //如果不显示下载界面 
				!GameObject.Find("diban").GetComponent<SpriteRenderer>().enabled && //如果不显示CDK界面
				!GameObject.Find("notice_fileError").GetComponent<SpriteRenderer>().enabled && //如果不显示zip文档解压失败提示界面
				!GameObject.Find("notice_write").GetComponent<SpriteRenderer>().enabled) //如果不显示写入sd卡空间不足提示界面
		{
			gameObject.transform.localScale=new Vector3(0.8f, 0.8f, 0.8f);
		}
	}
	
	void OnMouseUp()
	{
		if(!GameObject.Find("notice_nonet").GetComponent<SpriteRenderer>().enabled && //如果不显示无网络设置界面
				!GameObject.Find("notice").GetComponent<SpriteRenderer>().enabled && //如果不显示下载界面 
				!GameObject.Find("diban").GetComponent<SpriteRenderer>().enabled && //如果不显示CDK界面
				!GameObject.Find("notice_fileError").GetComponent<SpriteRenderer>().enabled && //如果不显示zip文档解压失败提示界面
				!GameObject.Find("notice_write").GetComponent<SpriteRenderer>().enabled) //如果不显示写入sd卡空间不足提示界面
		{
			gameObject.transform.localScale=new Vector3(1f, 1f, 1f);
		}
	}
}
