/*
 * Central holder for the stage's object pools and enemy spawners, plus the enums that number
 * enemies, bullets, effects and bonuses. UpdateData initializes the five SwarmItemManager pools,
 * and FrameUpdate advances them in the same order each frame. StartSpawning and StopSpawning drive
 * the Spawners array. The clear, kill and visibility methods walk the live bullet and enemy lists
 * of the instance reached through PanelData<DataStage>.i, rather than these pools directly.
 */
using UnityEngine;

public class DataCache : PanelData<DataCache>
{

	/// <summary>
	/// Values run from zero in declaration order. Each tier has three consecutive entries and boss
	/// groups 1 to 4 have four each, so inserting a member shifts every later value.
	/// </summary>
	public enum EnemyType
	{
		Tier1A, Tier1B, Tier1C, // ez
		Tier2A, Tier2B, Tier2C, // ez
		Tier3A, Tier3B, Tier3C, // ez
		Tier4A, Tier4B, Tier4C, // Mid ez
		Tier5A, Tier5B, Tier5C, // Mid ez
		Tier6A, Tier6B, Tier6C, // Mid
		Tier7A, Tier7B, Tier7C, // Mid
		Tier8A, Tier8B, Tier8C, // Hard
		BOSS_1A, BOSS_1B, BOSS_1C, BOSS_1S,
		BOSS_2A, BOSS_2B, BOSS_2C, BOSS_2S, 
		BOSS_3A, BOSS_3B, BOSS_3C, BOSS_3S, 
		BOSS_4A, BOSS_4B, BOSS_4C, BOSS_4S, 
		BOSS_5,
		AsteroidLargeBoostA,
		AsteroidLargeBoostB,
		AsteroidLargeMoneyA,
		AsteroidLargeMoneyB,
		AsteroidMediumBoostA,
		AsteroidMediumMoneyA,
		AsteroidSmallBoostA,
		AsteroidSmallBoostB,
		AsteroidSmallMoneyA,
		AsteroidSmallMoneyB
	}

	public enum EnemyBulletType
	{
		Gun,
		GunCurved,
		GunStrong_RETIRED,
		GunStrongCurved,
		Rebound,
		RotFull,
		RotFullChaser,
		RotFullCurved,
		RotFullInstant,
		RotSimple,
		RotSimpleChaser,
		RotSimpleCurved,
		RotSimpleInstant,
		RouletteMulti,
		RouletteMultiChaser,
		RouletteMultiCurved,
		RouletteMultiInstant,
		RouletteSimple,
		RouletteSimpleChaser,
		RouletteSimpleCurved,
		RouletteSimpleInstant,
		Shootgun,
		ShootgunCurved,
		ShootgunStrong,
		ShootgunStrongCurved,
		BossStarMissle,
		GunCharged,
		Random
	};

	/// <summary>
	/// This hand-kept subset of EnemyBulletType leaves out members such as Random and
	/// GunStrong_RETIRED. A new bullet type is not included until it is added here.
	/// </summary>
	public static EnemyBulletType[] AvaliableBullets = new EnemyBulletType[]
	{
		EnemyBulletType.Gun,
		EnemyBulletType.GunCharged,
		EnemyBulletType.RotFull,
		EnemyBulletType.RotFullChaser,
		EnemyBulletType.RotFullCurved,
		EnemyBulletType.RotFullInstant,
		EnemyBulletType.RotSimple,
		EnemyBulletType.RotSimpleChaser,
		EnemyBulletType.RotSimpleCurved,
		EnemyBulletType.RouletteMulti,
		EnemyBulletType.Shootgun,
		EnemyBulletType.ShootgunCurved,
	};

	public enum PlayerBulletType
	{
		StraightNormal,
		StraightCritical,
		Homing,
		MultiShoot,
		CurvedCritical
	}

	public enum EffectType
	{
		// Deth effects
		Explosion_Enemy,
		Explosion_Enemy_Elite,
		Explosion_Enemy_Boss,
		Explosion_Player,

		// Player shoorting effects
		Player_Shooting_Effect_Slow,
		Player_Shooting_Effect_Normal,
		Player_Shooting_Effect_Fast,		

		// Impacts
		BulletImpact,
		BulletImpactCritical,

		BulletPlayerImpact,
		BulletPlayerShieldImpact,

		// Took Objects
		TookCoin,
		TookCoinElite,
		TookCoinBoss,
		TookBoost,

		// Trails
		TrailElite,
		TrailBoss,

		// Laser effects
		PlayerLaserHitPoint,
		PlayerLaserRay,
		PlayerLaserShootPoint,

