/// <summary>
/// One group of a wave: enemies of one class on one path, their count range, the range of delays
/// between them and how many of them carry a collectable.
/// </summary>
public class EnemyWaveGroup
{
	private int m_EnemyClass;
	private int m_PathIndex;
	private int m_MinCount;
	private int m_MaxCount;
	private float m_MinTimeDelay;
	private float m_MaxTimeDelay;
	private int m_Collectables;

	public EnemyWaveGroup(int enemyClass, int pathIndex, int minCount, int maxCount, float minDelay, float maxDelay, int collectables)
	{
		m_EnemyClass = enemyClass;
		m_PathIndex = pathIndex;
		m_MinCount = minCount;
		m_MaxCount = maxCount;
		m_MinTimeDelay = minDelay;
		m_MaxTimeDelay = maxDelay;
		m_Collectables = collectables;
	}

	public int EnemyClass { get { return m_EnemyClass; } }
	public int PathIndex { get { return m_PathIndex; } }
	public int MinCount { get { return m_MinCount; } }
	public int MaxCount { get { return m_MaxCount; } }
	/// <summary>
	/// The map file's MinDelay, in seconds.
	/// </summary>
	public float MinTimeDelay { get { return m_MinTimeDelay; } }
	/// <summary>
	/// The map file's MaxDelay, in seconds.
	/// </summary>
	public float MaxTimeDelay { get { return m_MaxTimeDelay; } }
	public int Collectables { get { return m_Collectables; } }
}
