/*
 * Checks the start-up path with touch and with gamepad input: reaching the menus, creating saved
 * data on a first run and finding it again on a second run on the same folder.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void TouchStartReachesTheMenusAndKeepsTheSavedData()
	{
		string data = HostRun.NewDataFolder();
		string log = HostRun.Run("wait 600", "--data", data);
		Assert.Contains("[DataGame] Reached loading screen", log);
		Assert.Contains("[DataGame] Reached main screen", log);
		Assert.Contains("[DataSettings] First run, creating new data", log);
		Assert.Contains("[UITitle] Progress: 1", log);
		Assert.Contains("[UITitle] Bringing touch menus", log);
		Assert.Contains("[UIMenu_Top] Enabled", log);
		Assert.Contains("[UIMenu_Bottom] Enabled", log);
		Assert.DoesNotContain("Exception", log);

		// Same folder, so the settings must be read back instead of created again.
		string second = HostRun.Run("wait 60", "--data", data);
		Assert.Contains("[DataSettings] Data version found: 1", second);
		Assert.DoesNotContain("First run", second);
	}

	[Fact]
	public void PadStartGoesThroughTheControllerPanelToTheGamepadMenu()
	{
		// With a pad, Action1 on the title goes through the controller panel before the gamepad
		// menu.
		string log = HostRun.Run("wait 300\npress Action1\nwait 60", "--pad", "--data", HostRun.NewDataFolder());
		Assert.Contains("[UITitle] Bringing controls configuration", log);
		Assert.Contains("[UIConfigureControls] Enabled", log);
		Assert.Contains("[UIMenu_Gamepad] Enabled", log);
		Assert.DoesNotContain("Exception", log);
	}
}
