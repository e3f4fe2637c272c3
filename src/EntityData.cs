using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The stats of one ship, player or enemy. DataHangar fills the *Base values from the hangar or
/// stage levels, Reset scales them and starts a life, and the derived values add the active
/// bonuses on top. Hits are applied by the owners (DataPlayer.applyHit, EnemyManager.applyHit);
/// this class only holds and derives the values, and reports the player's death and full charge
/// to DataPlayer.
/// </summary>
[System.Serializable]
public class EntityData
{
	/// <summary>
	/// Weapon models run from 1 to 7, one shooting pattern each (DataPlayer.Level1Shoot to
	/// Level7Shoot); the hangar's model stat is 1 plus up to 6 levels.
	/// </summary>
	public const int MaxWeaponLevel = 7;

	/// <summary>
	/// While DisabledTime runs, the player's movement is scaled by this ratio.
	/// </summary>
	public const float MovementRatioWhenDisabled = 0.25f;

	#region Bonus constants
	/// <summary>
	/// Seconds of stage time a picked-up bonus lasts; picking the same bonus again restarts it.
	/// </summary>
	private const float BASE_BONUS_DURATION = 10f;
	private const float BASE_BONUS_CRITICAL_CHANCE = 0.25f;
	private const float BASE_BONUS_SPECIAL_CHARGE = 1f;
	private const float BASE_BONUS_COOLDOWN_RATIO = 0.75f;
	private const int BASE_BONUS_WEAPON_LEVEL = 1;
	/// <summary>
	/// Share of the base hull a hull recovery bonus restores at once.
	/// </summary>
	private const float BASE_BONUS_HULL_RECOVERY = 0.25f;
	#endregion

	/// <summary>
	/// Homing shots are fired every BASE_HOMING_DELAY / HomingLevel seconds.
	/// </summary>
	private const float BASE_HOMING_DELAY = 3f;
	private const float BASE_MIN_COOLDOWN_RATIO = 0.1f;

	#region Base values (set by DataHangar and EnemyManager)
	public float CriticalChanceBase;
	public float CriticalDamageBase;
	public float AmmoDamageBase;
	public float AmmoSpeedBase;
	public float ShieldResistanceBase;
	public float ShieldRecoveryBase;
	public float SpecialChargeBase;
	public float SpecialDurationBase;
	public float WeaponCooldownBase;
	public int WeaponModelBase;
	public int HomingLevelBase;
	public float MaxEnergy;
	#endregion

	#region Life values
	public float WeaponCooldown;
	public float DisabledTime;
	public float ChargedEnergyCummulative;
	public bool IgnoreDamage;
	public bool CanDie;
	public bool HasUsedSafeShield;
	public int Money;
	public int Score;
	public int Combo;
	#endregion

	private HelperHitEntity owner;
	private float ammoDamage;
	private float shieldResistance;
	private float chargedEnergy;
	private EffectLoop chargedEffect;
	private Dictionary<EnemyProyectileType, float> activeBonus = new Dictionary<EnemyProyectileType, float>();

