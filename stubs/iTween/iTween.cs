// Stand-in for iTween (tweening library) and its iTweenExtensions: tweens run on the frame clock. Not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum EaseType
{
	easeInQuad,
	easeOutQuad,
	easeInOutQuad,
	easeOutSine,
	easeInOutSine,
	easeOutExpo,
	easeOutBounce,
	easeOutElastic
}

/// <summary>
/// One running tween: a component on the object it animates. It waits its delay, takes the
/// object's values at that moment as its start, then moves (along a path if it has one), scales
/// or shakes it over its time with its easing, driven by Time.deltaTime in Update, and removes
/// itself at the end. A new tween of the same kind on the same object replaces the old one.
/// </summary>
public class iTween : MonoBehaviour
{
	internal enum Kind { Move, MoveBy, Scale, Shake }

	static readonly List<iTween> running = new List<iTween>();

	internal Kind kind;
	internal Vector3 target;
	internal Vector3[] path;
	internal bool isLocal;
	internal float time;
	internal float delay;
	internal EaseType easeType = EaseType.easeOutExpo;

	float elapsed;
	bool begun;
	bool paused;
	bool stopped;
	Vector3 from;
	Vector3 to;
	Vector3[] points;
	Vector3 shakeOffset;

	/// <summary>
	/// Pauses every running tween.
	/// </summary>
	public static void Pause()
	{
		foreach (iTween tween in Live())
			tween.paused = true;
	}

	/// <summary>
	/// Resumes every paused tween.
	/// </summary>
	public static void Resume()
	{
		foreach (iTween tween in Live())
			tween.paused = false;
	}

	/// <summary>
	/// Stops and removes every tween on the object; it stays where the tweens left it (a shake
	/// takes its offset back).
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween tween in Live())
			if (tween.gameObject == target)
				tween.Finish(false);
	}

	/// <summary>
	/// Name, value, name, value... as a table for MoveTo.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>
	/// Moves to "position" over "time" after "delay", in local space when "islocal", with
	/// "easetype" (easeOutExpo when left out).
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, Kind.Move, Seconds(args, "time", 1f), Seconds(args, "delay", 0f),
			args.ContainsKey("easetype") ? ParseEase(args["easetype"]) : EaseType.easeOutExpo);
		tween.target = (Vector3)args["position"];
		tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
	}

	/// <summary>
	/// The point at percent (0..1) along a smooth curve through the points (Catmull-Rom, each
	/// segment an equal share of percent).
	/// </summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1)
			return path[0];
		int segments = path.Length - 1;
		float u = Mathf.Clamp01(percent) * segments;
		int i = Mathf.Min((int)u, segments - 1);
		float t = u - i;
		Vector3 p0 = path[Mathf.Max(i - 1, 0)];
		Vector3 p1 = path[i];
		Vector3 p2 = path[i + 1];
		Vector3 p3 = path[Mathf.Min(i + 2, segments)];
		float t2 = t * t, t3 = t2 * t;
		return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}

	internal static iTween Launch(GameObject target, Kind kind, float time, float delay, EaseType easeType)
	{
		foreach (iTween old in Live())
			if (old.gameObject == target && SameKind(old.kind, kind))
				old.Finish(false);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.time = time;
		tween.delay = delay;
		tween.easeType = easeType;
		running.Add(tween);
		return tween;
	}

	static bool SameKind(Kind a, Kind b)
	{
		bool aMoves = a == Kind.Move || a == Kind.MoveBy;
		bool bMoves = b == Kind.Move || b == Kind.MoveBy;
		return a == b || (aMoves && bMoves);
	}

	static List<iTween> Live()
	{
		running.RemoveAll(t => t == null);
		return new List<iTween>(running);
	}

	static float Seconds(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	static EaseType ParseEase(object value)
	{
		return value is EaseType ? (EaseType)value : (EaseType)Enum.Parse(typeof(EaseType), value.ToString());
	}

	void Update()
	{
		if (stopped || paused)
			return;
		elapsed += Time.deltaTime;
		if (!begun)
		{
			if (elapsed < delay)
				return;
			elapsed -= delay;
			Begin();
		}
		float progress = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		Apply(progress);
		if (progress >= 1f)
			Finish(true);
	}

	void Begin()
	{
		begun = true;
		switch (kind)
		{
			case Kind.Move:
			case Kind.MoveBy:
				from = isLocal ? transform.localPosition : transform.position;
				to = kind == Kind.MoveBy ? from + target : target;
				if (path != null)
				{
					points = new Vector3[path.Length + 1];
					points[0] = from;
					Array.Copy(path, 0, points, 1, path.Length);
				}
				break;
			case Kind.Scale:
				from = transform.localScale;
				to = target;
				break;
		}
	}

	void Apply(float progress)
	{
		float eased = Ease(easeType, progress);
		switch (kind)
		{
			case Kind.Move:
			case Kind.MoveBy:
				Vector3 position = points != null ? PointOnPath(points, eased) : from + (to - from) * eased;
				if (isLocal)
					transform.localPosition = position;
				else
					transform.position = position;
				break;
			case Kind.Scale:
				transform.localScale = from + (to - from) * eased;
				break;
			case Kind.Shake:
				// A random offset within the amount that shrinks to nothing at the end; only the
				// change of offset is applied, so other movement of the object is kept.
				float left = 1f - progress;
				Vector3 offset = new Vector3(UnityEngine.Random.Range(-target.x, target.x) * left,
					UnityEngine.Random.Range(-target.y, target.y) * left, UnityEngine.Random.Range(-target.z, target.z) * left);
				transform.position = transform.position + offset - shakeOffset;
				shakeOffset = offset;
				break;
		}
	}

	void Finish(bool completed)
	{
		if (stopped)
			return;
		stopped = true;
		if (kind == Kind.Shake)
		{
			transform.position = transform.position - shakeOffset;
			shakeOffset = Vector3.zero;
		}
		else if (completed && path == null)
		{
			if (kind == Kind.Scale)
				transform.localScale = to;
			else if (isLocal)
				transform.localPosition = to;
			else
				transform.position = to;
		}
		running.Remove(this);
		Destroy(this);
	}

	internal static float Ease(EaseType easeType, float t)
	{
		switch (easeType)
		{
			case EaseType.easeInQuad:
				return t * t;
			case EaseType.easeOutQuad:
				return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeOutSine:
				return Mathf.Sin(t * Mathf.PI * 0.5f);
			case EaseType.easeInOutSine:
				return 0.5f * (1f - Mathf.Cos(t * Mathf.PI));
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeOutBounce:
				return Bounce(t);
			case EaseType.easeOutElastic:
				if (t <= 0f || t >= 1f)
					return t <= 0f ? 0f : 1f;
				return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
		}
		return t;
	}

	static float Bounce(float t)
	{
		const float k = 7.5625f, d = 2.75f;
		if (t < 1f / d)
			return k * t * t;
		if (t < 2f / d)
		{
			t -= 1.5f / d;
			return k * t * t + 0.75f;
		}
		if (t < 2.5f / d)
		{
			t -= 2.25f / d;
			return k * t * t + 0.9375f;
		}
		t -= 2.625f / d;
		return k * t * t + 0.984375f;
	}
}

