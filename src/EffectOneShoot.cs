using UnityEngine;
using System.Collections;

/// <summary>
/// Pooled effect that plays once where it is put and gives itself back to the pool after
/// Duration seconds.
/// </summary>
public class EffectOneShoot : SwarmItem, IEffect
{
	public float Duration = 1.0f;

	public void Reset(Vector3 Position)
	{
		transform.position = Position;
		play();
	}

	/// <summary>
	/// Takes the origin's position and rotation.
	/// </summary>
	public void Reset(Transform Origin)
	{
		transform.position = Origin.position;
		transform.rotation = Origin.rotation;
		play();
	}

	private void play()
	{
		// A reused item drops the timer of its previous play.
		StopAllCoroutines();
		StartCoroutine(killWhenDone());
	}

	private IEnumerator killWhenDone()
	{
		yield return new WaitForSeconds(Duration);
		if (State == STATE.ACTIVE)
		{
			Kill();
		}
	}
}
