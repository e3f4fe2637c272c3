using UnityEngine;

/// <summary>
/// An enemy bullet whose heading turns by AngleStep degrees a second (positive turns
/// counter-clockwise), so it flies along an arc. It stops turning once it chases the player or is
/// pulled.
/// </summary>
public class EnemyCurveBullet : EnemyStraightBullet
{
	public float AngleStep;

	protected override void OnStateChange()
	{
		if (State == STATE.ACTIVE)
		{
			AngleStep = 0f;
		}
		base.OnStateChange();
	}

	protected override void Move(float elapsed)
	{
		if (!hasChased && !isAttracted)
		{
			transform.Rotate(new Vector3(0f, 0f, AngleStep * elapsed));
		}
		base.Move(elapsed);
	}
}
