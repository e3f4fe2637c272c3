/*
 * Drives the game through scripted touch input on data folders prepared for the case, then checks
 * what the log and the saved data say about clearing or fleeing stages. Each test builds one
 * newline-separated script from the shared pieces below and passes it to HostRun.Run with a data
 * folder, and sometimes a fixed seed so that coins, kills and hull come out the same every run.
 * Several tests run a second script on the same folder, so the first run's saved state is what the
 * second one checks.
 */
using Xunit;
using static HostRun;

public class RewardTests
{
	/// <summary>
	/// Shared script prefix: waits for the menus, then opens the campaign tab, which every Play
	/// below needs to find its grid.
	/// </summary>
	const string TouchCampaign = "wait 600\ntap UIMenu_Top/CampaignToggle\nwait 30\n";

	/// <summary>
	/// Builds the taps that select and start a stage, with zero-based world and stage indices,
	/// while the log counts from one: Play(3, 7) taps WorldToggles[3], then WorldGrids[3]/Stage7
	/// and its PlayButton, and the log shows world 4 index 8 level 38 (3 × 10 + 8).
	/// </summary>
	static string Play(int world, int stage)
	{
		string item = "UICampaign/WorldGrids[" + world + "]/Stage" + stage;
		// World 0 gets no toggle tap, because its grid shows as soon as the campaign opens.
		return (world > 0 ? "tap UICampaign/WorldToggles[" + world + "]\n" : "") + "tap " + item + "\ntap " + item + "/PlayButton\n";
	}

	/// <summary>
	/// Pauses mid-stage and exits, which the game counts as a failed stage; the trailing wait
	/// leaves the rewards screen time to appear.
	/// </summary>
	const string Flee = "wait 300\ntap UIStage/PauseButton\nwait 30\ntap UIPause/ExitButton\nwait 200\n";

	/// <summary>
	/// Adds hangar levels to a saved data folder: a full hull (and, when asked, full ammo) lets the
	/// player live through a stage's fight.
	/// </summary>
	static string Strong(string data, bool ammo)
	{
		// Both calls write into the same folder, so only the second call's return is passed on;
		// without ammo the folder comes back unchanged.
		AddSaved(data, "HANGAR_SHIELDRESISTANCE", "300");
		return ammo ? AddSaved(data, "HANGAR_AMMODAMAGE", "200", "HANGAR_AMMOSPEED", "200") : data;
	}

	[Fact]
	public void ClearingTheFirstStageBanksItsRowsAndUnlocksStagesThatStayAfterARestart()
	{
		// A fresh folder, so this clear is the first one and the first-time rewards apply.
		string data = HostRun.NewDataFolder();
		string log = HostRun.Run(TouchCampaign + Play(0, 0) + "wait 60\ntap UITutorial/ContinueButton\nwait 5500\n" +
			"tap UIRewards/PlayAgainButton\nwait 60\ntap UITutorial/ContinueButton\n" + Flee + "tap UIRewards/PlayNextButton\nwait 300",
			"--seed", "3", "--data", data);
		Assert.Contains("[DataRewards] Stage has been cleared for the first time", log);
		// Seed 3: every coin picked up, not every enemy destroyed nor the whole hull kept. The coins' 86
		// and the 10% difficulty row (9) pay; the starred coin row pays twice.
		foreach (string row in new[] { "Stage clear 0 x1", "Enemies destroyed: 51 % 0 x1", "Coins: 100 % 86 x2 perfect", "Hull left: 67 % 0 x1",
			"Bosses beaten: 0 0 x1", "Beginner bonus 0 x1", "Difficulty bonus 9 x1" })
			Assert.Contains("[UIRewards] Row: " + row, log);
		Assert.Contains("[DataRewards] Stage status-> Clear [True] CoinStar [True] KillStar [False] HullStar [False]", log);
		Assert.Contains("[DataRewards] Unlocking stage [0-3]", log);
		// The whole part, 181, is the coin row's 86 paid twice plus the difficulty row's 9.
		Assert.Contains("[DataRewards] Added to bank: 181.0710915", log);
		Assert.Contains("[UIRewards] Next stage available: True", log);
		// Play again starts 1-1 (with its tutorial), and fleeing it keeps the clear and the star.
		Assert.Contains("[DataStage] Playing stage again", log);
		// Two entries: the first play and the play-again run.
		Assert.Equal(2, Count(log, "Entering new stage, world: 1 index: 1 level: 1"));
		Assert.Contains("[DataRewards] Player has failed clearing the stage", log);
		Assert.Contains("[DataStage] Entering new stage, world: 1 index: 2 level: 2", log);
		Assert.DoesNotContain("Exception", log);
		// The flee after play again must not overwrite the clear and coin star banked by the first
		// run.
		Assert.Equal("True_True_False_False_True_0_0", Saved(data, "WORLD0_STAGE0"));

		// A second launch on the same folder checks that the unlocks were saved, not just held in
		// memory.
		string restart = HostRun.Run(TouchCampaign, "--data", data);
		Assert.Contains("[UICampaign] Setting stage [0] status, Enabled: [True], Clear: [True]", restart);
		Assert.Contains("[UICampaign] Setting stage [1] status, Enabled: [True], Clear: [False]", restart);
		// Stage 3 is the one the first run logged as unlocked; stage 4 stays closed.
		Assert.Contains("[UICampaign] Setting stage [3] status, Enabled: [True], Clear: [False]", restart);
		Assert.Contains("[UICampaign] Setting stage [4] status, Enabled: [False], Clear: [False]", restart);
		// Money is stored as text, so only the prefix is compared, which keeps the check free of
		// float formatting.
		Assert.StartsWith("181.07", Saved(data, "HANGAR_MONEY"));
	}

