using System.IO;
using System.Linq;
using Xunit;
using static HostRun;

public class OptionsTests
{
	const string UnknownPad = "Some Pad (Unknown Device)";

	/// <summary>
	/// The wizard's questions answered with raw inputs: buttons 2, 3, 0, 1, 4, 5, 9 for Action1-4,
	/// the bumpers and Start; analogs 0-3 for the sticks; analog 6 (-/+) for d-pad left and right,
	/// analog 7 (-/+) for down and up; each stick and d-pad flip question kept (raw 3 = Action2).
	/// </summary>
	const string MapButtons = "button 2\nwait 5\nbutton 3\nwait 5\nbutton 0\nwait 5\nbutton 1\nwait 5\n" +
		"button 4\nwait 5\nbutton 5\nwait 5\nbutton 9\nwait 5\n";
	const string MapAnalogsKeepingFlips = "axis 0 1 2\nwait 5\naxis 1 1 2\nwait 5\naxis 2 1 2\nwait 5\naxis 3 1 2\nwait 5\n" +
		"axis 6 -1 2\nwait 5\naxis 6 1 2\nwait 5\naxis 7 -1 2\nwait 5\naxis 7 1 2\nwait 5\n" +
		"button 3\nwait 5\nbutton 3\nwait 5\nbutton 3\nwait 5\n";
	const string SavedProfile = "Button 2,2,9.Button 3,3,10.Button 0,0,11.Button 1,1,12.Button 4,4,13.Button 5,5,14.Button 9,9,15.|" +
		"Analog 0,0,1,False,-1,1,-1,1.Analog 1,1,2,True,-1,1,-1,1.Analog 2,2,3,False,-1,1,-1,1.Analog 3,3,4,True,-1,1,-1,1." +
		"Analog 6,6,7,True,0,-1,0,-1.Analog 6,6,8,False,0,1,0,1.Analog 7,7,6,True,0,-1,0,-1.Analog 7,7,5,False,0,1,0,1.";

	[Fact]
	public void TouchOptionsAreSavedAndInEffectAfterARestart()
	{
		string data = HostRun.NewDataFolder();
		string log = HostRun.Run("wait 200\ntap UIMenu_Bottom/OptionsToggle\nwait 30\n" +
			"tap UIOptions/MusicBar/Up\ntap UIOptions/FxBar/Down\ntap UIOptions/QualityBar/Down\ntap UIOptions/ZoomBar/Up\n" +
			"tap UIOptions/SensibilityBar/Up\ntap UIOptions/DifficultyList/Item[3]\ntap UIOptions/LandcapeToggle\nwait 60\n" +
			"tap UIOptions/LanguageList/Item[1]\nwait 30\ntap UIDialog/SecondOptionButton\nwait 200", "--data", data);
		Assert.Contains("[DataOptions] Changing screen orientation to Landscape", log);
		Assert.Contains("[UIDialog] Making question: Cambiar idioma", log);
		Assert.Contains("[DataGame] Quitting game", log);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(new[] { "0.4", "0.4", "4", "3", "2", "3", "1", "1" }, new[] { "MUSIC", "FX", "QUALITY", "ZOOMINDEX",
			"FINGERSENSIBILITY", "DIFFICULTY", "PANORAMIC", "LANGUAGE" }.Select(key => Saved(data, key)).ToArray());

		// The options data fills its localized lists at start, before the options are opened.
		string second = HostRun.Run("wait 200\nvalue DataOptions DataOptions.ListDifficulty.Count\nvalue DataOptions DataOptions.ListLanguage.Count\n" +
			"value DataMusic DataMusic.FrontAudio.volume\nvalue DataMusic DataMusic.FxAudio.volume\n" +
			"value DataStage DataStage.Difficulty\ntap UIMenu_Bottom/OptionsToggle\nwait 30\n" +
			"value UIOptions/DifficultyList/selectedTextMesh tk2dTextMesh.text", "--data", data);
		Assert.Contains("[DataOptions] Changing screen orientation to Landscape", second);
		Assert.Contains("DataMusic.FrontAudio.volume = 0.4", second);
		Assert.Contains("DataMusic.FxAudio.volume = 0.4", second);
		Assert.Contains("DataStage.Difficulty = Insane", second);
		Assert.Contains("tk2dTextMesh.text = Locura", second);
		Assert.Contains("DataOptions.ListDifficulty.Count = 4", second);
		Assert.Contains("DataOptions.ListLanguage.Count = 2", second);
		Assert.DoesNotContain("Exception", second);
	}

