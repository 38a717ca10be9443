/*
 * Keeps a listen toggle, its sprite, two other controls and three audio sources in step. Each
 * Update reads the toggle state from this object's LH_ToggleScript. Turning it on sets
 * LH_GlobalParagram.shitingState to 1, greys out and disables the play toggle and finish button,
 * and restarts every source that has a clip. Turning it off restores those controls and stops the
 * sources. While shitingState is 1, IsPlayingOver watches the accompaniment source and raises
 * isSoundPlayingOver when it ends, and Update then switches the toggle off.
 */
using UnityEngine;
using knowledge;

public class LH_Knowledge_Shiting : MonoBehaviour
{
    public Sprite Normal_sp;
    public Sprite Pressdown_sp;
    public Sprite Ban_Sp;

    /// <summary>
    /// Filled by Init from fixed scene paths and read every frame, so all three objects need an
    /// AudioSource.
    /// </summary>
    private GameObject accompanimentBtnGO;
    private GameObject guzheng01BtnGO;
    private GameObject guzheng02BtnGO;

    public GameObject toggleOfPlay;
    public GameObject buttonOfFinish;

    /// <summary>
    /// Set by IsPlayingOver and read and cleared in the next Update, so the toggle goes off one
    /// frame after the end is detected.
    /// </summary>
    private bool isSoundPlayingOver;

	// Use this for initialization
	void Start ()
    {
        Init();
	}//end start.

    private void Init()
    {
        // GameObject.Find returns null if no object is at that path, and then every later
        // GetComponent call on these fields fails.
        accompanimentBtnGO = GameObject.Find("PanelOfRightDown/ToggleOfAccompaniment");
        guzheng01BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng1");
        guzheng02BtnGO = GameObject.Find("PanelOfRightDown/ToggleOfGuzheng2");
        isSoundPlayingOver = false;
    }//end init.

	// Update is called once per frame
	void Update ()
    {
        DoColorTintAndShiting();
        if (isSoundPlayingOver)
        {
            // Turning the toggle off here lets the next DoColorTintAndShiting call take the off
            // branch, which restores the controls and stops playback.
            GetComponent<LH_ToggleScript>().IsToggleOn = false;
            isSoundPlayingOver = false;
        }
        if(LH_GlobalParagram.shitingState == 1)
        {
            IsPlayingOver();    
        }
    }//end update.

    private void DoColorTintAndShiting()
    {
        // With no accompaniment clip the whole sync is skipped, so neither toggle state changes
        // the sprite, the controls or the audio.
        if (accompanimentBtnGO.GetComponent<AudioSource>().clip != null)
        {
            if (GetComponent<LH_ToggleScript>().IsToggleOn)
            {
                //Execute only once.
                if (GetComponentInChildren<SpriteRenderer>().sprite.name != Pressdown_sp.name)
                {
                    // Marks listening as active, so Update starts polling IsPlayingOver. Clearing
                    // the flag stops a stale end signal from turning the toggle straight back off.
                    LH_GlobalParagram.shitingState = 1;
                    isSoundPlayingOver = false;
                    //Deactivate the toggle bar.
                    toggleOfPlay.GetComponent<LH_ToggleScript>().enabled = false;
                    // All three channels are 0.62352941, about 159 of 255, so the sprite is tinted
                    // a flat grey.
                    toggleOfPlay.GetComponentInChildren<SpriteRenderer>().material.color = new Color(0.62352941f, 0.62352941f, 0.62352941f);
                    //Deactivate the button of finish.
                    buttonOfFinish.GetComponent<LH_3DButtonScript>().enabled = false;
                    buttonOfFinish.GetComponent<SpriteRenderer>().material.color = new Color(0.62352941f, 0.62352941f, 0.62352941f);

                    GetComponentInChildren<SpriteRenderer>().sprite = Pressdown_sp;

                    if (accompanimentBtnGO.GetComponent<AudioSource>().clip != null)
                    {
                        // Stop before Play makes each source start again from time 0, so the three
                        // tracks begin together even if one was already playing.
                        accompanimentBtnGO.GetComponent<AudioSource>().Stop();
                        accompanimentBtnGO.GetComponent<AudioSource>().Play();
                    }
                    if (guzheng01BtnGO.GetComponent<AudioSource>().clip != null)
                    {
                        guzheng01BtnGO.GetComponent<AudioSource>().Stop();
                        guzheng01BtnGO.GetComponent<AudioSource>().Play();
                    }
                    if (guzheng02BtnGO.GetComponent<AudioSource>().clip != null)
                    {
                        guzheng02BtnGO.GetComponent<AudioSource>().Stop();
                        guzheng02BtnGO.GetComponent<AudioSource>().Play();
                    }
                }
            }
            else
            {
                // Works like the guard above, so restoring the controls and stopping the sources
                // happens once per switch-off, not on every frame.
                if (GetComponentInChildren<SpriteRenderer>().sprite.name != Normal_sp.name)
                {
                    //Activate the toggle bar.
                    toggleOfPlay.GetComponent<LH_ToggleScript>().enabled = true;
                    toggleOfPlay.GetComponentInChildren<SpriteRenderer>().material.color = new Color(1f, 1f, 1f);
                    //Activate the button of finish.
                    buttonOfFinish.GetComponent<LH_3DButtonScript>().enabled = true;
                    buttonOfFinish.GetComponent<SpriteRenderer>().material.color = new Color(1f, 1f, 1f);

                    GetComponentInChildren<SpriteRenderer>().sprite = Normal_sp;

                    if (accompanimentBtnGO.GetComponent<AudioSource>().clip != null)
                    {
                        accompanimentBtnGO.GetComponent<AudioSource>().Stop();
                    }
                    if (guzheng01BtnGO.GetComponent<AudioSource>().clip != null)
                    {
                        guzheng01BtnGO.GetComponent<AudioSource>().Stop();
                    }
                    if (guzheng02BtnGO.GetComponent<AudioSource>().clip != null)
                    {
                        guzheng02BtnGO.GetComponent<AudioSource>().Stop();
                    }
                }
            }
        }
    }
    
    private void IsPlayingOver()
    {   
        // A missing clip counts as finished so the toggle is switched off instead of staying on
        // forever. A clip that stopped counts too: a frame slower than 20 ms can pass the end,
        // and then time is back at 0.
        if (accompanimentBtnGO.GetComponent<AudioSource>().clip == null)
        {
            isSoundPlayingOver = true;
            Debug.Log("Clip of Audio Source is null!!!");
        }
        else if (Mathf.Abs((accompanimentBtnGO.GetComponent<AudioSource>().time) - accompanimentBtnGO.GetComponent<AudioSource>().clip.length) <= 20.0f / 1000f || !accompanimentBtnGO.GetComponent<AudioSource>().isPlaying)
        {
            isSoundPlayingOver = true;
        }
        else
        {
            isSoundPlayingOver = false;
        }
    }
}