	public EntityData(HelperHitEntity owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// Starts a life: statsScale scales the hull (ShieldResistanceBase) and damageScale the ammo
	/// damage; the hull is filled, bonuses, charge and disabling are cleared and the ship can die
	/// again. resetProgress also clears money, score, combo and the one-use safe shield. Each
	/// EntityData is reset once, right after DataHangar builds it.
	/// </summary>
	public void Reset(bool resetProgress, float statsScale, float damageScale)
	{
		ShieldResistanceBase *= statsScale;
		ammoDamage = AmmoDamageBase * damageScale;
		ShieldResistance = ShieldResistanceBase;
		WeaponCooldown = WeaponCooldownBase;
		DisabledTime = 0f;
		IgnoreDamage = false;
		CanDie = true;
		ClearAllBonus();
		ChargedEnergy = 0f;
		if (resetProgress)
		{
			Money = 0;
			Score = 0;
			Combo = 0;
			ChargedEnergyCummulative = 0f;
			HasUsedSafeShield = false;
		}
	}

	public bool IsPlayer
	{
		get
		{
			return owner is DataPlayer;
		}
	}

	public bool IsDead
	{
		get
		{
			return shieldResistance <= 0f;
		}
	}

	#region Hull
	/// <summary>
	/// The hull left. It never rises above ShieldResistanceBase; the player's sets the HUD's hull
	/// bar. When the player's hull reaches zero while CanDie holds, CanDie is cleared and the
	/// player's death runs once; enemies handle their own death in EnemyManager.applyHit.
	/// </summary>
	public float ShieldResistance
	{
		get
		{
			return shieldResistance;
		}
		set
		{
			shieldResistance = Mathf.Min(value, ShieldResistanceBase);
			if (IsPlayer && PanelUI<UIStage>.UI != null)
			{
				PanelUI<UIStage>.UI.SetHull(FilledHull);
			}
			if (shieldResistance <= 0f && CanDie && IsPlayer)
			{
				CanDie = false;
				PanelData<DataStage>.i.Log(string.Format("Player destroyed: {0} kills, {1} coins", PanelData<DataStage>.i.KilledEnemyCount, Money));
				(owner as DataPlayer).applyDeadEffects();
			}
		}
	}

	/// <summary>
	/// Ratio of hull left, 0 to 1.
	/// </summary>
	public float FilledHull
	{
		get
		{
			if (ShieldResistanceBase <= 0f)
			{
				return 0f;
			}
			return Mathf.Clamp01(shieldResistance / ShieldResistanceBase);
		}
	}

	public float ShieldRecovery
	{
		get
		{
			return ShieldRecoveryBase;
		}
	}
	#endregion

	#region Weapon
	public float AmmoDamage
	{
		get
		{
			return ammoDamage;
		}
	}

	public float CriticalChance
	{
		get
		{
			return Mathf.Clamp01(CriticalChanceBase + (HasBonus(EnemyProyectileType.CriticalChanceBonus) ? BASE_BONUS_CRITICAL_CHANCE : 0f));
		}
	}

	public float CriticalDamage
	{
		get
		{
			return CriticalDamageBase;
		}
	}

	/// <summary>
	/// Multiplies every shooting delay: 1 at the base stat, lower with the cooldown stat (which is
	/// zero or negative) and with the cooldown bonus.
	/// </summary>
	public float CooldownRatio
	{
		get
		{
			float ratio = 1f + WeaponCooldown;
			if (HasBonus(EnemyProyectileType.CooldownBonus))
			{
				ratio *= BASE_BONUS_COOLDOWN_RATIO;
			}
			return Mathf.Max(BASE_MIN_COOLDOWN_RATIO, ratio);
		}
	}

	/// <summary>
	/// The weapon model in use, one higher while the weapon bonus lasts, at most MaxWeaponLevel.
	/// </summary>
	public int WeaponLevel
	{
		get
		{
			int level = WeaponModelBase;
			if (HasBonus(EnemyProyectileType.WeaponLevelBonus))
			{
				level += BASE_BONUS_WEAPON_LEVEL;
			}
			return Mathf.Min(level, MaxWeaponLevel);
		}
	}

	public int HomingLevel
	{
		get
		{
			return HomingLevelBase;
		}
	}

	/// <summary>
	/// Seconds between homing shots; shorter as the homing level grows.
	/// </summary>
	public float HomingDelay
	{
		get
		{
			return BASE_HOMING_DELAY / Mathf.Max(1, HomingLevel);
		}
	}
	#endregion

	#region Special
	public float SpecialCharge
	{
		get
		{
			return SpecialChargeBase + (HasBonus(EnemyProyectileType.EnergyChargeBonus) ? BASE_BONUS_SPECIAL_CHARGE : 0f);
		}
	}

	public float SpecialDuration
	{
		get
		{
			return SpecialDurationBase;
		}
	}

	/// <summary>
	/// Energy stored for the special, 0 to MaxEnergy. The player's sets the HUD's energy bar, and a
	/// full bar makes the special ready (DataPlayer.CanFireOverload) and shows the charged effect on
	/// the ship; any lower value clears both.
	/// </summary>
	public float ChargedEnergy
	{
		get
		{
			return chargedEnergy;
		}
		set
		{
			chargedEnergy = Mathf.Clamp(value, 0f, MaxEnergy);
			if (IsPlayer)
			{
				if (PanelUI<UIStage>.UI != null)
				{
					PanelUI<UIStage>.UI.SetEnergy(FilledEnergy);
				}
				updateChargedStatus();
			}
		}
	}

	/// <summary>
	/// Ratio of the energy bar filled, 0 to 1.
	/// </summary>
	public float FilledEnergy
	{
		get
		{
			if (MaxEnergy <= 0f)
			{
				return 0f;
			}
			return Mathf.Clamp01(chargedEnergy / MaxEnergy);
		}
	}

	private void updateChargedStatus()
	{
		DataPlayer player = owner as DataPlayer;
		bool isCharged = MaxEnergy > 0f && chargedEnergy >= MaxEnergy;
		if (isCharged && !player.CanFireOverload)
		{
			PanelData<DataStage>.i.Log("Special ready");
		}
		player.CanFireOverload = isCharged;
		if (!isCharged)
		{
			removeChargedEffect();
		}
		else if (chargedEffect == null)
		{
			chargedEffect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerChargedEffect) as EffectLoop;
			if (chargedEffect != null)
			{
				chargedEffect.Relocate(owner.myT);
			}
		}
	}

