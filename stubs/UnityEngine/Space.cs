// Stand-in for the Unity engine, which can't be had: the space a rotation is given in.
namespace UnityEngine
{
	public enum Space { World, Self }
}
