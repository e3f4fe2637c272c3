using UnityEngine;

/// <summary>
/// Pooled sprite animation: it plays once where it is put, like EffectOneShoot, for half a second
/// unless the prefab says otherwise.
/// </summary>
public class EffectSprite : EffectOneShoot
{
	public EffectSprite()
	{
		Duration = 0.5f;
	}
}
