// Stand-in for uSequencer (cutscene sequencer): a sequence that plays over its Duration on the frame clock. Not the real library.
using UnityEngine;

namespace uSequencer
{
	// The game's files name this namespace in using lines; the sequencer itself is global.
	internal static class NamespacePlaceholder
	{
	}
}

/// <summary>
/// A sequence Duration seconds long. Play runs it from RunningTime at PlaybackRate on the frame
/// clock (Time.deltaTime in Update) until it reaches Duration, where it stops.
/// </summary>
public class USSequencer : MonoBehaviour
{
	public float Duration { get; set; }
	public float PlaybackRate { get; private set; }
	public float RunningTime { get; private set; }
	public bool IsPlaying { get; private set; }

	public USSequencer()
	{
		PlaybackRate = 1f;
	}

	/// <summary>
	/// Starts playing; a sequence already at its end starts again from 0.
	/// </summary>
	public void Play()
	{
		if (RunningTime >= Duration)
			RunningTime = 0f;
		IsPlaying = true;
	}

	public void SetPlaybackRate(float rate)
	{
		PlaybackRate = rate;
	}

	public void SetPlaybackTime(float time)
	{
		RunningTime = Mathf.Clamp(time, 0f, Duration);
	}

	void Update()
	{
		if (!IsPlaying)
			return;
		RunningTime += Time.deltaTime * PlaybackRate;
		if (RunningTime >= Duration)
		{
			RunningTime = Duration;
			IsPlaying = false;
		}
	}
}
