using UnityEngine;

/// <summary>
/// Pooled effect that plays until it is killed. It can follow a transform, and Hide/Show switch
/// its visuals (the object's children) without giving the item back to the pool.
/// </summary>
public class EffectLoop : SwarmItem
{
	private Transform target;

	/// <summary>
	/// An item taken from the pool starts visible and following nothing; a dead one stops
	/// following.
	/// </summary>
	protected override void OnStateChange()
	{
		base.OnStateChange();
		target = null;
		if (State == STATE.ACTIVE)
		{
			Show();
		}
	}

	public void Show()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(true);
		}
	}

	public void Hide()
	{
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Follows the transform from now on, every frame.
	/// </summary>
	public void Relocate(Transform Target)
	{
		target = Target;
		transform.position = Target.position;
	}

	/// <summary>
	/// Stays at the point and stops following.
	/// </summary>
	public void Relocate(Vector3 Position)
	{
		target = null;
		transform.position = Position;
	}

	public void Rotate(Quaternion Rotation)
	{
		transform.rotation = Rotation;
	}

	public void ScaleTo(Vector3 Scale)
	{
		transform.localScale = Scale;
	}

	void LateUpdate()
	{
		if (target != null)
		{
			transform.position = target.position;
		}
	}
}
