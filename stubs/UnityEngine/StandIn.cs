// Stand-in for the Unity engine, which can't be had: the frame loop, the scene's objects, the
// inspector's wiring and the settings of the stand-in (data folder, app folder, device id).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class StandIn
	{
		static readonly object sync = new object();
		static List<GameObject> roots = new List<GameObject>();
		static readonly List<Object> toDestroy = new List<Object>();
		static string pendingScene;

		/// <summary>Settings: the writable data folder, the app folder holding assets/, the device id, the microphone's WAV.</summary>
		public static string DataPath = Path.GetFullPath("data");
		public static string AppPath = Directory.GetCurrentDirectory();
		public static string DeviceId = "device-0001";
		public static string MicrophoneFile;
		/// <summary>Fills a loaded scene with its objects and scripts (the Player's scene table).</summary>
		public static Action<string> SceneBuilder = name => { };
		public static Action<string> Output = Console.WriteLine;
		public static int Frame;
		/// <summary>The thread that runs the frames: most engine calls are allowed on it only, as in Unity.</summary>
		internal static Thread MainThread;
		public static bool Quitting;
		public static string SceneName = "";
		/// <summary>When false, frames follow each other without waiting (time stays simulated).</summary>
		public static bool RealTime = true;

		internal class Invocation { public string method; public float at, rate; }

		public static void Log(string line) { lock (sync) Output(line); }

		internal static void AddRoot(GameObject go) { lock (sync) if (!roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { lock (sync) roots.Remove(go); }
		internal static GameObject[] Roots() { lock (sync) return roots.ToArray(); }
		public static IEnumerable<GameObject> AllObjects()
		{
			Stack<Transform> stack = new Stack<Transform>(Roots().Reverse().Select(g => g.transform));
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				if (t.gameObject.destroyed) continue;
				yield return t.gameObject;
				Transform[] kids;
				lock (t.children) kids = t.children.ToArray();
				for (int i = kids.Length - 1; i >= 0; i--) stack.Push(kids[i]);
			}
		}
		static IEnumerable<MonoBehaviour> Scripts()
		{
			return AllObjects().ToArray().SelectMany(g => g.GetComponents<MonoBehaviour>());
		}

		internal static void Destroy(Object o)
		{
			if (ReferenceEquals(o, null) || o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
				// OnDestroy goes to every script on the object, whether it has awoken or not,
				// whereas Unity sends it only to objects that were once active.
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) Call(mb, "OnDestroy", null);
				go.destroyed = true;
				if (go.transform.parent != null) lock (go.transform.parent.children) go.transform.parent.children.Remove(go.transform);
				else RemoveRoot(go);
				foreach (Component c in go.components.ToArray()) c.destroyed = true;
				return;
			}
			Component comp = (Component)o;
			if (comp is MonoBehaviour) Call(comp, "OnDestroy", null);
			comp.destroyed = true;
			lock (comp.gameObject.components) comp.gameObject.components.Remove(comp);
		}

		/// <summary>Destroy takes effect at the end of the frame, as in Unity.</summary>
		internal static void DestroyLater(Object o) { lock (toDestroy) toDestroy.Add(o); }

		/// <summary>The inspector's wiring: null public (and serialized) fields and null slots of preset arrays get an object.</summary>
		internal static void Attach(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				// Unlike Unity, which leaves an unassigned reference null, each empty public or
				// SerializeField field gets a placeholder here: a new GameObject named after the
				// field, a component on such an object, a blank sprite or an empty clip. Types
				// that Wired does not handle stay null.
				if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) continue;
				if (f.FieldType.IsArray)
				{
					Array arr = f.GetValue(c) as Array;
					if (arr == null) continue;
					for (int i = 0; i < arr.Length; i++)
						if (arr.GetValue(i) == null) arr.SetValue(Wired(f.FieldType.GetElementType(), f.Name + i), i);
				}
				// a component made with new in a field initialiser has no object: the scene's value replaces it too
				else if (f.GetValue(c) == null || (f.GetValue(c) is Component && ((Component)f.GetValue(c)).gameObject == null)) f.SetValue(c, Wired(f.FieldType, f.Name));
			}
			if (c.gameObject.activeInHierarchy) Awaken(mb);
		}
		static object Wired(Type t, string name)
		{
			if (t == typeof(GameObject)) return new GameObject(name);
			if (t == typeof(Transform)) return new GameObject(name).transform;
			if (t == typeof(AudioSource)) { AudioSource s = new GameObject(name).AddComponent<AudioSource>(); s.clip = AudioClip.Create(name, 0, 1, 44100, false); return s; }
			if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return new GameObject(name).AddComponent(t);
			if (t == typeof(Sprite)) return Sprite.Blank(name);
			if (t == typeof(AudioClip)) return AudioClip.Create(name, 0, 1, 44100, false);
			return null;
		}
		internal static void Awaken(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Call(mb, "Awake", null);
			if (mb.enabled) Call(mb, "OnEnable", null);
		}

		internal static object Call(Component c, string method, object arg)
		{
			MethodInfo m = null;
			for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1);
			if (m == null) return null;
			try
			{
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				// Any message whose method returns an IEnumerator runs as a coroutine, Update and
				// invoked methods included. Unity does this only for Start and event messages such
				// as OnMouseDown, and it never runs Update as a coroutine.
				if (r is IEnumerator && c is MonoBehaviour) ((MonoBehaviour)c).StartCoroutine((IEnumerator)r);
				return r;
			}
			catch (TargetInvocationException e) { Log("Exception in " + c.GetType().Name + "." + method + ": " + e.InnerException); }
			return null;
		}

		public static void LoadScene(string name) { pendingScene = name; }

		/// <summary>Runs one frame: input, Start, Update, coroutines, invokes, LateUpdate, then a pending scene load.</summary>
		public static void Step()
		{
			Frame++;
			MainThread = Thread.CurrentThread;
			Time.Advance();
			Input.BeginFrame();
			foreach (MonoBehaviour mb in Scripts())
				if (mb.awoken && !mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start", null); }
			Input.Pointer();
			foreach (MonoBehaviour mb in Scripts())
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "Update", null);
			foreach (MonoBehaviour mb in Scripts())
			{
				if (!mb.gameObject.activeInHierarchy || mb.destroyed) continue;
				Coroutine[] cos;
				lock (mb.coroutines) { mb.coroutines.RemoveAll(x => x.done); cos = mb.coroutines.ToArray(); }
				foreach (Coroutine co in cos) co.Step();
				Invocation[] due;
				lock (mb.invokes) due = mb.invokes.Where(i => i.at <= Time.time).ToArray();
				foreach (Invocation i in due)
				{
					lock (mb.invokes) { if (i.rate < 0) mb.invokes.Remove(i); else i.at += Math.Max(i.rate, 1f / 60); }
					if (mb.isActiveAndEnabled) Call(mb, i.method, null);
				}
			}
			Object[] destroyed;
			lock (toDestroy) { destroyed = toDestroy.ToArray(); toDestroy.Clear(); }
			foreach (Object o in destroyed) Destroy(o);
			foreach (MonoBehaviour mb in Scripts())
				if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate", null);
			AudioSource.Advance();
			Animation.Advance();
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				foreach (GameObject go in Roots()) Destroy(go);
				SceneName = name;
				Time.levelStart = Time.time;
				Log("[scene] " + name);
				SceneBuilder(name);
			}
			if (RealTime) Thread.Sleep(1000 / 60);
		}

		public static void Quit()
		{
			if (Quitting) return;
			foreach (MonoBehaviour mb in Scripts()) Call(mb, "OnApplicationQuit", null);
			Quitting = true;
			Log("[quit]");
		}

		/// <summary>Clears every object, the clock and the input (a new start of the app in the same process).</summary>
		public static void Reset()
		{
			foreach (GameObject go in Roots()) Destroy(go);
			lock (sync) roots = new List<GameObject>();
			lock (toDestroy) toDestroy.Clear();
			pendingScene = null;
			Quitting = false;
			Frame = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			AnimationClip.Unload();
		}
	}

	public class Coroutine : YieldInstruction
	{
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waitingOn;
		internal Coroutine(IEnumerator routine) { stack.Push(routine); }

		bool Waiting()
		{
			object w = waitingOn;
			if (w == null) return false;
			WaitForSeconds ws = w as WaitForSeconds;
			if (ws != null) return Time.time < ws.until;
			CustomYieldInstruction cy = w as CustomYieldInstruction;
			if (cy != null) return cy.keepWaiting;
			Coroutine co = w as Coroutine;
			if (co != null) return !co.done;
			return false;
		}

		internal void Step()
		{
			if (done || Waiting()) return;
			waitingOn = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { StandIn.Log("Exception in coroutine: " + e); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				if (y is WaitForSeconds) ((WaitForSeconds)y).until = Time.time + ((WaitForSeconds)y).seconds;
				waitingOn = y;
				return;
			}
			done = true;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		internal float until;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
}