	public void removeChargedEffect()
	{
		if (chargedEffect != null)
		{
			chargedEffect.Kill();
			chargedEffect = null;
		}
	}
	#endregion

	#region Bonus
	/// <summary>
	/// A hull recovery bonus restores part of the hull at once; any other bonus starts (or
	/// restarts) its timer. Coins and bullets are not bonuses and are ignored.
	/// </summary>
	public void AddBonus(EnemyProyectileType bonus)
	{
		switch (bonus)
		{
			case EnemyProyectileType.HullRecoveryBonus:
				ShieldResistance = shieldResistance + ShieldResistanceBase * BASE_BONUS_HULL_RECOVERY;
				break;
			case EnemyProyectileType.WeaponLevelBonus:
			case EnemyProyectileType.CriticalChanceBonus:
			case EnemyProyectileType.EnergyChargeBonus:
			case EnemyProyectileType.CooldownBonus:
				activeBonus[bonus] = BASE_BONUS_DURATION;
				break;
			default:
				break;
		}
	}

	private bool HasBonus(EnemyProyectileType bonus)
	{
		return activeBonus.ContainsKey(bonus);
	}

	/// <summary>
	/// Counts the bonus timers down by the stage time (so a pause stops them) and drops the
	/// expired ones. Called once a frame while the stage plays.
	/// </summary>
	public void UpdateBonusStatus()
	{
		if (activeBonus.Count == 0)
		{
			return;
		}
		float elapsed = PanelData<DataStage>.i.ElapsedTime;
		List<EnemyProyectileType> bonusList = new List<EnemyProyectileType>(activeBonus.Keys);
		for (int i = 0; i < bonusList.Count; i++)
		{
			float timeLeft = activeBonus[bonusList[i]] - elapsed;
			if (timeLeft <= 0f)
			{
				activeBonus.Remove(bonusList[i]);
			}
			else
			{
				activeBonus[bonusList[i]] = timeLeft;
			}
		}
	}

	public void ClearAllBonus()
	{
		activeBonus.Clear();
	}
	#endregion
}
