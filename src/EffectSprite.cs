using UnityEngine;

/// <summary>
/// Pooled sprite animation: it plays once where it is put, like EffectOneShoot, for the Duration
/// its prefab sets.
/// </summary>
public class EffectSprite : EffectOneShoot
{
}
