using UnityEngine;

/// <summary>
/// Same press feedback as FW_BOnDownScal1Script, but it checks four notices: the download note,
/// unpack error, code-entry screen and main download screen. All four must exist with a
/// SpriteRenderer.
/// </summary>
public class FW_BOnDownScal4Script : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnMouseDown()
	{
		if(!GameObject.Find("notice_note").GetComponent<SpriteRenderer>().enabled && //如果不显示下载说明
				!GameObject.Find("notice_fileError").GetComponent<SpriteRenderer>().enabled && //如果不显示zip文档解压失败提示界面
				!GameObject.Find("diban").GetComponent<SpriteRenderer>().enabled && //如果不显示CDK界面
				!GameObject.Find("notice_download").GetComponent<SpriteRenderer>().enabled) //如果不显示下载总界面

		{
			gameObject.transform.localScale=new Vector3(0.8f, 0.8f, 0.8f);
		}
	}
	
	void OnMouseUp()
	{		
		if(!GameObject.Find("notice_note").GetComponent<SpriteRenderer>().enabled && //如果不显示下载说明
				!GameObject.Find("notice_fileError").GetComponent<SpriteRenderer>().enabled && //如果不显示zip文档解压失败提示界面
				!GameObject.Find("diban").GetComponent<SpriteRenderer>().enabled && //如果不显示CDK界面
				!GameObject.Find("notice_download").GetComponent<SpriteRenderer>().enabled) //如果不显示下载总界面
		{
			gameObject.transform.localScale=new Vector3(1f, 1f, 1f);
		}
	}
}
