/*
 * Holds shared static settings: server base addresses, endpoint URLs built from strAddr, file
 * extensions, notice texts and a table of positions. Static field initializers run in text order,
 * so strAddr and fSoftwareVer must stay above every field that concatenates them. If they were
 * moved below, those URLs would be built while strAddr is still null and would lose their base
 * part.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class FW_WordSources
{
    /// <summary>
    /// Appended to strVerAddr through float.ToString, so 2.0f shows as 2 and that URL ends in
    /// version=2.
    /// </summary>
    public static float fSoftwareVer = 2.0f;
    public static string strAddr = "http://api.media-service.example/base/";
    public static string strAddrIP ="http://203.0.113.10/base/";
    public static float nSalcW = 0.6671875f;
    public static float nSalcH = 0.6666667f;



    /// <summary>
    /// MPEG is Unity's audio type for MP3 data, which matches the .mp3 extension in strAudioExe.
    /// </summary>
    public static AudioType atAudioType = AudioType.MPEG;
    public static String strAudioExe = ".mp3";
    public static string strVideoExe = ".mp4";

    public static String strVerAddr =strAddr+"app/res.php?type=getRes&rtype=m&version="+fSoftwareVer;
    /// <summary>
    /// Starts empty, and nothing in this class fills it.
    /// </summary>
    public static String strDownloadAddr =string.Empty ;
    public static string strTargetPlane = "andriod_s";

    /// <summary>
    /// Builds the same URL as strVerUpdata.
    /// </summary>
    public static string strGetNewAppAddr = strAddr + "app/ver.json";

	/// <summary>
	/// Ends in sid=, so callers append the sid and any further parameters, as the upload menu does.
	/// </summary>
	public static string strUploadVideoFile = strAddr+"app/upload_video.php?sid=" ;

    public static string strSettingSence = "me";

    /// <summary>
    /// Ends in d=. UpdataForServer appends its batch JSON here after escaping it with
    /// Uri.EscapeDataString.
    /// </summary>
    public static string strUpdataForServer=strAddr+"app/data.php?type=s&d=";


    public static string strVerUpdata = strAddr + "app/ver.json";
    /// <summary>
    /// Ends in mac=, and strGetStudentInfo ends in sid=, so both expect their value to be appended.
    /// </summary>
    public static string strGetSID = strAddr + "app/student.php?type=getSid&mac=";
    public static string strGetStudentInfo = strAddr + "app/student.php?type=getInfo&sid=";
    public static string strSubmitPhone = strAddr + "app/user.php";

    public static string strUserInfoAddr = strAddr + "app/teacher.php?type=getYct&mac=";
    public static string strUnBindAddr = strAddr + "app/teacher.php?type=unbindMac";
    public static string strBindAddr = strAddr + "app/teacher.php?type=bindMac";

    /// <summary>
    /// These notice texts use \n to split across two lines of a TextMesh.
    /// </summary>
    public static string strDownloadErroe = "下载文件错误，\n请重试.";
    public static string strDownloadDiskFull = "磁盘满!";
    public static string strDownloadSuccess = "下载完成!";
    public static string strYctInValid = "序列号输入错误,\n请重新输入. ";
    public static string strUnBindErroe = "解绑失败!";
    public static string strBindErroe = "绑定失败!";

    public static string strDownloadTitle = "下载文件:";
    public static string strDataManagerDonwLoad = "你确定要下载\n本册的所有资源吗?";
    public static string strDataManagerDelete = "你确定要删除\n本册的所有资源吗?";

    /// <summary>
    /// Twenty-four fixed positions, all with z between 9.59 and 9.7. Indexes run from 0 to 23.
    /// </summary>
    public static Vector3[] v3TablePos = new Vector3[] { new Vector3(-1.11f, -1.15f, 9.69f) ,
                                                         new Vector3(-0.45f, -0.79f, 9.7f) ,
                                                         new Vector3(0.49f, -0.79f, 9.69f),
                                                         new Vector3(1.15f, -1.16f, 9.7f),
                                                         new Vector3(2.35f,-0.07f,9.59f),
                                                         new Vector3(1.85f,-0.38f,9.6f),
                                                         new Vector3(1.23f,-0.07f,9.59f),
                                                         new Vector3(1.83f,0.24f,9.6f),
                                                         new Vector3(1.43f,1.27f,9.62f),
                                                         new Vector3(2.02f,1.3572f,9.61f),
                                                         new Vector3(2.53f,1.2f,9.61f),
                                                         new Vector3(2.02f,1.58f,9.62f),
                                                         new Vector3(0.01f,2.07f,9.63f),
                                                         new Vector3(.79f,1.95f,9.64f),
                                                         new Vector3(-0.01f,1.53f,9.63f),
                                                         new Vector3(-0.76f,1.92f,9.64f),
                                                         new Vector3(-2.35f , 1.29f,9.65f),
                                                        new Vector3(-1.76f,1.58f,9.66f),
                                                        new Vector3(-1.22f,1.2f,9.65f),
                                                        new Vector3(-1.77f,0.86f,9.66f),
                                                        new Vector3(-2.32f,-0.04f,9.67f),
                                                        new Vector3( -1.73f,0.31f,9.68f),
                                                        new Vector3(-1.23f,-0.04f,9.67f),
                                                       new Vector3(-1.74f,-0.4f,9.68f)
                                                        };
}
