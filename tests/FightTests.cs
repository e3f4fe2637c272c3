using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static HostRun;

public class FightTests
{
	const string FirstCampaignStage = "wait 600\ntap UIMenu_Top/CampaignToggle\nwait 30\n" +
		"tap UICampaign/WorldGrids[0]/Stage0\ntap UICampaign/WorldGrids[0]/Stage0/PlayButton\nwait 60\n" +
		"tap UITutorial/ContinueButton\n";

	const string Stage3_7 = "wait 600\ntap UIMenu_Top/CampaignToggle\nwait 30\ntap UICampaign/WorldToggles[3]\n" +
		"tap UICampaign/WorldGrids[3]/Stage7\ntap UICampaign/WorldGrids[3]/Stage7/PlayButton\n";

	// Full ammo damage (340) and speed (game speed 1.5), full hull (3080) and special charge
	// (+16.5%), with the first laser equipped.
	static readonly string[] StrongWithLaser = { "HANGAR_AMMODAMAGE", "200", "HANGAR_AMMOSPEED", "200",
		"HANGAR_SHIELDRESISTANCE", "300", "HANGAR_SPECIALCHARGE", "200", "HANGAR_SPECIALDURATION", "200",
		"SKILL_STATUS", HangarTests.SkillStatus(0) };

	/// <summary>
	/// The log's lines holding the text, as (frame, line).
	/// </summary>
	static (int Frame, string Line)[] Lines(string log, string text)
	{
		return log.Split('\n').Where(l => l.Contains(text) && l.StartsWith("["))
			.Select(l => (int.Parse(l.Substring(1, l.IndexOf(']') - 1)), l)).ToArray();
	}

