/*
 * Plain record of name, version, address, download count, MD5 and term.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LitJson;

class VerInfo
{
	public string strName;
	public float fVer;
	public string strAddr;
	public int nDownload;
	public string strMD5;
	public int nTerm;
	
}
