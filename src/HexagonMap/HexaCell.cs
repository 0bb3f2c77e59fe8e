using UnityEngine;

namespace HexagonMap
{
	/// <summary>
	/// Index pair of one hexagon cell: latitude is the ring around the map centre (0 = the centre
	/// cell), longitude the position within that ring. Cells are compared field by field.
	/// </summary>
	public class HexaCell
	{
		private int m_Latitude;
		private int m_Longitude;

		public HexaCell(int latitude, int longitude)
		{
			m_Latitude = latitude;
			m_Longitude = longitude;
		}

		public int Latitude { get { return m_Latitude; } }
		public int Longitude { get { return m_Longitude; } }
	}
}
