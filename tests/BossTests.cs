using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class BossTests
{
	/// <summary>
	/// A saved data folder from a first run, with the six boss battles of the extra panel opened.
	/// </summary>
	static string DataWithBossBattles()
	{
		string data = HostRun.NewDataFolder();
		HostRun.Run("wait 300", "--data", data);
		string prefs = Path.Combine(data, "PlayerPrefs.txt");
		File.WriteAllText(prefs, Regex.Replace(File.ReadAllText(prefs), @"(WORLD4_STAGE[0-5])\tFalse", "$1\tTrue"));
		return data;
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

	static int FrameOf(string log, string text)
	{
		Match m = Regex.Match(log, @"\[(\d+)\] [^\n]*" + Regex.Escape(text));
		Assert.True(m.Success, "missing: " + text);
		return int.Parse(m.Groups[1].Value);
	}

	static int Count(string log, string text)
	{
		return Regex.Matches(log, Regex.Escape(text)).Count;
	}

	[Fact]
	public void Boss4EntersThroughItsSequenceWithThePlayerHeldThenFights()
	{
		string log = HostRun.Run(Extra(3) + "wait 700", "--seed", "2", "--data", DataWithBossBattles());
		int enters = FrameOf(log, "[DataCinematics] Boss4S ENTERS");
		Assert.True(FrameOf(log, "[DataStage] Spawning new boss: BOSS_4S") <= enters);
		Assert.True(FrameOf(log, "[DataCinematics] Disabling player movement") == enters);
		// The boss comes out once its three-second sequence has played, with the player released.
		int leaves = FrameOf(log, "[DataCinematics] Leaving cinematic status");
		Assert.Equal(180, leaves - enters);
		Assert.True(FrameOf(log, "[DataCinematics] Enabling player movement") == leaves);
		Assert.Empty(StageTests.StageExceptions(log));
	}
}
