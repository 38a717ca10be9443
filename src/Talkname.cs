/*
 * Keeps the Vuforia camera in continuous autofocus and switches to a single triggered focus when
 * the screen is tapped away from UI. It also changes scenes: Escape or Quit activates a given
 * object and returns to the start menu, while a found target stores its name in the static name
 * field and loads the movie scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Vuforia;

public class Talkname : MonoBehaviour
{

    string label;
    
    float touchduration = 0.0f;
      Touch touch;
    float time = 0.0f;

    int isfalied = 0;

    public AudioSource audioS;

    /// <summary>
    /// Static, so the value outlives the scene load in OnTrackingFound. Each found target
    /// overwrites it, and it stays null until one is found.
    /// </summary>
    public static string name;
    public GameObject Obj;
    void Start()
    {
        OnVuforiaStarted();
    }

    private void OnVuforiaStarted()
    {
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }

    private void OnPaused(bool paused)
    {
        if (!paused) // Resumed
        {
            // Set again autofocus mode when app is resumed
            CameraDevice.Instance.SetFocusMode(
                                             CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Obj.SetActive(true);
            SceneManager.LoadScene("FW_StartMenu");
            // Returning here skips the tap check in the frame that leaves the scene.
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            //判断当前触摸点是否在UI上  以此来判断一定点击的是UI按钮  

            if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))
            {
                // Continuous mode is not restored after this. In this class only Start and
                // OnPaused set it again.
                CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
            }

        }
    }


    #region PUBLIC_METHODS

    /// <summary>
    /// Returns to the start menu.
    /// </summary>
    public void Quit(GameObject obj)
    {
        obj.SetActive(true);
        audioS.Play();
        Debug.Log("11111111111");
        SceneManager.LoadScene("FW_StartMenu");
       
    }

    /// <summary>
    /// A recognised image target: its name is the video that PlayMovie plays in the movie scene.
    /// </summary>
    public void OnTrackingFound(string targetName)
    {
        Talkname.name = targetName;
        SceneManager.LoadScene("DH_PlayMovie");
    }
    #endregion // PUBLIC_METHODS

}
