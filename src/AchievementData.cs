using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Json;

/// <summary>
/// The unlocked achievements and the total of enemies killed over all levels. Lazily created
/// singleton, loaded on first access from persistentDataPath/achievements.txt; with no file
/// nothing is unlocked and the total is 0.
/// </summary>
public class AchievementData
{
	#region private variables
	private readonly string FileName = "achievements";

	private List<eAchievement> m_Unlocked = new List<eAchievement>();
	private uint m_KillCount;
	#endregion

	#region constructor
	private AchievementData() { LoadAchievementData(); }
	#endregion

	#region singleton methods
	private static AchievementData m_Instance = null;
	public static AchievementData GetSingleton()
	{
		if (m_Instance == null)
			m_Instance = new AchievementData();

		return m_Instance;
	}
	#endregion

	#region properties
	public uint KillCount
	{
		get { return m_KillCount; }
	}
	#endregion

	#region public methods
	public void AddKills(uint count)
	{
		m_KillCount = m_KillCount + count;
	}

	public bool IsUnlocked(eAchievement achievement)
	{
		return m_Unlocked.Contains(achievement);
	}

	public void SetUnlocked(eAchievement achievement)
	{
		m_Unlocked.Add(achievement);
	}

	/// <summary>
	/// Reads the saved achievements; without a saved file, nothing is unlocked.
	/// </summary>
	public void LoadAchievementData()
	{
		m_Unlocked.Clear();
		m_KillCount = 0;

		string achievementDefn;
		if (!FileUtility
			.GetSingleton()
			.ReadTextFile(FileName, out achievementDefn, true))
		{
			return;
		}

		// Parse JSON string & decode to Hashtable
		object achievementDataHash;
		if (JsonParser.GetSingleton()
				.JsonDecode(achievementDefn, out achievementDataHash))
		{
			Hashtable achievementData = achievementDataHash as Hashtable;
			if (achievementData != null)
			{
				uint.TryParse(achievementData["KillCount"].ToString(), out m_KillCount);

				// Achievements are saved by name; unknown names are skipped.
				ArrayList list = achievementData["Unlocked"] as ArrayList;
				for (int index = 0; index < list.Count; index ++)
				{
					string name = list[index].ToString();
					if (System.Enum.IsDefined(typeof(eAchievement), name))
					{
						SetUnlocked((eAchievement)System.Enum.Parse(typeof(eAchievement), name));
					}
				}
			}
			else
			{
				Debug.LogError("AchievementData.LoadAchievementData() "
					+ "JSON object cannot be null.");
			}
		}
		else
		{
			Debug.LogError("AchievementData.LoadAchievementData() "
				+ "Error decoding JSON string.");
		}
	}

	public void SaveAchievementData()
	{
		ArrayList list = new ArrayList();
		foreach (eAchievement achievement in m_Unlocked)
		{
			list.Add(achievement.ToString());
		}

		Hashtable achievementData = new Hashtable();
		achievementData["KillCount"] = m_KillCount;
		achievementData["Unlocked"] = list;

		// Encode to JSON string
		string achievementDefn;
		if (JsonParser.GetSingleton()
			.JsonEncode(achievementData, out achievementDefn))
		{
			// Always save to 'Application.persistentDataPath/'
			FileUtility.GetSingleton()
				.WriteTextFile(FileName, achievementDefn, true);
		}
		else
		{
			Debug.LogError("AchievementData.SaveAchievementData() "
				+ "Error encoding JSON object.");
		}
	}
	#endregion
}
