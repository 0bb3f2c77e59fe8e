// Stand-in for the Unity engine's Gizmos: editor drawing, which draws nothing here.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
