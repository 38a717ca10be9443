using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {

    // Use this for initialization
    void Start () {
	    
	}
    
    // Update is called once per frame
    void Update () {
        // Tapping words_logo calls ShowToast on the current activity, which only exists in the
        // Android player.
        if(FW_StandScript.IsUpBtn(GameObject.Find("words_logo"))==2)
        {
            AndroidJavaClass jc1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo1 = jc1.GetStatic<AndroidJavaObject>("currentActivity");
            jo1.Call("ShowToast") ;
        }
	}
}