	[Fact]
	public void TheWizardMapsAnUnknownPadAndItsSavedProfileDrivesTheMenuNextRun()
	{
		string data = HostRun.NewDataFolder();
		string log = HostRun.Run("wait 200\n" + MapButtons + "button 2 3\nwait 6\n" + MapAnalogsKeepingFlips +
			"button 2 3\nwait 10\nbutton 2\nwait 40", "--pad", UnknownPad, "--data", data);
		Assert.Contains("[UIConfigureControls] UIConfigureControls (UIConfigureControls): Configuring pad buttons", log);
		Assert.Contains("[UIMenu_Gamepad] Enabled", log);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(SavedProfile, Saved(data, "profile_" + UnknownPad));

		// Raw analog 7 down four times reaches Options, raw button 2 opens it, raw analog 6 right
		// steps the zoom: only the saved profile maps these.
		string second = HostRun.Run("wait 200\nbutton 2\nwait 40\n" + string.Concat(Enumerable.Repeat("axis 7 -1 2\nwait 3\n", 4)) +
			"button 2\nwait 30\naxis 7 -1 2\nwait 3\naxis 6 1 2\nwait 5", "--pad", UnknownPad, "--data", data);
		Assert.DoesNotContain("Configuring pad buttons", second);
		Assert.Contains("[UIMenu_Gamepad] Enabled", second);
		Assert.Contains("[DataOptions] Loading player data, AllowChanges: [True] IsInGame: [False]", second);
		Assert.Contains("[UIOptions] Zoom has changed to value: 0.75", second);
		Assert.DoesNotContain("Exception", second);

		// The profile belongs to the pad's name: another unknown pad gets the wizard.
		string other = HostRun.Run("wait 200", "--pad", "Other Pad (Unknown Device)", "--data", data);
		Assert.Contains("Configuring pad buttons", other);
	}

	[Fact]
	public void PadOptionsWrapAroundTheItemsAndTheLanguageChangesOnTheFirstAnswer()
	{
		string data = HostRun.NewDataFolder();
		// Up from the first item wraps to the last (effects), down from it back to quality, then
		// three down to difficulty (up twice to insane, down a step at a time to easy), one more
		// to language.
		string log = HostRun.Run("wait 200\npress Action1\nwait 40\n" + string.Concat(Enumerable.Repeat("press DPadDown\nwait 2\n", 4)) +
			"press Action1\nwait 30\npress DPadUp\nwait 2\nvalue UIOptions/UIPositionBar/PositionCurrent Transform.position\npress DPadLeft\nwait 2\n" +
			string.Concat(Enumerable.Repeat("press DPadDown\nwait 2\n", 4)) + "press DPadRight\nwait 2\npress DPadRight\nwait 2\n" +
			string.Concat(Enumerable.Repeat("value DataStage DataStage.Difficulty\npress DPadLeft\nwait 2\n", 3)) +
			"value DataStage DataStage.Difficulty\npress DPadDown\nwait 2\npress DPadRight\nwait 30\npress Action1\nwait 200", "--pad", "--data", data);
		Assert.Contains("PositionCurrent Transform.position = (14.0, -10.0, -0.5)", log);
		Assert.Contains("[UIDialog] Making question: Change language", log);
		Assert.Contains("[DataGame] Quitting game", log);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(new[] { "Insane", "Hard", "Normal", "Easy" }, log.Split("DataStage.Difficulty = ").Skip(1).Select(v => v.Substring(0, v.IndexOf('\n'))));
		Assert.Equal(new[] { "0.45", "0", "1" }, new[] { "FX", "DIFFICULTY", "LANGUAGE" }.Select(key => Saved(data, key)).ToArray());
	}

	[Fact]
	public void DecliningTheLanguageQuestionKeepsTheLanguageInBothLayouts()
	{
		string data = HostRun.NewDataFolder();
		string log = HostRun.Run("wait 200\ntap UIMenu_Bottom/OptionsToggle\nwait 30\ntap UIOptions/LanguageList/Item[1]\nwait 30\n" +
			"tap UIDialog/FirstOptionButton\nwait 30\nvalue UIOptions/LanguageList/selectedTextMesh tk2dTextMesh.text", "--data", data);
		Assert.Contains("[DataDialog] Player selected an option: First", log);
		Assert.Contains("tk2dTextMesh.text = English", log);
		Assert.DoesNotContain("Quitting game", log);
		Assert.Equal("0", Saved(data, "LANGUAGE"));

		string padData = HostRun.NewDataFolder();
		string pad = HostRun.Run("wait 200\npress Action1\nwait 40\n" + string.Concat(Enumerable.Repeat("press DPadDown\nwait 2\n", 4)) +
			"press Action1\nwait 30\n" + string.Concat(Enumerable.Repeat("press DPadDown\nwait 2\n", 4)) +
			"press DPadRight\nwait 30\npress Action2\nwait 30\npress DPadUp\nwait 2\npress DPadRight\nwait 5", "--pad", "--data", padData);
		Assert.Contains("[DataDialog] Player selected an option: Second", pad);
		Assert.DoesNotContain("Quitting game", pad);
		// The focus came back to the options: the pad steps the difficulty again.
		Assert.Contains("[UIOptions] Difficulty has changed to value: 0.6666667", pad);
		Assert.Equal("0", Saved(padData, "LANGUAGE"));
	}

