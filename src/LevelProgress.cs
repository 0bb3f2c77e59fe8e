using UnityEngine;
using System.Collections;
using Json;

/// <summary>
/// The player's progress between runs: the next campaign map, the maps open for quick play and the
/// collected points that the Armory spends. Lazily created singleton, loaded on first access from
/// persistentDataPath/progress.txt; with no file the campaign starts at map 0 and quick play is
/// closed until campaign maps are won.
/// </summary>
public class LevelProgress
{
	#region private variables
	private readonly string FileName = "progress";
	/// <summary>
	/// Maps 0 to 2 are the tutorial maps and are not offered in quick play; map 3 is "Level 1".
	/// </summary>
	private readonly int FirstQuickplayMapId = 3;

	private int m_NextCampaignMap;
	private int m_QuickplayMapIdEnd;
	private uint m_TotalCollectables;
	#endregion

	#region constructor
	private LevelProgress() { LoadProgressData(); }
	#endregion

	#region singleton methods
	private static LevelProgress m_Instance = null;
	public static LevelProgress GetSingleton()
	{
		if (m_Instance == null)
			m_Instance = new LevelProgress();

		return m_Instance;
	}
	#endregion

	#region properties
	public int NextCampaignMap
	{
		get { return m_NextCampaignMap; }
	}

	public int QuickplayMapIdStart
	{
		get { return FirstQuickplayMapId; }
	}

	/// <summary>
	/// Inclusive; below QuickplayMapIdStart while no quick-play map is open.
	/// </summary>
	public int QuickplayMapIdEnd
	{
		get { return m_QuickplayMapIdEnd; }
	}

	public bool IsQuickplayAvailable
	{
		get { return m_QuickplayMapIdEnd >= FirstQuickplayMapId; }
	}

	/// <summary>
	/// Collected points over all maps, less what was spent in the Armory.
	/// </summary>
	public uint TotalCollectables
	{
		get { return m_TotalCollectables; }
	}
	#endregion

	#region public methods
	public void SetNextCampaignMapId(int mapId)
	{
		m_NextCampaignMap = mapId;
	}

	/// <summary>
	/// Opens quick play up to and including the given map.
	/// </summary>
	public void SetQuickplayMapIdEnd(int mapId)
	{
		m_QuickplayMapIdEnd = mapId;
	}

	/// <summary>
	/// Every won map adds the points collected in it, replays too.
	/// </summary>
	public void AddCollectablesForMap(int mapId, uint value)
	{
		m_TotalCollectables = m_TotalCollectables + value;
	}

	/// <summary>
	/// The Armory checks the price against the total before buying.
	/// </summary>
	public void ReduceTotalCollectables(uint value)
	{
		m_TotalCollectables = m_TotalCollectables - value;
	}

	/// <summary>
	/// Reads the saved progress; without a saved file, the first-run values are used.
	/// </summary>
	public void LoadProgressData()
	{
		m_NextCampaignMap = 0;
		m_QuickplayMapIdEnd = FirstQuickplayMapId - 1;
		m_TotalCollectables = 0;

		string progressDefn;
		if (!FileUtility
			.GetSingleton()
			.ReadTextFile(FileName, out progressDefn, true))
		{
			Debug.Log("LevelProgress.LoadProgressData() No saved progress, starting from the first map.");
			return;
		}

		// Parse JSON string & decode to Hashtable
		object progressDataHash;
		if (JsonParser.GetSingleton()
				.JsonDecode(progressDefn, out progressDataHash))
		{
			Hashtable progressData = progressDataHash as Hashtable;
			if (progressData != null)
			{
				int.TryParse(progressData["NextCampaignMap"].ToString(), out m_NextCampaignMap);
				int.TryParse(progressData["QuickplayMapIdEnd"].ToString(), out m_QuickplayMapIdEnd);
				uint.TryParse(progressData["TotalCollectables"].ToString(), out m_TotalCollectables);
			}
			else
			{
				Debug.LogError("LevelProgress.LoadProgressData() "
					+ "JSON object cannot be null.");
			}
		}
		else
		{
			Debug.LogError("LevelProgress.LoadProgressData() "
				+ "Error decoding JSON string.");
		}
	}

	public void SaveProgressData()
	{
		Hashtable progressData = new Hashtable();
		progressData["NextCampaignMap"] = m_NextCampaignMap;
		progressData["QuickplayMapIdEnd"] = m_QuickplayMapIdEnd;
		progressData["TotalCollectables"] = m_TotalCollectables;

		// Encode to JSON string
		string progressDefn;
		if (JsonParser.GetSingleton()
			.JsonEncode(progressData, out progressDefn))
		{
			// Always save to 'Application.persistentDataPath/'
			FileUtility.GetSingleton()
				.WriteTextFile(FileName, progressDefn, true);
		}
		else
		{
			Debug.LogError("LevelProgress.SaveProgressData() "
				+ "Error encoding JSON object.");
		}
	}
	#endregion
}
