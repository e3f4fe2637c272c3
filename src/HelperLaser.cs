/// <summary>
/// Runs a timed special attack for a player or enemy owner: laser beams cast from one or more shoot
/// points, a stream of homing shots, and player shield effects. Reset reads the owner and equipped
/// skills to set lifetime, damage, beam scale and shoot points, and must run before Enable, which
/// uses Owner and ShootPoints. Enable loads pooled effects and starts UpdateRoutine. Each frame
/// that routine drains time and energy, animates LaserLerpScale, applies damage and refreshes
/// effects until time runs out or Stop sets HasToStop, and then Clear returns every effect and
/// restores shooting, cockpit and collision grids. MakeCounter launches single homing bullets along
/// a curved path to a random enemy, both from the multishoot mode and on its own.
/// </summary>
public class HelperLaser : UnityEngine.MonoBehaviour
{
	public enum EnhancementType
	{
		None,
		Ofensive,
		Defensive
	}

	/// <summary>
	/// Beam scale with no skill; Reset restores LaserScale to this before adding the LaserBig
	/// bonus.
	/// </summary>
	private const float SCALE_BASE = 1f;

	private const float EXTRA_LIFE_RATIO = 0.66f;

	/// <summary>
	/// Length in units of the capsule sweep and of the debug rays.
	/// </summary>
	public float BeamLength = 300f;

	/// <summary>
	/// Radius of the capsule sweep used for hit detection; the debug side rays are drawn at half of
	/// it times the current scale.
	/// </summary>
	public float BeamRadius = 5f;

	/// <summary>
	/// Seconds of charge phase during which the beam grows and neither life nor energy is consumed;
	/// zero skips charging.
	/// </summary>
	public float ScaleChargeTime;

	/// <summary>
	/// Lerp endpoint both at the start of charging and at the end of the fade-out.
	/// </summary>
	public float ScaleMinSize = 0.1f;

	/// <summary>
	/// Scaled by player Reset per duration step: 2 steps with SpecialTimeBonus 0.1 multiply it by
	/// 1.2.
	/// </summary>
	public float LaserTime = 5f;

	/// <summary>
	/// Remaining seconds of life below which the beam shrinks toward ScaleMinSize.
	/// </summary>
	public float ScaleReductionAtTime = 2f;

	/// <summary>
	/// Added to LaserScale by the LaserBig skill, so 1 + 0.5 gives a scale of 1.5.
	/// </summary>
	public float ScaleSkillBonus = 0.5f;

	/// <summary>
	/// Copied into SpecialDamage on every Reset before the LaserDamage bonus applies.
	/// </summary>
	public float LaserDamageMultipler = 25f;

	/// <summary>
	/// With the LaserDamage skill, 25 × 1.25 gives a SpecialDamage of 31.25.
	/// </summary>
	public float LaserDamageBonusRatio = 1.25f;

	/// <summary>
	/// Damage factor used in place of SpecialDamage when the owner is not the player.
	/// </summary>
	public float damageToMeteorRatio = 1f;

	public float ShieldBonusScale = 1.5f;

	public bool ApplyDamage = true;

	/// <summary>
	/// Seconds passed to BeenDisrupted on each enemy hit while LaserDisrupts is set.
	/// </summary>
	public float DisruptionTime = 1f;

	public float SlowdownTime = 0.3f;

	/// <summary>
	/// Flight seconds of a homing shot per CounterDistanceForTime units travelled.
	/// </summary>
	public float CounterTime = 0.2f;

	public float CounterDistanceForTime = 100f;

	/// <summary>
	/// Sideways distance of a homing shot's middle point from the owner, plus a random extra of up
	/// to CounterStepRandomDistance.
	/// </summary>
	public float CounterStepDistance = 12f;

	public float CounterStepRandomDistance = 5f;

	public float ShieldHealTimePenalty = 0.7f;

	public float SpecialTimeBonus = 0.1f;

	/// <summary>
	/// While the player's shield special is active, half of this is taken off enemy beam lengths
	/// and hit positions.
	/// </summary>
	public float ShieldRoundedRadius = 10f;

	public float KineticPushStrength = 1f;

	/// <summary>
	/// NormalCockpit and ShieldCockpit are swapped by Enable when the shield is on and swapped back
	/// by Clear.
	/// </summary>
	public UnityEngine.GameObject NormalCockpit;

	public UnityEngine.GameObject ShieldCockpit;

	/// <summary>
	/// Layers the capsule sweep can hit.
	/// </summary>
	public UnityEngine.LayerMask Layer;

	/// <summary>
	/// Shield effects are attached here; Clear resets its localScale to GridSize.
	/// </summary>
	public UnityEngine.Transform ShieldRoot;

	public UnityEngine.Transform Target;

	/// <summary>
	/// Its DisabledGridNames are rewritten by LoadShields and Clear and applied with ResetGrid.
	/// </summary>
	public RaycastCollisionManager GridManager;

	public HelperHitEntity Owner;

	/// <summary>
	/// Origin, ray and hit sizes are all multiplied by LaserLerpScale each frame.
	/// </summary>
	public UnityEngine.Vector3 LaserOriginSize = new UnityEngine.Vector3(1f, 1f, 1f);

	public UnityEngine.Vector3 LaserRaySize = new UnityEngine.Vector3(1f, 1f, 1f);

