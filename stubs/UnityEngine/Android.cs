// Stand-in for the Android side (the Unity activity and its Java plugin), which can't be had:
// a call is logged and returns nothing.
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
		public T GetStatic<T>(string fieldName)
		{
			StandIn.Log("[android] " + className + "." + fieldName);
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + fieldName);
			return default(T);
		}
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
