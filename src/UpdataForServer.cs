/*
 * Queues JSON records in the UpdataList table and sends them to the server in batches from a
 * background thread. AddNewJsonData adds one record. OneThread starts Upload, which loops forever:
 * it waits 5 seconds, reads up to 21 queued rows, sends them in one GET request with the JSON in
 * the d= parameter, and deletes the sent rows when the first reply line is 0 or 2. Any other
 * reply, or a failed request, leaves the rows for the next round.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Net;
using System.IO;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

public class UpdataForServer
{
    private WWW www = null;
    int nCase = 0;
    public void OneThread()
    {
        new Thread(Upload) { IsBackground = true }.Start();
    }

    /// <summary>
    /// Uses a 10000 ms timeout. A request that times out throws WebException, which case 0 catches.
    /// </summary>
    private static void SetWebRequest(HttpWebRequest request)
    {
        request.Credentials = CredentialCache.DefaultCredentials;
        request.Timeout = 1000 * 10;
    }
    public void AddNewJsonData(string str)
    {

        DateBase dateBase = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);

        Debug.Log("----提交数据--str = "+str) ;
        // Single quotes are doubled so the record stays inside its SQL literal. A null record is
        // stored as an empty string.
        string strSql = "INSERT INTO UpdataList(JsonData) VALUES ('" + (str ?? string.Empty).Replace("'", "''")  + "')";
        Debug.Log(strSql);
        dateBase.ExecuteQuery(strSql);
        dateBase.CloseSqlConnection();
    }
    protected void Upload()
    {

        DateBase dateBase = null;
        System.Collections.ArrayList al = new System.Collections.ArrayList();
        int n = 0;
        // Starting at -1 makes each round, including the first, begin with the 5-second pause.
        nCase = -1;
        WebResponse res=null ;
		Debug.Log ("UpdataForServer ------ ");

        while (true)
        {
            switch (nCase)
            {
                case -1:
                    Thread.Sleep(5000);
                    nCase = 0;
                    break;
                case 0:
                    dateBase = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
                    
                    Mono.Data.Sqlite.SqliteDataReader reader = dateBase.ExecuteQuery("select * from UpdataList");

                    al.Clear();
                    n = 0;
                    // The break comes after the add, so a full batch holds 21 rows, not 20. Only
                    // the first column of each row is kept.
                    while (reader.Read())
                    {
                        al.Add(reader[0]);
                        n++;
                        if (n > 20)
                        {
                            break;
                        }
                    }
                    dateBase.CloseSqlConnection();
                    if (n > 0)
                    {
                        // For example, 3 queued rows give
                        // {"type":"s","codeNum":3,"DataList":[...]} with 3 entries. Each row is
                        // parsed back into JSON, so the list holds objects instead of quoted
                        // strings.
                        JsonData jd = new JsonData();
                        jd["type"] = "s";
                        jd["codeNum"] = n;
                        jd["DataList"] = new JsonData();
                        for (int m = 0; m < n; m++)
                        {
                            JsonData data = JsonMapper.ToObject(al[m].ToString());
                            jd["DataList"].Add(data);
                        }
                        Debug.Log("json.ToJson = " + jd.ToJson());
                        // The whole batch travels in the query string after escaping.
                        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(FW_WordSources.strUpdataForServer+ Uri.EscapeDataString(jd.ToJson()));
                        request.Method = "GET";
                        request.ContentType = "application/x-www-form-urlencoded";
                        SetWebRequest(request);
                        try
                        {
                            res = request.GetResponse();
                            nCase = 1;
                        }
                        catch (WebException)
                        {
                            // No network or no answer: the rows stay queued for the next round.
                            nCase = -1;
                        }
                    }
                    else
                    {
                        nCase = -1;
                    }
                    break;
                case 1:
                    StreamReader readerwww = new StreamReader(res.GetResponseStream(), System.Text.Encoding.UTF8);
                    string str1 = readerwww.ReadLine();
                    Debug.Log("strPPP = "+str1 );
                    // Case 1 only follows a non-empty batch, so al holds at least one row here.
                    if (str1 == "0" || str1 == "2")
                    {
                        dateBase = new DateBase("URI=file:" + FW_LoadingNewScript.appDBPath);
                        // Rows are matched by content, not by id: every row whose text equals a
                        // sent record is deleted. For example, a sent batch a, b, c gives delete
                        // from UpdataList where JsonData in ('a','b','c').
                        string str = "delete from UpdataList where JsonData in ('";
                        for (int m = 0; m < al.Count - 1; m++)
                        {
                            str = str + al[m].ToString().Replace("'", "''") + "','";
                        }
                        str = str + al[al.Count - 1].ToString().Replace("'", "''") + "')";
                        Debug.Log(str);
                        dateBase.ExecuteQuery(str);
                    }
                    else
                    {
                        // Any other reply is read to its end and logged line by line, and the rows
                        // stay queued.
                        while (str1 != null)
                        {
                            str1 = readerwww.ReadLine();
                            Debug.Log("strPPP = " + str1);

                        }
                    }
                    readerwww.Close();
                    dateBase.CloseSqlConnection();
                    nCase = -1;
                    break;

            }

        }
    }
}
