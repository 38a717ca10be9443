// Stand-ins for devices, which can't be had: the microphone records silence, or the WAV file
// that the setting StandIn.MicrophoneFile names, in simulated time.
using System.IO;

namespace UnityEngine
{
	public static class Microphone
	{
		static AudioClip recording;
		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
			string file = StandIn.MicrophoneFile;
			AudioClip source = file != null && File.Exists(file) ? AudioClip.Decode("Microphone", File.ReadAllBytes(file)) : null;
			if (source != null)
			{
				float[] data = new float[source.samples * source.channels];
				source.GetData(data, 0);
				float[] mono = new float[System.Math.Min(source.samples, recording.samples)];
				for (int i = 0; i < mono.Length; i++) mono[i] = data[i * source.channels];
				recording.SetData(mono, 0);
			}
			StandIn.Log("[microphone] recording " + lengthSec + " s" + (source != null ? " from " + file : " (silence)"));
			return recording;
		}
		public static void End(string deviceName) { recording = null; StandIn.Log("[microphone] stopped"); }
		public static bool IsRecording(string deviceName) { return recording != null; }
	}
}
