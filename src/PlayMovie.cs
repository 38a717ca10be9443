/*
 * Turns the recognised target name into a video file name, finds the first lesson folder that
 * holds it, then decrypts and plays that video full screen. Start runs GetName, which sets
 * videoname, lesson and novideo, then starts the LoadAssetsFromOutside coroutine, which reads
 * them. After playback, or from Exit, the PlayMovie scene is reloaded. UpLoadThread runs an upload
 * into fields on zuoping, then sets zuoping.isWrong after a fixed wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the video named by the recognised image target in Talkname.name, searching lesson
/// folders 01 to 60.
/// </summary>
public class PlayMovie : MonoBehaviour {
    private string videoname;
    public AudioClip[] SoundClip;
    public AudioSource VideoMusic;
    private WWW www;
    private int gui;
    public GameObject no;
    private string lesson;
    private int novideo;
    int classnum;
    // Use this for initialization
    void Start () {
        FW_LoadingNewScript.InitCanvasMatch(); // 2015-12-9 适配分辨率
        GetName();
        Playvideo();
	}
	
	// Update is called once per frame
	void Update () {

}
    public void Playvideo()
    {
        StartCoroutine(LoadAssetsFromOutside());

    }
    public void Exit()
    {
        VideoMusic.Play();
        // Plays the VideoMusic source and reloads this same scene.
        Application.LoadLevel("PlayMovie");
       
    }
    public void RefreshFileProgress(int max, int value)
    {
    }
    IEnumerator LoadAssetsFromOutside()
    {
        
        // novideo is set only when no lesson folder holds the video. In that case the "no" object is
        // shown and nothing plays.
        if (novideo == 1)
        {
            no.SetActive(true);
        }
        else
        {
            // Waits one second before the decrypt and playback steps.
            yield return new WaitForSeconds(1);
            if (!Directory.Exists(Application.persistentDataPath + "/MovieAssets/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/MovieAssets/");
            }
            // Both branches decrypt the same path and differ only in logging.
            if (FW_LessonMenuScript.m_nLessonIdx != 9)
            {
                Debug.Log(Application.persistentDataPath + "/" + lesson + "/" + videoname + FW_WordSources.strVideoExe);
                Debug.Log("FW_LessonMenuScript.m_nLessonIdx != 9 "+Application.persistentDataPath + "/MovieAssets/Move.mp4");
                FileEncrypt.DecryptFile(Application.persistentDataPath + "/" + lesson + "/" + videoname + FW_WordSources.strVideoExe, "lz12348765", Application.persistentDataPath + "/MovieAssets/Move.mp4", RefreshFileProgress);
            }
            else
            {
                FileEncrypt.DecryptFile(Application.persistentDataPath + "/" + lesson + "/" + videoname + FW_WordSources.strVideoExe, "lz12348765", Application.persistentDataPath + "/MovieAssets/Move.mp4", RefreshFileProgress);

            }

            Handheld.PlayFullScreenMovie("file://" + Application.persistentDataPath + "/MovieAssets/Move.mp4", Color.black, FullScreenMovieControlMode.Full);
            // Reloads this scene once the full-screen player returns.
            Application.LoadLevel("PlayMovie");
        }
    }

   private  void GetName()
   {
       // Only the part before the first '-' is kept. Names longer than one character get V0 and
       // single characters get V00, so "7-x" becomes V007 and "12" becomes V012.
       if (Talkname.name.IndexOf("-")>-1)
       {
           Debug.Log("Talkname.name=" + Talkname.name);
           videoname = Talkname.name.Split('-')[0];
           if (videoname.Length > 1)
           {
               videoname = "V0" + videoname;
           }
           else
           {
               videoname = "V00" + videoname;
           }
           Debug.Log(videoname);
       }
       else
       {
           videoname =Talkname.name;
           if (videoname.Length > 1)
           {
             videoname = "V0" + videoname;
           }
           else
           {
               videoname = "V00" + videoname;
           }
       }
       
       // Checks lesson01 to lesson60 for videoname.mp4 and keeps the first match; novideo is set
       // when lesson60 also misses.
       for (int i = 1; i < 61; i++)
       {
           if (i < 10)
           {
               Debug.Log(Application.persistentDataPath + "/lesson0" + i + "/" + videoname);

               if (File.Exists(Application.persistentDataPath + "/lesson0" + i + "/" + videoname + ".mp4"))
               {

                   lesson = "lesson0" + i;

                   Debug.Log(lesson);
                   break;
               }


           }
           else
           {
               Debug.Log(Application.persistentDataPath + "/lesson" + i + "/" + videoname);

               if (File.Exists(Application.persistentDataPath + "/lesson" + i + "/" + videoname + ".mp4"))
               {

                   lesson = "lesson" + i;

                   Debug.Log(lesson);

                   break;
               }
               if (i == 60)
               {
                   novideo =1;

               }

           }
       }
    }
   void OnApplicationQuit()
   {
       // Deletes every listed file that still exists, then blocks one second before quitting.
       for (int i = 0; i < FW_LoadingNewScript.alDeleteFileList.Count; i++)
       {
           Debug.Log(FW_LoadingNewScript.alDeleteFileList[i].ToString());
           if (File.Exists(FW_LoadingNewScript.alDeleteFileList[i].ToString()))
           {
               File.Delete(FW_LoadingNewScript.alDeleteFileList[i].ToString());

           }

       }
       System.Threading.Thread.Sleep(1000);
   }
  
}
/// <summary>
/// Runs one upload under a per-instance lock and stores the result in zuoping.UpLoadstr. It then
/// sleeps in 100 ms steps until count reaches 50, about five seconds from zero, and sets
/// zuoping.isWrong to 1.
/// </summary>
public class UpLoadThread
{
    private string thread_Name;//线程被创建时起的名字
    private object lock_object = new object();
    public int count;
    public UpLoadThread(string name)
    {
        count = 0;
        this.thread_Name = name;
    }
    public void UpLoad()
    {
        lock (lock_object)
        {
            zuoping.UpLoadstr = LH_UploadFileScript.HttpUploadByteFile(zuoping.UploadFile, "111", zuoping.byte_load);

        }
        do
        {
            Thread.Sleep(100);
            count++;

        } while (count < 50);
 
        zuoping.isWrong = 1;
    }
    
}
