using System.Collections.Generic;

/// <summary>
/// One wave of a map: its start delay and its groups, read in order through GetNextSubItem.
/// </summary>
public class EnemyWave
{
	private float m_StartDelay;
	private List<EnemyWaveGroup> m_SubItems = new List<EnemyWaveGroup>();
	private int m_NextSubItem = 0;

	public EnemyWave(float startDelay)
	{
		m_StartDelay = startDelay;
	}

	public float StartDelay { get { return m_StartDelay; } }

	public void AddSubItem(EnemyWaveGroup group)
	{
		m_SubItems.Add(group);
	}

	/// <summary>
	/// The next group, or null after the last one; the cursor then goes back to the first group,
	/// so the wave can be read again.
	/// </summary>
	public EnemyWaveGroup GetNextSubItem()
	{
		if (m_NextSubItem < m_SubItems.Count)
		{
			return m_SubItems[m_NextSubItem++];
		}
		m_NextSubItem = 0;
		return null;
	}

	/// <summary>
	/// Distinct enemy classes of this wave, in group order.
	/// </summary>
	public List<int> GetEnemyList()
	{
		List<int> enemyList = new List<int>();
		foreach (EnemyWaveGroup group in m_SubItems)
		{
			if (!enemyList.Contains(group.EnemyClass))
			{
				enemyList.Add(group.EnemyClass);
			}
		}
		return enemyList;
	}
}
