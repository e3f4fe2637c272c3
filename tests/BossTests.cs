using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static HostRun;

public class BossTests
{
	/// <summary>
	/// A saved data folder from a first run, with the six boss battles of the extra panel opened
	/// and the saved keys and values given (e.g. hangar levels).
	/// </summary>
	static string DataWithBossBattles(params string[] keyValues)
	{
		return AddSaved(FirstRunData("4_0", "4_1", "4_2", "4_3", "4_4", "4_5"), keyValues);
	}

	/// <summary>
	/// Opens the extra panel and plays its stage item (0-4: the boss battles of Boss1S to Boss5,
	/// 5: all of them in turn, 6: survival).
	/// </summary>
	static string Extra(int stage)
	{
		string item = "UIExtra/StageList/Stage" + stage;
		return "wait 600\ntap UIMenu_Top/ExtraStagesToggle\nwait 30\ntap " + item + "\ntap " + item + "/PlayButton\n";
	}

	static string Repeat(string line, int times)
	{
		return string.Concat(Enumerable.Repeat(line + "\n", times));
	}

	[Fact]
	public void Boss2ShieldsItselfBelowHalfAndAQuarterAndTakesNoHitsWhileShielded()
	{
		string log = HostRun.Run(Extra(1) + "wait 3500", "--seed", "2", "--data", DataWithBossBattles());
		Assert.Contains("[DataStage] Spawning new boss: BOSS_2S", log);
		// Each shield starts as the hull falls under its mark and holds the bar until it drops:
		// 7.5-15 s for the first, 12.5-25 s for the second.
		int first = FrameOf(log, "[UIStage] Boss bar: 50%");
		Assert.Equal(first, FrameOf(log, "[DataMusic] Playing BossChangedState"));
		Assert.InRange(FrameOf(log, "[UIStage] Boss bar: 40%") - first, 450, 900);
		Match second = Regex.Matches(log, @"\[(\d+)\] \[DataMusic\] Playing BossChangedState").Cast<Match>().ElementAt(1);
		int secondFrame = int.Parse(second.Groups[1].Value);
		Assert.True(secondFrame > FrameOf(log, "[UIStage] Boss bar: 30%"));
		Assert.InRange(FrameOf(log, "[UIStage] Boss bar: 20%") - secondFrame, 750, 1500);
		// Two shields a life, then the finishing window and the death that clears the battle.
		Assert.Equal(2, Count(log.Substring(0, log.IndexOf("Playing BossAlmostDead")), "Playing BossChangedState"));
		Assert.True(FrameOf(log, "[DataMusic] Playing BossExploded") > FrameOf(log, "[DataMusic] Playing BossAlmostDead"));
		Assert.Contains("[UIRewards] Row: Bosses beaten: 1 1 x1", log);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void Boss3SplitsOnceAtItsMarkAndDiesWithItsFreedPartsAndSplitsAndFightsAgainWhenPlayedAgain()
	{
		// Played again, the pooled boss comes in at the right: the ship goes under it until it
		// splits, then out of its fire.
		string log = HostRun.Run(Extra(2) + "wait 1810\ntap UIRewards/PlayAgainButton\nwait 250\ndrag 320 0\nwait 110\ndrag -320 0\nwait 200",
			"--seed", "2", "--data", DataWithBossBattles());
		Assert.Contains("[DataStage] Spawning new boss: BOSS_3S", log);
		// The S kind splits under 95% hull, before the bar shows 90%, and only once.
		int split = FrameOf(log, "[DataMusic] Playing BossChangedState");
		Assert.True(split < FrameOf(log, "[UIStage] Boss bar: 90%"));
		Assert.Equal(1, Count(log.Substring(0, log.IndexOf("Playing BossAlmostDead")), "Playing BossChangedState"));
		Assert.True(FrameOf(log, "[DataMusic] Playing BossExploded") > FrameOf(log, "[UIStage] Boss bar: 0%"));
		Assert.Contains("[UIRewards] Row: Bosses beaten: 1 1 x1", log);
		// Its next life splits again, and its parts attack.
		string again = log.Substring(log.IndexOf("[UIRewards] Playing again"));
		Assert.True(FrameOf(again, "[DataMusic] Playing BossChangedState") > FrameOf(again, "Spawning new boss: BOSS_3S"));
		Assert.Contains("BOSS_3S attacks: ", again.Substring(again.IndexOf("Playing BossChangedState")));
		Assert.DoesNotContain("couldn't be started", log);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void Boss4EntersThroughItsSequenceAndLeavesThroughItsExitWithNoFinishingWindow()
	{
		string log = HostRun.Run(Extra(3) + "wait 1900", "--seed", "2", "--data", DataWithBossBattles());
		int enters = FrameOf(log, "[DataCinematics] Boss4S ENTERS");
		Assert.True(FrameOf(log, "[DataStage] Spawning new boss: BOSS_4S") <= enters);
		Assert.True(FrameOf(log, "[DataCinematics] Disabling player movement") == enters);
		// The boss comes out once its three-second sequence has played, with the player released.
		int leaves = FrameOf(log, "[DataCinematics] Leaving cinematic status");
		Assert.Equal(180, leaves - enters);
		Assert.True(FrameOf(log, "[DataCinematics] Enabling player movement") == leaves);
		Assert.True(FrameOf(log, "[UIStage] Boss bar: 90%") > leaves);
		// Boss4 dies at once: its exit plays as it explodes; Boss5 follows it only in the campaign.
		int exits = FrameOf(log, "[DataCinematics] Boss4S EXITS");
		Assert.Equal(FrameOf(log, "[UIStage] Boss bar: 0%"), exits);
		Assert.Equal(exits, FrameOf(log, "[DataMusic] Playing BossExploded"));
		Assert.DoesNotContain("BossAlmostDead", log);
		Assert.DoesNotContain("Boss5 SPAWNS", log);
		Assert.Contains("[UIRewards] Row: Bosses beaten: 1 1 x1", log);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void Boss5GoesThroughItsTiersEachWithItsHullBackThenDies()
	{
		// A ship with a strong hull that keeps weaving, out of the line of the boss's counters.
		string log = HostRun.Run(Extra(4) + "wait 250\n" + Repeat("drag 80 -30\ndrag -80 -30", 100) +
			"value DataPlayer DataPlayer.Data.ShieldResistance\nwait 700",
			"--seed", "1", "--data", DataWithBossBattles("HANGAR_SHIELDRESISTANCE", "30", "HANGAR_SHIELDRECOVERY", "30"));
		Assert.Contains("[DataStage] Spawning new boss: BOSS_5", log);
		// Under 75%, 50% and 25% it changes tier, and its hull comes back to all, 75% and half.
		MatchCollection changes = Regex.Matches(log, @"Playing BossChangedState\n(?:(?![^\n]*Boss bar)[^\n]*\n)*[^\n]*Boss bar: (\d+)%");
		Assert.Equal(new[] { "100", "80", "50" }, changes.Cast<Match>().Take(3).Select(m => m.Groups[1].Value));
		Assert.Equal(3, Count(log.Substring(0, log.IndexOf("Playing BossAlmostDead")), "Playing BossChangedState"));
		Assert.True(FrameOf(log, "[DataMusic] Playing BossExploded") > FrameOf(log, "[DataMusic] Playing BossAlmostDead"));
		Assert.DoesNotContain("Player destroyed", log);
		Assert.Contains("[UIRewards] Row: Bosses beaten: 1 1 x1", log);
		Assert.DoesNotContain("Exception", log);
		// Each bullet on the hull takes its damage once: once the weaving ends, the hull (380) has
		// lost the damage of the hits logged outside the finishing window, where the player takes none.
		int window = FrameOf(log, "[DataMusic] Playing BossAlmostDead");
		int enabled = FrameOf(log, "[DataCinematics] Enabling damage to player");
		float taken = Regex.Matches(log, @"\[(\d+)\] \[DataStage\] Player hit by \w+ for ([\d.]+)").Cast<Match>()
			.Where(m => int.Parse(m.Groups[1].Value) < window || int.Parse(m.Groups[1].Value) > enabled)
			.Sum(m => float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
		Assert.True(taken > 0f);
		Assert.Contains("DataPlayer.Data.ShieldResistance = " + (380f - taken).ToString(CultureInfo.InvariantCulture) + "\n", log);
	}

	[Fact]
	public void AHenchmanCalledOnHardRunsItsAIOnce()
	{
		// On Hard the boss of this hangar level calls a Tier1C henchman after 10 s. The henchman is
		// reset on activation and again as a henchman; its AI loops must not double.
		string log = HostRun.Run(Extra(0) + "wait 250\n" + Repeat("drag 80 -30\ndrag -80 -30", 100) + "wait 300", "--seed", "1", "--data",
			DataWithBossBattles("DIFFICULTY", "2", "HANGAR_SHIELDRESISTANCE", "40", "HANGAR_CRITICALDAMAGE", "5", "HANGAR_SHIELDRECOVERY", "30"));
		MatchCollection actions = Regex.Matches(log, @"\[(\d+)\] \[DataStage\] Tier1C (?:attacks|evades)");
		Assert.NotEmpty(actions);
		// Each of its AIs acts once at a time, so no frame holds more than two of its actions.
		Assert.True(actions.Cast<Match>().GroupBy(m => m.Groups[1].Value).All(g => g.Count() <= 2));
	}

	[Fact]
	public void TouchingTheBeatenBossPlaysTheFinishMoveAndItPaysHalfAgain()
	{
		// Boss1S stands beaten at (-4, 23) from frame 1577; the ship flies up into it.
		string log = HostRun.Run(Extra(0) + "wait 947\ndrag 0 540\nwait 300", "--seed", "2", "--data", DataWithBossBattles());
		int window = FrameOf(log, "[DataMusic] Playing BossAlmostDead");
		int finish = FrameOf(log, "[DataCinematics] Entering cinematic status");
		Assert.InRange(finish - window, 1, 180);
		Assert.True(FrameOf(log, "[DataCinematics] Disabling player movement") == finish);
		// The move plays 2 s, the boss dies half a second later, and a second after that the
		// player is back.
		int dies = FrameOf(log, "[DataMusic] Playing BossExploded");
		Assert.Equal(150, dies - finish);
		Assert.Equal(60, FrameOf(log, "[DataCinematics] Leaving cinematic status") - dies);
		Assert.DoesNotContain("killing enemy", log);
		// Five boss coins, half again for the finish: eight, all falling on the ship.
		Assert.Equal(8, Count(log, "Player picked up BossCoin"));
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void OneAsteroidLoopRunsAtATimeItStopsWithTheStageAndARockShotDownDropsItsMoney()
	{
		// Seed 6 rolls rain with the stage and with the boss; fled, its replay rolls none and gets
		// none.
		string log = HostRun.Run(Extra(0) + "wait 300\ntap UIStage/PauseButton\nwait 30\ntap UIPause/ExitButton\nwait 200\n" +
			"tap UIRewards/PlayAgainButton\nwait 450", "--seed", "6", "--data", DataWithBossBattles("HANGAR_AMMODAMAGE", "30"));
		string again = log.Substring(log.IndexOf("[DataStage] Playing stage again"));
		Assert.Equal(2, Count(log, "Stage has asteroids!"));
		Assert.Contains("[DataStage] Boss battle new boss", again);
		Assert.DoesNotContain("Stage has asteroids!", again);
		Assert.DoesNotContain("New asteroid", log);
		// The equipped meteor field skill forces asteroids outside the campaign: the rain starts with
		// the stage and again with the boss, which stops the first, so one loop spawns. A small rock
		// comes from frame 1744 from the right; the ship, moved up and right, shoots it.
		log = HostRun.Run(Extra(0) + "wait 1100\ndrag 250 300\nwait 520", "--seed", "34",
			"--data", DataWithBossBattles("HANGAR_AMMODAMAGE", "30", "SKILL_UNLOCKED_METEOR_FIELD", "True", "SKILL_STATUS", HangarTests.SkillStatus(23)));
		Assert.Equal(2, Count(log, "Stage has asteroids!"));
		Assert.Equal(1, Count(log, "Spawning asteroids"));
		Assert.Contains("[DataStage] New asteroid: AsteroidSmallMoneyA", log);
		int destroyed = FrameOf(log, "[DataStage] Asteroid destroyed!");
		Assert.True(FrameOf(log, "Shot hit AsteroidSmallMoneyA") < destroyed);
		Assert.Equal(destroyed, FrameOf(log, "[DataMusic] Playing EnemyExploded"));
		// A small money rock drops a coin.
		Assert.True(FrameOf(log, "[DataStage] Player picked up Coin") > destroyed);
		Assert.DoesNotContain("Exception", log);
	}
}
