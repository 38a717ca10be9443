/*
 * Builds a multipart/form-data POST body from the fields queued by the two SetFieldValue overloads
 * and sends it with HttpWebRequest. Each SetFieldValue call appends one Field to a single list:
 * text values as UTF-8 bytes, file parts with their file name and content type. Upload then writes
 * every field in list order between boundary lines, closes the body with the final boundary and
 * reads the reply. Fields are never removed, so a second Upload on the same object sends the same
 * parts again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

/// <summary>
/// A multipart form POST: text fields and file parts are sent in the order they were set. Upload
/// blocks, so it may run on a worker thread.
/// </summary>
public class HttpUpload
{
    class Field
    {
        public string name;
        public string fileName;
        public string contentType;
        public byte[] data;
    }

    List<Field> fields = new List<Field>();

    public void SetFieldValue(string name, string value)
    {
        // A null value becomes an empty part instead of failing in GetBytes.
        fields.Add(new Field { name = name, data = Encoding.UTF8.GetBytes(value ?? string.Empty) });
    }

    public void SetFieldValue(string name, string fileName, string contentType, byte[] data)
    {
        fields.Add(new Field { name = name, fileName = fileName, contentType = contentType, data = data });
    }

    /// <summary>Returns the reply's status ("200 OK") or the failure's message; response is the reply text.</summary>
    public string Upload(string url, out string response)
    {
        response = string.Empty;
        // The boundary is the tick count in hex, so ticks of 255 give "----ff"; the body only
        // splits correctly if this string appears in no part's data.
        string boundary = "----" + DateTime.Now.Ticks.ToString("x");
        try
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            using (Stream stream = request.GetRequestStream())
            {
                foreach (Field f in fields)
                {
                    string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"";
                    // Only parts given a file name get the filename attribute and a Content-Type
                    // line; a text part carries just its name before the blank line.
                    if (f.fileName != null)
                    {
                        head += "; filename=\"" + f.fileName + "\"\r\nContent-Type: " + f.contentType;
                    }
                    Write(stream, head + "\r\n\r\n");
                    stream.Write(f.data, 0, f.data.Length);
                    // The CRLF after each part's data belongs to the next delimiter, which is why
                    // the closing line can begin straight with "--".
                    Write(stream, "\r\n");
                }
                Write(stream, "--" + boundary + "--\r\n");
            }
            using (HttpWebResponse reply = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(reply.GetResponseStream(), Encoding.UTF8))
            {
                response = reader.ReadToEnd();
                return (int)reply.StatusCode + " " + reply.StatusDescription;
            }
        }
        catch (WebException e)
        {
            // HttpWebRequest throws a WebException for 4xx and 5xx replies, and these still carry
            // the server's body, which is read into response before the message is returned.
            if (e.Response != null)
            {
                using (StreamReader reader = new StreamReader(e.Response.GetResponseStream(), Encoding.UTF8))
                {
                    response = reader.ReadToEnd();
                }
            }
            return e.Message;
        }
        catch (Exception e)
        {
            return e.Message;
        }
    }

    /// <summary>
    /// Header lines are UTF-8 encoded, the same as the text fields.
    /// </summary>
    static void Write(Stream stream, string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }
}
