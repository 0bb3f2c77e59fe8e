using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AchievementsTests
{
	[Fact]
	public void KillsOfEveryLevelAddUpToTheKillAchievementsAndAreSaved()
	{
		string folder = Path.Combine(Path.GetTempPath(), "achievements-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH", folder);
		AchievementData data = AchievementData.GetSingleton();
		data.LoadAchievementData();
		EngineHost.Reset();
		LevelManager level = new GameObject("LevelManager").AddComponent<LevelManager>();

		for (int i = 0; i < 60; i++)
			level.NotifyEnemyKilled();
		level.UpdateKillCount();
		Assert.False(data.IsUnlocked(eAchievement.JustWarmingUp));

		for (int i = 0; i < 40; i++)
			level.NotifyEnemyKilled();
		level.UpdateKillCount();
		Assert.True(data.IsUnlocked(eAchievement.JustWarmingUp));
		Assert.False(data.IsUnlocked(eAchievement.OnTheChase));

		data.SaveAchievementData();
		data.LoadAchievementData();
		Assert.Equal(100u, data.KillCount);
		Assert.True(data.IsUnlocked(eAchievement.JustWarmingUp));
		EngineHost.Reset();
	}
}
