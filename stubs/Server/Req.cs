// The replacement of the app's web server, which can't be had: a small stand-in, not the real
// server. This file reads a request: the query, a url-encoded or multipart form, or a raw body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Server
{
	public class Req
	{
		public string Method;
		public string Path;
		public string RawQuery;
		public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
		// The posted file: a multipart part with a file name, or a raw (non-form) body.
		public byte[] File;
		public string FileName = string.Empty;
		public int BodyLength;

		public Req(HttpListenerRequest r)
		{
			Method = r.HttpMethod;
			string raw = r.RawUrl ?? "/";
			if (raw.StartsWith("http://") || raw.StartsWith("https://"))
			{
				int slash = raw.IndexOf('/', raw.IndexOf("//") + 2);
				raw = slash < 0 ? "/" : raw.Substring(slash);
			}
			int q = raw.IndexOf('?');
			Path = q < 0 ? raw : raw.Substring(0, q);
			RawQuery = q < 0 ? string.Empty : raw.Substring(q + 1);
			if (Path.Length == 0) Path = "/";
			ParseUrlEncoded(RawQuery);
			if (r.HasEntityBody)
			{
				MemoryStream ms = new MemoryStream();
				r.InputStream.CopyTo(ms);
				ReadBody(r.ContentType ?? string.Empty, ms.ToArray());
			}
		}

		public string Type { get { return this["type"]; } }

		public string this[string key]
		{
			get { string v; return Fields.TryGetValue(key, out v) ? v : string.Empty; }
		}

		public bool HasField(string key)
		{
			return Fields.ContainsKey(key);
		}

		// The raw, un-encoded value of the last query parameter `key` (data.php's d= holds JSON that
		// may itself contain '&' or '=').
		public string RawTail(string key)
		{
			string q = "&" + RawQuery;
			int i = q.IndexOf("&" + key + "=");
			if (i < 0) return string.Empty;
			return Uri.UnescapeDataString(q.Substring(i + key.Length + 2));
		}

		void ReadBody(string contentType, byte[] body)
		{
			BodyLength = body.Length;
			string ct = contentType.ToLowerInvariant();
			if (ct.StartsWith("multipart/"))
				ParseMultipart(contentType, body);
			else if (ct.StartsWith("application/x-www-form-urlencoded") && LooksLikeText(body))
				ParseUrlEncoded(Encoding.UTF8.GetString(body));
			else if (body.Length > 0)
				File = body;
		}

		static bool LooksLikeText(byte[] body)
		{
			for (int i = 0; i < body.Length && i < 4096; i++)
				if (body[i] < 0x20 && body[i] != '\r' && body[i] != '\n' && body[i] != '\t')
					return false;
			return !(body.Length >= 3 && body[0] == 'I' && body[1] == 'D' && body[2] == '3');
		}

		void ParseUrlEncoded(string text)
		{
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0) continue;
				int e = pair.IndexOf('=');
				string k = Decode(e < 0 ? pair : pair.Substring(0, e));
				string v = e < 0 ? string.Empty : Decode(pair.Substring(e + 1));
				Fields[k] = v;
			}
		}

		static string Decode(string s)
		{
			try { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
			catch (Exception) { return s; }
		}

		void ParseMultipart(string contentType, byte[] body)
		{
			string boundary = null;
			foreach (string part in contentType.Split(';'))
			{
				string p = part.Trim();
				if (p.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase))
					boundary = p.Substring(9).Trim('"');
			}
			if (boundary == null) return;
			byte[] delim = Encoding.ASCII.GetBytes("--" + boundary);
			int pos = IndexOf(body, delim, 0);
			byte[] largest = null;
			while (pos >= 0)
			{
				int start = pos + delim.Length;
				if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break;
				int next = IndexOf(body, delim, start);
				if (next < 0) break;
				ReadPart(body, start, next, ref largest);
				pos = next;
			}
			if (File == null && largest != null && largest.Length > 0 && !LooksLikeText(largest))
				File = largest;
		}

		void ReadPart(byte[] body, int start, int end, ref byte[] largest)
		{
			byte[] crlf2 = { 13, 10, 13, 10 };
			int h = IndexOf(body, crlf2, start);
			if (h < 0 || h > end) return;
			string headers = Encoding.UTF8.GetString(body, start, h - start);
			int dataStart = h + 4;
			int dataEnd = end;
			if (dataEnd - 2 >= dataStart && body[dataEnd - 2] == 13 && body[dataEnd - 1] == 10) dataEnd -= 2;
			byte[] data = new byte[Math.Max(0, dataEnd - dataStart)];
			Array.Copy(body, dataStart, data, 0, data.Length);
			string name = HeaderParam(headers, "name");
			string fileName = HeaderParam(headers, "filename");
			if (fileName != null)
			{
				if (File == null || data.Length > File.Length) { File = data; FileName = fileName; }
			}
			else if (name != null)
			{
				Fields[name] = Encoding.UTF8.GetString(data);
			}
			if (largest == null || data.Length > largest.Length) largest = data;
		}

		static string HeaderParam(string headers, string key)
		{
			foreach (string line in headers.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (!line.StartsWith("Content-Disposition", StringComparison.OrdinalIgnoreCase)) continue;
				foreach (string item in line.Split(';'))
				{
					string t = item.Trim();
					if (t.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
						return t.Substring(key.Length + 1).Trim('"');
				}
			}
			return null;
		}

		static int IndexOf(byte[] hay, byte[] needle, int from)
		{
			for (int i = from; i <= hay.Length - needle.Length; i++)
			{
				int j = 0;
				while (j < needle.Length && hay[i + j] == needle[j]) j++;
				if (j == needle.Length) return i;
			}
			return -1;
		}
	}
}
