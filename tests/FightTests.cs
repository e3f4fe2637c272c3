using System.Text.RegularExpressions;
using Xunit;

public class FightTests
{
	const string FirstCampaignStage = "wait 600\ntap UIMenu_Top/CampaignToggle\nwait 30\n" +
		"tap UICampaign/WorldGrids[0]/Stage0\ntap UICampaign/WorldGrids[0]/Stage0/PlayButton\nwait 60\n" +
		"tap UITutorial/ContinueButton\n";

	static int Count(string log, string text)
	{
		return Regex.Matches(log, Regex.Escape(text)).Count;
	}

	[Fact]
	public void CampaignStageFightReachesKillsAndPickupsBeforeTheClear()
	{
		string log = HostRun.Run(FirstCampaignStage + "wait 5200", "--seed", "3", "--data", HostRun.NewDataFolder());
		Assert.DoesNotContain("Exception", log);
		// Spawners send tier 1 enemies, whose AIs attack and evade.
		Assert.Contains("[DataStage] Spawned enemy Tier1", log);
		Assert.Contains("[DataStage] Tier1A attacks: ", log);
		Assert.Contains(" evades: ", log);
		// Hits both ways: the player's shots on enemies, enemy bullets on the player's hull grid.
		Assert.Contains("[DataStage] Shot hit Tier1", log);
		Assert.Contains("[DataStage] Player hit by StraightBullet", log);
		// Each hit charges the special's energy.
		Assert.Contains("[DataGame] Charged 5 energy", log);
		// Kills drop coins and bonuses the player picks up.
		Assert.True(Count(log, "[DataMusic] Playing EnemyExploded") >= 5);
		Assert.True(Count(log, "[DataStage] Player picked up Coin") >= 5);
		Assert.Matches(@"Player picked up \w+Bonus", log);
		Assert.Contains("[DataStage] Stage clear", log);
		Assert.Contains("[DataRewards] Stage status-> Clear [True] CoinStar [True]", log);
	}
}
