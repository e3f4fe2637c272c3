/*
 * Checks how stages start, run and end through touch and gamepad input, by reading the log a
 * scripted run produces. Log lines begin with a bracketed frame number, which FrameOf reads and
 * one test parses directly, so tests can assert which event came first across frames, not only
 * that each appeared. Each test works on a fresh data folder; the last one edits the saved
 * preferences file between two runs to open a locked stage.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static HostRun;

public class StageTests
{
	const string TouchCampaign = "wait 600\ntap UIMenu_Top/CampaignToggle\nwait 30\n";

	[Fact]
	public void CampaignStageRunsPastTheTutorialToItsEndAndBackToTheMenus()
	{
		// Pause, a long wait and resume, followed by a wait long enough for the stage timer to run
		// out and clear.
		string log = HostRun.Run(TouchCampaign +
			"tap UICampaign/WorldGrids[0]/Stage0\ntap UICampaign/WorldGrids[0]/Stage0/PlayButton\nwait 60\n" +
			"tap UITutorial/ContinueButton\nwait 300\n" +
			"tap UIStage/PauseButton\nwait 600\ntap UIPause/ResumeButton\nwait 6000",
			"--seed", "3", "--data", HostRun.NewDataFolder());
		Assert.Contains("[DataMap] Starting stage, Type: [Campaign] WorldStage [0-0]", log);
		Assert.Contains("[UITutorial] Enabled", log);
		// The stage only begins once the tutorial is done.
		Assert.True(FrameOf(log, "[UITutorial] Tutorial finished") < FrameOf(log, "[DataStage] Entering new stage, world: 1 index: 1 level: 1"));
		Assert.Contains("[UIStage] Level label: 1", log);
		Assert.Contains("[UIStage] Enabled", log);
		Assert.Contains("[DataStage] Pausing game", log);
		Assert.Contains("[UIPause] Enabled", log);
		Assert.Contains("[DataStage] Un-pausing game", log);
		// The timer runs down the stage bar, and stands still while paused.
		Assert.True(FrameOf(log, "[UIStage] Stage bar: 90%") > FrameOf(log, "[DataStage] Un-pausing game"));
		// The bar passes 50% before the clear, so the clear comes from the timer running down.
		Assert.True(FrameOf(log, "[UIStage] Stage bar: 50%") < FrameOf(log, "[DataStage] Stage clear"));
		int clear = FrameOf(log, "[DataStage] Stage clear");
		Assert.True(FrameOf(log, "[UIRewards] Calculating rewards") > clear);
		Assert.Contains("[DataRewards] Stage has been cleared for the first time", log);
		Assert.Contains("[UIStage] Disabled", log);
		Assert.Contains("[UIRewards] Enabled", log);
		// LastIndexOf, since the menus were also enabled at start; the last enable must come after
		// the clear.
		Assert.True(log.LastIndexOf("[UIMenu_Top] Enabled") > log.IndexOf("[DataStage] Stage clear"));
		Assert.True(log.LastIndexOf("[UIMenu_Bottom] Enabled") > log.IndexOf("[DataStage] Stage clear"));
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void PadStartsOnlyOpenStagesAndPauseResumesThenFleesToTheRewardsAndTheGamepadMenu()
	{
		// Locked 2-1 does not start; the marker follows 1-2 and back, 1-1 starts. Back at the menu,
		// the extra list's locked boss battle does not start, survival does; fleeing it brings the
		// menu back with only its first entry selected.
		string log = HostRun.Run("wait 300\npress Action1\nwait 60\npress Action1\nwait 60\npress RightBumper\nwait 5\npress Action1\nwait 5\n" +
			"press LeftBumper\nwait 5\npress DPadDown\nwait 5\nvalue UICampaign/WorldPositions[0]/PositionCurrent Transform.position\n" +
			"press DPadUp\nwait 5\npress Action1\nwait 60\npress Action1\nwait 200\n" +
			"press Start\nwait 30\npress Action2\nwait 30\npress Start\nwait 30\npress DPadDown\npress Action1\nwait 200\npress Action2\nwait 60\n" +
			"press DPadDown\npress Action1\nwait 30\npress Action1\nwait 5\npress DPadUp\nwait 5\npress Action1\nwait 200\n" +
			"press Start\nwait 30\npress DPadDown\npress Action1\nwait 200\npress Action2\nwait 60\n" +
			"value UIMenu_Gamepad/Buttons[0] Transform.localScale\nvalue UIMenu_Gamepad/Buttons[1] Transform.localScale\n" +
			"value UIMenu_Gamepad/ButtonColors[1] tk2dSlicedSprite.color",
			"--pad", "--data", HostRun.NewDataFolder());
		// The confirm pressed on the locked 2-1 must start nothing.
		Assert.DoesNotContain("WorldStage [1-0]", log);
		// The marker's position after DPadDown, the one the log must show.
		Assert.Contains("PositionCurrent Transform.position = (14.0, 7.8, -0.5)", log);
		Assert.DoesNotContain("[BossBattle]", log);
		Assert.Contains("[DataMap] Starting stage, Type: [Survival]", log);
		Assert.Contains("[UIPause_Gamepad] Enabled", log);
		Assert.Contains("[DataStage] Un-pausing game", log);
		Assert.Contains("[UIPause_Gamepad] Fleeing the stage", log);
		Assert.Contains("[DataRewards] Player has failed clearing the stage", log);
		Assert.DoesNotContain("[DataStage] Stage clear", log);
		Assert.Contains("[UIRewards] Back to menu", log);
		// Takes the highest frame number among all gamepad menu enables by parsing the "[frame]"
		// prefix of each line, so at least one enable must follow the return from the rewards
		// screen.
		Assert.True(FrameOf(log, "[UIRewards] Back to menu") < log.Split('\n').Where(l => l.Contains("[UIMenu_Gamepad] Enabled")).Select(l => int.Parse(l.Substring(1, l.IndexOf(']') - 1))).Max());
		// The first entry is enlarged as the selected one, the second keeps normal scale and its
		// colour.
		Assert.Contains("Buttons[0] Transform.localScale = (1.1, 1.1, 1.1)", log);
		Assert.Contains("Buttons[1] Transform.localScale = (1.0, 1.0, 1.0)", log);
		Assert.Contains("ButtonColors[1] tk2dSlicedSprite.color = RGBA(0.411, 0.654, 1.000, 1.000)", log);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void OnlyTheFirstCampaignStageShowsTheTutorialAndLockedStagesDoNotStart()
	{
		// World 2 then world 1: world 1 shows at once and world 2 hides; picking 1-2 unselects 1-1.
		string log = HostRun.Run(TouchCampaign + "tap UICampaign/WorldToggles[1]\ntap UICampaign/WorldToggles[0]\n" +
			"tap UICampaign/WorldGrids[0]/Stage3\ntap UICampaign/WorldGrids[0]/Stage3/PlayButton\ntap UICampaign/WorldGrids[0]/Stage0\n" +
			"tap UICampaign/WorldGrids[0]/Stage1\nvalue UICampaign/WorldGrids[0]/Stage0 tk2dUIToggleControl.IsOn\n" +
			"tap UICampaign/WorldGrids[0]/Stage1/PlayButton\nwait 200",
			"--data", HostRun.NewDataFolder());
		Assert.Contains("[UICampaign] Toggling world [1], new state [False]", log);
		// The value line reads Stage0's toggle after Stage1 was picked, so it must be off.
		Assert.Contains("tk2dUIToggleControl.IsOn = False", log);
		// Locked 1-4 has no tap target, so its PlayButton tap starts nothing.
		Assert.Contains("Nothing to tap at UICampaign/WorldGrids[0]/Stage3", log);
		Assert.DoesNotContain("WorldStage [0-3]", log);
		Assert.Contains("[DataMap] Starting stage, Type: [Campaign] WorldStage [0-1]", log);
		// Only the first campaign stage shows the tutorial, and this run starts 1-2.
		Assert.DoesNotContain("[UITutorial]", log);
		Assert.Contains("[DataStage] Entering new stage, world: 1 index: 2 level: 2", log);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void ExtraSurvivalAndUnlockedBossBattleStart()
	{
		string data = HostRun.NewDataFolder();
		// Opens the extra stages tab in place of the campaign one.
		string extra = "wait 600\ntap UIMenu_Top/ExtraStagesToggle\nwait 30\n";
		string log = HostRun.Run(extra + "tap UIExtra/StageList/Stage0\ntap UIExtra/StageList/Stage6\ntap UIExtra/StageList/Stage6/PlayButton\nwait 200",
			"--data", data);
		// On a fresh folder the boss battle in slot 0 is locked, so the tap finds nothing and the
		// survival stage in slot 6 starts.
		Assert.Contains("Nothing to tap at UIExtra/StageList/Stage0", log);
		Assert.Contains("[DataMap] Starting stage, Type: [Survival] WorldStage [0-6]", log);
		Assert.Contains("[DataStage] Entering new stage", log);
		Assert.Contains("[UIStage] Enabled", log);
		Assert.DoesNotContain("Exception", log);

		// The first boss battle opens with 1-10; here the saved data opens it.
		string prefs = System.IO.Path.Combine(data, "PlayerPrefs.txt");
		// Flips the saved WORLD4_STAGE0 entry from False to True in the preferences text, so the
		// next run on this folder sees the boss battle open.
		System.IO.File.WriteAllText(prefs, System.IO.File.ReadAllText(prefs).Replace("WORLD4_STAGE0\tFalse", "WORLD4_STAGE0\tTrue"));
		log = HostRun.Run(extra + "tap UIExtra/StageList/Stage0\ntap UIExtra/StageList/Stage0/PlayButton\nwait 150\n" +
			"value UIStage/BossBar Transform.gameObject.activeSelf\nwait 170", "--data", data);
		// The boss bar stays hidden through the second before the boss.
		Assert.Contains("activeSelf = False", log);
		Assert.Contains("[DataMap] Starting stage, Type: [BossBattle] WorldStage [0-0]", log);
		Assert.Contains("[UIStage] Enabled", log);
		// A boss battle's stage time is one second, then the first queued boss comes.
		Assert.Contains("[DataStage] Boss battle new boss", log);
		Assert.Contains("[DataStage] Spawning new boss: BOSS_1S", log);
		Assert.Contains("[UIStage] Showing boss bar", log);
	}
}
