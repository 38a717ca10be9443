// Stand-ins for the Android plugin calls, which can't be had here: they log what they were asked
// and return what lets the code go on. A plugin's answer reaches the script as its callback,
// which the Player's `send` delivers (e.g. getAndroidString).
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string className;
		internal AndroidJavaObject(string className) { this.className = className; }
		public T GetStatic<T>(string fieldName)
		{
			StandIn.Log("[android] " + className + "." + fieldName);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default(T);
		}
		public void CallStatic(string methodName, params object[] args)
		{
			StandIn.Log("[android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
		public override string ToString() { return className; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
