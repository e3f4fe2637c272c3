using UnityEngine;

/// <summary>
/// A pooled effect that can be started again at a point.
/// </summary>
public interface IEffect
{
	void Reset(Vector3 position);
}