		// Shield
		PlayerShield,
		PlayerShieldHeal,
		PlayerShieldAtractor,
		PlayerShieldAtractorEnd,
		PlayerShieldCounter,
		PlayerShieldExtra,

		// Laser effects
		EnemyLaserHitPoint,
		EnemyLaserRay,
		EnemyLaserShootPoint,
		EnemyTeleportStart,
		EnemyTeleportEnd,

		StatusChangeBoss,

		Text1Coin,
		Text10Coins,
		Text100Coins,
		TextBonusCritical,
		TextBonusEnergy,
		TextBonusLife,
		TextBonusShooting,
		TextBonusWeapon,
		TextFullPowerup,

		PlayerMultiShootPoint,

		TextFreeAis,
		TextInvulnerable,
		TextVulnerable,
		TextPowerUp,
		PlayerChargedEffect,
		TextFinishIt,

		WarningBigger,
		Explosion,
		EnemyBigExplosion,
		EnemyMediumExplosion,
		EnemySmallExplosion,

		/// <summary>
		/// These aliases reuse existing values rather than adding slots; for example,
		/// ExplosionComic has the same value as Explosion_Enemy.
		/// </summary>
		EffectLoopEliteTrail = TrailElite,
		EffectLoopBossTrail = TrailBoss,
		ExplosionComic = Explosion_Enemy,
		ExplosionCrossElite = Explosion_Enemy_Elite,
		ExplosionOneShootBoss = Explosion_Enemy_Boss
	}

	// These index the same Effects pool as EffectType, after its last slot.
	public enum EffectNames
	{
		LargeExplosion = (int)EffectType.EnemySmallExplosion + 1,
		BoltTrack,
		Quasar,
		Implosion
	}

	public enum ComplexUIEffects
	{
		/// <summary>
		/// Numbering continues after EffectNames.Implosion, so these follow EffectNames in the same
		/// sequence, and extending EffectType or EffectNames moves them.
		/// </summary>
		vzzzzhhh_startsDefenseMode = (int)EffectNames.Implosion + 1,
		vzzzzhhh_endsDefenseMode,
		vzzzzhhh_apartsTwoParts,
		dragon_bossChangedState
	}

	public enum BonusType
	{
		Coin,
		EliteCoin,
		BossCoin,
		AmmoBoost,
		EngineBoost,
		OLBoost,
		ShootingBoost,
		WeaponBoost,
		FullPowerUp,
		vzzzzhhh_BigBoost,
		vzzzzhhh_BigMoney,
		vzzzzhhh_MediumMoney,
		vzzzzhhh_SmallMoney,

		/// <summary>
		/// The aliases add no new values, so a switch on BonusType cannot list an alias and its
		/// original as separate cases.
		/// </summary>
		SpriteAmmo = AmmoBoost,
		SpriteEngine = EngineBoost,
		SpriteOverload = OLBoost,
		SpriteShooting = ShootingBoost,
		SpriteWeapon = WeaponBoost,
		BossBonus = FullPowerUp
	}

	public SwarmItemManager PlayerBullets;
	public SwarmItemManager Effects;
	public SwarmItemManager EnemyBullets;
	public SwarmItemManager Enemies;
	public SwarmItemManager Bonus;

	
	public Spawner[] Spawners;

	public override void UpdateData()
	{
		PlayerBullets.Initialize();
		Effects.Initialize();
		EnemyBullets.Initialize();
		Enemies.Initialize();
		Bonus.Initialize();
	}

	public void FrameUpdate()
	{	
		PlayerBullets.FrameUpdate();
		Effects.FrameUpdate();
		EnemyBullets.FrameUpdate();
		Enemies.FrameUpdate();
		Bonus.FrameUpdate();
	}

	/// <summary>
	/// Caps the number of spawners left running; only spawners whose Data.IsActive is true after
	/// starting count toward it.
	/// </summary>
	private const int BASE_MAX_ACTIVE_SPAWNERS = 8; 
	public void StartSpawning()
	{
		int activeSpawners = 0;
		// Each spawner is first activated. While the count is under the cap, the spawner is
		// started and kept only if its Data.IsActive is then true; otherwise it is deactivated.
		// Once eight are active, the rest are deactivated without being started. Example: with ten
		// spawners all reporting active, the first eight run and the last two are switched off. If
		// the third reported inactive, spawners one to nine except the third would run.
		for (int i = 0; i < Spawners.Length; i++) {
			Spawners[i].gameObject.SetActiveRecursively(true);
			if( activeSpawners < BASE_MAX_ACTIVE_SPAWNERS ) {
				Spawners[i].StartSpawning();
				if (Spawners[i].Data.IsActive) {
					activeSpawners++;
				} else { 
					Spawners[i].gameObject.SetActiveRecursively(false);
				}
			} else {
				Spawners[i].gameObject.SetActiveRecursively(false);
			}
		}		
	}