	public UnityEngine.Vector3 LaserHitSize = new UnityEngine.Vector3(1f, 1f, 1f);

	public UnityEngine.Vector3 GridSize = new UnityEngine.Vector3(1f, 1f, 1f);

	public UnityEngine.Vector3 ShieldSize = new UnityEngine.Vector3(6f, 6f, 6f);

	public UnityEngine.Vector3 HitShakeAmmount = UnityEngine.Vector3.one;

	/// <summary>
	/// Maximum random X and Y offset of the middle point for bounced homing shots.
	/// </summary>
	public float multishootHommingOffset = 10f;

	/// <summary>
	/// Full beam scale once charging ends.
	/// </summary>
	private float LaserScale = SCALE_BASE;

	/// <summary>
	/// Set from Enable's argument for the safe-shield variant: no damage, extra shield effect, no
	/// energy drain, and cleared again by Clear.
	/// </summary>
	public bool IsExtra;

	/// <summary>
	/// False when ShieldCompatible is equipped, so the player keeps normal shooting during the
	/// special.
	/// </summary>
	private bool LaserStopsShooting = true;

	private bool DamageIsEnabled = true;

	/// <summary>
	/// True fires beams; false fires multishoot homing bullets instead.
	/// </summary>
	private bool DamageIsLaser = true;

	/// <summary>
	/// Index i matches ShootingOrigins[i], ShootingRays[i], ShootingHits[i] and ChainHits[i].
	/// </summary>
	private UnityEngine.Transform[] ShootPoints;

	private EffectLoop[] ShootingOrigins;

	private EffectLoop[] ShootingRays;

	/// <summary>
	/// Per shoot point, pooled hit effects resized each frame to the current hit count.
	/// </summary>
	private System.Collections.Generic.List<EffectLoop>[] ShootingHits;

	private EffectLoop[][] ChainHits;

	private System.Collections.Generic.List<EffectLoop> Shields;

	private float DamagePerSecond;

	/// <summary>
	/// Seconds handed to UpdateRoutine; set from SpecialDuration for players or from a nonzero
	/// lifeOverride.
	/// </summary>
	private float LaserLifeTime;

	/// <summary>
	/// MaxEnergy / LaserLifeTime, so a full bar drains over the full life: 100 energy over 5 s is
	/// 20 per second.
	/// </summary>
	private float EneryPerSecond;

	/// <summary>
	/// Current animated scale used for every effect and the debug rays.
	/// </summary>
	private float LaserLerpScale;

	private float SpecialDamage;

	private bool LaserPierces;

	private bool LaserMakesChain;

	private bool LaserDisrupts;

	private bool SpecialHasShield;

	private bool ShieldIsEnabled;

	/// <summary>
	/// Checked once per frame by UpdateRoutine, so Stop ends the special at the next loop check.
	/// </summary>
	private bool HasToStop;

	private bool KineticPushOnHit;

	/// <summary>
	/// Seconds between multishoot launches, read from the hangar on player Reset.
	/// </summary>
	private float MultishootInterval = 10f;

	/// <summary>
	/// Flipped on every special multishoot launch so its sound plays on every other bullet.
	/// </summary>
	private bool toggledHomingSound = true;

	private UnityEngine.AudioSource laserAudio;

	/// <summary>
	/// Starts at zero, so the first multishoot bullet leaves on the first frame after charging.
	/// </summary>
	private float remainingTimeUntilNextMultishoot;

	public bool IsFiringSpecial;

	/// <summary>
	/// Makes the looping beam audio start only once per UpdateRoutine run.
	/// </summary>
	private bool hasPlayedLaserSound;

	/// <summary>
	/// Static and negated on every counter shot, so consecutive shots from any instance alternate
	/// left and right.
	/// </summary>
	private static float laserDirection = -1f;

	public void Reset(UnityEngine.Transform origin, HelperHitEntity owner)
	{
		this.Reset(new UnityEngine.Transform[1] { origin }, owner);
	}

	public void Reset(HelperHitEntity owner)
	{
		this.Reset(new UnityEngine.Transform[0], owner);
	}

	public void Reset(UnityEngine.Transform[] laserShootingPositions, HelperHitEntity owner)
	{
		this.Reset(laserShootingPositions, owner, 0f);
	}