/// <summary>
/// Short forms of the tweens: time and delay in seconds, easeOutExpo when no easing is given.
/// </summary>
public static class iTweenExtensions
{
	public static void MoveTo(this GameObject go, Vector3 position, float time, float delay, EaseType easeType = EaseType.easeOutExpo, bool isLocal = false)
	{
		iTween tween = iTween.Launch(go, iTween.Kind.Move, time, delay, easeType);
		tween.target = position;
		tween.isLocal = isLocal;
	}

	/// <summary>
	/// Follows the path from the object's position through every point, ending on the last.
	/// </summary>
	public static void MoveTo(this GameObject go, Vector3[] path, float time, float delay, EaseType easeType = EaseType.easeOutExpo)
	{
		iTween tween = iTween.Launch(go, iTween.Kind.Move, time, delay, easeType);
		tween.path = (Vector3[])path.Clone();
		tween.target = path[path.Length - 1];
	}

	public static void MoveBy(this GameObject go, Vector3 amount, float time, float delay, EaseType easeType = EaseType.easeOutExpo)
	{
		iTween tween = iTween.Launch(go, iTween.Kind.MoveBy, time, delay, easeType);
		tween.target = amount;
	}

	public static void ScaleTo(this GameObject go, Vector3 scale, float time, float delay, EaseType easeType = EaseType.easeOutExpo)
	{
		iTween tween = iTween.Launch(go, iTween.Kind.Scale, time, delay, easeType);
		tween.target = scale;
	}

	/// <summary>
	/// Shakes the position by up to amount on each axis, less and less, for time seconds; the
	/// object ends where it would be without the shake.
	/// </summary>
	public static void ShakePosition(this GameObject go, Vector3 amount, float time, float delay)
	{
		iTween tween = iTween.Launch(go, iTween.Kind.Shake, time, delay, EaseType.easeOutExpo);
		tween.target = amount;
	}
}
