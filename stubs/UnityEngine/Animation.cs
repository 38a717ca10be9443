// Stand-in for the Unity engine, which can't be had: animation clips that carry only their events,
// Animation playing a clip in simulated time (each event calls its method on the scripts of the
// object that plays it), and Animator holding its controller. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	/// <summary>A clip asset: Resources gives the same instance for a path, as Unity does, so events added to it reach whoever plays it.</summary>
	public sealed class AnimationClip : Object
	{
		static readonly Dictionary<string, AnimationClip> assets = new Dictionary<string, AnimationClip>();
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent e) { lock (events) events.Add(e); }
		/// <summary>The placeholder holds no curves: the clip lasts until its last event.</summary>
		internal float length { get { lock (events) return events.Count == 0 ? 0 : events.Max(e => e.time); } }

		internal static AnimationClip Asset(string file, string name)
		{
			lock (assets)
			{
				AnimationClip c;
				if (!assets.TryGetValue(file, out c)) assets[file] = c = new AnimationClip { name = name };
				return c;
			}
		}
		/// <summary>A new start of the app loads its assets afresh.</summary>
		internal static void Unload() { lock (assets) assets.Clear(); }
	}

	public sealed class Animation : Behaviour
	{
		static readonly List<Animation> all = new List<Animation>();
		/// <summary>The scene's clip: when none is set, the clip in Resources named after the object.</summary>
		public AnimationClip clip;
		public bool playAutomatically = true;
		AnimationClip current;
		float time;
		bool begun;

		public Animation() { lock (all) all.Add(this); }

		/// <summary>Plays the state of that name: the object's clip, else a state the scene held (a clip without events).</summary>
		public bool Play(string name)
		{
			current = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
			time = 0;
			StandIn.Log("[animation] play " + name + " on " + gameObject.name);
			return true;
		}
		public void Stop() { current = null; time = 0; }

		/// <summary>One frame: autoplay on the first, then the events passed in this frame, then the end of the clip.</summary>
		internal static void Advance()
		{
			Animation[] now;
			lock (all) { all.RemoveAll(a => a.destroyed || a.gameObject == null); now = all.ToArray(); }
			foreach (Animation a in now)
			{
				if (!a.gameObject.activeInHierarchy || !a.enabled) continue;
				if (!a.begun)
				{
					a.begun = true;
					if (a.clip == null) a.clip = Resources.Load(a.gameObject.name, typeof(AnimationClip)) as AnimationClip;
					if (a.playAutomatically && a.clip != null) a.Play(a.clip.name);
				}
				AnimationClip c = a.current;
				if (c == null) continue;
				float from = a.time;
				a.time += Time.deltaTime;
				AnimationEvent[] due;
				lock (c.events) due = c.events.Where(e => e.time >= from && e.time < a.time).ToArray();
				foreach (AnimationEvent e in due) a.gameObject.SendMessage(e.functionName);
				if (a.current == c && a.time > c.length) a.current = null;
			}
		}
	}

	public sealed class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		RuntimeAnimatorController controller;
		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set { controller = value; if (value != null) StandIn.Log("[animator] " + gameObject.name + " plays " + value.name); }
		}
	}
}
