using UnityEngine;
using System.Collections;

/// <summary>
/// A pooled shot of the player's gun. It flies along its own up axis at Speed (times the stage's
/// game speed) and lives in DataStage.PlayerBullets while active. Each frame it casts a ray over
/// the distance it is about to fly; the first enemy (or asteroid) on it takes the player's ammo
/// damage, plus the critical share on critical shots, is briefly disrupted, and the player gains
/// energy. Leaving the play bounds kills it.
/// </summary>
public class PlayerStraightBullet : SwarmItem
{
	public float Speed = 80f;
	/// <summary>
	/// Set on the critical bullets of the pool.
	/// </summary>
	public bool IsCritical;
	/// <summary>
	/// The layers the ray tests, set on the pool's prefab.
	/// </summary>
	public LayerMask TargetLayer;

	private bool isDying;

	protected override void OnStateChange()
	{
		base.OnStateChange();
		DataStage stage = PanelData<DataStage>.i;
		if (State == STATE.ACTIVE)
		{
			isDying = false;
			if (!stage.PlayerBullets.Contains(this))
			{
				stage.PlayerBullets.Add(this);
			}
		}
		else
		{
			stage.PlayerBullets.Remove(this);
		}
	}

	public override void FrameUpdate()
	{
		base.FrameUpdate();
		if (State != STATE.ACTIVE || isDying)
		{
			return;
		}
		Transform t = transform;
		Vector3 position = t.position;
		Vector3 direction = t.up;
		float distance = Speed * PanelData<DataStage>.i.ElapsedTime;
		if (distance > 0f)
		{
			RaycastHit hit;
			if (Physics.Raycast(position, direction, out hit, distance, TargetLayer.value))
			{
				HelperHitEntity target = targetFromHit(hit);
				if (target != null && !(target is DataPlayer))
				{
					hitTarget(target, hit.point);
					return;
				}
			}
		}
		t.position = position + direction * distance;
		if (PanelData<DataStage>.i.OutOfBounds(t.position))
		{
			KillDelayed();
		}
	}

	/// <summary>
	/// The entity a collider belongs to: its own object, the enemy of an AI, or its parent.
	/// </summary>
	private static HelperHitEntity targetFromHit(RaycastHit hit)
	{
		GameObject hitObject = hit.collider.gameObject;
		HelperHitEntity entity = hitObject.GetComponent<HelperHitEntity>();
		if (entity == null)
		{
			AIProxy ai = hitObject.GetComponent<AIProxy>();
			if (ai != null)
			{
				entity = ai.myOwner;
			}
			else if (hitObject.transform.parent != null)
			{
				entity = hitObject.transform.parent.gameObject.GetComponent<HelperHitEntity>();
			}
		}
		return entity;
	}

	private void hitTarget(HelperHitEntity target, Vector3 point)
	{
		EntityData playerData = DataPlayer.i.Data;
		float damage = playerData.AmmoDamage;
		if (IsCritical)
		{
			damage += playerData.AmmoDamage * playerData.CriticalDamage;
		}
		target.applyHit(damage, point, true);
		EnemyManager enemy = target as EnemyManager;
		if (enemy != null)
		{
			PanelData<DataStage>.i.Log(string.Format("Shot hit {0} for {1:0.##}, hull {2:P0}", enemy.EnemyType, damage, enemy.Data.FilledHull));
			enemy.BeenDisrupted();
		}
		DataPlayer.i.addEnergy();

		EffectSprite effect = PanelData<DataCache>.i.Effects.ActivateItem((int)(IsCritical ? DataCache.EffectType.BulletImpactCritical : DataCache.EffectType.BulletImpact)) as EffectSprite;
		if (effect != null)
		{
			effect.Reset(point);
		}
		transform.position = point;
		KillDelayed();
	}

	/// <summary>
	/// Kills the shot at the end of the frame, so the bullet list can be walked while it is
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
