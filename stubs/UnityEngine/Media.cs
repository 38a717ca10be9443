// Stand-in for the Unity engine, which can't be had: WWW with real requests (http, file://,
// jar:file://<dataPath>!/<entry>), audio clips decoded from WAV and MP3, and playback in simulated time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MOD = 12, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

	public class AudioClip : Object
	{
		float[] data = new float[0];
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public int samples { get { return channels == 0 ? 0 : data.Length / channels; } }
		public float length { get { return frequency == 0 ? 0 : (float)samples / frequency; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, channels = channels, frequency = frequency, data = new float[Math.Max(0, lengthSamples) * channels] };
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool threeD, bool stream)
		{
			return Create(name, lengthSamples, channels, frequency, stream);
		}
		public bool GetData(float[] buffer, int offsetSamples)
		{
			int start = offsetSamples * channels;
			Array.Copy(data, Math.Min(start, data.Length), buffer, 0, Math.Max(0, Math.Min(buffer.Length, data.Length - start)));
			return true;
		}
		public bool SetData(float[] buffer, int offsetSamples)
		{
			int start = offsetSamples * channels;
			Array.Copy(buffer, 0, data, Math.Min(start, data.Length), Math.Max(0, Math.Min(buffer.Length, data.Length - start)));
			return true;
		}

		/// <summary>Decodes a WAV (PCM 16 bit or float) or an MP3 file; null when the bytes are neither.</summary>
		internal static AudioClip Decode(string name, byte[] bytes)
		{
			if (bytes == null || bytes.Length < 12) return null;
			try
			{
				if (Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF") return DecodeWav(name, bytes);
				NLayer.MpegFile mp3 = new NLayer.MpegFile(new MemoryStream(bytes));
				List<float> all = new List<float>();
				float[] buf = new float[4096];
				int n;
				while ((n = mp3.ReadSamples(buf, 0, buf.Length)) > 0) all.AddRange(buf.Take(n));
				if (mp3.SampleRate == 0) return null;
				return new AudioClip { name = name, channels = mp3.Channels, frequency = mp3.SampleRate, data = all.ToArray() };
			}
			catch (Exception e) { StandIn.Log("[audio] can't decode " + name + ": " + e.Message); return null; }
		}
		static AudioClip DecodeWav(string name, byte[] b)
		{
			int channels = 1, rate = 44100, bits = 16, format = 1;
			for (int i = 12; i + 8 <= b.Length;)
			{
				string id = Encoding.ASCII.GetString(b, i, 4);
				int size = BitConverter.ToInt32(b, i + 4);
				if (id == "fmt ")
				{
					format = BitConverter.ToInt16(b, i + 8); channels = BitConverter.ToInt16(b, i + 10);
					rate = BitConverter.ToInt32(b, i + 12); bits = BitConverter.ToInt16(b, i + 22);
				}
				else if (id == "data")
				{
					int len = Math.Min(size, b.Length - i - 8), step = bits / 8;
					float[] data = new float[len / step];
					for (int k = 0; k < data.Length; k++)
					{
						int at = i + 8 + k * step;
						data[k] = format == 3 ? BitConverter.ToSingle(b, at) : bits == 8 ? (b[at] - 128) / 128f : BitConverter.ToInt16(b, at) / 32768f;
					}
					return new AudioClip { name = name, channels = channels, frequency = rate, data = data };
				}
				i += 8 + size + (size & 1);
			}
			return null;
		}
	}

	public class AudioSource : Behaviour
	{
		static readonly List<AudioSource> playing = new List<AudioSource>();
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool mute, loop;
		public bool isPlaying { get; private set; }
		float m_time;
		public float time { get { return m_time; } set { m_time = Math.Max(0, value); } }
		public void Play()
		{
			if (clip == null) return;
			if (isPlaying) m_time = 0; // Unity restarts a playing source and resumes a paused one
			if (m_time >= clip.length) m_time = 0;
			isPlaying = clip.length > 0;
			lock (playing) if (isPlaying && !playing.Contains(this)) playing.Add(this);
			StandIn.Log("[audio] play " + clip.name + (mute ? " (muted)" : ""));
		}
		/// <summary>
		/// Only logs: no sound plays and no object is made, whereas Unity creates a temporary
		/// object that plays the clip at that point and then removes itself.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { StandIn.Log("[audio] one shot " + clip.name); }
		/// <summary>
		/// Only logs the clip: nothing is played or timed, whereas Unity plays it alongside the
		/// source's current sound.
		/// </summary>
		public void PlayOneShot(AudioClip c) { if (c != null) StandIn.Log("[audio] one shot " + c.name); }
		public void Stop() { isPlaying = false; m_time = 0; }
		public void Pause() { isPlaying = false; }
		internal static void Advance()
		{
			AudioSource[] now;
			lock (playing) { playing.RemoveAll(s => !s.isPlaying || s.destroyed); now = playing.ToArray(); }
			foreach (AudioSource s in now)
			{
				if (s.clip == null) { s.isPlaying = false; continue; }
				s.m_time += Time.deltaTime * s.pitch;
				if (s.m_time < s.clip.length) continue;
				if (s.loop) s.m_time -= s.clip.length;
				else { s.isPlaying = false; s.m_time = 0; }
			}
		}
	}

	/// <summary>A url-encoded form.</summary>
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}

	/// <summary>A request on a background thread; isDone turns true when it ends, with error set on failure.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		byte[] m_bytes = new byte[0];
		volatile bool done;
		AudioClip clip;
		public string url { get; private set; }
		public string error { get; private set; }

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			if (StandIn.MainThread != null && Thread.CurrentThread != StandIn.MainThread) throw new InvalidOperationException("Create can only be called from the main thread.");
			this.url = url;
			new Thread(() => Run(postData, headers)) { IsBackground = true }.Start();
		}

		void Run(byte[] post, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("jar:file://"))
				{
					int bang = url.IndexOf("!/");
					m_bytes = File.ReadAllBytes(Path.Combine(url.Substring(11, bang - 11), url.Substring(bang + 2)));
				}
				else if (url.StartsWith("file://")) m_bytes = File.ReadAllBytes(Uri.UnescapeDataString(url.Substring(7)));
				else
				{
					HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
					req.Timeout = 60000;
					if (post != null)
					{
						req.Method = "POST";
						string type;
						// Of the headers, only Content-Type is used, while Unity's WWW sends every
						// header it is given.
						req.ContentType = headers != null && headers.TryGetValue("Content-Type", out type) ? type : "application/x-www-form-urlencoded";
						using (Stream s = req.GetRequestStream()) s.Write(post, 0, post.Length);
					}
					using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
					using (MemoryStream ms = new MemoryStream())
					{
						resp.GetResponseStream().CopyTo(ms);
						m_bytes = ms.ToArray();
					}
				}
			}
			catch (WebException e)
			{
				HttpWebResponse r = e.Response as HttpWebResponse;
				error = r != null ? (int)r.StatusCode + " " + r.StatusDescription : e.Message;
				m_bytes = new byte[0];
			}
			catch (Exception e) { error = e.Message; m_bytes = new byte[0]; }
			done = true;
		}

		public bool isDone { get { return done; } }
		public override bool keepWaiting { get { return !done; } }
		public byte[] bytes { get { return done ? m_bytes : new byte[0]; } }
		public string text { get { return done ? Encoding.UTF8.GetString(m_bytes) : ""; } }
		public AudioClip audioClip { get { return GetAudioClip(true); } }
		public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD, stream, AudioType.UNKNOWN); }
		/// <summary>The decoded clip once done; an undecodable or failed request gives an empty clip, as Unity's.</summary>
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType type)
		{
			if (!done) return AudioClip.Create(Path.GetFileNameWithoutExtension(url), 0, 1, 44100, stream);
			if (clip == null) clip = AudioClip.Decode(Path.GetFileNameWithoutExtension(url), m_bytes) ?? AudioClip.Create(Path.GetFileNameWithoutExtension(url), 0, 1, 44100, stream);
			return clip;
		}
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
		/// <summary>
		/// Does nothing and the background request runs on, whereas Unity's Dispose aborts the
		/// request and frees its data.
		/// </summary>
		public void Dispose() { }
	}
}
