/*
 * Spins a wait sprite from a background thread. Init must run first: it loads the sprite, places
 * it at the origin with z -37.19 and 70% scale, and sets m_bRun. OneThread then starts the loop,
 * which turns the sprite 6 degrees per pass until m_bRun is set to false and then destroys it.
 */
using System;
using System.Threading ;
using UnityEngine;

public class FW_WaitingShowScript
{

    GameObject goTermLogo ;
    public bool m_bRun=true ;
    public void Init()
    {
        Sprite sp =  null;
        sp = Resources.Load<Sprite>("FW_Image/waitting");
        goTermLogo = new GameObject();
        goTermLogo.AddComponent<SpriteRenderer>();
        goTermLogo.GetComponent<SpriteRenderer>().sprite = sp;
        goTermLogo.transform.position = new Vector3(0, 0, -37.19f);
        goTermLogo.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
        goTermLogo.name = "termLogo";
        Debug.Log("FW_Image/waitting");
        m_bRun=true ;
    }
    public void OneThread()
    {
        new Thread(ShowWaiting) {IsBackground = true }.Start();
    }
    protected void ShowWaiting()
    {
        Debug.Log("FW_Image/waitting m_bRun = "+m_bRun) ;
        while(m_bRun)
        {
            goTermLogo.transform.Rotate(new Vector3(0, 0, -6));
        }
        UnityEngine.Object.Destroy(goTermLogo);
    }
}
