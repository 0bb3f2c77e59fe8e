using Xunit;

public class LevelProgressTests
{
	[Fact]
	public void QuickplayOpensOnlyAsCampaignMapsAreWon()
	{
		FreshRun.Start();
		LevelProgress progress = LevelProgress.GetSingleton();
		Assert.Equal(0, progress.NextCampaignMap);
		Assert.False(progress.IsQuickplayAvailable);

		// Winning a tutorial map opens nothing; winning map 3 opens exactly that map.
		progress.SetQuickplayMapIdEnd(2);
		Assert.False(progress.IsQuickplayAvailable);
		progress.SetQuickplayMapIdEnd(3);
		Assert.True(progress.IsQuickplayAvailable);
		Assert.Equal(3, progress.QuickplayMapIdStart);
		Assert.Equal(3, progress.QuickplayMapIdEnd);
	}
}
