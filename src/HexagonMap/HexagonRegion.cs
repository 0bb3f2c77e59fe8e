using UnityEngine;

namespace HexagonMap
{
	/// <summary>
	/// One tile of the hexagon map: its centre on the sphere, an orientation whose up axis is the
	/// outward surface normal, and its region type. A region the map does not name keeps the
	/// default type, Dummy.
	/// </summary>
	public class HexagonRegion
	{
		private Vector3 m_Center;
		private Quaternion m_Orientation;
		private RegionType m_Type;

		public HexagonRegion(Vector3 center, Quaternion orientation)
		{
			m_Center = center;
			m_Orientation = orientation;
		}

		public Vector3 Center { get { return m_Center; } }
		public Quaternion Orientation { get { return m_Orientation; } }

		/// <summary>
		/// Only a Towerable region takes a new tower; a Towered one is occupied.
		/// </summary>
		public bool IsTowerable { get { return m_Type == RegionType.Towerable; } }

		public RegionType GetRegionType()
		{
			return m_Type;
		}

		public void SetRegionType(RegionType type)
		{
			m_Type = type;
		}
	}
}
