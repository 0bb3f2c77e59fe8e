// Stand-in for the Unity engine's Space: world or local coordinates for Rotate/Translate.
namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }
}
