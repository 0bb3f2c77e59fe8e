using UnityEngine;

/// <summary>
/// Fixed table of the maps: ids 0 to MapCount-1, one map file each, all played in the one level
/// scene.
/// </summary>
public class LevelMapInfo
{
	#region private variables
	private readonly int m_MapCount = 25;
	private readonly string LevelScene = "Level";
	#endregion

	#region constructor
	private LevelMapInfo() {}
	#endregion

	#region singleton methods
	private static LevelMapInfo m_Instance = null;
	public static LevelMapInfo GetSingleton()
	{
		if (m_Instance == null)
			m_Instance = new LevelMapInfo();

		return m_Instance;
	}
	#endregion

	#region properties
	public int MapCount
	{
		get { return m_MapCount; }
	}
	#endregion

	#region public methods
	/// <summary>
	/// The map file name read from Resources, e.g. "Map07" for id 7.
	/// </summary>
	public string GetMapForMapId(int mapId)
	{
		return "Map" + mapId.ToString("00");
	}

	public string GetSceneForMapId(int mapId)
	{
		return LevelScene;
	}
	#endregion
}
