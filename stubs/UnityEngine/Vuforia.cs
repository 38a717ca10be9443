// Stand-in for the Vuforia camera, a device that can't be had: it logs what it was asked.
namespace Vuforia
{
	public class CameraDevice
	{
		public enum FocusMode { FOCUS_MODE_TRIGGERAUTO = 1, FOCUS_MODE_CONTINUOUSAUTO = 2 }
		public static readonly CameraDevice Instance = new CameraDevice();
		public bool SetFocusMode(FocusMode mode) { UnityEngine.StandIn.Log("[camera] focus mode " + mode); return true; }
	}
}
