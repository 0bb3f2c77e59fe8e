using UnityEngine;

/// <summary>
/// Stands in for the platform's achievement service, which is not available here: unlocks are
/// recorded in AchievementData and written to the log, and OpenDashboard lists each achievement
/// and whether it is unlocked in the log instead of opening the platform's dashboard.
/// </summary>
public class Achievements
{
	#region constructor
	private Achievements() {}
	#endregion

	#region singleton methods
	private static Achievements m_Instance = null;
	public static Achievements GetSingleton()
	{
		if (m_Instance == null)
			m_Instance = new Achievements();

		return m_Instance;
	}
	#endregion

	#region public methods
	/// <summary>
	/// Loads the recorded achievements if they are not loaded yet.
	/// </summary>
	public void Initialize()
	{
		AchievementData.GetSingleton();
		Debug.Log("Achievements.Initialize() Achievements ready.");
	}

	/// <summary>
	/// An achievement already unlocked stays as it is.
	/// </summary>
	public void UnlockAchievement(eAchievement achievement)
	{
		if (!AchievementData.GetSingleton().IsUnlocked(achievement))
		{
			AchievementData.GetSingleton().SetUnlocked(achievement);
			Debug.Log("Achievements.UnlockAchievement() Unlocked: " + achievement.ToString());
		}
	}

	public void OpenDashboard()
	{
		foreach (eAchievement achievement in System.Enum.GetValues(typeof(eAchievement)))
		{
			string state = AchievementData.GetSingleton().IsUnlocked(achievement) ? "unlocked" : "locked";
			Debug.Log("Achievement " + achievement.ToString() + ": " + state);
		}
	}
	#endregion
}
