using UnityEngine;
using System.Collections.Generic;

namespace HexagonMap
{
	/// <summary>
	/// A cap of hexagon cells on a sphere, centred on its top (+Y) pole. Ring k (the latitude) lies
	/// k * angle degrees from the pole and holds 6k cells (ring 0 is the single centre cell),
	/// numbered by longitude around the ring, starting on the +X side.
	/// </summary>
	public class HexagonMapBase
	{
		#region Members
		/// <summary>
		/// Every region of the map: outer index = ring (latitude), inner index = longitude.
		/// </summary>
		protected List<List<HexagonRegion>> m_HexaGrid;

		private float m_Radius;
		private Vector3 m_Origin;
		private float m_InterRingDistanceLong;
		#endregion

		#region Constructor
		/// <summary>
		/// Builds every region at once. angle is the step between rings in degrees, measured at the
		/// sphere's centre.
		/// </summary>
		public HexagonMapBase(float radius, Vector3 origin, float angle, int ringCount)
		{
			m_Radius = radius;
			m_Origin = origin;
			// Chord between the centres of neighbouring cells on adjacent rings.
			m_InterRingDistanceLong = 2.0f * radius * Mathf.Sin(angle * 0.5f * Mathf.Deg2Rad);

			m_HexaGrid = new List<List<HexagonRegion>>();
			for (int ring = 0; ring < ringCount; ++ring)
			{
				int cellCount = (ring == 0) ? 1 : 6 * ring;
				float polar = ring * angle;
				List<HexagonRegion> regions = new List<HexagonRegion>();
				for (int index = 0; index < cellCount; ++index)
				{
					float azimuth = 360.0f * index / cellCount;
					Quaternion orientation = GetOrientation(polar, azimuth);
					Vector3 center = m_Origin + (orientation * Vector3.up) * m_Radius;
					regions.Add(new HexagonRegion(center, orientation));
				}
				m_HexaGrid.Add(regions);
			}
		}
		#endregion

		#region Public interface
		/// <summary>
		/// Distance between the centres of neighbouring cells.
		/// </summary>
		public float InterRingDistanceLong { get { return m_InterRingDistanceLong; } }

		/// <summary>
		/// The nearest cell to the position projected on the sphere along its direction from the
		/// origin, so points a little above or below the surface find their tile. A point farther
		/// than one cell distance from every cell gives false and indices -1.
		/// </summary>
		public bool GetIndexByPosition(Vector3 position, out int latitude, out int longitude)
		{
			latitude = -1;
			longitude = -1;

			Vector3 surface = m_Origin + (position - m_Origin).normalized * m_Radius;
			float nearest = m_InterRingDistanceLong;
			for (int ring = 0; ring < m_HexaGrid.Count; ++ring)
			{
				List<HexagonRegion> regions = m_HexaGrid[ring];
				for (int index = 0; index < regions.Count; ++index)
				{
					float distance = Vector3.Distance(surface, regions[index].Center);
					if (distance <= nearest)
					{
						nearest = distance;
						latitude = ring;
						longitude = index;
					}
				}
			}

			return latitude >= 0;
		}

		/// <summary>
		/// False, with a null region, for indices outside the map.
		/// </summary>
		public bool GetRegionByIndex(int latitude, int longitude, out HexagonRegion region)
		{
			region = null;
			if (latitude >= 0 && latitude < m_HexaGrid.Count
				&& longitude >= 0 && longitude < m_HexaGrid[latitude].Count)
			{
				region = m_HexaGrid[latitude][longitude];
				return true;
			}
			return false;
		}

		/// <summary>
		/// The region's centre; false, with Vector3.zero, for indices outside the map.
		/// </summary>
		public bool GetPositionByIndex(int latitude, int longitude, out Vector3 position)
		{
			position = Vector3.zero;
			HexagonRegion region;
			if (GetRegionByIndex(latitude, longitude, out region))
			{
				position = region.Center;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rotation whose up axis is the outward normal of the sphere at the given position.
		/// </summary>
		public Quaternion GetSurfacePerpendicularOrientation(Vector3 position)
		{
			Vector3 direction = (position - m_Origin).normalized;
			float polar = Mathf.Acos(Mathf.Clamp(direction.y, -1.0f, 1.0f)) * Mathf.Rad2Deg;
			float azimuth = Mathf.Atan2(direction.z, direction.x) * Mathf.Rad2Deg;
			return GetOrientation(polar, azimuth);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Tilts up away from the pole by polar degrees toward +X, then turns it about the pole so
		/// that it points at the azimuth, measured from +X toward +Z.
		/// </summary>
		private Quaternion GetOrientation(float polar, float azimuth)
		{
			return Quaternion.AngleAxis(-azimuth, Vector3.up) * Quaternion.AngleAxis(-polar, Vector3.forward);
		}
		#endregion
	}
}
