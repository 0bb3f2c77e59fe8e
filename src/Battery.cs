using System.Collections.Generic;

/// <summary>
/// A battery of the map as read from the map file: its cell, its starting strength and the attack
/// paths that lead enemies to it.
/// </summary>
public class Battery
{
	private HexagonMap.HexaCell m_Cell;
	private int m_StartStrength;
	private List<AttackPath> m_AttackPaths;

	public Battery(HexagonMap.HexaCell cell, int strength, List<AttackPath> attackPaths)
	{
		m_Cell = cell;
		m_StartStrength = strength;
		m_AttackPaths = attackPaths;
	}

	public HexagonMap.HexaCell Cell { get { return m_Cell; } }
	public int StartStrength { get { return m_StartStrength; } }

	/// <summary>
	/// Takes the attack paths of the given enemy path in turn, so successive enemies use different
	/// approaches: the path taken moves to the back of the list. Never null: with no attack path
	/// for that id the list is empty.
	/// </summary>
	public List<HexagonMap.HexaCell> GetNextAttackPath(int pathId)
	{
		for (int i = 0; i < m_AttackPaths.Count; ++i)
		{
			AttackPath attackPath = m_AttackPaths[i];
			if (attackPath.PathId == pathId)
			{
				m_AttackPaths.RemoveAt(i);
				m_AttackPaths.Add(attackPath);
				return attackPath.Cells;
			}
		}
		return new List<HexagonMap.HexaCell>();
	}
}
