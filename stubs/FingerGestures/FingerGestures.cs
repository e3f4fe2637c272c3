// Stand-in for FingerGestures (touch gesture library): the static finger events, raised by the host's touch input. Not the real library.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finger events. The host raises them with Down, Move and Up; Touches holds the fingers
/// that are down.
/// </summary>
public static class FingerGestures
{
	public enum SwipeDirection
	{
		Right,
		Left,
		Up,
		Down
	}

	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void FingerSwipeEventHandler(int fingerIndex, Vector2 startPos, SwipeDirection direction, float velocity);

	public static event FingerDownEventHandler OnFingerDown;
	public static event FingerUpEventHandler OnFingerUp;
	public static event FingerDragMoveEventHandler OnFingerDragMove;
	public static event FingerSwipeEventHandler OnFingerSwipe;

	/// <summary>
	/// The fingers that are down.
	/// </summary>
	public class FingerList
	{
		internal readonly List<int> fingers = new List<int>();
		internal readonly Dictionary<int, Vector2> positions = new Dictionary<int, Vector2>();
		internal readonly Dictionary<int, float> downTimes = new Dictionary<int, float>();

		public int Count()
		{
			return fingers.Count;
		}
	}

	static FingerList touches = new FingerList();

	public static FingerList Touches
	{
		get { return touches; }
	}

	/// <summary>
	/// Host hook: finger goes down at pos (screen pixels); raises OnFingerDown.
	/// </summary>
	public static void Down(int finger, Vector2 pos)
	{
		if (!touches.fingers.Contains(finger))
			touches.fingers.Add(finger);
		touches.positions[finger] = pos;
		touches.downTimes[finger] = Time.time;
		if (OnFingerDown != null)
			OnFingerDown(finger, pos);
	}

	/// <summary>
	/// Host hook: a finger that is down moves to pos; raises OnFingerDragMove with the change of
	/// position. Ignored for a finger that is not down.
	/// </summary>
	public static void Move(int finger, Vector2 pos)
	{
		Vector2 last;
		if (!touches.positions.TryGetValue(finger, out last))
			return;
		touches.positions[finger] = pos;
		if (OnFingerDragMove != null)
			OnFingerDragMove(finger, pos, pos - last);
	}

	/// <summary>
	/// Host hook: finger leaves the screen at pos; raises OnFingerUp with the time it was held.
	/// Ignored for a finger that is not down.
	/// </summary>
	public static void Up(int finger, Vector2 pos)
	{
		float downTime;
		if (!touches.downTimes.TryGetValue(finger, out downTime))
			return;
		touches.fingers.Remove(finger);
		touches.positions.Remove(finger);
		touches.downTimes.Remove(finger);
		if (OnFingerUp != null)
			OnFingerUp(finger, pos, Time.time - downTime);
	}

}
