/*
 * Drives the main menu through the host in both input layouts and checks the panel log lines each
 * run prints. Touch and Pad start every run in a fresh data folder, Touch after a fixed wait and
 * Pad after an Action1 past the controls panel, so each script begins on the menu. After cuts a
 * log at a marker so later asserts see only what follows it, and OpensAndCloses builds on it.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static HostRun;

public class MenuTests
{
	const string PadMenu = "wait 300\npress Action1\nwait 40\n";

	static string Touch(string script)
	{
		return HostRun.Run("wait 250\n" + script, "--data", HostRun.NewDataFolder());
	}

	static string Pad(string script)
	{
		return HostRun.Run(PadMenu + script, "--pad", "--data", HostRun.NewDataFolder());
	}

	/// <summary>
	/// The part of the log from the first line holding <paramref name="from"/> on.
	/// </summary>
	static string After(string log, string from)
	{
		// Ordinal matching finds bracketed tags such as "[UIHangar]" exactly as written.
		int at = log.IndexOf(from, StringComparison.Ordinal);
		Assert.True(at >= 0, "missing: " + from);
		return log.Substring(at);
	}

	/// <summary>
	/// Only each panel's first Enabled line counts; any Disabled line after it passes, even one
	/// from a later opening.
	/// </summary>
	static void OpensAndCloses(string log, params string[] panels)
	{
		foreach (string panel in panels)
		{
			string opened = After(log, "[" + panel + "] Enabled");
			Assert.Contains("[" + panel + "] Disabled", opened);
		}
	}

	[Fact]
	public void TouchTogglesOpenAndCloseEachPanelAndExitQuitsThroughTheDialog()
	{
		// CreditsToggle is listed twice so the seventh tap turns the open credits off; panels has
		// six entries, one per toggle that opens a panel.
		string[] toggles = { "UIMenu_Top/CampaignToggle", "UIMenu_Top/ExtraStagesToggle", "UIMenu_Bottom/HangarToggle",
			"UIMenu_Bottom/SkillsToggle", "UIMenu_Bottom/OptionsToggle", "UIMenu_Bottom/CreditsToggle", "UIMenu_Bottom/CreditsToggle" };
		string[] panels = { "UICampaign", "UIExtra", "UIHangar", "UISkills", "UIOptions", "UICredits" };
		string script = "";
		foreach (string toggle in toggles)
			script += "tap " + toggle + "\nwait 20\n";
		string log = Touch(script + "tap UIMenu_Bottom/ExitToggle\nwait 20\ntap UIDialog/SecondOptionButton\nwait 200\n");

		// Each toggle that goes on opens its panel and closes the one open before; the credits
		// toggle tapped again closes the credits.
		string[] steps = Regex.Split(log, @"\n\[\d+\] > tap ");
		// Splitting on each echoed tap leaves steps[0] as the log before the first tap and steps[i
		// + 1] as toggle i's log up to the next tap; the exit tap lands in steps[8] and is not
		// checked in the loop. For i = 6 the previous panel is UICredits, so the repeated tap must
		// disable it.
		for (int i = 0; i < toggles.Length; i++)
		{
			// Each piece starts with the tapped path, which shows the split stayed in step with
			// the script.
			Assert.StartsWith(toggles[i], steps[i + 1]);
			if (i < panels.Length)
				Assert.Contains("[" + panels[i] + "] Enabled", steps[i + 1]);
			if (i > 0)
				Assert.Contains("[" + panels[i - 1] + "] Disabled", steps[i + 1]);
		}
		// In the touch layout the dialog's Second answer is the one that quits.
		string quit = After(log, "[DataDialog] Player selected an option: Second");
		Assert.Contains("[UIMenu_Top] Disabled", quit);
		Assert.Contains("[UIMenu_Bottom] Disabled", quit);
		Assert.Contains("[DataGame] Quitting game", quit);
		Assert.EndsWith("Run ended: the game quit", log.TrimEnd());
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void PadMenuOpensEachEntryAndGetsTheFocusBackThenQuitsThroughTheDialog()
	{
		// All six selectors are read before any press, so the count below requires exactly one
		// highlighted entry at the start.
		string log = Pad(string.Concat(Enumerable.Range(0, 6).Select(i => "value UIMenu_Gamepad/ButtonSelectors[" + i + "] Transform.gameObject.activeSelf\n")) +
			"press Action1\nwait 20\npress Action2\nwait 20\n" +
			"press DPadDown\npress Action1\nwait 20\npress Action2\nwait 20\n" +
			"press DPadDown\npress Action1\nwait 20\npress Action2\nwait 20\n" +
			"press DPadDown\nwait 1\npress DPadDown\npress Action1\nwait 40\npress Action2\nwait 20\n" +
			"press DPadDown\npress Action1\nwait 20\npress Action2\nwait 20\n" +
			"press Action2\nwait 20\npress Action1\nwait 200\n");
		// UISkills is absent because the fourth group steps down twice from the hangar to options;
		// the final Action2 asks to quit and Action1 answers First, which quits on a pad.
		OpensAndCloses(log, "UICampaign", "UIExtra", "UIHangar", "UIOptions", "UICredits");
		Assert.Equal(1, Count(log, "activeSelf = True"));
		Assert.Equal(1, Count(log, "[DataDialog] Showing question panel"));
		string quit = After(log, "[DataDialog] Player selected an option: First");
		Assert.Contains("[UIMenu_Gamepad] Disabled", quit);
		Assert.Contains("[DataGame] Quitting game", quit);
		Assert.EndsWith("Run ended: the game quit", log.TrimEnd());
		Assert.DoesNotContain("Exception", log);

		// The skills entry, reached by wrapping upwards from the first entry.
		string skills = Pad("press DPadUp\nwait 1\npress DPadUp\nwait 1\npress DPadUp\npress Action1\nwait 20\n");
		// Three ups from the first of six entries wrap to 5, 4 and then 3, the skills entry.
		Assert.Contains("[UISkills] Enabled", skills);
		Assert.DoesNotContain("Exception", skills);
	}

	[Fact]
	public void TheDialogsOtherAnswerKeepsTheGameRunningInBothLayouts()
	{
		string touch = Touch("key Escape\nwait 20\ntap UIDialog/FirstOptionButton\nwait 20\ntap UIMenu_Bottom/HangarToggle\nwait 20\n");
		string stay = After(touch, "[DataDialog] Player selected an option: First");
		Assert.Contains("[UIDialog] Disabled", stay);
		Assert.Contains("[UIHangar] Enabled", stay);
		Assert.DoesNotContain("Quitting game", touch);
		Assert.DoesNotContain("the game quit", touch);

		string pad = Pad("key Escape\nwait 20\npress Action2\nwait 20\npress Action1\nwait 20\n");
		// Here Action2 picks Second, the answer that stays, and the next Action1 opens the
		// campaign, showing the menu has its focus back.
		stay = After(pad, "[DataDialog] Player selected an option: Second");
		Assert.Contains("[UIDialog] Disabled", stay);
		Assert.Contains("[UICampaign] Enabled", stay);
		Assert.DoesNotContain("Quitting game", pad);
		Assert.DoesNotContain("the game quit", pad);
		Assert.DoesNotContain("Exception", touch + pad);
	}

	[Fact]
	public void OnlyTheFocusedEnabledPanelReadsAPressAndOnlyOnce()
	{
		// The menu is showing but still entering: the press waits for its Enable to finish, so the
		// selection still starts on the first entry.
		string log = HostRun.Run("wait 300\npress Action1\nwait 18\npress DPadDown\nwait 40\n" +
			"press Action1\nwait 20\n" +
			// The press that closes the campaign panel is not read by the menu (no quit question).
			"press Action2\nwait 20\n" +
			// The press that asks to quit is not read by the dialog as its answer.
			"press Action2\nwait 20\nquit\n", "--pad", "--data", HostRun.NewDataFolder());
		Assert.Contains("[UICampaign] Enabled", log);
		Assert.Contains("[UICampaign] Disabled", log);
		// One question and no answer: the dialog opened but never took the press that opened it,
		// and the run ends on the quit command while it still waits.
		Assert.Equal(1, Count(log, "[DataDialog] Showing question panel"));
		Assert.Contains("[DataDialog] Waiting for player response", log);
		Assert.DoesNotContain("Player selected an option", log);
		Assert.DoesNotContain("Exception", log);
	}
}
