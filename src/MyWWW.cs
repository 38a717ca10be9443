/*
 * Wraps one Unity WWW request and turns its state into a JsonData that callers poll each frame.
 * InitWWW starts the request and records its start time. WaitRequest then returns the string
 * WaitRequest while pending; a string starting with error on failure, empty text or timeout; load
 * ok for a loadDB3File request; and otherwise the parsed reply.
 */
using UnityEngine;
using LitJson;
using System;

public class MyWWW
{
    /// <summary>
    /// Null until one of the InitWWW overloads runs, so every other method needs InitWWW called
    /// first.
    /// </summary>
    WWW www;
    float fWWWStartTime;
    public string strNote;
    public void InitWWW(string strUrl)
    {
        www = new WWW(strUrl);
        fWWWStartTime = Time.time;
    }
    public void InitWWW(string strUrl, WWWForm wwwform)
    {
        www = new WWW(strUrl, wwwform);
        fWWWStartTime = Time.time;
    }
    public byte[] getBytes()
    {
        
        return www.bytes;
    }
    public AudioClip getAudioClip()
    {
        return www.audioClip;
    }
    public JsonData WaitRequest()
    {

		if (www.isDone) 
        {
			// A failed request is also done; its error is the cause the caller gets.
			if (!string.IsNullOrEmpty(www.error))
			{
				return new JsonData("error " + www.error);
			}
			if (strNote == "loadDB3File" && www.error == null) 
            {
				return new JsonData ("load ok");
			}

            if (www.text != string.Empty)
            {
				try
				{
					return JsonMapper.ToObject<JsonData>(www.text);
				}
				catch(Exception  e)
				{
					Debug.Log (www.text+"    "+www.url);
					Debug.Log ("error text can't trans to JsonData = "+e);
					return  new JsonData("error text can't trans to JsonData ");
				}
            }
            else
                return new JsonData("error text is empty");

        }
        else if (www.error != null)
            return new JsonData("error " + www.error);
        // Time.time is scaled game time, so this 10-second limit stretches or stops with
        // Time.timeScale.
        if (Time.time - fWWWStartTime > 10)
        {
            // The abandoned request is aborted and its resources released.
            www.Dispose();
            return new JsonData("error timeout");
        }
        else
            return new JsonData("WaitRequest");
    }
}
