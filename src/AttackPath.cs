using System.Collections.Generic;

/// <summary>
/// One approach to a battery for the enemies of one path: cells from the end of enemy path PathId
/// up to the battery.
/// </summary>
public class AttackPath
{
	private int m_PathId;
	private List<HexagonMap.HexaCell> m_Cells;

	public AttackPath(int pathId, List<HexagonMap.HexaCell> path)
	{
		m_PathId = pathId;
		m_Cells = path;
	}

	public int PathId { get { return m_PathId; } }
	public List<HexagonMap.HexaCell> Cells { get { return m_Cells; } }
}
