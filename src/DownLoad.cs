using System;
using System.IO;
using System.Net;
using System.Threading;

/// <summary>
/// Downloads StrUrl into StrFileName on its own thread. percent runs 0..99 while the file is
/// written, 100 once it is complete and closed, and -1 on a failure, with the reason in
/// m_strException. A file that is already there is resumed when the server serves ranges.
/// m_bRun = false stops the thread.
/// </summary>
public class DownLoad
{
    public static string StrUrl { get; set; }
    public static string StrFileName { get; set; }
    public static string m_strException = string.Empty;
    public int percent;
    public bool m_bRun = true;

    public void Init()
    {
        percent = 0;
        m_bRun = true;
        m_strException = string.Empty;
    }

    public void OneThread()
    {
        new Thread(Download) { IsBackground = true }.Start();
    }

    void Download()
    {
        string strUrl = StrUrl;
        string strFileName = StrFileName;
        try
        {
            long lStart = File.Exists(strFileName) ? new FileInfo(strFileName).Length : 0;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(strUrl);
            if (lStart > 0)
            {
                request.AddRange(lStart);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream input = response.GetResponseStream())
            {
                bool bResume = response.StatusCode == HttpStatusCode.PartialContent;
                long lTotal = response.ContentLength + (bResume ? lStart : 0);
                long lDone = bResume ? lStart : 0;
                using (FileStream output = new FileStream(strFileName, bResume ? FileMode.Append : FileMode.Create))
                {
                    byte[] buffer = new byte[8192];
                    int n;
                    while (m_bRun && (n = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, n);
                        lDone += n;
                        if (lTotal > 0)
                        {
                            percent = (int)Math.Min(99, lDone * 100 / lTotal);
                        }
                    }
                }
            }
            if (m_bRun)
            {
                percent = 100;
            }
        }
        catch (Exception e)
        {
            m_strException = e.Message;
            percent = -1;
        }
    }
}
