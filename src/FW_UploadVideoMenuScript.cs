/*
 * Drives a menu that picks a video through an Android plugin, asks the server whether the current
 * sid may upload, posts the file to a storage bucket as a signed form on a worker thread, and then
 * registers the stored file with the server. Update runs a state machine in nCase: 0 polls the
 * menu buttons, 1 waits for the check reply, 2 waits for the worker thread, 3 waits for the
 * register reply, and -1 holds a notice until its OK button is released. strVideoPath and
 * fVideoTime come from getAndroidString and are read again by the worker. The worker hands its
 * result back only through strRegisterURL.
 */
using UnityEngine;
using LitJson;
using UnityEngine.SceneManagement;
using Vuforia ;
using System.IO ;
using System.Text ;
public class FW_UploadVideoMenuScript : MonoBehaviour
{
    /// <summary>
    /// Video length as passed to getAndroidString; every use divides it by 1000 and shows or sends
    /// the result as seconds.
    /// </summary>
    private float fVideoTime = 0f;
    /// <summary>
    /// Starts at 0. Every failure and every final result sets it to -1, so the user must dismiss a
    /// notice before the menu buttons work again.
    /// </summary>
    private int nCase =0;
    /// <summary>
    /// Empty until getAndroidString runs. Case 1 tests it with File.Exists, so pressing upload
    /// without a chosen video ends in a notice instead of starting the worker.
    /// </summary>
    private string strVideoPath = string.Empty;
	/// <summary>
	/// Holds the check request in case 1 and the register request in case 3. It is set to null on
	/// each failure so that the next press starts a new request.
	/// </summary>
	private MyWWW wwwUpload ;
	/// <summary>
	/// Written by the worker thread and read by Update, hence volatile. A null value means the
	/// upload is still running or its result was already taken. An empty value means the upload
	/// failed. Any other value is the register URL.
	/// </summary>
	private volatile string strRegisterURL ;
	// Use this for initialization
	void Start ()
    {
        InitSystem();
       nCase =0;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // While the spinner shows, the pressed-state sprite of the quit button is kept hidden.
        if(GameObject.Find("waitting").GetComponent<SpriteRenderer>().enabled)
            GameObject.Find("button_quit_push").GetComponent<SpriteRenderer>().enabled=false ;
        // The quit collider is off while the notice is up, so the quit button cannot be pressed
        // through the notice.
        if(GameObject.Find("notice").GetComponent<SpriteRenderer>().enabled)
            GameObject.Find("button_quit").GetComponent<BoxCollider>().enabled=false ;
        else
            GameObject.Find("button_quit").GetComponent<BoxCollider>().enabled=true ;
        
        switch(nCase)
        {
            case -1:
                // Only the notice's OK button is live here. Releasing it hides both the notice and
                // the spinner and hands control back to perform.
                if (FW_StandScript.IsUpBtn(GameObject.Find("notice_ok")) == 2)
                {
                    FW_StandScript.HideGameObject(GameObject.Find("notice")) ;
                    GameObject.Find("waitting").GetComponent<SpriteRenderer>().enabled=false ;
                    nCase=0;
                }
                break ;
            case 0:
                perform() ;
                break;
			case 1:
				// Turns the spinner by -1 degree around z once per frame, so its speed follows the
				// frame rate.
				GameObject.Find("waitting").transform.Rotate(new Vector3(0,0,-1));
				if(wwwUpload!=null)
				{
					JsonData jd =wwwUpload.WaitRequest();
					// While the request is pending, WaitRequest returns a JSON string containing
					// WaitRequest, so this empty branch simply polls again on the next frame.
					if(jd.ToJson().ToString().IndexOf("WaitRequest")!=-1)
					{
					}
					else if(jd.ToJson().ToString().IndexOf("error") != -1)
					{
						// Any reply whose JSON text contains error lands here. This includes
						// WaitRequest's 10-second timeout and a reply that is not JSON.
						FW_StandScript.ShowGameObject(GameObject.Find("notice")) ;
						GameObject.Find("notice_text").GetComponent<TextMesh>().text="网络异常请重试！";
						GameObject.Find("notice_ok_push").GetComponent<SpriteRenderer>().enabled=false;
						wwwUpload = null ;
						nCase = -1;
					}
					else
					{
                        Debug.Log (jd.ToJson());
						if( File.Exists( strVideoPath))
                        {
							// jd[0] is the first value of the reply. A first value of 0 starts the
							// upload. A first value of 105 shows the server's own msg text. Any
							// other value shows the generic network notice.
							if(jd[0].ToString()=="0")
							{
								// This address is only logged. The worker builds its own file
								// address for the register URL.
								string strAddr ="http://files-bucket.upload.example"+strVideoPath.Substring(strVideoPath.LastIndexOf("/")+1) ;
								Debug.Log(strAddr);
								// The form post blocks until the whole file is sent, so it runs on
								// its own thread. Update moves to case 2 at once and polls
								// strRegisterURL each frame.
								System.Threading.Thread thread = new System.Threading.Thread(()=>
								          {
								              WebFormUploadFile("http://files-bucket.upload.example",strVideoPath);
								          });
								thread.Start();
								nCase = 2;
							}
							else if(jd[0].ToString()=="105")
                            {
                                FW_StandScript.ShowGameObject(GameObject.Find("notice"));
                                GameObject.Find("notice_text").GetComponent<TextMesh>().text = jd["msg"].ToString();
                                GameObject.Find("notice_ok_push").GetComponent<SpriteRenderer>().enabled = false;
                                wwwUpload = null;
                                nCase = -1;
                            }
                            else
                            {
                                FW_StandScript.ShowGameObject(GameObject.Find("notice"));
                                GameObject.Find("notice_text").GetComponent<TextMesh>().text = "网络异常请重试！";
                                GameObject.Find("notice_ok_push").GetComponent<SpriteRenderer>().enabled = false;
                                wwwUpload = null;
                                nCase = -1;
                            }
                        }
						else
						{
							FW_StandScript.ShowGameObject(GameObject.Find("notice")) ;
							GameObject.Find("notice_text").GetComponent<TextMesh>().text="请先点击“视频选择”，\n选择视频文件！";
							GameObject.Find("notice_ok_push").GetComponent<SpriteRenderer>().enabled=false;
							wwwUpload = null ;
							nCase = -1;
						}
					}
				}
				break;
			case 2:
				GameObject.Find("waitting").transform.Rotate(new Vector3(0,0,-1));
				// An empty value means the worker finished without a 200 status. It is reset to
				// null so that the next upload starts from the waiting state again.
				if(strRegisterURL==string.Empty)
				{
					FW_StandScript.ShowGameObject(GameObject.Find("notice")) ;
					GameObject.Find("notice_text").GetComponent<TextMesh>().text="网络异常请重试！";
					GameObject.Find("notice_ok_push").GetComponent<SpriteRenderer>().enabled=false;
					wwwUpload = null ;
					strRegisterURL = null ;
					nCase = -1;
				}
				else if(strRegisterURL!=null)
				{
					// A non-null value means the file is stored. Clearing strRegisterURL makes
					// this branch fire only once per upload.
					wwwUpload = new MyWWW();
					wwwUpload.strNote ="CheckLock";
					wwwUpload.InitWWW(strRegisterURL) ;
					strRegisterURL = null ;
					nCase=3;
				}
				break;
			case 3:
				GameObject.Find("waitting").transform.Rotate(new Vector3(0,0,-1));
				if(wwwUpload!=null)
				{
					JsonData jd =wwwUpload.WaitRequest();
					if(jd.ToJson().ToString().IndexOf("WaitRequest")!=-1)
					{
                        Debug.Log("WaitRequest");
                    }
					else if(jd.ToJson().ToString().IndexOf("error") != -1)
					{
						FW_StandScript.ShowGameObject(GameObject.Find("notice")) ;
						GameObject.Find("notice_text").GetComponent<TextMesh>().text="数据同步错误！";
						GameObject.Find("notice_ok_push").GetComponent<SpriteRenderer>().enabled=false;
						wwwUpload = null ;
						nCase = -1;
					}
					else
					{
						// A first value of 0 means the server accepted the registration. Any other
						// value is shown as a sync error.
						if(jd[0].ToString()=="0")
						{
							FW_StandScript.ShowGameObject(GameObject.Find("notice")) ;
							GameObject.Find("notice_text").GetComponent<TextMesh>().text="上传成功！";
							GameObject.Find("notice_ok_push").GetComponent<SpriteRenderer>().enabled=false;
							wwwUpload = null ;
							nCase = -1;
						}
						else
						{
							FW_StandScript.ShowGameObject(GameObject.Find("notice")) ;
							GameObject.Find("notice_text").GetComponent<TextMesh>().text="数据同步错误！";
							GameObject.Find("notice_ok_push").GetComponent<SpriteRenderer>().enabled=false;
							wwwUpload = null ;
							nCase = -1;
						}
					}
				}
				break;

        }
	}
    /// <summary>
    /// Parses a message of the form path&amp;length. For example, "/sdcard/v/a.mp4&amp;12500" gives
    /// strVideoPath "/sdcard/v/a.mp4" and shows 12.5 with the seconds suffix. A string without
    /// &amp; makes Substring(0, -1) throw, and a non-numeric length makes float.Parse throw.
    /// </summary>
    void getAndroidString(string str)
    {
        int n= str.IndexOf ("&");
        strVideoPath =str.Substring (0,n) ;
		fVideoTime =float.Parse (str.Substring (n+1))  ;
		GameObject.Find("videoTime").GetComponent<TextMesh>().text=(fVideoTime/1000.0f).ToString()+"秒";
		Debug.Log(str);
    }
    void perform()
    {

        // The buttons are checked in order, and only the first one that IsUpBtn reports as 2 is
        // acted on in a frame.
        if (FW_StandScript.IsUpBtn(GameObject.Find("selVideoButton")) == 2)
        {
            // Calls a static Java method with the current Android activity, so this branch only
            // works in an Android build. The notice that follows tells the user to press upload
            // next.
            AndroidJavaClass jc1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo1 = jc1.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass jc2 = new AndroidJavaClass("com.brarora.mylib.calllib");
            jc2.CallStatic("callmylib",jo1);
            FW_StandScript.ShowGameObject(GameObject.Find("notice")) ;
            GameObject.Find("notice_text").GetComponent<TextMesh>().text="请点击“视频上传”完成上传。";
            GameObject.Find("notice_ok_push").GetComponent<SpriteRenderer>().enabled=false;
            nCase=-1;
        }
        else if (FW_StandScript.IsUpBtn(GameObject.Find("UpVideoButton")) == 2)
        {
			wwwUpload = new MyWWW();
			wwwUpload.strNote ="CheckLock";
			// The check request sends the sid with empty filename, display, playtime and url
			// fields. The register URL built by WebFormUploadFile uses the same endpoint with
			// those fields filled in.
			string strCheckURL =FW_WordSources.strUploadVideoFile+FW_LoadingNewScript.m_nSID+"&filename=&display=&playtime=&url=" ;

			Debug.Log(strCheckURL);

			wwwUpload.InitWWW(strCheckURL);
            GameObject.Find("waitting").GetComponent<SpriteRenderer>().enabled=true ;
			nCase=1;

        }
		else if (FW_StandScript.IsUpBtn(GameObject.Find ("button_quit")) == 2) 
		{
			SceneManager.LoadScene ("myzuoping");
		}
    }
    /// <summary>
    /// Shows the user name, clears the three time labels and hides both the spinner and the notice,
    /// so the menu opens in its idle look.
    /// </summary>
    void InitSystem()
    {
        GameObject.Find("userName").GetComponent<TextMesh>().text = FW_LoadingNewScript.m_strUserName;
        GameObject.Find("recordTime").GetComponent<TextMesh>().text = string.Empty;
        GameObject.Find("videoTime").GetComponent<TextMesh>().text = string.Empty;
        GameObject.Find("uploadTime").GetComponent<TextMesh>().text = string.Empty;
        GameObject.Find("waitting").GetComponent<SpriteRenderer>().enabled=false ;
        FW_StandScript.HideGameObject(GameObject.Find("notice"));
    }
    /// <summary>
    /// Runs on the worker thread. It signs a policy, posts the file as a multipart form to url,
    /// then builds the register URL and publishes it through strRegisterURL for case 2 to pick up.
    /// </summary>
    public void WebFormUploadFile(string url,string path)
    {

            // The policy names the bucket and limits object size to 0 through 104857600 bytes (100
            // MiB). It is Base64 encoded, and that Base64 text, not the raw JSON, is what gets
            // signed and sent.
            byte[] bPolicyBase = System.Text.Encoding.UTF8.GetBytes(@"{""expiration"":""2120-01-01T12:00:00.000Z"",""conditions"":[{""bucket"": ""files-bucket"" },[""content-length-range"",0,104857600]]}");
            string sPolicy = System.Convert.ToBase64String(bPolicyBase);
            string sSign = HmacSha1Sign("YOUR_OSS_ACCESS_KEY_SECRET", sPolicy);
        Debug.Log(" HmacSha1Sign") ;
        HttpUpload customForm = new HttpUpload();
            customForm.SetFieldValue("OSSAccessKeyId", "YOUR_OSS_ACCESS_KEY_ID");
            customForm.SetFieldValue("policy", sPolicy);
            customForm.SetFieldValue("signature", sSign);
        // The object key is the part of the path after the last '/'. For example,
        // "/storage/v/clip.mp4" gives "clip.mp4".
        customForm.SetFieldValue("key", strVideoPath.Substring(strVideoPath.LastIndexOf("/")+1));
            customForm.SetFieldValue("success_action_status", "200");
            customForm.SetFieldValue("Content-Disposition", "attachment;filename=" + strVideoPath.Substring(strVideoPath.LastIndexOf("/")+1));
		Debug.Log (" FileStream fsVideo = new FileStream(path, FileMode.Open);");
        // The whole file is read into one byte array, so memory use grows with the video size.
        FileStream fsVideo = new FileStream(path, FileMode.Open);
		Debug.Log (" fsVideo.Length = "+fsVideo.Length);
            byte[] file = new byte[fsVideo.Length];
            fsVideo.Read(file, 0, file.Length);
            fsVideo.Close();
            string name = path.Substring(path.LastIndexOf("/") + 1);
            customForm.SetFieldValue("file", name, "video/mp4", file); // 重要
        
        string responStr = string.Empty;
            string strStatus = customForm.Upload(url, out responStr);
		Debug.Log (" strStatus =  "+strStatus);
		// For example, with fVideoTime 12500 and file clip.mp4, the URL carries filename=clip.mp4,
		// display=1, playtime=12.5 and the bucket address ending in clip.mp4. The name is
		// URL-escaped in both places.
		string strURL =FW_WordSources.strUploadVideoFile+FW_LoadingNewScript.m_nSID+"&filename="+WWW.EscapeURL(strVideoPath.Substring(strVideoPath.LastIndexOf("/")+1)) 
			+"&display=1&playtime="+((fVideoTime/1000.0f).ToString())+"&url=https://files-bucket.upload.example/"+WWW.EscapeURL(strVideoPath.Substring(strVideoPath.LastIndexOf("/")+1)) ;
		Debug.Log(strURL);
		// Only a file the bucket stored (200) is registered; an empty URL tells case 2 the upload failed.
		strRegisterURL = strStatus.StartsWith("200") ? strURL : string.Empty ;

    }
    /// <summary>
    /// Keys HMAC-SHA1 with the UTF-8 bytes of secret and hashes the UTF-8 bytes of the data. The
    /// 20-byte digest comes back as a 28-character Base64 string.
    /// </summary>
    string HmacSha1Sign(string secret, string strOrgData)
    {
        System.Security.Cryptography.HMACSHA1 myhmacsha1 = new System.Security.Cryptography.HMACSHA1(System.Text.Encoding.UTF8.GetBytes(secret));
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(strOrgData);
        byte[] HashCode = myhmacsha1.ComputeHash(byteArray);
        return System.Convert.ToBase64String(HashCode);
    }
}
