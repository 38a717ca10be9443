// Stand-in for the Vuforia camera, a device that can't be had: it logs the focus mode it is asked
// for, and a recognised image target (the Player's `target NAME`) is reported with its name to
// the scene's scripts as OnTrackingFound(name).
using System.Linq;
using UnityEngine;

namespace Vuforia
{
	public class CameraDevice
	{
		public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }
		static readonly CameraDevice instance = new CameraDevice();
		public static CameraDevice Instance { get { return instance; } }
		public bool SetFocusMode(FocusMode mode)
		{
			StandIn.Log("[vuforia] focus mode " + mode);
			return true;
		}
	}

	public static class ImageTarget
	{
		public static void Recognise(string name)
		{
			StandIn.Log("[vuforia] image target " + name);
			foreach (GameObject go in StandIn.AllObjects().Where(g => g.activeInHierarchy).ToArray())
				go.SendMessage("OnTrackingFound", name, SendMessageOptions.DontRequireReceiver);
		}
	}
}