	/// <summary>
	/// The AudioSource is added once and reused, so its clip is chosen by owner type only on that
	/// first call. For players, skills pick the shoot points: Laser1 or any multishoot skill use
	/// the gun, Laser2 the two helpers, Laser3 all three, and otherwise the passed array is kept. A
	/// lifeOverride of zero means no override.
	/// </summary>
	public void Reset(UnityEngine.Transform[] laserShootingPositions, HelperHitEntity owner, float lifeOverride)
	{
		this.Owner = owner;
		this.HasToStop = false;
		if (this.laserAudio == null)
		{
			this.laserAudio = base.gameObject.AddComponent<UnityEngine.AudioSource>();
			this.laserAudio.playOnAwake = false;
			this.laserAudio.loop = true;
			this.laserAudio.volume = 1f;
			if (owner.Data.IsPlayer)
			{
				this.laserAudio.clip = PanelData<DataMusic>.i.FxTracks[(int)DataMusic.FXTrackFiles.PlayerFiredLaserSpecial];
			}
			else
			{
				this.laserAudio.clip = PanelData<DataMusic>.i.FxTracks[(int)DataMusic.FXTrackFiles.EnemyFireLaserSpecial];
			}
		}
		this.SpecialDamage = this.LaserDamageMultipler;
		if (owner.Data.IsPlayer)
		{
			DataPlayer dataPlayer = owner as DataPlayer;
			this.LaserLifeTime = this.Owner.Data.SpecialDuration;
			this.EneryPerSecond = this.Owner.Data.MaxEnergy / this.LaserLifeTime;
			this.LaserPierces = PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.LaserPierce);
			this.MultishootInterval = PanelData<DataHangar>.i.getMultiShootInterval();
			this.SpecialHasShield = PanelData<DataHangar>.i.hasEquipedSkillClass(SkillData.SkillClass.Shield);
			this.LaserStopsShooting = !PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldCompatible);
			this.KineticPushOnHit = PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ForceMeteors);
			// Checked first, so Laser1 or multishoot wins over Laser2 and Laser3.
			if (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.Laser1) || PanelData<DataHangar>.i.hasEquipedSkillClass(SkillData.SkillClass.MultiShoot))
			{
				laserShootingPositions = new UnityEngine.Transform[1] { dataPlayer.GunPosition };
			}
			else if (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.Laser2))
			{
				laserShootingPositions = new UnityEngine.Transform[2] { dataPlayer.myLeftHelper, dataPlayer.myRightHelper };
			}
			else if (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.Laser3))
			{
				laserShootingPositions = new UnityEngine.Transform[3] { dataPlayer.GunPosition, dataPlayer.myLeftHelper, dataPlayer.myRightHelper };
			}
			this.LaserScale = SCALE_BASE;
			if (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.LaserBig))
			{
				this.LaserScale += this.ScaleSkillBonus;
			}
			if (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.LaserDamage))
			{
				this.SpecialDamage *= this.LaserDamageBonusRatio;
			}
			this.LaserTime *= 1f + PanelData<DataHangar>.i.getSpecialDurationIncrementSteps() * this.SpecialTimeBonus;
		}
		if (lifeOverride != 0f)
		{
			this.LaserLifeTime = lifeOverride;
		}
		this.ShootPoints = laserShootingPositions;
		// Sized to the shoot point count; entries are filled lazily and nulled by Clear.
		this.ShootingHits = new System.Collections.Generic.List<EffectLoop>[this.ShootPoints.Length];
		this.ChainHits = new EffectLoop[this.ShootPoints.Length][];
	}

	public void Enable()
	{
		this.Enable(false);
	}

	/// <summary>
	/// Ignored while a special is already running. For non-player owners DamageIsEnabled,
	/// ShieldIsEnabled and DamageIsLaser keep whatever values they last had.
	/// </summary>
	public void Enable(bool extraShield)
	{
		if (this.IsFiringSpecial)
		{
			return;
		}
		this.IsFiringSpecial = true;
		this.HasToStop = false;
		this.IsExtra = extraShield;
		this.LaserLerpScale = this.LaserScale;
		if (this.Owner.Data.IsPlayer)
		{
			PanelData<DataStage>.i.SwitchToSpecialBackground();
			if (this.IsExtra)
			{
				this.Owner.Data.HasUsedSafeShield = true;
			}
			else if (this.LaserStopsShooting)
			{
				(this.Owner as DataPlayer).PauseShooting();
			}
			// The extra shield never deals damage, even when a damage special is equipped.
			this.DamageIsEnabled = !this.IsExtra && PanelData<DataHangar>.i.hasEquipedDamageSpecial();
			this.ShieldIsEnabled = PanelData<DataHangar>.i.hasEquipedSkillClass(SkillData.SkillClass.Shield);
			this.DamageIsLaser = PanelData<DataHangar>.i.hasEquipedSkillClass(SkillData.SkillClass.Laser);
			if (!this.IsExtra)
			{
				PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerChargeSpecial);
			}
			else
			{
				PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossChangedState);
			}
		}
		else
		{
			PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossChargeSpecial);
		}
		// Effects must load before UpdateRoutine starts, since the per-frame updates index
		// ShootingOrigins and ShootingRays.
		if (this.DamageIsEnabled)
		{
			this.LoadEffects();
		}
		if (this.ShieldIsEnabled)
		{
			this.LoadShields();
		}
		if (this.ShieldIsEnabled && this.NormalCockpit != null)
		{
			this.NormalCockpit.SetActiveRecursively(false);
			this.ShieldCockpit.SetActiveRecursively(true);
		}
		this.StartCoroutine(this.UpdateRoutine(this.LaserLifeTime));
	}

	public void Stop()
	{
		this.HasToStop = true;
	}

	/// <summary>
	/// For a player's normal special, life is scaled by how full the energy bar is: 5 s at 0.6 fill
	/// gives 3 s. Charge time is counted separately and life only drains after it ends. The energy
	/// bar shows lifeTime / maxlifeTime.
	/// </summary>
	private System.Collections.IEnumerator UpdateRoutine(float lifeTime)
	{
		this.hasPlayedLaserSound = false;
		float maxlifeTime = lifeTime;
		if (this.Owner.Data.IsPlayer && !this.IsExtra)
		{
			lifeTime *= this.Owner.Data.FilledEnergy;
		}
		float laserChargeTime = this.ScaleChargeTime;
		while (lifeTime > 0f && !this.HasToStop)
		{
			if (laserChargeTime > 0f)
			{
				laserChargeTime -= PanelData<DataStage>.i.ElapsedTime;
			}
			else
			{
				lifeTime -= PanelData<DataStage>.i.ElapsedTime;
				if (this.Owner.Data.IsPlayer)
				{
					if (!this.IsExtra)
					{
						this.Owner.Data.ChargedEnergy -= this.EneryPerSecond * PanelData<DataStage>.i.ElapsedTime;
					}
					PanelUI<UIStage>.UI.SetEnergy(lifeTime / maxlifeTime);
				}
			}
			if (laserChargeTime > 0f)
			{
				// Grows from ScaleMinSize to half of LaserScale: with ScaleChargeTime 1 and 0.25 s
				// left, the lerp factor is 0.75.
				this.LaserLerpScale = UnityEngine.Mathf.Lerp(this.ScaleMinSize, this.LaserScale / 2f, 1f - laserChargeTime / this.ScaleChargeTime);
			}
			else if (this.LaserLerpScale != this.LaserScale)
			{
				this.LaserLerpScale = this.LaserScale;
			}
			// Overrides the values above: 1 s left with ScaleReductionAtTime 2 puts the scale
			// halfway between LaserScale and ScaleMinSize.
			if (lifeTime <= this.ScaleReductionAtTime)
			{
				this.LaserLerpScale = UnityEngine.Mathf.Lerp(this.LaserScale, this.ScaleMinSize, 1f - lifeTime / this.ScaleReductionAtTime);
			}
			if (this.DamageIsEnabled)
			{
				if (this.DamageIsLaser)
				{
					// The charging flag withholds damage and keeps the ray hidden until charging
					// ends.
					this.processLaserRoutine(laserChargeTime > 0f);
				}
				else
				{
					this.processMultishootRoutine(laserChargeTime > 0f);
				}
			}
			if (this.SpecialHasShield && this.ShieldIsEnabled)
			{
				this.UpdateShields();
			}
			yield return new UnityEngine.WaitForEndOfFrame();
		}
		// Runs whether life ran out or Stop was called.
		this.Clear();
	}

	private void playLaserSound()
	{
		this.laserAudio.volume = PanelData<DataOptions>.i.FxVolume;
		this.laserAudio.Play();
	}

	private void stopLaserSound()
	{
		this.laserAudio.Stop();
	}

	/// <summary>
	/// Passing null hits with the ray hidden keeps only the origin effect visible at slot 0, so at
	/// least one shoot point is needed. The interval timer only counts down after charging.
	/// </summary>
	private void processMultishootRoutine(bool specialIsCharging)
	{
		this.UpdateLaserEffects(0, null, false);
		if (!specialIsCharging)
		{
			this.remainingTimeUntilNextMultishoot -= PanelData<DataStage>.i.ElapsedTime;
			if (this.remainingTimeUntilNextMultishoot <= 0f)
			{
				this.remainingTimeUntilNextMultishoot = this.MultishootInterval;
				this.MakeCounter(UnityEngine.Vector3.zero, false);
			}
		}
	}

	/// <summary>
	/// Piercing beams damage and draw every hit; otherwise only the nearest hit found by
	/// ClosestSingleHit is used. With no hits, the empty array goes through the first branch and
	/// the ray is drawn at full length.
	/// </summary>
	private void processLaserRoutine(bool specialIsCharging)
	{
		for (int i = 0; i < this.ShootPoints.Length; i++)
		{
			UnityEngine.RaycastHit[] hits = this.CheckForHits(true, this.ShootPoints[i]);
			UnityEngine.RaycastHit[] laserHitsToCheck = null;
			if (hits.Length > 0 && (!this.LaserPierces || this.LaserMakesChain))
			{
				laserHitsToCheck = HelperLaser.ClosestSingleHit(this.ShootPoints[i].position, hits);
			}
			if (this.LaserPierces || (hits.Length == 0 && !this.LaserPierces))
			{
				if (!specialIsCharging)
				{
					this.ApplyLaserDamage(hits);
				}
				this.UpdateLaserEffects(i, hits, !specialIsCharging);
			}
			else
			{
				if (!specialIsCharging)
				{
					this.ApplyLaserDamage(laserHitsToCheck);
				}
				this.UpdateLaserEffects(i, laserHitsToCheck, !specialIsCharging);
			}
		}
	}

	/// <summary>
	/// One origin and one ray effect per shoot point. Multishoot origins use the enemy shoot point
	/// effect and sit on this object's transform rather than the shoot point.
	/// </summary>
	private void LoadEffects()
	{
		this.ShootingOrigins = new EffectLoop[this.ShootPoints.Length];
		this.ShootingRays = new EffectLoop[this.ShootPoints.Length];
		for (int i = 0; i < this.ShootPoints.Length; i++)
		{
			if (this.Owner.Data.IsPlayer)
			{
				if (this.DamageIsLaser)
				{
					this.ShootingOrigins[i] = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerLaserShootPoint) as EffectLoop;
				}
				else
				{
					this.ShootingOrigins[i] = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyLaserShootPoint) as EffectLoop;
				}
			}
			else
			{
				this.ShootingOrigins[i] = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyLaserShootPoint) as EffectLoop;
			}
			this.ShootingOrigins[i].ScaleTo(this.LaserOriginSize * this.LaserLerpScale);
			if (this.DamageIsLaser)
			{
				this.ShootingOrigins[i].Relocate(this.ShootPoints[i]);
			}
			else
			{
				this.ShootingOrigins[i].Relocate(base.transform);
			}
			if (this.Owner.Data.IsPlayer)
			{
				this.ShootingRays[i] = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerLaserRay) as EffectLoop;
			}
			else
			{
				this.ShootingRays[i] = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyLaserRay) as EffectLoop;
			}
			this.ShootingRays[i].ScaleTo(this.LaserRaySize * this.LaserLerpScale);
			this.ShootingRays[i].Relocate(this.ShootPoints[i]);
			this.ShootingRays[i].Rotate(this.ShootPoints[i].rotation);
		}
	}

	/// <summary>
	/// The extra shield gets a single effect; otherwise heal or plain shield, plus the attractor
	/// and counter effects when those skills are equipped. Afterwards HULL and SHIELD_BIG are
	/// listed as disabled grids and ResetGrid applies that.
	/// </summary>
	private void LoadShields()
	{
		if (this.SpecialHasShield)
		{
			this.Shields = new System.Collections.Generic.List<EffectLoop>();
			if (this.IsExtra)
			{
				this.Shields.Add(PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShieldExtra) as EffectLoop);
			}
			else
			{
				if (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldRecovery))
				{
					this.Shields.Add(PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShieldHeal) as EffectLoop);
				}
				else
				{
					this.Shields.Add(PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShield) as EffectLoop);
				}
				if (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldAtraction))
				{
					this.Shields.Add(PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShieldAtractor) as EffectLoop);
				}
				if (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldCompatible))
				{
					this.Shields.Add(PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShieldCounter) as EffectLoop);
				}
			}
			for (int i = 0; i < this.Shields.Count; i++)
			{
				this.Shields[i].Relocate(this.ShieldRoot);
			}
			this.GridManager.Data.DisabledGridNames[0] = "HULL";
			this.GridManager.Data.DisabledGridNames[1] = "SHIELD_BIG";
			this.GridManager.ResetGrid();
		}
	}

	/// <summary>
	/// Calling ShakePosition with zero amount and time ends any camera shake. Killed effects have
	/// their slots nulled so a second Clear skips them, while ShootingHits lists are emptied but
	/// kept.
	/// </summary>
	private void Clear()
	{
		this.HasToStop = true;
		iTweenExtensions.ShakePosition(PanelData<DataCamera>.i.mainCamera.gameObject, UnityEngine.Vector3.zero, 0f, 0f);
		if (this.ShootingOrigins != null)
		{
			for (int i = 0; i < this.ShootingOrigins.Length; i++)
			{
				if (this.ShootingOrigins[i] != null)
				{
					this.ShootingOrigins[i].Kill();
					this.ShootingOrigins[i] = null;
				}
			}
		}
		if (this.ShootingHits != null)
		{
			for (int j = 0; j < this.ShootingHits.Length; j++)
			{
				if (this.ShootingHits[j] != null)
				{
					for (int k = 0; k < this.ShootingHits[j].Count; k++)
					{
						this.ShootingHits[j][k].Kill();
					}
					this.ShootingHits[j].Clear();
					this.ShootingHits[j].TrimExcess();
				}
			}
		}
		if (this.ShootingRays != null)
		{
			for (int l = 0; l < this.ShootingRays.Length; l++)
			{
				if (this.ShootingRays[l] != null)
				{
					this.ShootingRays[l].Kill();
					this.ShootingRays[l] = null;
				}
			}
		}
		if (this.ChainHits != null)
		{
			for (int m = 0; m < this.ChainHits.Length; m++)
			{
				if (this.ChainHits[m] != null)
				{
					if (this.ChainHits[m][0] != null)
					{
						this.ChainHits[m][0].Kill();
						this.ChainHits[m][1].Kill();
						this.ChainHits[m][0] = null;
						this.ChainHits[m][1] = null;
					}
					this.ChainHits[m] = null;
				}
			}
		}
		if (this.Shields != null)
		{
			for (int n = 0; n < this.Shields.Count; n++)
			{
				this.Shields[n].Kill();
			}
			this.Shields = null;
			// With the attraction skill or the extra shield, an end effect plays and enemy bullets
			// are redirected with the direction inverted.
			if (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldAtraction) || this.IsExtra)
			{
				(PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShieldAtractorEnd) as EffectOneShoot).Reset(this.ShieldRoot);
				this.AtractBullets(true);
			}
		}
		if (this.ShieldIsEnabled && this.NormalCockpit != null)
		{
			this.NormalCockpit.SetActiveRecursively(true);
			this.ShieldCockpit.SetActiveRecursively(false);
		}
		this.IsFiringSpecial = false;
		this.IsExtra = false;
		this.stopLaserSound();
		// Player-only: grids go back to disabling SHIELD and SHIELD_BIG, and shooting and the
		// background are restored only outside cinematics.
		if (this.Owner != null && this.Owner.Data.IsPlayer)
		{
			this.ShieldRoot.localScale = this.GridSize;
			this.GridManager.Data.DisabledGridNames[0] = "SHIELD";
			this.GridManager.Data.DisabledGridNames[1] = "SHIELD_BIG";
			this.GridManager.ResetGrid();
			if (!PanelData<DataCinematics>.i.IsInCinematic)
			{
				(this.Owner as DataPlayer).ResumeShooting();
				PanelData<DataStage>.i.switchToNormalBackground();
			}
		}
	}

	/// <summary>
	/// CapsuleCastAll with identical end points sweeps a sphere of BeamRadius along shootPoint.up
	/// for BeamLength. The debug rays last 0.05 s and show only in the editor. Hits with a null
	/// collider are dropped.
	/// </summary>
	private UnityEngine.RaycastHit[] CheckForHits(bool showDebug, UnityEngine.Transform shootPoint)
	{
		UnityEngine.Vector3 position = shootPoint.position;
		UnityEngine.Vector3 up = shootPoint.up;
		if (showDebug)
		{
			UnityEngine.Debug.DrawRay(position, up * this.BeamLength, UnityEngine.Color.red, 0.05f);
			UnityEngine.Debug.DrawRay(position + shootPoint.right * this.BeamRadius * 0.5f * this.LaserLerpScale, up * this.BeamLength, UnityEngine.Color.red, 0.05f);
			UnityEngine.Debug.DrawRay(position - shootPoint.right * this.BeamRadius * 0.5f * this.LaserLerpScale, up * this.BeamLength, UnityEngine.Color.red, 0.05f);
		}
		UnityEngine.RaycastHit[] hits = UnityEngine.Physics.CapsuleCastAll(position, position, this.BeamRadius, up, this.BeamLength, this.Layer.value);
		System.Collections.Generic.List<UnityEngine.RaycastHit> list = new System.Collections.Generic.List<UnityEngine.RaycastHit>();
		for (int i = 0; i < hits.Length; i++)
		{
			if (hits[i].collider != null)
			{
				list.Add(hits[i]);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Damage is scaled by frame time, so it adds up per second: AmmoDamage 2 with SpecialDamage 25
	/// deals 50 per second. A null array deals no damage.
	/// </summary>
	private void ApplyLaserDamage(UnityEngine.RaycastHit[] laserHits)
	{
		if (laserHits == null)
		{
			return;
		}
		for (int i = 0; i < laserHits.Length; i++)
		{
			if (laserHits[i].collider != null)
			{
				HelperHitEntity targetFromHit = this.GetTargetFromHit(laserHits[i]);
				if (targetFromHit != null)
				{
					targetFromHit.applyHit(this.Owner.Data.AmmoDamage * ((!this.Owner.Data.IsPlayer) ? this.damageToMeteorRatio : this.SpecialDamage) * PanelData<DataStage>.i.ElapsedTime, laserHits[i].point, false);
					if (this.LaserDisrupts && this.Owner.Data.IsPlayer)
					{
						(targetFromHit as EnemyManager).BeenDisrupted(this.DisruptionTime);
					}
				}
			}
		}
	}

	/// <summary>
	/// Looks on the collider's object first, then on an AIProxy's owner, then on the parent object,
	/// and may return null.
	/// </summary>
	private HelperHitEntity GetTargetFromHit(UnityEngine.RaycastHit hit)
	{
		HelperHitEntity helperHitEntity = hit.collider.gameObject.GetComponent<HelperHitEntity>();
		if (helperHitEntity == null)
		{
			AIProxy proxy = hit.collider.gameObject.GetComponent<AIProxy>();
			if (proxy != null)
			{
				helperHitEntity = proxy.myOwner;
			}
			else
			{
				helperHitEntity = hit.collider.gameObject.transform.parent.gameObject.GetComponent<HelperHitEntity>();
			}
		}
		return helperHitEntity;
	}

	/// <summary>
	/// When the ray is hidden or hits are null, hitCount stays 0 and all hit effects are removed.
	/// The pooled list is shrunk from its end or grown to match hitCount. Each hit effect is placed
	/// along the gun direction at its hit distance, and the farthest hit sets the ray length.
	/// </summary>
	private void UpdateLaserEffects(int RayIndex, UnityEngine.RaycastHit[] laserHits, bool showLaserRay)
	{
		int hitCount = 0;
		if (showLaserRay && laserHits != null)
		{
			hitCount = laserHits.Length;
			if (!this.hasPlayedLaserSound)
			{
				this.playLaserSound();
				this.hasPlayedLaserSound = true;
			}
		}
		UnityEngine.Vector3 position = this.ShootPoints[RayIndex].position;
		EffectLoop origin = this.ShootingOrigins[RayIndex];
		EffectLoop ray = this.ShootingRays[RayIndex];
		if (this.ShootingHits[RayIndex] == null)
		{
			this.ShootingHits[RayIndex] = new System.Collections.Generic.List<EffectLoop>();
		}
		UnityEngine.Vector3 farthestHit = UnityEngine.Vector3.zero;
		float farthestDistance = 0f;
		while (hitCount < this.ShootingHits[RayIndex].Count)
		{
			this.ShootingHits[RayIndex][this.ShootingHits[RayIndex].Count - 1].Kill();
			this.ShootingHits[RayIndex].RemoveAt(this.ShootingHits[RayIndex].Count - 1);
		}
		while (this.ShootingHits[RayIndex].Count < hitCount)
		{
			if (this.Owner.Data.IsPlayer)
			{
				this.ShootingHits[RayIndex].Add(PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerLaserHitPoint) as EffectLoop);
			}
			else
			{
				this.ShootingHits[RayIndex].Add(PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyLaserHitPoint) as EffectLoop);
			}
		}
		for (int i = 0; i < hitCount; i++)
		{
			float magnitude = (laserHits[i].point - position).magnitude;
			if (magnitude > farthestDistance)
			{
				farthestDistance = magnitude;
				farthestHit = laserHits[i].point;
			}
			// Enemies use the gun of the AI at the same index as the ray; the player uses its own
			// up vector.
			UnityEngine.Vector3 direction = ((!this.Owner.Data.IsPlayer) ? (this.Owner as EnemyManager).AIs[RayIndex].GunPosition.up : this.Owner.myT.up);
			if (!this.Owner.Data.IsPlayer && DataPlayer.i.SpecialSkill.IsFiringSpecial && DataPlayer.i.SpecialSkill.ShieldIsEnabled)
			{
				magnitude -= this.ShieldRoundedRadius / 2f;
			}
			UnityEngine.Vector3 forward = position + direction * magnitude;
			this.ShootingHits[RayIndex][i].Relocate(forward);
			this.ShootingHits[RayIndex][i].ScaleTo(this.LaserHitSize * this.LaserLerpScale);
		}
		origin.ScaleTo(this.LaserOriginSize * this.LaserLerpScale);
		// A hidden ray gets zero scale; no hit or a piercing beam keeps the full default length;
		// otherwise y becomes minus the distance to the farthest hit. For example, an enemy hit 80
		// units away with the player's shield up and ShieldRoundedRadius 10 gives y = -75.
		UnityEngine.Vector3 localScale = ((!showLaserRay) ? new UnityEngine.Vector3(0f, 0f, 0f) : ((!(farthestHit != UnityEngine.Vector3.zero) || this.LaserPierces) ? new UnityEngine.Vector3(this.LaserRaySize.x * this.LaserLerpScale, this.LaserRaySize.y, this.LaserRaySize.z * this.LaserLerpScale) : new UnityEngine.Vector3(this.LaserRaySize.x * this.LaserLerpScale, -1f * ((farthestHit - position).magnitude - ((this.Owner.Data.IsPlayer || !DataPlayer.i.SpecialSkill.IsFiringSpecial || !DataPlayer.i.SpecialSkill.ShieldIsEnabled) ? 0f : (this.ShieldRoundedRadius / 2f))), this.LaserRaySize.z * this.LaserLerpScale)));
		ray.ScaleTo(localScale);
	}

	private void UpdateShields()
	{
		if (!this.IsExtra && PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldAtraction))
		{
			this.AtractBullets(false);
		}
	}

	/// <summary>
	/// Walks EnemyBullets from the end, steering each toward or, when inverted, away from this
	/// object.
	/// </summary>
	private void AtractBullets(bool invertDirection)
	{
		UnityEngine.Vector3 position = base.transform.position;
		for (int i = PanelData<DataStage>.i.EnemyBullets.Count - 1; i >= 0; i--)
		{
			PanelData<DataStage>.i.EnemyBullets[i].RotateAndSpeedUp(position, invertDirection);
		}
	}

	/// <summary>
	/// Compares squared distances, so the 1000000 start means hits beyond 1000 units are never
	/// picked. If none qualifies, a default hit with a null collider is returned, which
	/// ApplyLaserDamage skips.
	/// </summary>
	private static UnityEngine.RaycastHit[] ClosestSingleHit(UnityEngine.Vector3 origin, UnityEngine.RaycastHit[] laserHits)
	{
		float closestSqrDistance = 1000000f;
		UnityEngine.RaycastHit raycastHit = default(UnityEngine.RaycastHit);
		for (int i = 0; i < laserHits.Length; i++)
		{
			float sqrMagnitude = (laserHits[i].point - origin).sqrMagnitude;
			if (sqrMagnitude < closestSqrDistance)
			{
				closestSqrDistance = sqrMagnitude;
				raycastHit = laserHits[i];
			}
		}
		return new UnityEngine.RaycastHit[1] { raycastHit };
	}

	/// <summary>
	/// A zero launchPosition means the bullet starts at the owner's position.
	/// </summary>
	public void MakeCounter(UnityEngine.Vector3 launchPosition, bool randomMediumPoint)
	{
		this.StartCoroutine(this.MakeDeferedCounter(launchPosition, randomMediumPoint));
	}

	/// <summary>
	/// Targets a random enemy in the game area, or with none, flies to the middle point raised 100
	/// on y. The flight ends when time drops to 0.01, the bullet is within 1 unit of the original
	/// destination, or the target is lost to zero ShieldResistance or a missing transform. A hit
	/// adds energy for players and may bounce; a miss zeroes AutoShootTimeLeft.
	/// </summary>
	public System.Collections.IEnumerator MakeDeferedCounter(UnityEngine.Vector3 launchPosition, bool randomMediumPoint)
	{
		EnemyManager targetEnemy = PanelData<DataStage>.i.GetRandomEnemyInsideGameArea();
		bool hasTarget = true;
		bool hasLostTarget = false;
		UnityEngine.Vector3 destination = UnityEngine.Vector3.zero;
		if (targetEnemy == null)
		{
			hasTarget = false;
		}
		UnityEngine.Vector3 startPosition = this.Owner.myT.position;
		if (launchPosition != UnityEngine.Vector3.zero)
		{
			startPosition = launchPosition;
		}
		laserDirection *= -1f;
		// Without randomMediumPoint the curve bends to the owner's alternating side; with it, the
		// middle point is a random XY offset from the start.
		UnityEngine.Vector3 middlePosition = ((!randomMediumPoint) ? (this.Owner.myT.position + this.Owner.myT.right * (this.CounterStepDistance + UnityEngine.Random.Range(0f, this.CounterStepRandomDistance)) * HelperLaser.laserDirection) : (startPosition + this.randomXYOffset(this.multishootHommingOffset)));
		if (!hasTarget)
		{
			destination = middlePosition;
			destination.y += 100f;
		}
		else
		{
			destination = targetEnemy.myT.position;
		}
		// Flight time scales with the distance from the start: 200 units with CounterTime 0.2 and
		// CounterDistanceForTime 100 gives 0.4 s.
		float proportionalCounterTime = this.getHomingRemainingTime(startPosition, destination);
		// If start and destination coincide, the time is zero and the flight loop is skipped.
		float lifeLeft = proportionalCounterTime;
		if (this.IsFiringSpecial && this.DamageIsEnabled)
		{
			if (this.toggledHomingSound)
			{
				PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredMultiSpecial);
				this.toggledHomingSound = !this.toggledHomingSound;
			}
			else
			{
				this.toggledHomingSound = !this.toggledHomingSound;
			}
		}
		else
		{
			PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredHoming);
		}
		SwarmItem homingBullet = ((this.Owner.Data.IsPlayer && this.IsFiringSpecial) ? PanelData<DataCache>.i.PlayerBullets.ActivateItem((int)DataCache.PlayerBulletType.MultiShoot) : PanelData<DataCache>.i.PlayerBullets.ActivateItem((int)DataCache.PlayerBulletType.Homing));
		PlayerHomingBullet bullet = homingBullet as PlayerHomingBullet;
		UnityEngine.Transform bulletTransform = bullet.transform;
		bulletTransform.position = startPosition;
		bulletTransform.rotation = (this.Owner as DataPlayer).GunPosition.rotation;
		bullet.myTrail.SetActiveRecursively(true);
		UnityEngine.Vector3 newPosition = UnityEngine.Vector3.zero;
		UnityEngine.Transform enemyTransform = null;
		if (targetEnemy != null)
		{
			enemyTransform = targetEnemy.myT;
		}
		while (lifeLeft > 0.01f && !((destination - newPosition).sqrMagnitude <= 1f) && !hasLostTarget)
		{
			lifeLeft -= PanelData<DataStage>.i.ElapsedTime;
			if (hasTarget && (targetEnemy.Data.ShieldResistance <= 0f || enemyTransform == null) && !hasLostTarget)
			{
				hasLostTarget = true;
				continue;
			}
			// Progress runs from 0 to 1 as lifeLeft drains, and the end point follows the enemy's
			// current position.
			newPosition = iTween.PointOnPath(new UnityEngine.Vector3[3]
			{
				startPosition,
				middlePosition,
				hasTarget ? enemyTransform.position : destination
			}, 1f - lifeLeft / proportionalCounterTime);
			bulletTransform.position = newPosition;
			yield return new UnityEngine.WaitForEndOfFrame();
		}
		if (hasTarget && targetEnemy.Data.ShieldResistance > 0f)
		{
			// Damage is AmmoDamage × (1 + CriticalDamage), times 1.5 for special shots with
			// MultiDamage: 10 with 0.5 critical gives 15, then 22.5.
			targetEnemy.applyHit((this.Owner.Data.AmmoDamage + this.Owner.Data.AmmoDamage * this.Owner.Data.CriticalDamage) * ((this.IsFiringSpecial && PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.MultiDamage)) ? 1.5f : 1f), bulletTransform.position, false);
			if (this.Owner.Data.IsPlayer)
			{
				DataPlayer.i.addEnergy();
			}
			this.processBounceChance(bulletTransform.position);
		}
		else
		{
			DataPlayer.i.AutoShootTimeLeft = 0f;
		}
		EffectSprite effect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.BulletImpact) as EffectSprite;
		effect.Reset(bulletTransform.position);
		// The trail stays visible for 2 s before the bullet returns to the pool.
		yield return new UnityEngine.WaitForSeconds(2f);
		bullet.myTrail.SetActiveRecursively(false);
		homingBullet.Kill();
	}

	private float getHomingRemainingTime(UnityEngine.Vector3 startPosition, UnityEngine.Vector3 destination)
	{
		return this.CounterTime * ((destination - startPosition).magnitude / this.CounterDistanceForTime);
	}

	/// <summary>
	/// X and Y are each drawn from [-max, max] and Z is zero.
	/// </summary>
	private UnityEngine.Vector3 randomXYOffset(float maxXYOffset)
	{
		return new UnityEngine.Vector3(UnityEngine.Random.Range(-maxXYOffset, maxXYOffset), UnityEngine.Random.Range(-maxXYOffset, maxXYOffset), 0f);
	}

	/// <summary>
	/// With MultiBounce, a roll of 0.33 or less (about one in three) launches another shot from the
	/// hit point, and each bounced hit rolls again.
	/// </summary>
	private void processBounceChance(UnityEngine.Vector3 hitPoint)
	{
		if (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.MultiBounce))
		{
			float roll = UnityEngine.Random.Range(0f, 1f);
			if (roll <= 0.33f)
			{
				this.MakeCounter(hitPoint, true);
			}
		}
	}
}
