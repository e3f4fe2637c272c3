using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// Music and sound, screenshots and the scene helpers.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The screenshot keys, a spinning helper and a ring, the stats graph, and the PvP panel's
	/// stage tiles. The cameras the screenshots render are DataCamera's.
	/// </summary>
	static void BuildHelpers()
	{
		Add<ScreenShootCapture>();
		Add<ScreenShootTaker>();
		HelperRotation rotation = Add<HelperRotation>();
		rotation.myTransform = rotation.transform;
		RingRotation ring = Add<RingRotation>();
		ring.RotationAxis = Vector3.forward;
		ring.RotationSpeed = 30;
		HelperStatsGraph graph = Add<HelperStatsGraph>();
		graph.EngineColor = Color.red;
		graph.AmmoColor = Color.green;
		graph.WeaponColor = Color.blue;
		PositionBar("UIHangar");
		PositionBar("UIExtra");
		PositionBar("UIOptions");
		UIItem_Stage[] pvpStages = Children<UIItem_Stage>(Find("UIPvP").GetComponent<UIPvP>(), "PvPStages", 2);
		foreach (UIItem_Stage stage in pvpStages)
		{
			stage.Title = string.Empty;
			stage.GameType = DataStage.GameType.Custom;
		}
	}

	/// <summary>
	/// The bar beside a panel's list whose marker follows the selected item, from the top entry
	/// down to the last; the panel finds it among its children.
	/// </summary>
	static void PositionBar(string panel)
	{
		PositionPoints(Add<UIPositionBar>(Find(panel).transform));
	}

	/// <summary>
	/// The bar's start and end, beside the list's top and bottom entries.
	/// </summary>
	static void PositionPoints(UIPositionBar bar)
	{
		bar.PositionStart = Obj("PositionStart", bar.transform).transform;
		bar.PositionStart.position = new Vector3(14, 10, 0);
		bar.PositionEnd = Obj("PositionEnd", bar.transform).transform;
		bar.PositionEnd.position = new Vector3(14, -10, 0);
	}

	/// <summary>
	/// A blank clip for each music and effect track: music tracks of three minutes (a survival
	/// stage starts them at a random point at least SurvivalChangeTime before their end), effects
	/// of a second.
	/// </summary>
	static void BuildMusic()
	{
		DataMusic music = Add<DataMusic>();
		music.MusicTracks = Clips(typeof(DataMusic.MusicTrackFiles), 180);
		music.FxTracks = Clips(typeof(DataMusic.FXTrackFiles), 1);
		music.StageList = new[] { DataMusic.MusicTrackFiles.Stage2, DataMusic.MusicTrackFiles.Stage3, DataMusic.MusicTrackFiles.Stage4, DataMusic.MusicTrackFiles.Stage5 };
		music.BossList = new[] { DataMusic.MusicTrackFiles.Boss1, DataMusic.MusicTrackFiles.Boss2, DataMusic.MusicTrackFiles.Boss3, DataMusic.MusicTrackFiles.Boss4, DataMusic.MusicTrackFiles.Boss5, DataMusic.MusicTrackFiles.Boss6 };
	}

	static AudioClip[] Clips(Type tracks, float length)
	{
		int count = 0;
		foreach (int value in Enum.GetValues(tracks))
			count = Math.Max(count, value + 1);
		AudioClip[] clips = new AudioClip[count];
		for (int i = 0; i < count; i++)
			clips[i] = AudioClip.CreateBlank(Enum.IsDefined(tracks, i) ? Enum.GetName(tracks, i) : "Track" + i, length);
		return clips;
	}
}
