using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static HostRun;

/// <summary>
/// Music and sound, the screenshot keys and the scene helpers.
/// </summary>
public class MusicTests
{
	[Fact]
	public void TitleCrossfadesToTheMenuTrackOverTheCrossfadeTimeAndEffectsPlay()
	{
		string log = HostRun.Run("wait 300\ntap UIMenu_Bottom/ExitToggle\nwait 5", "--data", HostRun.NewDataFolder());
		Assert.Contains("[DataMusic] Crossfading from [] to [Menu1 (UnityEngine.AudioClip)]", log);
		// CrossFadeTime is 2 s: 120 frames from the start of the fade to its end.
		Assert.Equal(120, FrameOf(log, "[DataMusic] Cross-fade finished") - FrameOf(log, "[DataMusic] Crossfading from"));
		Assert.Contains("[DataMusic] Stored last played track", log);
		Assert.Contains("[DataMusic] Playing DialogQuestion", log);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void SurvivalPicksAStageTrackUnlikeTheLastOneAndFleeingBringsTheMenuTrack()
	{
		// With seed 5 the survival's draws would repeat Stage3 but for the no-repeat rule.
		string log = HostRun.Run("wait 600\ntap UIMenu_Top/ExtraStagesToggle\nwait 30\ntap UIExtra/StageList/Stage6\n" +
			"tap UIExtra/StageList/Stage6/PlayButton\nwait 12000\ntap UIStage/PauseButton\nwait 30\ntap UIPause/ExitButton\nwait 300",
			"--seed", "5", "--data", HostRun.NewDataFolder());
		string[] tracks = Regex.Matches(log, @"Selected random stage track: (\w+)").Select(m => m.Groups[1].Value).ToArray();
		Assert.True(tracks.Length >= 4);
		for (int i = 1; i < tracks.Length; i++)
			Assert.NotEqual(tracks[i - 1], tracks[i]);
		Assert.All(tracks, t => Assert.Contains(t, new[] { "Stage2", "Stage3", "Stage4", "Stage5" }));
		Assert.Contains("[DataMusic] Crossfading from [Menu1 (UnityEngine.AudioClip)] to [" + tracks[0], log);
		Assert.Contains("[DataMusic] Crossfading from [" + tracks[tracks.Length - 1] + " (UnityEngine.AudioClip)] to [Menu2", log);
	}

	[Fact]
	public void F12SkipsTakenNamesAndPWritesOnePngACameraBesideTheDataFolder()
	{
		string game = HostRun.NewDataFolder();
		string shots = Path.Combine(game, "screenshots");
		Directory.CreateDirectory(shots);
		File.WriteAllText(Path.Combine(game, "screenshot1.png"), "taken");
		string log = HostRun.RunIn(game, "wait 30\nkey F12\nkey F12\nkey P\nwait 1", "--data", Path.Combine(game, "Data"));
		Assert.DoesNotContain("Exception", log);

		Assert.Equal("taken", File.ReadAllText(Path.Combine(game, "screenshot1.png")));
		int[] f12 = PngSize(Path.Combine(game, "screenshot2.png"));
		Assert.Equal(f12, PngSize(Path.Combine(game, "screenshot3.png")));
		Assert.False(File.Exists(Path.Combine(game, "screenshot4.png")));

		// P renders each camera (DataCamera's three) at the screen's size.
		string[] files = Directory.GetFiles(shots, "screen*.png");
		Assert.Equal(3, files.Length);
		foreach (string file in files)
			Assert.Equal(f12, PngSize(file));
		Directory.Delete(game, true);
	}

	[Fact]
	public void OWritesTheOversizedPngs()
	{
		string game = HostRun.NewDataFolder();
		Directory.CreateDirectory(Path.Combine(game, "screenshots"));
		HostRun.RunIn(game, "wait 30\nkey O\nwait 1", "--data", Path.Combine(game, "Data"));
		string[] files = Directory.GetFiles(Path.Combine(game, "screenshots"), "screen*.png");
		Assert.Equal(3, files.Length);
		Assert.Equal(new[] { 4096, 2304 }, PngSize(files[0]));
		Directory.Delete(game, true);
	}

	[Fact]
	public void RotatorsTurnByTheirSpeedsOverFrames()
	{
		string log = HostRun.Run("wait 60\n" + Rotation("HelperRotation", "y") + Rotation("RingRotation", "z") + "wait 10\n" + Rotation("HelperRotation", "y") +
			"wait 50\n" + Rotation("RingRotation", "z"),
			"--data", HostRun.NewDataFolder());
		double[] spin = Angles(log, "HelperRotation", "y");
		double[] ring = Angles(log, "RingRotation", "z");
		// HelperRotation: 720 degrees a second at game speed 1, around up; 10 frames give 120.
		Assert.InRange(Turn(spin[0], spin[1]), 119.5, 120.5);
		// RingRotation: 30 degrees a second around its axis (z here); 60 frames give 30.
		Assert.InRange(Turn(ring[0], ring[1]), 29.5, 30.5);
	}

	[Fact]
	public void PositionBarMarkerFollowsTheHangarRowsDownToTheEnd()
	{
		string log = HostRun.Run("wait 300\npress Action1\nwait 60\npress DPadDown\nwait 2\npress DPadDown\nwait 2\npress Action1\nwait 60\n" +
			"press DPadDown\nwait 2\npress DPadDown\nwait 2\nvalue UIHangar/UIPositionBar/PositionCurrent Transform.position\n" +
			"press DPadDown\nwait 2\npress DPadDown\nwait 2\nvalue UIHangar/UIPositionBar/PositionCurrent Transform.position",
			"--pad", "--data", HostRun.NewDataFolder());
		// Five rows between y 10 and -10: row 2 halfway, row 4 at the end, in front of the bar.
		Assert.Contains("UIHangar/UIPositionBar/PositionCurrent Transform.position = (14.0, 0.0, -0.5)", log);
		Assert.Contains("UIHangar/UIPositionBar/PositionCurrent Transform.position = (14.0, -10.0, -0.5)", log);
	}

	[Fact]
	public void StatsGraphDrawsTheTriangleOfTheLevelsScaledToTheLargest()
	{
		HelperStatsGraph graph = new UnityEngine.GameObject("Graph").AddComponent<HelperStatsGraph>();
		graph.WeaponColor = UnityEngine.Color.blue;
		graph.UpdateStats(0, 1, 3);
		UnityEngine.Mesh mesh = graph.GetComponent<UnityEngine.MeshFilter>().mesh;
		// Levels 0, 1, 3 count as 1, 2, 4 against the largest: engine 1.75, ammo 3.5, weapon 7,
		// weapon straight up, engine turned 120 degrees clockwise, ammo 120 counterclockwise.
		float[][] expected = { new[] { 0f, 7f }, new[] { 1.51554f, -0.875f }, new[] { -3.03109f, -1.75f } };
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(expected[i][0], mesh.vertices[i].x, 3);
			Assert.Equal(expected[i][1], mesh.vertices[i].y, 3);
		}
		Assert.Equal(new[] { 0, 1, 2 }, mesh.triangles);
		Assert.Equal(UnityEngine.Color.blue, mesh.colors[0]);
	}

	/// <summary>
	/// Script lines that print the axis part and the w part of an object's rotation.
	/// </summary>
	static string Rotation(string path, string axis)
	{
		return "value " + path + " Transform.rotation." + axis + "\nvalue " + path + " Transform.rotation.w\n";
	}

	/// <summary>
	/// The angles in degrees of the printed rotations of an object about the axis.
	/// </summary>
	static double[] Angles(string log, string path, string axis)
	{
		double[] parts = Regex.Matches(log, Regex.Escape(path) + @" Transform\.rotation\.(?:" + axis + @"|w) = (\S+)")
			.Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
		return Enumerable.Range(0, parts.Length / 2).Select(i => 2 * Math.Atan2(parts[2 * i], parts[2 * i + 1]) * 180 / Math.PI).ToArray();
	}

	static double Turn(double from, double to)
	{
		return ((to - from) % 360 + 360) % 360;
	}

	/// <summary>
	/// Width and height of a PNG file, from its header.
	/// </summary>
	static int[] PngSize(string file)
	{
		byte[] png = File.ReadAllBytes(file);
		return new[] { Int(png, 16), Int(png, 20) };
	}

	static int Int(byte[] b, int at)
	{
		return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
	}
}
