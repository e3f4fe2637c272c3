using UnityEngine;
using System.Collections;

/// <summary>
/// Pooled sprite animation that plays once where it is put and gives itself back to the pool
/// after Duration seconds.
/// </summary>
public class EffectSprite : SwarmItem, IEffect
{
	public float Duration = 0.5f;

	public void Reset(Vector3 Position)
	{
		transform.position = Position;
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
