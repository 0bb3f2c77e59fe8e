// Stand-ins for the Unity engine's Collider, SphereCollider and BoxCollider: shapes that Physics.Raycast tests.
// A ray that starts inside a shape does not hit it, as in the engine.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;

		/// <summary>Distance along the ray to the entry point, and the surface normal there.</summary>
		internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			return false;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 c = transform.TransformPoint(center);
			Vector3 oc = ray.origin - c;
			float b = Vector3.Dot(oc, ray.direction);
			float k = oc.sqrMagnitude - r * r;
			if (k <= 0f)
				return false;
			float disc = b * b - k;
			if (disc < 0f)
				return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0f)
				return false;
			distance = t;
			normal = (ray.GetPoint(t) - c).normalized;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			// In the box's local space the ray keeps its parameter t (affine map), so t is the world distance.
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
			float[] oa = { o.x, o.y, o.z }, da = { d.x, d.y, d.z }, ha = { size.x * 0.5f, size.y * 0.5f, size.z * 0.5f };
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(da[i]) < 1e-12f)
				{
					if (oa[i] < -ha[i] || oa[i] > ha[i])
						return false;
					continue;
				}
				float t1 = (-ha[i] - oa[i]) / da[i], t2 = (ha[i] - oa[i]) / da[i];
				float s = -1f;
				if (t1 > t2)
				{
					float tmp = t1; t1 = t2; t2 = tmp;
					s = 1f;
				}
				if (t1 > tMin)
				{
					tMin = t1;
					axis = i;
					sign = s;
				}
				tMax = Math.Min(tMax, t2);
			}
			if (axis < 0 || tMin > tMax || tMin < 0f)
				return false;
			distance = tMin;
			Vector3 n = Vector3.zero;
			if (axis == 0) n.x = sign; else if (axis == 1) n.y = sign; else n.z = sign;
			normal = transform.TransformDirection(n);
			return true;
		}
	}
}