	[Fact]
	public void FleeingAWorldsLastStageUnlocksNothingAndNextGoesToTheNextWorldOnlyWhenItIsOpen()
	{
		// The asserts below show this folder opens 1-10, 4-10 and the boss battle 4-0, while 2-1
		// stays closed.
		string data = FirstRunData("0_9", "3_9", "4_0");
		string next = "tap UIRewards/PlayNextButton\nwait 30\n";
		string log = HostRun.Run(TouchCampaign + Play(0, 9) + Flee + next + "tap UIRewards/MenuButton\nwait 60\n" +
			"tap UIMenu_Top/CampaignToggle\nwait 30\n" + Play(3, 9) + Flee + next, "--data", data);
		Assert.Contains("[DataStage] Entering new stage, world: 1 index: 10 level: 10", log);
		Assert.Contains("[DataRewards] Player has failed clearing the stage", log);
		Assert.DoesNotContain("Unlocking", log);
		Assert.Contains("[DataRewards] Checking stage status [1-0]", log);
		Assert.Contains("[UIRewards] Next stage available: False", log);
		// Then 4-10, the campaign's last stage: the open first boss battle (4-0) is no next stage.
		Assert.Contains("[DataStage] Entering new stage, world: 4 index: 10 level: 40", log);
		Assert.DoesNotContain("Checking stage status [4-0]", log);
		Assert.DoesNotContain("Next stage available: True", log);
		// Next is unavailable after both flees, so neither tap finds a button.
		Assert.Equal(2, Count(log, "Nothing to tap at UIRewards/PlayNextButton"));
		Assert.Equal("True_False_False_False_False_0_0", Saved(data, "WORLD0_STAGE9"));
		// A fled last stage opens nothing, so 2-1 stays locked.
		Assert.StartsWith("False", Saved(data, "WORLD1_STAGE0"));
		Assert.Equal("True_False_False_False_False_0_0", Saved(data, "WORLD4_STAGE0"));

		// With 2-1 opened in the saved data, Next from 1-10 goes to world 2 index 1, level 11.
		data = FirstRunData("0_9", "1_0");
		log = HostRun.Run(TouchCampaign + Play(0, 9) + Flee + "tap UIRewards/PlayNextButton\nwait 300", "--data", data);
		Assert.Contains("[UIRewards] Next stage available: True", log);
		Assert.Contains("[DataStage] Entering new stage, world: 2 index: 1 level: 11", log);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void ClearingInTheLastCampaignWorldUnlocksNoExtraStage()
	{
		// Full hull and ammo let the player live through 4-8 and clear it.
		string data = Strong(FirstRunData("3_7"), true);
		string log = HostRun.Run(TouchCampaign + Play(3, 7) + "wait 6000", "--seed", "3", "--data", data);
		Assert.Contains("[DataStage] Entering new stage, world: 4 index: 8 level: 38", log);
		Assert.Contains("[DataStage] Stage clear", log);
		Assert.Contains("[DataRewards] Unlocking stage [3-8]", log);
		Assert.Contains("[DataRewards] Unlocking stage [3-9]", log);
		// World index 3 is the last campaign world, so a clear there unlocks no stage past it; the
		// asserts on world 4 show it holds the extra boss battles.
		Assert.DoesNotContain("Unlocking stage [4-", log);
		Assert.Contains("[DataRewards] No extra stages unlocked", log);
		Assert.StartsWith("True_True", Saved(data, "WORLD3_STAGE7"));
		Assert.StartsWith("False", Saved(data, "WORLD4_STAGE0"));
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void ABossLevelsTimerBringsItsBossInsteadOfAClear()
	{
		// A full hull keeps the player alive against the boss past the time a clear would come.
		string data = Strong(FirstRunData("0_2"), false);
		// The wait runs longer than the span after which 1-1 reached its rewards in the first
		// test, so a boss level that behaved like a normal one would have logged a clear by now.
		string log = HostRun.Run(TouchCampaign + Play(0, 2) + "wait 6400", "--seed", "3", "--data", data);
		Assert.Contains("[DataStage] Entering new stage, world: 1 index: 3 level: 3", log);
		Assert.Contains("[DataStage] Campaign new boss", log);
		Assert.Contains("[DataStage] Spawning new boss: BOSS_1A", log);
		Assert.Contains("[UIStage] Boss label", log);
		Assert.DoesNotContain("Player destroyed", log);
		Assert.DoesNotContain("[DataStage] Stage clear", log);
		Assert.DoesNotContain("[UIRewards] Calculating rewards", log);
	}

	[Fact]
	public void ClearingUnlockingLevelsShowsTheirDialogsWhoseAnswerOpensTheExtraStagesOrTheSkills()
	{
		// 1-9 (level 9, Boss1C) opens the first boss battle: its dialog's second answer switches
		// the top menu to the extra stages, where the new battle plays.
		string data = Strong(FirstRunData("0_8"), true);
		// The value command logs the member's value as "path member = value", which the asserts
		// read back; here it checks that the top menu flags new challenges before the dialog is
		// answered.
		string log = HostRun.Run(TouchCampaign + Play(0, 8) + "wait 5700\n" +
			"value UIMenu_Top/NewChallengesLabel tk2dTextMesh.gameObject.activeSelf\ntap UIDialog/SecondOptionButton\nwait 60\n" +
			"tap UIExtra/StageList/Stage0\ntap UIExtra/StageList/Stage0/PlayButton\nwait 200", "--seed", "3", "--data", data);
		Assert.Contains("[DataStage] Spawning new boss: BOSS_1C", log);
		Assert.Contains("[DataRewards] Unlocking extra stage [4-0]", log);
		Assert.Contains("[UIDialog] Making question: New stage", log);
		Assert.Contains("UIMenu_Top/NewChallengesLabel tk2dTextMesh.gameObject.activeSelf = True", log);
		Assert.Contains("[UIMenu_Top] Survival toggled: True", log);
		// The extra stages must open as a result of the second answer, not before it.
		Assert.True(log.IndexOf("[UIExtra] Enabled") > log.IndexOf("[DataDialog] Player selected an option: Second"));
		Assert.Contains("[DataMap] Starting stage, Type: [BossBattle] WorldStage [0-0]", log);
		Assert.Contains("[DataStage] Spawning new boss: BOSS_1S", log);
		Assert.DoesNotContain("New skill", log);
		Assert.DoesNotContain("Exception", log);
		// The boss battle unlock is saved, which the second run on this folder relies on.
		Assert.StartsWith("True", Saved(data, "WORLD4_STAGE0"));

		// 1-10 (level 10, Boss1S), opened by that clear, unlocks the third laser for a ship of
		// its rank: no stage dialog, the skill dialog, whose second answer opens the skills.
		log = HostRun.Run(TouchCampaign + Play(0, 9) + "wait 5700\ntap UIDialog/SecondOptionButton\nwait 60", "--seed", "3", "--data", data);
		Assert.Contains("[DataStage] Entering new stage, world: 1 index: 10 level: 10", log);
		Assert.Contains("[DataRewards] No extra stages unlocked", log);
		Assert.DoesNotContain("New stage", log);
		Assert.Contains("[UIDialog] Making question: New skill", log);
		Assert.Contains("[UIMenu_Bottom] Skills toggled: True", log);
		Assert.True(log.IndexOf("[UISkills] Enabled") > log.IndexOf("[DataDialog] Player selected an option: Second"));
		Assert.DoesNotContain("Exception", log);
		// The skill unlock is written to the saved data as well as shown in the dialog.
		Assert.Equal("True", Saved(data, "SKILL_UNLOCKED_LASER3"));
	}
}
