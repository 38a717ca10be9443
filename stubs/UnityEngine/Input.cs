// Stand-in for the Unity engine, which can't be had: the pointer over one named object, keys,
// the camera ray and the raycast that hits that object.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Menu = 319, Home = 278 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		/// <summary>The object under the pointer, set by the Player's commands.</summary>
		public static GameObject PointerObject;
		static bool held, down, up, pendingDown, pendingUp;
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>(), pendingKeys = new HashSet<KeyCode>();
		static GameObject pressedOn;

		public static void Press(GameObject go) { PointerObject = go; pendingDown = true; }
		public static void Release() { pendingUp = true; }
		public static void KeyUp(KeyCode key) { lock (pendingKeys) pendingKeys.Add(key); }

		internal static void BeginFrame()
		{
			down = pendingDown; up = pendingUp && !pendingDown;
			pendingDown = false;
			if (up) pendingUp = false;
			if (down) held = true;
			if (up) held = false;
			lock (pendingKeys) { keysUp.Clear(); keysUp.UnionWith(pendingKeys); pendingKeys.Clear(); }
		}
		internal static void Reset() { PointerObject = null; held = down = up = pendingDown = pendingUp = false; pressedOn = null; }

		/// <summary>OnMouseDown and OnMouseUp on the clicked object, as Unity sends them to colliders.</summary>
		internal static void Pointer()
		{
			if (down && Physics.Hit(PointerObject, ~0))
			{
				pressedOn = PointerObject;
				pressedOn.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			}
			if (up && pressedOn != null)
			{
				GameObject go = pressedOn;
				pressedOn = null;
				go.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
				if (go == PointerObject) go.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
			}
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		/// <summary>
		/// Gives the world position of the pointed object, or zero when nothing is under the
		/// pointer, whereas Unity gives the pointer's position in screen pixels.
		/// </summary>
		public static Vector3 mousePosition { get { return PointerObject == null ? Vector3.zero : PointerObject.transform.position; } }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static Touch GetTouch(int index)
		{
			return new Touch { fingerId = 0, position = mousePosition, tapCount = 1, phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : TouchPhase.Stationary };
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector3 point { get; internal set; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
	}

	public static class Physics
	{
		/// <summary>The ray hits the object under the pointer when its collider is enabled and its layer is in the mask.</summary>
		internal static bool Hit(GameObject go, int mask)
		{
			if (go == null || !go.activeInHierarchy || (mask & (1 << go.layer)) == 0) return false;
			Collider c = go.GetExisting(typeof(Collider)) as Collider;
			return c != null && c.enabled;
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity, ~0); }
		/// <summary>
		/// The ray and maxDistance are ignored: only the object under the pointer can be hit, and
		/// the hit point is that object's position, whereas Unity casts the ray against every
		/// collider.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			GameObject go = Input.PointerObject;
			if (!Hit(go, layerMask)) return false;
			hit = new RaycastHit { collider = (Collider)go.GetExisting(typeof(Collider)), point = go.transform.position };
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera") ?? GameObject.Find("Main Camera");
				if (go == null) return null;
				go.tag = "MainCamera";
				return go.GetComponent<Camera>();
			}
		}
		/// <summary>
		/// The ray starts at the given point and points along world forward, ignoring the camera's
		/// placement and projection, which Unity applies.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}
	public class BoxCollider : Collider { }
}
