using System.IO;
using Xunit;
using static HostRun;

/// <summary>
/// The hangar's stat purchases and the skills panel, through the host. The saved data file is
/// written first where a test needs money, levels or skills (the game's own PlayerPrefs keys).
/// </summary>
public class HangarTests
{
	const string Menu = "wait 200\n";
	const string OpenHangar = Menu + "tap UIMenu_Bottom/HangarToggle\nwait 20\n";
	const string OpenSkills = Menu + "tap UIMenu_Bottom/SkillsToggle\nwait 20\n";
	// Pad: past the controls panel to the gamepad menu, then down to an entry (2 hangar, 3 skills).
	const string PadMenu = Menu + "press Action1\nwait 30\n";

	static string Tap(string path)
	{
		return "tap " + path + "\nwait 5\n";
	}

	static string Press(string control)
	{
		return "press " + control + "\nwait 5\n";
	}

	internal static string SkillStatus(params int[] equipped)
	{
		string[] status = new string[26];
		for (int i = 0; i < status.Length; i++)
			status[i] = System.Array.IndexOf(equipped, i) >= 0 ? "yes" : "no";
		return string.Join("_", status);
	}

	[Fact]
	public void BuyingAStatTakesItsPriceRaisesBothStatsAndIsReadBackAfterARestart()
	{
		string data = AddSaved(NewDataFolder(), "HANGAR_MONEY", "1000");
		string log = HostRun.Run(OpenHangar + Tap("UIHangar/StatItems[0]/BuyButton"), "--data", data);
		Assert.Contains("[UIHangar] Enabled", log);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal("955", Saved(data, "HANGAR_MONEY"));
		Assert.Equal("1", Saved(data, "HANGAR_AMMODAMAGE"));
		Assert.Equal("1", Saved(data, "HANGAR_AMMOSPEED"));

		// After a restart the level and money are read back: the next level costs 45 * 1.198.
		string second = HostRun.Run(OpenHangar + Tap("UIHangar/StatItems[0]/BuyButton"), "--data", data);
		Assert.Equal("901.090", Saved(data, "HANGAR_MONEY"));
		Assert.Equal("2", Saved(data, "HANGAR_AMMODAMAGE"));
	}

	[Fact]
	public void PadBuysTheSelectedRowAndARankUpLeadsToTheSkillsWhereOneIsEquipped()
	{
		// 19 levels bought: the next purchase reaches rank 2.
		string data = AddSaved(NewDataFolder(), "HANGAR_MONEY", "1000", "HANGAR_AMMODAMAGE", "19", "HANGAR_AMMOSPEED", "19");
		string script = PadMenu + Press("DPadDown") + Press("DPadDown") + "press Action1\nwait 30\n"
			+ Press("DPadDown") + "press Action1\nwait 30\n"
			// The new-skills question: First opens the skills panel on a pad.
			+ "press Action1\nwait 30\n"
			+ Press("RightBumper") + Press("RightBumper") + Press("Action1");
		string log = HostRun.Run(script, "--pad", "--data", data);
		Assert.Contains("[UIDialog] Making question: New skills", log);
		Assert.Contains("[UISkills] Enabled", log);
		Assert.Contains("[UISkills] Showing skill group Shield", log);
		Assert.Contains("[DataHangar] New status for skill [Shield] is [True]", log);
		Assert.Contains("[DataHangar] 2 slots left", log);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal("1", Saved(data, "HANGAR_CRITICALCHANCE"));
		Assert.Equal("1", Saved(data, "HANGAR_CRITICALDAMAGE"));
		Assert.Equal(SkillStatus(0, 12), Saved(data, "SKILL_STATUS"));
	}

	[Fact]
	public void AnAllowedSkillIsEquippedSavedAndReadBackAfterARestart()
	{
		string data = AddSaved(NewDataFolder(), "HANGAR_AMMODAMAGE", "20");
		string log = HostRun.Run(OpenSkills + Tap("UISkills/GroupToggles[2]") + Tap("UISkills/SkillItems[12]/SelfUI"), "--data", data);
		Assert.Contains("[UISkills] Showing skill group Shield", log);
		Assert.Contains("[DataHangar] New status for skill [Shield] is [True]", log);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(SkillStatus(0, 12), Saved(data, "SKILL_STATUS"));

		// Read back: the tile is on, so a tap takes it off.
		string second = HostRun.Run(OpenSkills + Tap("UISkills/GroupToggles[2]") + Tap("UISkills/SkillItems[12]/SelfUI"), "--data", data);
		Assert.Contains("[DataHangar] New status for skill [Shield] is [False]", second);
		Assert.Contains("[DataHangar] 3 slots left", second);
		Assert.Equal(SkillStatus(0), Saved(data, "SKILL_STATUS"));
	}