	public void StopSpawning()
	{
		// Calls StopSpawning on every spawner in the array, including those that StartSpawning
		// switched off or never started.
		for (int i = 0; i < Spawners.Length; i++)
		{
			Spawners[i].StopSpawning();
		}
	}

	public void ClearAll()
	{
		// Enemies are cleared before bullets, and the true argument removes pickups as well as
		// hostile shots.
		ClearEnemies();
		ClearEnemyBullets(true);
	}

	/// <summary>
	/// Only the eight pickup kinds below are affected. Their first child MeshRenderer is shown or
	/// hidden while the object itself stays active, and all other projectiles keep their state.
	/// </summary>
	public void changeBonusVisibility(bool visible) {
		for (int i = 0; i < PanelData<DataStage>.i.EnemyBullets.Count; i++)
		{
			switch (PanelData<DataStage>.i.EnemyBullets[i].EnemyItem) 
			{
			case EnemyProyectileType.Coin:
			case EnemyProyectileType.EliteCoin:
			case EnemyProyectileType.BossCoin:
			case EnemyProyectileType.WeaponLevelBonus:
			case EnemyProyectileType.CriticalChanceBonus:
			case EnemyProyectileType.HullRecoveryBonus:
			case EnemyProyectileType.EnergyChargeBonus:
			case EnemyProyectileType.CooldownBonus:
				MeshRenderer renderer = PanelData<DataStage>.i.EnemyBullets[i].GetComponentInChildren(typeof(MeshRenderer)) as MeshRenderer;
				renderer.enabled = visible;
				break;
			default:
				break;
			}
		}
	} 

	public void ClearEnemyBullets(bool clearBonus)
	{
		// Walks from the last index down, so the unvisited indices stay valid if KillDelayed
		// removes the item from the list.
		for (int i = PanelData<DataStage>.i.EnemyBullets.Count-1; i >= 0; i--)
		{

			switch (PanelData<DataStage>.i.EnemyBullets[i].EnemyItem) 
			{
				case EnemyProyectileType.Coin:
				case EnemyProyectileType.EliteCoin:
				case EnemyProyectileType.BossCoin:
				case EnemyProyectileType.WeaponLevelBonus:
				case EnemyProyectileType.CriticalChanceBonus:
				case EnemyProyectileType.HullRecoveryBonus:
				case EnemyProyectileType.EnergyChargeBonus:
				case EnemyProyectileType.CooldownBonus:
					// Pickup kinds survive unless clearBonus is true; every other projectile type
					// falls to default and is always killed.
					if (clearBonus) {
						PanelData<DataStage>.i.EnemyBullets[i].KillDelayed();
					}
				break;
				default:
					PanelData<DataStage>.i.EnemyBullets[i].KillDelayed();
					break;
			}
		}
	}

	public void ClearPlayerBullets()
	{
		for (int i = PanelData<DataStage>.i.PlayerBullets.Count -1 ; i >= 0; i--)
			PanelData<DataStage>.i.PlayerBullets[i].KillDelayed();
	}

	public void ClearEnemies()
	{
		for (int i = PanelData<DataStage>.i.EnemyList.Count -1 ; i >= 0; i--)
		{
			// The Die coroutine is started on this component, so it runs under this object and
			// stops if this GameObject is deactivated or destroyed.
			StartCoroutine(PanelData<DataStage>.i.EnemyList[i].gameObject.GetComponent<EnemyManager>().Die());
		}
	}

	public void KillEnemies()
	{
		for (int i = PanelData<DataStage>.i.EnemyList.Count - 1; i >= 0; i--)
		{
			// Unlike ClearEnemies, this calls PlayerKill directly on each enemy's EnemyManager
			// instead of starting a coroutine.
			PanelData<DataStage>.i.EnemyList[i].gameObject.GetComponent<EnemyManager>().PlayerKill();
		}
	}

	public void ChangeProyectileStatus(bool active)
	{
		// Sets the active state of every live player and enemy projectile, pickups included,
		// because these loops do no type check.
		for (int i = PanelData<DataStage>.i.PlayerBullets.Count - 1; i >= 0; i--)
			PanelData<DataStage>.i.PlayerBullets[i].gameObject.SetActiveRecursively(active);
		
		for (int i = PanelData<DataStage>.i.EnemyBullets.Count -1 ; i >= 0; i--)
			PanelData<DataStage>.i.EnemyBullets[i].gameObject.SetActiveRecursively(active);
	}
}