	static float Charge(string line)
	{
		return float.Parse(Regex.Match(line, @"Charged ([\d.]+) energy").Groups[1].Value, CultureInfo.InvariantCulture);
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

	[Fact]
	public void PadAction1FiresTheSpecialOnlyOnceTheBarIsFullAndItDrainsTheBarWithoutRecharging()
	{
		// Stages 3-0 to 3-7 open and world 3 last played: the pad's campaign starts on 3-0, seven
		// steps down is 3-7. One Action1 early in the stage, one after the special is ready. The
		// base ammo leaves enemies many hits to take, each charging the bar.
		string data = PadStage3_7Data(StrongWithLaser.Skip(2).ToArray());
		string script = PadToStage3_7 + "wait 1500\npress Action1\nwait 2300\npress Action1\nwait 900";
		string log = HostRun.Run(script, "--pad", "--seed", "1", "--data", data);
		Assert.DoesNotContain("Exception", log);
		Assert.Contains("[DataStage] Entering new stage, world: 4 index: 8 level: 38", log);
		// A hit charges 0.5% of the bar, times 1 + the special charge stat (level 200: 0.165).
		Assert.Contains("[DataGame] Charged 5.825 energy", log);
		int ready = FrameOf(log, "[DataStage] Special ready");
		Assert.True(FrameOf(log, "[UIStage] Energy bar: 100%") <= ready);
		Assert.Contains("current charge 1000/1000 (100 %)", log);
		int[] presses = Lines(log, "> press Action1").Select(p => p.Frame).Where(f => f > FrameOf(log, "Entering new stage")).ToArray();
		Assert.Equal(2, presses.Length);
		Assert.True(presses[0] < ready && presses[1] > ready);
		// Only the press after the ready fires the laser, on the next frame.
		var fired = Lines(log, "[DataMusic] Playing PlayerChargeSpecial");
		Assert.Single(fired);
		Assert.Equal(presses[1] + 1, fired[0].Frame);
		Assert.Equal(fired[0].Frame, FrameOf(log, "[DataStage] Background is in special mode"));
		// The bar drains to empty over the special's duration (12.5 s at game speed 1.5), with no
		// charge while it fires and the laser destroying enemies; then charging starts from zero.
		int empty = Lines(log, "[UIStage] Energy bar: 0%").First(l => l.Frame > fired[0].Frame).Frame;
		Assert.InRange(empty - fired[0].Frame, 490, 510);
		Assert.DoesNotContain(Lines(log, "Charged"), l => l.Frame >= fired[0].Frame && l.Frame <= empty);
		Assert.Contains(Lines(log, "Playing EnemyExploded"), l => l.Frame > fired[0].Frame && l.Frame < empty);
		Assert.Contains("current charge 5.825/1000", Lines(log, "Charged").First(l => l.Frame > empty).Line);
	}

	[Fact]
	public void ElitesFireLaserFansAndSyncedAttacksBonusesRaiseTheChargeAndRestoreHullAndADoubleTapFiresTheSpecial()
	{
		string data = AddSaved(FirstRunData("3_7"), StrongWithLaser);
		string log = HostRun.Run(Stage3_7 + "wait 4860\ndoubletap\nwait 900", "--seed", "30", "--data", data);
		Assert.DoesNotContain("Exception", log);
		// An elite's first AI rolls its tier's special list: LaserFan, or a synced attack that both
		// AIs of the enemy fire together.
		Assert.Matches(@"Tier\dC attacks: LaserFan", log);
		Assert.Contains(Lines(log, "C attacks: Synced").GroupBy(l => l.Line), g => g.Count() == 2);
		// The energy bonus adds 1 to the special charge: 5 x 2.165 a hit instead of 5 x 1.165, for
		// 10 s of stage time (400 frames at game speed 1.5).
		int bonus = FrameOf(log, "[DataStage] Player picked up EnergyChargeBonus");
		var charges = Lines(log, "Charged").Where(l => l.Frame > bonus && l.Frame < bonus + 800).ToArray();
		Assert.Contains(charges, l => l.Frame < bonus + 390);
		Assert.All(charges.Where(l => l.Frame < bonus + 390), l => Assert.Equal(10.825f, Charge(l.Line)));
		Assert.Contains(charges, l => l.Frame > bonus + 410);
		Assert.All(charges.Where(l => l.Frame > bonus + 410), l => Assert.Equal(5.825f, Charge(l.Line)));
		// The hull bonus restores a quarter of the hull at once: the bar was at 80%.
		int hull = FrameOf(log, "[DataStage] Player picked up HullRecoveryBonus");
		Assert.EndsWith("Hull bar: 80%", Lines(log, "[UIStage] Hull bar").Last(l => l.Frame < hull).Line);
		Assert.Contains(Lines(log, "[UIStage] Hull bar: 100%"), l => l.Frame == hull);
		// A double tap once the bar is full fires the laser.
		int ready = FrameOf(log, "[DataStage] Special ready");
		int tap = FrameOf(log, "> doubletap");
		Assert.True(ready < tap);
		Assert.InRange(FrameOf(log, "[DataMusic] Playing PlayerChargeSpecial"), tap, tap + 15);
	}

	[Fact]
	public void ShotsDealTheirAmmoDamageAndTheHitThatEmptiesTheHullKillsThePlayerOnceAndEndsTheStage()
	{
		// Ammo level 6: 10 + 2 x 5 = 20 a shot, no critical chance. Hull level 10: 80 + 5 x 20 = 180.
		string data = AddSaved(FirstRunData("3_7"), "HANGAR_AMMODAMAGE", "6", "HANGAR_AMMOSPEED", "6", "HANGAR_SHIELDRESISTANCE", "10");
		string log = HostRun.Run(Stage3_7 + "wait 270\nvalue DataCache/EnemyBullets/EnemyBulletsPrefab22(Clone) EnemyCurveBullet.AngleStep\nwait 2730",
			"--seed", "3", "--data", data);
		Assert.DoesNotContain("Exception", log);
		// The stage's first attack with the shotgun's curved bullets (pool 22) is a curved triple,
		// which has fired its first pair (curve speed 50) by the read.
		string early = log.Substring(0, log.IndexOf("> value DataCache"));
		Assert.Contains("attacks: CurvedTriple", early);
		Assert.DoesNotMatch(@"attacks: Curved(Shoot|Burst)", early);
		Assert.Contains("EnemyBulletsPrefab22(Clone) EnemyCurveBullet.AngleStep = 50", log);
		var shots = Lines(log, "[DataStage] Shot hit ");
		Assert.NotEmpty(shots);
		Assert.All(shots, l => Assert.Contains(" for 20, hull ", l.Line));
		// The player dies on the hit that takes the summed damage to the hull, and only once.
		int death = FrameOf(log, "[DataStage] Player destroyed: ");
		Assert.Equal(1, Count(log, "Player destroyed"));
		var hits = Lines(log, "[DataStage] Player hit by ");
		float taken = 0f;
		int i = 0;
		for (; i < hits.Length && taken < 180f; i++)
			taken += float.Parse(hits[i].Line.Substring(hits[i].Line.LastIndexOf(' ') + 1), CultureInfo.InvariantCulture);
		Assert.Equal(death, hits[i - 1].Frame);
		Assert.Contains(Lines(log, "[UIStage] Hull bar: 0%"), l => l.Frame == death);
		// Death ends the stage: failed rewards with no hull left and the kills and coins so far.
		Assert.Matches(@"Player destroyed: [1-9]\d* kills, [1-9]\d* coins", log);
		Assert.True(FrameOf(log, "[UIRewards] Calculating rewards") > death);
		Assert.Contains("[DataRewards] Player has failed clearing the stage", log);
		Assert.Contains("[UIRewards] Row: Hull left: 0 % 0 x1", log);
		Assert.DoesNotContain("[DataStage] Stage clear", log);
	}

	const string ReadHull = "wait 50\nvalue DataPlayer DataPlayer.Data.ShieldResistance\n";

	/// <summary>
	/// Between each two hull reads inside (from, to), the hull rose by rate x the damage of the
	/// hits between them: each bullet hit the shield grid and restored hull, none took any.
	/// </summary>
	static void HitsRestoreHull(string log, int from, int to, float rate)
	{
		var reads = Lines(log, "DataPlayer.Data.ShieldResistance = ").Where(l => l.Frame > from && l.Frame < to)
			.Select(l => (l.Frame, Hull: float.Parse(l.Line.Substring(l.Line.LastIndexOf(' ') + 1), CultureInfo.InvariantCulture))).ToArray();
		var hits = Lines(log, "[DataStage] Player hit by ");
		Assert.True(reads.Length >= 3);
		Assert.True(reads.Last().Hull > reads[0].Hull);
		for (int i = 1; i < reads.Length; i++)
		{
			float damage = hits.Where(h => h.Frame > reads[i - 1].Frame && h.Frame <= reads[i].Frame)
				.Sum(h => float.Parse(h.Line.Substring(h.Line.LastIndexOf(' ') + 1), CultureInfo.InvariantCulture));
			Assert.InRange(reads[i].Hull - reads[i - 1].Hull - rate * damage, -0.005f, 0.005f);
		}
	}

	[Fact]
	public void TheShieldSpecialTakesNoHullDamageItsGridHitsRestoreHullWithRecoveryAndTheSafeShieldSavesOnce()
	{
		// The shield with the recovery skill, charged and fired by Action1 on a pad, on stage 3-7
		// (as above) with a full hull (3080) and hull recovery 1.5.
		string data = PadStage3_7Data("HANGAR_AMMOSPEED", "200",
			"HANGAR_SHIELDRESISTANCE", "300", "HANGAR_SPECIALCHARGE", "200", "HANGAR_SPECIALDURATION", "200",
			"SKILL_STATUS", HangarTests.SkillStatus(12, 13));
		string script = PadToStage3_7 + "wait 3800\npress Action1\n" + string.Concat(Enumerable.Repeat(ReadHull, 14));
		string log = HostRun.Run(script, "--pad", "--seed", "1", "--data", data);
		Assert.DoesNotContain("Exception", log);
		int press = Lines(log, "> press Action1").Last().Frame;
		Assert.True(FrameOf(log, "[DataStage] Special ready") < press);
		int fired = FrameOf(log, "[DataMusic] Playing PlayerChargeSpecial");
		Assert.Equal(press + 1, fired);
		Assert.Equal(fired, FrameOf(log, "[DataStage] Background is in special mode"));
		int end = Lines(log, "[DataStage] Background is in normal mode").First(l => l.Frame > fired).Frame;
		// While it fires, bullets hit the shield grid only: each hit restores (1 + 1.5) x its
		// damage % of hull (56.25 -> 1.406, 15 -> 0.375).
		Assert.True(Lines(log, "[DataStage] Player hit by ").Count(l => l.Frame > fired && l.Frame < end) >= 10);
		HitsRestoreHull(log, fired, end, 0.025f);
		Assert.DoesNotContain(Lines(log, "[UIStage] Hull bar"), l => l.Frame > fired && l.Frame < end);
		// Once it ends, the hull grid takes the hits again.
		Assert.Contains(Lines(log, "[UIStage] Hull bar"), l => l.Frame > end);

		// The safe shield (no recovery skill), a hull of 180, no special fired: the hit that would
		// empty the hull leaves 1 and raises the shield for its time, whose grid hits restore
		// (1 + 0.045 x 1.25) x their damage % of hull; the next emptying hit, after it, kills.
		data = AddSaved(FirstRunData("3_7"), "HANGAR_AMMODAMAGE", "6", "HANGAR_AMMOSPEED", "6", "HANGAR_SHIELDRESISTANCE", "10",
			"SKILL_STATUS", HangarTests.SkillStatus(12, 14));
		log = HostRun.Run(Stage3_7 + string.Concat(Enumerable.Repeat(ReadHull, 34)), "--seed", "11", "--data", data);
		Assert.DoesNotContain("Exception", log);
		Assert.DoesNotContain("Playing PlayerChargeSpecial", log);
		int safe = FrameOf(log, "[DataMusic] Playing BossChangedState");
		Assert.Equal(1, Count(log, "Playing BossChangedState"));
		Assert.Contains(Lines(log, "[DataStage] Player hit by "), l => l.Frame == safe);
		Assert.Equal(safe, FrameOf(log, "[DataStage] Background is in special mode"));
		end = Lines(log, "[DataStage] Background is in normal mode").First(l => l.Frame > safe).Frame;
		HitsRestoreHull(log, safe, end, 0.0105625f);
		int death = FrameOf(log, "[DataStage] Player destroyed: ");
		Assert.Equal(1, Count(log, "Player destroyed"));
		Assert.True(death > end);
		Assert.EndsWith("Hull bar: 10%", Lines(log, "[UIStage] Hull bar").Last(l => l.Frame < death).Line);
		Assert.Equal(death, FrameOf(log, "[UIStage] Hull bar: 0%"));
		Assert.Contains(Lines(log, "[DataStage] Player hit by "), l => l.Frame == death);
	}
}
