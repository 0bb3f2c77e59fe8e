using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Starts the game afresh, as a new process would on that data folder (a new empty one if null):
/// no objects, the kept managers' first-instance flags cleared, the saved data read again.
/// </summary>
public static class FreshRun
{
	public static string Start(string folder = null)
	{
		if (folder == null)
		{
			folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
		}
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", folder);
		EngineHost.Reset();
		foreach (Type kept in new Type[] { typeof(GameManager), typeof(AudioManager) })
		{
			kept.GetField("m_IsCreated", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		}
		LevelProgress.GetSingleton().LoadProgressData();
		TowerAvailability.GetSingleton().LoadTowerData();
		AchievementData.GetSingleton().LoadAchievementData();
		return folder;
	}
}
