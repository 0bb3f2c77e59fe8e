// Stand-in for the Unity engine's Physics raycasts, Ray, RaycastHit and LayerMask: rays are tested against
// the sphere and box colliders of active live objects; the nearest hit wins.
namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers);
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
					Collider col = c as Collider;
					float d;
					Vector3 normal;
					if ((object)col == null || !col.enabled || !col.Intersect(ray, out d, out normal))
						continue;
					if (d <= distance && (!found || d < hitInfo.distance))
					{
						found = true;
						hitInfo = new RaycastHit(ray.GetPoint(d), normal, d, col);
					}
				}
			}
			return found;
		}
	}

	public struct Ray
	{
		Vector3 m_Origin, m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
		public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
	}

	public struct RaycastHit
	{
		Vector3 m_Point, m_Normal;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
		{
			m_Point = point;
			m_Normal = normal;
			m_Distance = distance;
			m_Collider = collider;
		}

		public Vector3 point { get { return m_Point; } }
		public Vector3 normal { get { return m_Normal; } }
		public float distance { get { return m_Distance; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return (object)m_Collider == null ? null : m_Collider.transform; } }
	}

	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int value) { LayerMask m = new LayerMask(); m.m_Mask = value; return m; }
	}
}
