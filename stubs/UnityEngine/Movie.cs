// Stand-in for the device's full-screen movie player, which can't be had: it logs the movie it
// was asked to play and returns at once.
namespace UnityEngine
{
	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			StandIn.Log("[movie] play " + path);
			return true;
		}
	}
}
