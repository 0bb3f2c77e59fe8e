// Stand-in for the Unity engine's SphereCollider: the shape that Physics.Raycast tests.
// A ray that starts inside the sphere does not hit it, as in the engine.
using System;

namespace UnityEngine
{
	public class SphereCollider : Component
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		/// <summary>Distance along the ray to the entry point.</summary>
		internal bool Intersect(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 oc = ray.origin - transform.TransformPoint(center);
			float b = Vector3.Dot(oc, ray.direction);
			float k = oc.sqrMagnitude - r * r;
			if (k <= 0f)
				return false;
			float disc = b * b - k;
			if (disc < 0f)
				return false;
			distance = -b - (float)Math.Sqrt(disc);
			return distance >= 0f;
		}
	}
}
