using UnityEngine;
using LitJson;

using Mono.Data.Sqlite;
public class Waittime : MonoBehaviour {
    public AudioSource AS;
 
    // Use this for initialization
    void Start () 
    {

      
    }
    
    // Update is called once per frame
    void Update () {
        
	}
    /// <summary>
    /// Called from outside this class, so that AS plays its clip.
    /// </summary>
    public void p1Sound()
    {
       AS.Play();
       
    }
}