	[Fact]
	public void EachGroupHasItsPriceAndTooLittleMoneyIsRefused()
	{
		// 44 is under the ammo base price (45) and over the shield's (35); the second shield level
		// costs 35 * 1.198 = 41.93.
		string data = AddSaved(NewDataFolder(), "HANGAR_MONEY", "44");
		string log = HostRun.Run(OpenHangar + Tap("UIHangar/StatItems[0]/BuyButton") + Tap("UIHangar/StatItems[2]/BuyButton")
			+ Tap("UIHangar/StatItems[2]/BuyButton"), "--data", data);
		Assert.Contains("Nothing to tap at UIHangar/StatItems[0]/BuyButton", log);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal("9", Saved(data, "HANGAR_MONEY"));
		Assert.Equal("1", Saved(data, "HANGAR_SHIELDRESISTANCE"));
		Assert.Null(Saved(data, "HANGAR_AMMODAMAGE"));

		// On a pad, Action1 on a row it can't pay does nothing.
		string padData = AddSaved(NewDataFolder(), "HANGAR_MONEY", "44");
		string pad = HostRun.Run(PadMenu + Press("DPadDown") + Press("DPadDown") + "press Action1\nwait 30\n" + Press("Action1"),
			"--pad", "--data", padData);
		Assert.Contains("[UIHangar] Enabled", pad);
		Assert.Null(Saved(padData, "HANGAR_AMMODAMAGE"));
	}

	[Fact]
	public void AGroupIsMaxedOnlyWhenBothItsStatsAre()
	{
		// The weapon model tops out at level 54, the cooldown at 250: level 249 still sells.
		string data = AddSaved(NewDataFolder(), "HANGAR_MONEY", "100000000", "HANGAR_WEAPONMODEL", "249", "HANGAR_WEAPONCOOLDOWN", "249");
		string log = HostRun.Run(PadMenu + Press("DPadDown") + Press("DPadDown") + "press Action1\nwait 30\n"
			+ Press("DPadUp") + Press("Action1") + Press("Action1"), "--pad", "--data", data);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal("250", Saved(data, "HANGAR_WEAPONMODEL"));

		string touch = HostRun.Run(OpenHangar + Tap("UIHangar/StatItems[4]/BuyButton"), "--data", data);
		Assert.Contains("Nothing to tap at UIHangar/StatItems[4]/BuyButton", touch);
	}

	[Fact]
	public void SlotsFollowTheRankWithThePremiumSlotsAtTheTop()
	{
		// Ship level 160 gives rank 9: 27 slots with the premium ones, all free once the starting
		// laser is taken off.
		string log = HostRun.Run(OpenSkills + Tap("UISkills/SkillItems[0]/SelfUI"), "--data", AddSaved(NewDataFolder(), "HANGAR_AMMODAMAGE", "160"));
		Assert.Contains("[DataHangar] New status for skill [Laser1] is [False]", log);
		Assert.Contains("[DataHangar] 27 slots left", log);
	}

