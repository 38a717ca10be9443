// Stand-in for the phone's full-screen movie player, which can't be had: it logs the movie it was
// asked to play and whether that file exists (a streamed url is not checked).
using System.IO;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			string file = path.StartsWith("file://") ? path.Substring(7) : path;
			StandIn.Log("[movie] play " + path + (file.Contains("://") || File.Exists(file) ? "" : " (no such file)"));
			return true;
		}
	}
}
