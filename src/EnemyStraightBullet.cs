using UnityEngine;
using System.Collections;

/// <summary>
/// A pooled enemy projectile. It flies along its own up axis at Speed (times the stage's game
/// speed) and lives in DataStage.EnemyBullets while active. HelperSkillAttack places it, aims it
/// and sets its damage; a chaser turns to face the player once chaseTime has passed. The player's
/// collision grid reports the hit to DataPlayer, which calls Collided. Leaving the play bounds
/// kills it.
/// </summary>
public class EnemyStraightBullet : SwarmItem
{
	public EnemyProyectileType EnemyItem = EnemyProyectileType.StraightBullet;
	public float Speed = 30f;
	/// <summary>
	/// Each RotateAndSpeedUp multiplies the speed by this, up to MaxSpeedRatio times Speed.
	/// </summary>
	public float SpeedUpRatio = 1.1f;
	public float MaxSpeedRatio = 4f;

	public EnemyManager myOwner;
	public float Damage;
	public bool chasePlayer;
	public float chaseTime;

	protected float speedRatio = 1f;
	protected float lifeTime;
	protected bool hasChased;
	protected bool isAttracted;
	protected bool isDying;

	/// <summary>
	/// A new life clears what the last shooter set (the shooter sets it again after activating the
	/// item) and joins DataStage.EnemyBullets; any other state leaves it.
	/// </summary>
	protected override void OnStateChange()
	{
		base.OnStateChange();
		DataStage stage = PanelData<DataStage>.i;
		if (State == STATE.ACTIVE)
		{
			chasePlayer = false;
			chaseTime = 0f;
			speedRatio = 1f;
			lifeTime = 0f;
			hasChased = false;
			isAttracted = false;
			isDying = false;
			if (!stage.EnemyBullets.Contains(this))
			{
				stage.EnemyBullets.Add(this);
			}
		}
		else
		{
			stage.EnemyBullets.Remove(this);
		}
	}

	public override void FrameUpdate()
	{
		base.FrameUpdate();
		if (State != STATE.ACTIVE || isDying)
		{
			return;
		}
		float elapsed = PanelData<DataStage>.i.ElapsedTime;
		lifeTime += elapsed;
		if (chasePlayer && !hasChased && !isAttracted && lifeTime >= chaseTime)
		{
			hasChased = true;
			lookAlong(DataPlayer.i.myT.position - transform.position);
		}
		Move(elapsed);
		if (PanelData<DataStage>.i.OutOfBounds(transform.position))
		{
			KillDelayed();
		}
	}

	protected virtual void Move(float elapsed)
	{
		transform.position = transform.position + transform.up * (Speed * speedRatio * elapsed);
	}

	/// <summary>
	/// Turns the item so its up axis points along direction, in the game plane.
	/// </summary>
	protected void lookAlong(Vector3 direction)
	{
		direction.z = 0f;
		if (direction.sqrMagnitude <= 0f)
		{
			return;
		}
		Transform t = transform;
		t.LookAt(t.position + Vector3.forward, direction.normalized);
	}

	/// <summary>
	/// Pulls the item: it turns toward target (away from it when invertDirection) and speeds up a
	/// step. Called every frame while the player absorbs coins or its shield attracts bullets.
	/// </summary>
	public virtual void RotateAndSpeedUp(Vector3 target, bool invertDirection)
	{
		Vector3 direction = target - transform.position;
		if (invertDirection)
		{
			direction = -direction;
		}
		isAttracted = true;
		lookAlong(direction);
		speedRatio = Mathf.Min(speedRatio * SpeedUpRatio, MaxSpeedRatio);
	}

	/// <summary>
	/// The item touched the player: it is used up.
	/// </summary>
	public void Collided()
	{
		if (State == STATE.ACTIVE)
		{
			if (EnemyItem == EnemyProyectileType.StraightBullet || EnemyItem == EnemyProyectileType.CurvedBullet)
			{
				PanelData<DataStage>.i.Log(string.Format("Player hit by {0} for {1:0.##}", EnemyItem, Damage));
			}
			else
			{
				PanelData<DataStage>.i.Log(string.Format("Player picked up {0}", EnemyItem));
			}
			isDying = true;
			Kill();
		}
	}

	/// <summary>
	/// Kills the item at the end of the frame, so lists of items can be walked while they are
	/// cleared.
	/// </summary>
	public void KillDelayed()
	{
		if (isDying)
		{
			return;
		}
		isDying = true;
		StartCoroutine(KillAtEndOfFrame());
	}

	private IEnumerator KillAtEndOfFrame()
	{
		yield return new WaitForEndOfFrame();
		if (State == STATE.ACTIVE)
		{
			Kill();
		}
	}
}
