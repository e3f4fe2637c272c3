using System;
using System.Collections.Generic;
using UnityEngine;
using static SceneBuilder;

/// <summary>
/// Music and sound, screenshots and the scene helpers.
/// </summary>
public static partial class Scenes
{
	static void BuildHelpers()
	{
	}

	/// <summary>
	/// A blank clip of a few seconds for each music and effect track.
	/// </summary>
	static void BuildMusic()
	{
		DataMusic music = Add<DataMusic>();
		music.MusicTracks = Clips(typeof(DataMusic.MusicTrackFiles), 30);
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
