// Stand-in for the Unity engine, which can't be had: the UGUI components the scripts use, as
// state only (texts, sprites, colours, input text, toggles), their events and the event system.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
	}
	public class Canvas : Behaviour { public float planeDistance = 100; }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T>(T arg);

	public class UnityEvent<T>
	{
		readonly List<UnityAction<T>> calls = new List<UnityAction<T>>();
		public void Invoke(T arg) { foreach (UnityAction<T> a in calls.ToArray()) a(arg); }
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour { }
	public class BaseEventData { public GameObject selectedObject { get; set; } }
	public class PointerEventData : BaseEventData
	{
		public GameObject pointerPress { get; set; }
	}
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get { return GameObject.Find("EventSystem").GetComponent<EventSystem>(); } }
		/// <summary>True when the pointer is over a UGUI object (one with a Graphic).</summary>
		public bool IsPointerOverGameObject(int pointerId)
		{
			GameObject go = Input.PointerObject;
			// pointerId is ignored here, and any Graphic on the pointer's object counts, where
			// Unity raycasts the UI for that pointer.
			return go != null && go.GetExisting(typeof(UI.Graphic)) != null;
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour { }
	public class MaskableGraphic : Graphic { }
	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		/// <summary>
		/// Width is the character count times fontSize, not Unity's font measure: "abcd" at size 10
		/// gives 40.
		/// </summary>
		public float preferredWidth { get { return text.Length * fontSize; } }
		public float preferredHeight { get { return fontSize * (1 + text.Split('\n').Length - 1); } }
	}
	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}
	public class InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		string m_text = "";
		/// <summary>
		/// Every set raises onValueChanged, even when the text is unchanged, which Unity skips.
		/// </summary>
		public string text { get { return m_text; } set { m_text = value ?? ""; onValueChanged.Invoke(m_text); } }
	}
	public class CanvasScaler : UIBehaviour { public float matchWidthOrHeight; }
	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }
		public FitMode horizontalFit, verticalFit;
	}
}
