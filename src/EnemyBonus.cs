using UnityEngine;

/// <summary>
/// A pooled pickup (coin or bonus) dropped by enemies and asteroids. After reset it falls straight
/// down at FallSpeed; addRandomHorizontalSpeed scatters it sideways, a push that fades out. It
/// lives in DataStage.EnemyBullets like a bullet, so the player picks it up through the same
/// collision report and can pull it in. Leaving the play bounds kills it.
/// </summary>
public class EnemyBonus : EnemyStraightBullet
{
	public float FallSpeed = 10f;
	public float HorizontalSpeed = 10f;
	/// <summary>
	/// Share of the sideways push lost each second.
	/// </summary>
	public float HorizontalDrag = 2f;

	private Vector3 velocity;

	protected override void OnStateChange()
	{
		base.OnStateChange();
		if (State == STATE.ACTIVE)
		{
			reset();
		}
	}

	public void reset()
	{
		velocity = Vector3.down * FallSpeed;
		speedRatio = 1f;
		isAttracted = false;
	}

	public void addRandomHorizontalSpeed()
	{
		velocity.x = Random.Range(-HorizontalSpeed, HorizontalSpeed);
	}

	protected override void Move(float elapsed)
	{
		if (!isAttracted)
		{
			velocity.x -= velocity.x * Mathf.Min(1f, HorizontalDrag * elapsed);
		}
		transform.position = transform.position + velocity * elapsed;
	}

	/// <summary>
	/// The pickup heads for target (away from it when invertDirection), a step faster each call.
	/// </summary>
	public override void RotateAndSpeedUp(Vector3 target, bool invertDirection)
	{
		Vector3 direction = target - transform.position;
		direction.z = 0f;
		if (invertDirection)
		{
			direction = -direction;
		}
		isAttracted = true;
		speedRatio = Mathf.Min(speedRatio * SpeedUpRatio, MaxSpeedRatio);
		velocity = direction.normalized * (Speed * speedRatio);
	}
}