	[Fact]
	public void TheWizardRepeatsWithoutTheDiscardedButtonsAndACancelSavesNothing()
	{
		// The first round maps A and B the other way round; X+Y repeats the buttons.
		string data = HostRun.NewDataFolder();
		string log = HostRun.Run("wait 200\nbutton 3\nwait 5\nbutton 2\nwait 5\nbutton 0\nwait 5\nbutton 1\nwait 5\nbutton 4\nwait 5\n" +
			"button 5\nwait 5\nbutton 9\nwait 5\nbutton 0 1\nwait 8\n" + MapButtons + "button 2 3\nwait 6\n" + MapAnalogsKeepingFlips +
			"button 2 3\nwait 10", "--pad", UnknownPad, "--data", data);
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(SavedProfile, Saved(data, "profile_" + UnknownPad));

		string cancelData = HostRun.NewDataFolder();
		string cancel = HostRun.Run("wait 200\n" + MapButtons + "button 2 3\nwait 6\n" + MapAnalogsKeepingFlips +
			"button 0 1\nwait 10\nvalue UIConfigureControls/MessageLabel tk2dTextMesh.text", "--pad", UnknownPad, "--data", cancelData);
		Assert.Equal(2, Count(cancel, "Configuring pad buttons"));
		Assert.Contains("tk2dTextMesh.text = Press the button for A (fire)", cancel);
		Assert.Null(Saved(cancelData, "profile_" + UnknownPad));
	}

	[Fact]
	public void OptionsFromThePausePanelChangeInGameAndReturnToItInBothLayouts()
	{
		// Touch: 1-1 past the tutorial, pause, options; the difficulty list is hidden in game, the
		// in-game back button brings the pause panel back, and resume lets the stage run on.
		string data = HostRun.NewDataFolder();
		string log = HostRun.Run("wait 600\ntap UIMenu_Top/CampaignToggle\nwait 30\n" +
			"tap UICampaign/WorldGrids[0]/Stage0\ntap UICampaign/WorldGrids[0]/Stage0/PlayButton\nwait 60\n" +
			"tap UITutorial/ContinueButton\nwait 300\ntap UIStage/PauseButton\nwait 60\ntap UIPause/OptionsButton\nwait 60\n" +
			"tap UIOptions/MusicBar/Up\ntap UIOptions/DifficultyList/Item[3]\nwait 30\ntap UIOptions/BackButton\nwait 60\n" +
			"tap UIPause/ResumeButton\nwait 300", "--seed", "3", "--data", data);
		Assert.Contains("[DataOptions] Loading player data, AllowChanges: [True] IsInGame: [True]", log);
		Assert.Contains("Nothing to tap at UIOptions/DifficultyList/Item[3]", log);
		Assert.True(FrameOf(log, "[UIOptions] Disabled") > FrameOf(log, "tap UIOptions/BackButton"));
		Assert.True(log.LastIndexOf("[UIPause] Enabled") > log.IndexOf("tap UIOptions/BackButton"));
		Assert.True(FrameOf(log, "[UIStage] Stage bar: 90%") > FrameOf(log, "[DataStage] Un-pausing game"));
		Assert.DoesNotContain("Exception", log);
		Assert.Equal(new[] { "0.4", "1" }, new[] { "MUSIC", "DIFFICULTY" }.Select(key => Saved(data, key)).ToArray());

		// Pad: options from the pad pause panel keep the gamepad layout, neither the zoom nor the
		// difficulty steps in game, Action2 goes back to the pause panel and again resumes.
		string padData = HostRun.NewDataFolder();
		string pad = HostRun.Run("wait 300\n" + string.Concat(Enumerable.Repeat("press Action1\nwait 60\n", 4)) + "wait 140\n" +
			"press Start\nwait 30\npress Action1\nwait 30\npress DPadDown\nwait 2\npress DPadRight\nwait 2\npress DPadDown\nwait 2\n" +
			"press DPadDown\nwait 2\npress DPadRight\nwait 30\npress Action2\nwait 30\npress Action2\nwait 300", "--pad", "--seed", "3", "--data", padData);
		Assert.Contains("[UIPause_Gamepad] Showing options", pad);
		Assert.DoesNotContain("[UIOptions] Zoom has changed", pad);
		Assert.True(pad.LastIndexOf("[UIPause_Gamepad] Enabled") > pad.IndexOf("[UIOptions] Disabled"));
		Assert.True(FrameOf(pad, "[DataStage] Un-pausing game") > FrameOf(pad, "[UIOptions] Disabled"));
		Assert.True(pad.LastIndexOf("[DataStage] Spawned enemy") > pad.IndexOf("[DataStage] Un-pausing game"));
		Assert.DoesNotContain("Changing screen orientation to Landscape", pad.Substring(pad.IndexOf("Showing options")));
		Assert.DoesNotContain("Exception", pad);
		Assert.Equal(new[] { "2", "1" }, new[] { "ZOOMINDEX", "DIFFICULTY" }.Select(key => Saved(padData, key)).ToArray());
	}
}