	[Fact]
	public void SkillsNeedTheirRankSlotsRequiredClassAndUnlock()
	{
		// Rank 5, 9 slots: laser, big laser, shield, safe shield, frenzy and recovery shield fill 8.
		string data = AddSaved(NewDataFolder(), "HANGAR_AMMODAMAGE", "80", "SKILL_STATUS", SkillStatus(0, 4, 12, 14, 22, 13));
		string log = HostRun.Run(OpenSkills
			+ Tap("UISkills/SkillItems[3]/SelfUI")      // piercing laser: 3 slots, 1 free
			+ Tap("UISkills/SkillItems[5]/SelfUI")      // strong laser: rank 8
			+ Tap("UISkills/GroupToggles[3]") + Tap("UISkills/SkillItems[22]/SelfUI")
			+ Tap("UISkills/GroupToggles[0]") + Tap("UISkills/SkillItems[3]/SelfUI"), "--data", data);
		Assert.Contains("Nothing to tap at UISkills/SkillItems[3]/SelfUI", log);
		Assert.Contains("Nothing to tap at UISkills/SkillItems[5]/SelfUI", log);
		// Frenzy off frees 2 slots: the piercing laser fits.
		Assert.Contains("[DataHangar] New status for skill [CrazyMan] is [False]", log);
		Assert.Contains("[DataHangar] New status for skill [LaserPierce] is [True]", log);
		Assert.Contains("[DataHangar] 0 slots left", log);
		Assert.DoesNotContain("Exception", log);

		// A required class: the safe shield needs the shield; without it the tile is locked.
		string noShield = HostRun.Run(OpenSkills + Tap("UISkills/GroupToggles[2]") + Tap("UISkills/SkillItems[14]/SelfUI")
			+ Tap("UISkills/SkillItems[12]/SelfUI") + Tap("UISkills/SkillItems[14]/SelfUI"), "--data", AddSaved(NewDataFolder(), "HANGAR_AMMODAMAGE", "40"));
		int refused = noShield.IndexOf("Nothing to tap at UISkills/SkillItems[14]/SelfUI");
		Assert.True(refused >= 0 && refused < noShield.IndexOf("New status for skill [Shield] is [True]"));
		Assert.Contains("New status for skill [ShieldRegen1] is [True]", noShield);

		// At rank 7 the laser L3 still needs its unlock flag; the saved flag opens it. A base skill
		// takes the other of its class off, a safe shield level the other level: 15 slots, 8 left.
		string locked = HostRun.Run(OpenSkills + Tap("UISkills/SkillItems[2]/SelfUI"), "--data", AddSaved(NewDataFolder(), "HANGAR_AMMODAMAGE", "120"));
		Assert.Contains("Nothing to tap at UISkills/SkillItems[2]/SelfUI", locked);
		data = AddSaved(NewDataFolder(), "HANGAR_AMMODAMAGE", "120", "SKILL_UNLOCKED_LASER3", "True");
		string unlocked = HostRun.Run(OpenSkills + Tap("UISkills/SkillItems[2]/SelfUI") + Tap("UISkills/GroupToggles[2]")
			+ Tap("UISkills/SkillItems[12]/SelfUI") + Tap("UISkills/SkillItems[14]/SelfUI") + Tap("UISkills/SkillItems[15]/SelfUI"), "--data", data);
		Assert.Contains("[DataHangar] New status for skill [Laser3] is [True]", unlocked);
		Assert.Contains("[DataHangar] 8 slots left", unlocked);
		Assert.Equal(SkillStatus(2, 12, 15), Saved(data, "SKILL_STATUS"));
	}

	[Fact]
	public void IncompatibleClassesAskFirstAndAClassLeftWithoutItsBaseIsCleared()
	{
		// Rank 3 with the laser and the big laser on; the multishoot is incompatible with lasers.
		string data = AddSaved(NewDataFolder(), "HANGAR_AMMODAMAGE", "40", "SKILL_STATUS", SkillStatus(0, 4));
		string multi = Tap("UISkills/GroupToggles[1]") + Tap("UISkills/SkillItems[6]/SelfUI") + "wait 20\n";
		string log = HostRun.Run(OpenSkills + multi + Tap("UIDialog/FirstOptionButton") + "wait 20\n"
			+ Tap("UISkills/SkillItems[6]/SelfUI") + "wait 20\n" + Tap("UIDialog/SecondOptionButton") + "wait 20\n", "--data", data);
		Assert.Contains("[UIDialog] Making question: MultiShoot skill", log);
		// Touch: First keeps the lasers and takes the multishoot back off; Second swaps.
		int declined = log.IndexOf("New status for skill [Multi1] is [False]");
		int swapped = log.IndexOf("New status for skill [Laser1] is [False]");
		Assert.True(declined >= 0 && swapped > declined);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(SkillStatus(6), Saved(data, "SKILL_STATUS"));

		// Taking the laser off leaves the big laser without its base: it is cleared shortly after.
		string cleared = HostRun.Run(OpenSkills + Tap("UISkills/SkillItems[0]/SelfUI") + "wait 30\n",
			"--data", AddSaved(NewDataFolder(), "HANGAR_AMMODAMAGE", "40", "SKILL_STATUS", SkillStatus(0, 4)));
		Assert.Contains("[DataHangar] New status for skill [LaserBig] is [False]", cleared);
	}
}
