// Stand-in for the Unity engine, which can't be had: UGUI layout, computed on demand from the
// object's Text (its preferred size); nothing has a minimum size.
namespace UnityEngine.UI
{
	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
	}

	public static class LayoutUtility
	{
		public static float GetMinSize(RectTransform rect, int axis) { return 0; }
		public static float GetPreferredSize(RectTransform rect, int axis)
		{
			Text t = rect.gameObject.GetExisting(typeof(Text)) as Text;
			return t == null ? 0 : axis == 0 ? t.preferredWidth : t.preferredHeight;
		}
	}
}
