using UnityEngine;

/// <summary>
/// Stands in for the analytics service, which is not available here: each event is written as
/// one line to the log.
/// </summary>
public class AnalyticsData
{
	#region constructor
	private AnalyticsData() {}
	#endregion

	#region singleton methods
	private static AnalyticsData m_Instance = null;
	public static AnalyticsData GetSingleton()
	{
		if (m_Instance == null)
			m_Instance = new AnalyticsData();

		return m_Instance;
	}
	#endregion

	#region public methods
	public void StartSession()
	{
		Debug.Log("Analytics: session started");
	}

	public void EndSession()
	{
		Debug.Log("Analytics: session ended");
	}

	public void LogPageVisit(string page)
	{
		Debug.Log("Analytics: page visit '" + page + "'");
	}

	public void LogQuickPlay(int mapId)
	{
		Debug.Log("Analytics: quick play map " + mapId);
	}

	public void LogLevelFinish(int mapId, LevelEndState endState)
	{
		Debug.Log("Analytics: level finish map " + mapId + ", " + endState.ToString());
	}

	public void LogRestartLevel(int mapId)
	{
		Debug.Log("Analytics: restart level map " + mapId);
	}

	public void LogGotoNextLevel(int mapId)
	{
		Debug.Log("Analytics: go to next level from map " + mapId);
	}

	/// <summary>
	/// totalInMap counts the collectables of the map, collected is in points.
	/// </summary>
	public void LogCollectedForMap(int mapId, int totalInMap, uint collected)
	{
		Debug.Log("Analytics: collected in map " + mapId + ": " + collected + " points, " + totalInMap + " collectables in map");
	}

	public void LogTowerPurchased(TowerClass towerClass)
	{
		Debug.Log("Analytics: tower purchased " + towerClass.ToString());
	}
	#endregion
}
