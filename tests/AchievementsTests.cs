/*
 * Checks that kills reported to a LevelManager reach the kill achievements through
 * UpdateKillCount, and that the kill total survives a save and reload.
 */
using UnityEngine;
using Xunit;

public class AchievementsTests
{
	[Fact]
	public void KillsOfEveryLevelAddUpToTheKillAchievementsAndAreSaved()
	{
		FreshRun.Start();
		AchievementData data = AchievementData.GetSingleton();
		LevelManager level = new GameObject("LevelManager").AddComponent<LevelManager>();

		for (int i = 0; i < 60; i++)
			level.NotifyEnemyKilled();
		level.UpdateKillCount();
		Assert.False(data.IsUnlocked(eAchievement.JustWarmingUp));

		// The next 40 kills bring the total to 100, which is enough for JustWarmingUp but not for
		// OnTheChase.
		for (int i = 0; i < 40; i++)
			level.NotifyEnemyKilled();
		level.UpdateKillCount();
		Assert.True(data.IsUnlocked(eAchievement.JustWarmingUp));
		Assert.False(data.IsUnlocked(eAchievement.OnTheChase));

		data.SaveAchievementData();
		data.LoadAchievementData();
		Assert.Equal(100u, data.KillCount);
		Assert.True(data.IsUnlocked(eAchievement.JustWarmingUp));
	}
}
