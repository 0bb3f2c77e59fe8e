// Stand-in for the Unity engine's Physics raycasts, Ray, RaycastHit and LayerMask: rays are tested against
// the sphere colliders of active live objects; the nearest hit wins.
namespace UnityEngine
{
	public static class Physics
	{
		/// <summary>Every layer but 2 (Ignore Raycast).</summary>
		private const int DefaultRaycastLayers = ~4;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in EngineHost.AllGameObjects())
			{
				if (!go.active || (layerMask & (1 << go.layer)) == 0)
					continue;
				foreach (Component c in go.LiveComponents())
				{
					SphereCollider col = c as SphereCollider;
					float d;
					if ((object)col == null || !col.Intersect(ray, out d))
						continue;
					if (d <= distance && (!found || d < hitInfo.m_Distance))
					{
						found = true;
						hitInfo = new RaycastHit(ray.GetPoint(d), d, col);
					}
				}
			}
			return found;
		}
	}

	public struct Ray
	{
		private Vector3 m_Origin, m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
	}

	public struct RaycastHit
	{
		private Vector3 m_Point;
		internal float m_Distance;
		private SphereCollider m_Collider;

		internal RaycastHit(Vector3 point, float distance, SphereCollider collider)
		{
			m_Point = point;
			m_Distance = distance;
			m_Collider = collider;
		}

		public Vector3 point { get { return m_Point; } }
		/// <summary>
		/// When there is no collider, as in the hitInfo of a Raycast that found nothing, this
		/// throws a NullReferenceException, unlike Unity, which gives null.
		/// </summary>
		public Transform transform { get { return m_Collider.transform; } }
	}

	public struct LayerMask
	{
		private int m_Mask;

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int value) { LayerMask m = new LayerMask(); m.m_Mask = value; return m; }
	}
}
