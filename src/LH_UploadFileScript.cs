/*
 * Sends one byte array as the only part of a multipart/form-data POST and returns the body the
 * server sends back, or the exception message when any step fails. A caller has to tell these
 * apart by their content; LH_MyThread, for instance, treats only a reply starting with "{" as a
 * success. HttpUploadFile reads a whole file from disk and hands its name and bytes on.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

/// <summary>
/// Blocking uploads: posts a file as a multipart form ("file" part) and returns the reply text,
/// or the failure's message.
/// </summary>
public class LH_UploadFileScript
{
    public static string HttpUploadByteFile(string url, string fileName, byte[] bytes)
    {
        string boundary = "----" + DateTime.Now.Ticks.ToString("x");
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            // The part is always named "file" and typed application/octet-stream; the file name
            // goes into the quotes exactly as given.
            byte[] head = Encoding.UTF8.GetBytes("--" + boundary + "\r\nContent-Disposition: form-data; name=\"file\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            // The leading CRLF ends the data before the closing boundary.
            byte[] tail = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(head, 0, head.Length);
                stream.Write(bytes, 0, bytes.Length);
                stream.Write(tail, 0, tail.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
        catch (Exception e)
        {
            return e.Message;
        }
    }

    public static string HttpUploadFile(string url, string path)
    {
        // File.ReadAllBytes runs before HttpUploadByteFile is entered, so a missing file throws to
        // the caller instead of coming back as a message.
        return HttpUploadByteFile(url, Path.GetFileName(path), File.ReadAllBytes(path));
    }
}
