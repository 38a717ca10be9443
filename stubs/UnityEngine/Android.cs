// Stand-ins for the Android plugin calls, which can't be had here: they log what they were asked
// and return what lets the code go on. A plugin's answer reaches the script as its callback,
// which the Player's `send` delivers (e.g. getAndroidString).
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }
		public void Call(string methodName, params object[] args)
		{
			StandIn.Log("[android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
		public void CallStatic(string methodName, params object[] args)
		{
			StandIn.Log("[android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
		}
		public T GetStatic<T>(string fieldName)
		{
			StandIn.Log("[android] " + className + "." + fieldName);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(T);
		}
		public override string ToString() { return className; }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
