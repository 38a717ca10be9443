// Stand-in for the Unity engine, which can't be had: objects, components and the scripts' lifecycle.
// Scenes are not written; what a scene would have held is made on demand (see the README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool destroyed;
		public virtual string name { get { return m_name; } set { m_name = value; } }
		public override string ToString() { return name; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>As in Unity, the object goes at the end of the frame.</summary>
		public static void Destroy(Object o) { StandIn.DestroyLater(o); }
		public static void DestroyObject(Object o) { Destroy(o); }
		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = go.Clone(null);
			if (original is GameObject) return copy;
			return copy.GetComponent(original.GetType());
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type t)
		{
			foreach (GameObject go in StandIn.AllObjects())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (t.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool m_active = true;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; internal set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			StandIn.AddRoot(this);
			foreach (Type t in types) AddComponent(t);
		}

		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy { get { return m_active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (m_active == value) return;
			m_active = value;
			// Deactivating calls no script here, unlike Unity, which calls OnDisable on the
			// object's enabled scripts.
			if (value) foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>()) StandIn.Awaken(mb);
		}

		/// <summary>The active object of that name or path; one the scene held is made when none exists.</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			bool any = false;
			foreach (GameObject go in StandIn.AllObjects())
			{
				if (go.name != parts[parts.Length - 1] || !go.PathEnds(parts)) continue;
				any = true;
				if (go.activeInHierarchy) return go;
			}
			if (any) return null;
			Transform parent = null;
			foreach (string part in parts)
			{
				Transform found = null;
				foreach (Transform child in parent == null ? StandIn.Roots().Select(g => g.transform) : parent.children)
					if (child.name == part) { found = child; break; }
				if (found == null) found = new GameObject(part).transform;
				if (parent != null) found.SetParent(parent);
				parent = found;
			}
			return parent.gameObject;
		}
		bool PathEnds(string[] parts)
		{
			Transform t = transform;
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.name != parts[i]) return false;
			return true;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return StandIn.AllObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in new[] { rc.m_Type0, rc.m_Type1 })
					if (r != null && GetExisting(r) == null) AddComponent(Concrete(r));
			if (t == typeof(TextMesh) && GetExisting(typeof(Renderer)) == null) AddComponent(typeof(MeshRenderer));
			if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(t) && !(transform is RectTransform)) transform = transform.Upgrade();
			Component c = (Component)Activator.CreateInstance(t);
			c.gameObject = this;
			lock (components) components.Add(c);
			StandIn.Attach(c);
			return c;
		}
		internal Component GetExisting(Type t)
		{
			lock (components)
				foreach (Component c in components)
					if (t.IsInstanceOfType(c)) return c;
			return null;
		}
		/// <summary>A renderer the scene held showed its art: a blank sprite named after the object.</summary>
		static Component Held(Component c)
		{
			SpriteRenderer sr = c as SpriteRenderer;
			if (sr != null) sr.sprite = Sprite.Blank(c.gameObject.name);
			return c;
		}
		static Type Concrete(Type t)
		{
			if (t == typeof(Renderer)) return typeof(SpriteRenderer);
			if (t == typeof(Collider)) return typeof(BoxCollider);
			if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return typeof(MonoBehaviour);
			return t;
		}
		/// <summary>The component of that type; when the object has none, the scene's object had one and it is added.</summary>
		public Component GetComponent(Type t)
		{
			if (t == typeof(RectTransform) && !(transform is RectTransform)) transform = transform.Upgrade();
			Component c = GetExisting(t);
			if (c != null || t.IsInterface) return c;
			if (t == typeof(Renderer) && GetExisting(typeof(TextMesh)) != null) return AddComponent(typeof(MeshRenderer));
			return Held(AddComponent(Concrete(t)));
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public bool TryGetComponent<T>(out T component) { component = (T)(object)GetExisting(typeof(T)); return component != null; }
		/// <summary>The components of that type; an object with none held a list of them in the scene: two are added.</summary>
		public T[] GetComponents<T>()
		{
			lock (components)
				if (components.OfType<T>().Any() || typeof(T).IsAbstract || !typeof(Component).IsAssignableFrom(typeof(T)) || typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
					return components.OfType<T>().ToArray();
			Held(AddComponent(typeof(T))); Held(AddComponent(typeof(T)));
			return GetComponents<T>();
		}
		/// <summary>The first under the object; when an active object has none of an engine type, the scene's object held one: it is added.</summary>
		public T GetComponentInChildren<T>()
		{
			T found = GetComponentsInChildren<T>().FirstOrDefault();
			if (found != null || !activeInHierarchy || typeof(T).IsAbstract || typeof(T).Assembly != typeof(GameObject).Assembly) return found;
			return GetComponent<T>();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			if (!includeInactive && !activeInHierarchy) return list.ToArray();
			list.AddRange(GetComponents<T>());
			foreach (Transform child in transform.children.ToArray())
				list.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			return list.ToArray();
		}
		public void SendMessage(string method) { SendMessage(method, null); }
		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }
		/// <summary>
		/// The options argument is ignored, so a message that no script receives passes silently,
		/// unlike Unity, which logs an error under RequireReceiver.
		/// </summary>
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
				StandIn.Call(mb, method, value);
		}

		internal GameObject Clone(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.tag = tag; copy.layer = layer; copy.m_active = m_active;
			if (parent != null) copy.transform.SetParent(parent);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.localRotation = transform.localRotation;
			foreach (Component c in components.ToArray())
			{
				if (c is Transform) continue;
				Component cc = c.Copy();
				cc.gameObject = copy;
				copy.components.Add(cc);
			}
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Clone(copy.transform);
			foreach (Component cc in copy.components.ToArray()) StandIn.Attach(cc);
			return copy;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		/// <summary>
		/// This is a shallow copy: a field that points at another object under the original still
		/// points there in the clone, unlike Unity, which redirects such references to the copies.
		/// </summary>
		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		public bool enabled
		{
			get { return m_enabled; }
			// Disabling calls nothing here, unlike Unity, which calls OnDisable on the script.
			set { if (m_enabled == value) return; m_enabled = value; if (value && this is MonoBehaviour) StandIn.Call(this, "OnEnable", null); }
		}
		public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<StandIn.Invocation> invokes = new List<StandIn.Invocation>();
		internal override Component Copy()
		{
			MonoBehaviour mb = (MonoBehaviour)base.Copy();
			mb.awoken = mb.started = false;
			typeof(MonoBehaviour).GetField("coroutines", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mb, new List<Coroutine>());
			typeof(MonoBehaviour).GetField("invokes", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mb, new List<StandIn.Invocation>());
			return mb;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(routine);
			lock (coroutines) coroutines.Add(co);
			co.Step();
			return co;
		}

		public void Invoke(string method, float time) { InvokeRepeating(method, time, -1); }
		public void InvokeRepeating(string method, float time, float repeatRate)
		{
			lock (invokes) invokes.Add(new StandIn.Invocation { method = method, at = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke(string method) { lock (invokes) invokes.RemoveAll(i => i.method == method); }
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform m_parent;
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			if (m_parent != null) lock (m_parent.children) m_parent.children.Remove(this);
			else StandIn.RemoveRoot(gameObject);
			m_parent = p;
			if (p != null) lock (p.children) p.children.Add(this);
			else StandIn.AddRoot(gameObject);
			if (worldPositionStays) position = world;
		}
		/// <summary>UGUI objects hold a RectTransform in place of the Transform.</summary>
		internal RectTransform Upgrade()
		{
			RectTransform r = new RectTransform { gameObject = gameObject, localPosition = localPosition, localScale = localScale, localRotation = localRotation, m_parent = m_parent };
			if (m_parent != null) lock (m_parent.children) m_parent.children[m_parent.children.IndexOf(this)] = r;
			foreach (Transform c in children) { c.m_parent = r; r.children.Add(c); }
			lock (gameObject.components) gameObject.components[gameObject.components.IndexOf(this)] = r;
			return r;
		}
		public int childCount { get { return children.Count; } }
		/// <summary>A child past the last is one the scene or prefab held: it is made.</summary>
		public Transform GetChild(int index)
		{
			while (children.Count <= index) new GameObject(name + "_" + children.Count).transform.SetParent(this, false);
			return children[index];
		}
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.children.FirstOrDefault(c => c.name == part);
				// A missing part of the path is made as a new child, unlike Unity, which returns
				// null.
				if (next == null) { next = new GameObject(part).transform; next.SetParent(t, false); }
				t = next;
			}
			return t;
		}
		public void SetSiblingIndex(int index)
		{
			if (m_parent == null) return;
			lock (m_parent.children)
			{
				m_parent.children.Remove(this);
				m_parent.children.Insert(Math.Max(0, Math.Min(index, m_parent.children.Count)), this);
			}
		}

		public Vector3 position
		{
			// Only the parents' offsets are added, and their rotation and scale are ignored,
			// unlike Unity, which applies the whole parent transform.
			get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
			set { localPosition = m_parent == null ? value : value - m_parent.position; }
		}
		public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public void Rotate(Vector3 euler) { eulerAngles = eulerAngles + euler; }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		/// <summary>
		/// The relativeTo argument is ignored and the angles are added to the Euler angles, unlike
		/// Unity, which composes the rotation in the given space.
		/// </summary>
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z)); }
	}
}
