/*
 * Holds the enemy attack catalogue and the coroutines that play each attack pattern. A caller
 * picks a category with GetRandomAttackSkillCategory, draws an AttackType for the enemy's tier
 * from AttackInfoHashList with GetRandomAttackSkill, can price it with GetAttackActionCost, and
 * then runs the IEnumerator that ExecuteAttack returns. ExecuteAttack maps each type onto a few
 * parameterised patterns: gun, shotgun, rotating fan or ring, curved, laser and teleport. The
 * bullet patterns spawn pooled bullets at the AI's gun through GetNewBullet, and the burst and
 * ring patterns size their volleys by stage level and difficulty through GetBulletCount. They
 * pause through AIProxy.WaitForTime, with most pauses scaled by the owner's CooldownRatio. The
 * class is static, so its tables and flag are shared by every enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Static only: there is no instance state, so the attack tables and IsExecutingSpecialSkill are
/// shared by every enemy that calls in.
/// </summary>
public static class HelperSkillAttack
{
    /// <summary>
    /// None is 0 and GunShoot is pinned to 1. Each later member takes the next value in declaration
    /// order, so inserting a member in the middle shifts the numeric value of every member after
    /// it. ExecuteAttack sends None, and any value it does not list, to GunShoot.
    /// GetAttackActionCost has no entry for None.
    /// </summary>
    public enum AttackType : int
    {
        None = 0,

        /// <summary>
        /// Straight-gun types. GunDualShoot is an attack of its own that runs GunStrongShoot. It is
        /// separate from the useDualShoot flag of ExecuteAttack, which doubles the rounds of any
        /// attack.
        /// </summary>
        GunShoot = 1,
        GunDualShoot,
        GunTripleShoot,
        GunTripleParallelShoot,

        /// <summary>
        /// Shotgun types. The two bursts size their pellet count through GetBulletCount, while
        /// ShootgunTriple always fires two side pellets, with a one-in-ten chance of a centre
        /// pellet.
        /// </summary>
        ShootgunTriple,
        ShootgunBurst,
        ShootgunStrongBurst,

        /// <summary>
        /// The Rot and Roulete members run through RotSimple or RotFull with different parameters.
        /// The Curved shoot, triple and burst members have coroutines of their own, and Laser waits
        /// on the owner's laser component.
        /// </summary>
        RotSimple,
        RotFull,
        RotSimpleDouble,
        RotFullDouble,
        RouleteSimple,
        RouleteMulti,
        Laser,
        CurvedShoot,
        CurvedTriple,
        CurvedBurst,
        CurvedRotSimple,
        CurvedRotFull,
        CurvedRotSimpleDouble,
        CurvedRotFullTriple,

        /// <summary>
        /// Chaser members pass a 1 s chase delay and Instant members pass 0.05 s, which turns on
        /// chasePlayer either way. LaserDisabling is routed to the same call as RotSimpleChaser,
        /// and LaserFan is routed to Laser.
        /// </summary>
        LaserDisabling,
        RotSimpleChaser,
        RotFullChaser,
        RotSimpleDoubleChaser,
        RotFullDoubleChaser,
        RouleteSimpleChaser,
        RouleteMultiChaser,
        RotSimpleChaserInstant,
        RotFullChaserInstant,
        RotSimpleDoubleChaserInstant,
        RotFullDoubleChaserInstant,
        RouleteSimpleChaserInstant,
        RouleteMultiChaserInstant,
        LaserFan,

        /// <summary>
        /// Teleport types jump before every pair of bullets. The chaser form makes those bullets
        /// chase the player.
        /// </summary>
        TeleportShoot,
        TeleportShootChaser,

        /// <summary>
        /// ExecuteAttack runs each synced type with the same call as a plain counterpart, or with
        /// RotFull using the synced constants. IsSyncedAttack is what tells these four apart.
        /// </summary>
        SyncedCurvedRotSimple,
        SyncedCurvedRotFullTriple,
        SyncedRotFullChaserInstant,
        SyncedRotFullTriple,
    }

    /// <summary>
    /// Inner key of AttackInfoHashList. GetRandomAttackSkillCategory rolls one of these and steps
    /// down to a weaker category when the tier lists none.
    /// </summary>
    public enum SkillCategory : int
    {
        WeakAttack = 0,
        StrongAttack,
        SpecialAttack,
    }

    #region BULLETS
    /// <summary>
    /// Upper bound that GetBulletCount clamps to, whatever the level and difficulty bonus.
    /// </summary>
    private const int BASE_MAX_BULLETS_PER_SHOOT = 30;
    #endregion // BULLETS

    #region RANDOM_ATTACK_GENERATION
    /// <summary>
    /// Cumulative cutoffs for a roll in [0, 1]: below 0.5 is weak and below 0.65 is strong.
    /// GetRandomAttackSkillCategory never compares against the special value of 1.00, because its
    /// else branch already covers the top band.
    /// </summary>
    private const float BASE_WEAK_SKILL_BASELINE = 0.5f;
    private const float BASE_STRONG_SKILL_BASELINE = 0.65f;
    private const float BASE_SPECIAL_SKILL_BASELINE = 1.00f;

    /// <summary>
    /// Values that GetRandomAttackThresshold returns for the weak, strong and special categories.
    /// </summary>
    private const float BASE_WEAK_SKILL_THRESSHOLD = 0.15f;
    private const float BASE_STRONG_SKILL_THRESSHOLD = 0.25f;
    private const float BASE_SPECIAL_SKILL_THRESSHOLD = 0.35f;
    #endregion // RANDOM_ATTACK_GENERATION

    #region CHARGE_ATTACK_GUNTRIPLESHOOT_CONSTANTS
    /// <summary>
    /// Fraction of an attack's cooldown waited after each round of a dual shot. With a 1.0 s
    /// cooldown and CooldownRatio 1, each round gets a 0.25 s gap and the full 1.0 s still follows
    /// at the end.
    /// </summary>
    private const float BASE_DUALSHOOT_COOLDOWN_MODIFIER = 0.25f;
    #endregion // CHARGE_ATTACK_GUNTRIPLESHOOT_CONSTANTS

    #region STRONG_ATTACK_TELEPORT_CONSTANTS
    /// <summary>
    /// Final cooldown of TeleportShoot, scaled by CooldownRatio like the other attacks.
    /// </summary>
    private const float BASE_TELEPORTSHOOT_COOLDOWN = 1.0f;
    /// <summary>
    /// Passed through GetBulletCount, so this is the number of jump-and-fire steps per round: 2 on
    /// Easy, or 4 plus the level bonus on Normal.
    /// </summary>
    private const int BASE_TELEPORTSHOOT_COUNT = 4;
    /// <summary>
    /// Seconds waited after each teleport pair. This pause is not multiplied by CooldownRatio.
    /// </summary>
    private const float BASE_TELEPORTSHOOT_DELAY = 2.0f;
    /// <summary>
    /// chaseTime given to every teleport bullet. Whether the bullet chases is set separately from
    /// isChaser.
    /// </summary>
    private const float BASE_TELEPORTSHOOTCHASER_DELAY = 1.0f;
    #endregion // STRONG_ATTACK_TELEPORT_CONSTANTS

    #region LESS_CHARGED_ATTACK_CONSTANTS
    /// <summary>
    /// Cooldown of GunStrongShoot, which ExecuteAttack uses for GunDualShoot.
    /// </summary>
    private const float BASE_GUNDUALSHOOT_COOLDOWN = 1.0f;
    private const float BASE_GUNDUALSHOOT_XOFFSET = 1.5f;
    #endregion // LESS_CHARGED_ATTACK_CONSTANTS

    #region CHARGED_ATTACK_CONSTANTS
    /// <summary>
    /// Cooldown after GunShoot, multiplied by the owner's CooldownRatio.
    /// </summary>
    private const float BASE_GUNSHOOT_COOLDOWN = 1.0f;

    /// <summary>
    /// GunTripleShoot timing. Two side bullets fire first, the charged centre bullet fires DELAY
    /// later, and COOLDOWN closes the attack. XOFFSET is the side distance along the gun's right
    /// axis, and TeleportShoot uses it too.
    /// </summary>
    private const float BASE_GUNTRIPLESHOOT_COOLDOWN = 1.5f;
    private const float BASE_GUNTRIPLESHOOT_XOFFSET = 2.0f;
    private const float BASE_GUNTRIPLESHOOT_DELAY = 0.5f;

    /// <summary>
    /// GunTripleParallelShoot draws a jump lasting 6 to 10 s, divided by game speed. That jump is
    /// split into SHOOTCOUNT equal intervals for its volleys.
    /// </summary>
    private const float BASE_GUNTRIPLEPARALLELSHOOT_COOLDOWN = 1.5f;
    private const float BASE_GUNTRIPLEPARALLELSHOOT_MINTIME = 6.0f;
    private const float BASE_GUNTRIPLEPARALLELSHOOT_MAXTIME = 10.0f;
    private const float BASE_GUNTRIPLEPARALLELSHOOT_SHOOTCOUNT = 3.0f;

    private const float BASE_LASER_COOLDOWN = 1.0f;
    private const float BASE_LASER_CHARGE_DURATION = 3.0f;
    private const float BASE_LASER_DURATION = 3.0f;
    private const float BASE_LASER_RADIUS = 2.0f;
    private const float BASE_LASER_LENGTH = 300.0f;

    /// <summary>
    /// CurvedShoot pair settings: side distance, initial tilt in degrees and the size of AngleStep.
    /// CurvedTriple uses these same three values, multiplied by the pair number.
    /// </summary>
    private const float BASE_CURVEDSHOOT_COOLDOWN = 1.0f;
    private const float BASE_CURVEDSHOOT_XOFFSET = 2.0f;
    private const float BASE_CURVEDSHOOT_ZANGLE = 9.0f;
    private const float BASE_CURVEDSHOOT_ZANGLESPEED = 50.0f;

    /// <summary>
    /// CurvedTriple takes COUNT as its number of pairs, DELAY as the pause between pairs and
    /// COOLDOWN as its closing wait.
    /// </summary>
    private const float BASE_CURVEDTRIPLE_COOLDOWN = 1.5f;
    private const float BASE_CURVEDTRIPLE_XOFFSET = 1.0f;
    private const float BASE_CURVEDTRIPLE_ZANGLE = 6.0f;
    private const float BASE_CURVEDTRIPLE_ZANGLESPEED = 40.0f;
    private const int BASE_CURVEDTRIPLE_COUNT = 3;
    private const float BASE_CURVEDTRIPLE_DELAY = 0.3f;

    /// <summary>
    /// CurvedBurst settings: the cooldown, a tilt range of ±MAXANGLE, the ratio that turns each
    /// tilt into an opposite curve speed, and the base pellet count fed to GetBulletCount.
    /// </summary>
    private const float BASE_CURVEDBURST_COOLDOWN = 1.5f;
    private const float BASE_CURVEDBURST_MAXANGLE = 45.0f;
    private const float BASE_CURVEDBURST_ZANGLESPEED_RATIO = 1.3f;
    private const int BASE_CURVEDBURST_COUNT = 4;
    private const float BASE_CURVEDBURST_COUNT_PER_LEVEL = 0.2f;

    /// <summary>
    /// Size of AngleStep for curve bullets spawned by RotSimple and RotFull. The sign comes from
    /// which side of zero the start angle lies on.
    /// </summary>
    private const float BASE_CURVEDROTSIMPLE_ZANGLESPEED = 25.0f;
    private const float BASE_CURVEDROTFULL_ZANGLESPEED = 25.0f;

    private const float BASE_LASERDISABLING_DURATION = 0.1f;

    public const float BASE_LASERFAN_ROTMAXSPEED = 20.0f;

    /// <summary>
    /// MAXANGLE (180) offsets the start angle in RotFull and sets the sweep width in RotSimple.
    /// OFFSET is the spawn radius around the gun. COMPLETE_ANGLE (360) is divided into ring-to-ring
    /// steps and gaps within a ring. DELAY is the ring pause that several ExecuteAttack cases pass
    /// in.
    /// </summary>
    private const float BASE_ROTFULL_COOLDOWN = 2.0f;
    private const int BASE_ROTFULL_COUNT = 10;
    private const float BASE_ROTFULL_COUNT_INCREASE = 0.25f;
    private const float BASE_ROTFULL_DELAY = 0.35f;
    private const float BASE_ROTFULL_MAXANGLE = 180.0f;
    private const float BASE_ROTFULL_OFFSET = 2.5f;
    private const float BASE_ROTFULL_COMPLETE_ANGLE = 360.0f;

    /// <summary>
    /// Ring count and ring pause used by SyncedRotFullTriple.
    /// </summary>
    private const int BASE_SYNCEDROTFULL_COUNT = 7;
    private const float BASE_SYNCEDROTFULL_COUNT_INCREASE = 0.25f;
    private const float BASE_SYNCEDROTFULL_DELAY = 0.15f;

    /// <summary>
    /// RotSimple settings. COUNT goes through GetBulletCount, DELAY is the pause after each bullet,
    /// MAXANGLE (90) places the first bullet on one side, and OFFSET is the spawn radius.
    /// </summary>
    private const float BASE_ROTSIMPLE_COOLDOWN = 2.0f;
    private const int BASE_ROTSIMPLE_COUNT = 5;
    private const float BASE_ROTSIMPLE_COUNT_INCREASE = 0.25f;
    private const float BASE_ROTSIMPLE_DELAY = 0.1f;
    private const float BASE_ROTSIMPLE_MAXANGLE = 90.0f;
    private const float BASE_ROTSIMPLE_OFFSET = 1.5f;

    /// <summary>
    /// Multi-roulette settings: COUNT rings of SUDDEN bullets each, spaced 360/SUDDEN degrees
    /// apart, with DELAY between rings. BASE_ROULETE_SUDDEN sets the ring size of the single-ring
    /// roulettes.
    /// </summary>
    private const int BASE_ROULETEMULTI_COUNT = 3;
    private const int BASE_ROULETEMULTI_SUDDEN = 9;
    private const float BASE_ROULETEMULTI_DELAY = 0.15f;
    private const float BASE_ROULETEMULTI_LONGDELAY = 0.5f;

    private const int BASE_ROULETE_COUNT = 1;
    private const int BASE_ROULETE_SUDDEN = 12;

    /// <summary>
    /// Shotgun bursts spread pellets at random over ±MAXANGLE. The strong burst doubles the base
    /// count before GetBulletCount.
    /// </summary>
    private const float BASE_SHOOTGUNBURST_COOLDOWN = 2.0f;
    private const float BASE_SHOOTGUNBURST_MAXANGLE = 70.0f;
    private const int BASE_SHOOTGUNBURST_COUNT = 4;
    private const float BASE_SHOOTGUNBURST_COUNT_PER_LEVEL = 0.2f;

    private const float BASE_SHOOTGUNSTRONGBURST_COOLDOWN = 2.0f;
    private const float BASE_SHOOTGUNSTRONGBURST_MAXANGLE = 90.0f;
    private const float BASE_SHOOTGUNSTRONGBURST_COUNT_INCREASE = 2.0f;

    /// <summary>
    /// ShootgunTriple places its side bullets XOFFSET along the gun's right axis and tilts them
    /// ZANGLE degrees, one each way.
    /// </summary>
    private const float BASE_SHOOTGUNTRIPLE_COOLDOWN = 2.0f;
    private const float BASE_SHOOTGUNTRIPLE_XOFFSET = 2.0f;
    private const float BASE_SHOOTGUNTRIPLE_ZANGLE = 9.0f;

    /// <summary>
    /// Chase delays for the chaser types that are not Instant. ExecuteAttack passes 0.05 for the
    /// Instant ones instead.
    /// </summary>
    private const float BASE_ROTSIMPLECHASER_DELAY = 1.0f;
    private const float BASE_ROTFULLCHASER_DELAY = 1.0f;
    private const float BASE_ROTSIMPLEDOUBLECHASER_DELAY = 1.0f;
    private const float BASE_ROTFULLDOUBLECHASER_DELAY = 1.0f;
    private const float BASE_ROULETESIMPLECHASER_DELAY = 1.0f;
    private const float BASE_ROULETEMULTICHASER_DELAY = 1.0f;
    #endregion // CHARGED_ATTACK_CONSTANTS

    /// <summary>
    /// Public static flag, so a single value is shared by every enemy.
    /// </summary>
    public static bool IsExecutingSpecialSkill = false;

    #region ATTACK_WORKFLOW_COMPILATION
    /// <summary>
    /// Attack table keyed by tier, then by category, holding the candidate attacks. A null list
    /// means the tier has no attack in that category, and GetRandomAttackSkillCategory steps from
    /// special to strong to weak past nulls. Every weak list here is non-null, and that fallback
    /// depends on it. A tier missing from the outer dictionary makes every lookup throw
    /// KeyNotFoundException. Picks are uniform over a list, so listing an attack twice in one list
    /// doubles its chance.
    /// </summary>
    private static Dictionary<AIProxy.EnemyTierType, Dictionary<SkillCategory, List<AttackType>>> AttackInfoHashList = new Dictionary<AIProxy.EnemyTierType, Dictionary<SkillCategory, List<AttackType>>>()
    {
        {
            AIProxy.EnemyTierType.Dropper,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.GunShoot } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.GunTripleParallelShoot } }
            }
        },
        {
            AIProxy.EnemyTierType.DropperElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.GunShoot } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.GunShoot, AttackType.GunDualShoot } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.GunTripleParallelShoot } }
            }
        },
        {
            AIProxy.EnemyTierType.GunGrunt,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.GunShoot } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.GunShoot, AttackType.GunTripleShoot } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.GunTripleParallelShoot, AttackType.CurvedShoot } }
            }
        },
        {
            AIProxy.EnemyTierType.Taxi,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.ShootgunTriple } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.ShootgunBurst } }
            }
        },
        {
            AIProxy.EnemyTierType.BodyGuard,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.ShootgunTriple } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.ShootgunBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.ShootgunStrongBurst } }
            }
        },
        {
            AIProxy.EnemyTierType.BodyGuardElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.ShootgunTriple } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.ShootgunBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.ShootgunStrongBurst, AttackType.CurvedBurst } }
            }
        },
        {
            AIProxy.EnemyTierType.HighClassArsenal,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotSimple} },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotFullDouble } }
            }
        },
        {
            AIProxy.EnemyTierType.PistoleroElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotSimple} },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.RotSimpleDouble } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotFullDouble } }
            }
        },
        {
            AIProxy.EnemyTierType.BoomBoomElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotSimple} },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.RotFull } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotFullDouble, AttackType.RotFullDoubleChaserInstant } }
            }
        },
        {
            AIProxy.EnemyTierType.Turret,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedShoot } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.Cannon,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedShoot } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple} },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.Citan,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedShoot, AttackType.CurvedTriple } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.RotFullChaserInstant, AttackType.CurvedTriple } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.CurvedBurst, AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.PylonElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotSimple, AttackType.RotSimpleDouble } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.WorkerElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotSimple, AttackType.RotSimpleDouble } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.RouleteSimpleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.LaserFan, AttackType.RouleteMulti } }
            }
        },
        {
            AIProxy.EnemyTierType.CollectorElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotSimple, AttackType.RotSimpleDouble } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.RouleteMulti, AttackType.RouleteSimpleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.LaserFan, AttackType.RouleteMultiChaserInstant } }
            }
        },
        {
            AIProxy.EnemyTierType.SecretPolice,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RouleteSimple} },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RouleteMultiChaserInstant } }
            }
        },
        {
            AIProxy.EnemyTierType.SecretPoliceElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RouleteSimple} },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.RouleteMulti } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RouleteMultiChaserInstant } }
            }
        },
        {
            AIProxy.EnemyTierType.TacticalAgent,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RouleteSimple } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.RouleteMulti } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RouleteMultiChaserInstant } }
            }
        },
        {
            AIProxy.EnemyTierType.Judge,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedShoot } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.CurvedBurst } }
            }
        },
        {
            AIProxy.EnemyTierType.EliteHunter,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedShoot } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.CurvedBurst, AttackType.CurvedRotFull, AttackType.TeleportShootChaser } }
            }
        },
        {
            AIProxy.EnemyTierType.MegaShield,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedShoot } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedRotSimpleDouble, AttackType.TeleportShootChaser } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.CurvedBurst, AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple } }
            }
        },
        {
            AIProxy.EnemyTierType.Bringer,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.ShootgunTriple, AttackType.CurvedShoot, AttackType.RotSimple, AttackType.RouleteSimple } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.ShootgunStrongBurst, AttackType.CurvedRotFull, AttackType.RotFull, AttackType.RouleteMulti, AttackType.TeleportShootChaser } }
            }
        },
        {
            AIProxy.EnemyTierType.DroneElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.ShootgunTriple, AttackType.CurvedShoot, AttackType.RotSimple, AttackType.RouleteSimple } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.ShootgunBurst, AttackType.CurvedTriple, AttackType.RotSimpleDouble, AttackType.RouleteSimpleChaser, AttackType.TeleportShootChaser } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.ShootgunStrongBurst, AttackType.CurvedRotFull, AttackType.RotFull, AttackType.RouleteMulti } }
            }
        },
        {
            AIProxy.EnemyTierType.BladeMaster,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.ShootgunTriple, AttackType.RotSimple, AttackType.RouleteSimple } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.ShootgunBurst, AttackType.CurvedTriple, AttackType.RotSimpleDouble, AttackType.RouleteSimpleChaser, AttackType.TeleportShootChaser } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.RotFull, AttackType.RouleteMulti, AttackType.ShootgunStrongBurst, AttackType.CurvedRotFullTriple, AttackType.RotFullDouble, AttackType.RouleteMultiChaserInstant } }
            }
        },
        {
            AIProxy.EnemyTierType.ComandoAlpha,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedBurst, AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.RouleteMulti } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RouleteSimpleChaserInstant, AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.Challenger,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst  } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.CurvedBurst, AttackType.RouleteSimpleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RouleteMulti, AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.NormalSoldier,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst  } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.RouleteMulti } }
            }
        },
        {
            AIProxy.EnemyTierType.RankedSoldier,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst  } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.CurvedBurst, AttackType.CurvedTriple, AttackType.Laser } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RouleteMulti, AttackType.LaserFan } }
            }
        },
        {
            AIProxy.EnemyTierType.Thug,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst  } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.RouleteMulti, AttackType.CurvedBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.RouleteMulti } }
            }
        },
        {
            AIProxy.EnemyTierType.ThugElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst  } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.RouleteMulti } }
            }
        },
        {
            AIProxy.EnemyTierType.Gunslinger,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst  } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedBurst, AttackType.RouleteSimple, AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RouleteMultiChaserInstant, AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.SyncedSoldier,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.SyncedCurvedRotSimple } }
            }
        },
        {
            AIProxy.EnemyTierType.SyncedSoldierElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedRotSimple, AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.SyncedCurvedRotFullTriple } }
            }
        },
        {
            AIProxy.EnemyTierType.Marksman,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.GunTripleParallelShoot, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.MarksmanElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.Veteran,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble } }
            }
        },
        {
            AIProxy.EnemyTierType.VeteranElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble, AttackType.LaserFan } }
            }
        },
        {
            AIProxy.EnemyTierType.Sergeant,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble, AttackType.CurvedRotFull } }
            }
        },
        {
            AIProxy.EnemyTierType.SergeantElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble, AttackType.CurvedRotFull } }
            }
        },
        {
            AIProxy.EnemyTierType.Captain,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble, AttackType.LaserFan } }
            }
        },
        {
            AIProxy.EnemyTierType.CaptainElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.ShootgunBurst, AttackType.RotSimpleChaser } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble, AttackType.CurvedRotFull } }
            }
        },
        {
            AIProxy.EnemyTierType.Commander,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedTriple, AttackType.CurvedBurst, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.RotFullDouble, AttackType.CurvedRotFull, AttackType.RotFullChaser } }
            }
        },
        {
            AIProxy.EnemyTierType.Gunner,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.CurvedTriple, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedBurst, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.Brawler,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.ShootgunTriple } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, null }
            }
        },
        {
            AIProxy.EnemyTierType.BrawlerElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.ShootgunTriple } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, null }
            }
        },
        {
            AIProxy.EnemyTierType.GunnerElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.CurvedTriple, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedBurst, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.Bouncer,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.ShootgunTriple, AttackType.CurvedTriple } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, null }
            }
        },
        {
            AIProxy.EnemyTierType.BouncerElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.ShootgunTriple, AttackType.CurvedTriple } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, null }
            }
        },
        {
            AIProxy.EnemyTierType.HeavyGunner,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.CurvedTriple, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedBurst, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.RotSimpleDouble, AttackType.RouleteMulti, AttackType.CurvedRotFullTriple, AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.Bruiser,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.ShootgunTriple, AttackType.CurvedTriple, AttackType.RotSimpleChaserInstant } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RouleteSimple } },
                { SkillCategory.SpecialAttack, null }
            }
        },
        {
            AIProxy.EnemyTierType.BruiserElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.ShootgunTriple, AttackType.CurvedTriple, AttackType.RotSimpleChaserInstant } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RouleteSimple } },
                { SkillCategory.SpecialAttack, null }
            }
        },
        {
            AIProxy.EnemyTierType.SyncedCommander,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotSimple, AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.ShootgunBurst } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedBurst, AttackType.RotSimpleDouble, AttackType.ShootgunStrongBurst } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.SyncedCurvedRotFullTriple, AttackType.RouleteMulti, AttackType.LaserFan, AttackType.CurvedRotSimple, AttackType.CurvedRotFullTriple } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierTwo,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RouleteSimple, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotSimple, AttackType.RotSimpleChaserInstant } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierTwoElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RouleteSimple, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotSimple, AttackType.RotSimpleChaserInstant } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierThree,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierThreeElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierThreeSynced,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.SyncedCurvedRotSimple } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierFour,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble, AttackType.RouleteSimple, AttackType.RouleteMulti } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierFourSynced,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.SyncedCurvedRotSimple } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierFourElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.SyncedRotFullTriple, AttackType.SyncedCurvedRotSimple } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierFive,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble, AttackType.RouleteSimple, AttackType.RouleteMulti } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.Laser, AttackType.RouleteMultiChaserInstant, AttackType.RouleteSimpleChaserInstant } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierFiveSynced,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble, AttackType.RouleteSimple, AttackType.RouleteMulti } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.SyncedCurvedRotSimple, AttackType.RouleteMultiChaserInstant, AttackType.RouleteSimpleChaserInstant } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierFiveElite,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotSimpleDouble, AttackType.RouleteSimple, AttackType.RouleteMulti } },
                { SkillCategory.StrongAttack, new List<AttackType>() { AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.CurvedRotSimpleDouble, AttackType.RotFullChaserInstant, AttackType.RotFullDoubleChaserInstant, AttackType.RotSimpleDoubleChaserInstant } },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.SyncedRotFullChaserInstant, AttackType.RouleteMultiChaserInstant, AttackType.RouleteSimpleChaserInstant } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierThreeLeader,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotSimpleChaser, AttackType.RotFull, AttackType.RotFullDouble, AttackType.RotFullChaserInstant  } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.Laser } }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierFourLeader,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotSimpleChaser, AttackType.RotFull, AttackType.RotFullDouble, AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, null }
            }
        },
        {
            AIProxy.EnemyTierType.EnforcerTierFiveLeader,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotSimpleChaser, AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple, AttackType.RouleteSimple, AttackType.RouleteMulti  } },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, null }
            }
        },
        {
            AIProxy.EnemyTierType.Boss_1,
            new Dictionary<SkillCategory, List<AttackType>>()
            {
                { SkillCategory.WeakAttack, new List<AttackType>() { AttackType.RotSimpleChaser, AttackType.RotSimpleChaserInstant, AttackType.CurvedBurst,
                AttackType.CurvedRotSimpleDouble, AttackType.CurvedRotSimple, AttackType.CurvedRotFull, AttackType.CurvedRotFullTriple,
                AttackType.RotFull, AttackType.RotFullChaser, AttackType.RotFullChaserInstant, AttackType.RotFullDouble, AttackType.RotFullDoubleChaserInstant,
                AttackType.RouleteSimple, AttackType.RouleteMulti, AttackType.RouleteMultiChaserInstant, AttackType.RouleteSimpleChaserInstant} },
                { SkillCategory.StrongAttack, null },
                { SkillCategory.SpecialAttack, new List<AttackType>() { AttackType.LaserFan } }
            }
        }
    };

    #region WORKFLOW_ATTACK_COST
    /// <summary>
    /// Action cost of each attack, read by GetAttackActionCost. Every AttackType except None has an
    /// entry, so adding an enum member without a row here makes its cost lookup throw.
    /// </summary>
    private static Dictionary<AttackType, float> AttackCostHashList = new Dictionary<AttackType, float>()
    {
        {AttackType.GunShoot, 1.00f },
        {AttackType.GunDualShoot, 1.25f },
        {AttackType.GunTripleShoot, 1.50f },
        {AttackType.GunTripleParallelShoot, 1.75f },
        {AttackType.ShootgunTriple, 1.50f},
        {AttackType.ShootgunBurst, 2.00f},
        {AttackType.ShootgunStrongBurst, 2.50f},
        {AttackType.TeleportShoot, 5.00f},
        {AttackType.TeleportShootChaser, 5.50f},

        {AttackType.Laser, 4.50f},

        {AttackType.CurvedShoot, 1.50f},
        {AttackType.CurvedTriple, 4.00f},
        {AttackType.CurvedBurst, 3.00f},
        {AttackType.CurvedRotSimple, 3.50f},
        {AttackType.CurvedRotFull, 4.00f},
        {AttackType.CurvedRotSimpleDouble, 4.00f },
        {AttackType.CurvedRotFullTriple, 5.00f},

        {AttackType.LaserDisabling, 4.75f },
        {AttackType.LaserFan, 5f},

        {AttackType.RotFull, 3.50f},
        {AttackType.RotSimple, 3.00f},
        {AttackType.RotSimpleDouble, 3.50f},
        {AttackType.RotFullDouble, 3.75f},
        {AttackType.RouleteMulti, 5.00f},
        {AttackType.RouleteSimple, 4.00f},

        {AttackType.RotSimpleChaser, 3.50f },
        {AttackType.RotSimpleDoubleChaser, 4.00f },
        {AttackType.RotFullChaser, 4.00f },
        {AttackType.RotFullDoubleChaser, 4.50f },
        {AttackType.RouleteSimpleChaser, 3.50f },
        {AttackType.RouleteMultiChaser, 4.50f },
        {AttackType.RotSimpleChaserInstant, 4.0f },
        {AttackType.RotSimpleDoubleChaserInstant, 5.0f },
        {AttackType.RotFullChaserInstant, 4.50f },
        {AttackType.RotFullDoubleChaserInstant, 4.00f },
        {AttackType.RouleteSimpleChaserInstant, 4.00f },
        {AttackType.RouleteMultiChaserInstant, 5.50f },

        {AttackType.SyncedCurvedRotSimple, 6.00f },
        {AttackType.SyncedRotFullTriple, 6.00f },
        {AttackType.SyncedRotFullChaserInstant, 6.00f },
        {AttackType.SyncedCurvedRotFullTriple, 6.00f },

    };
    #endregion // WORKFLOW_ATTACK_COST

    #endregion // ATTACK_WORKFLOW_COMPILATION

    #region EXECUTE_ATTACK_WORKFLOW
    /// <summary>
    /// Maps an attack type to the coroutine that plays it and returns that IEnumerator without
    /// starting it. The caller must run it and wait on it to know when the attack and its closing
    /// cooldown are over. This method is not an iterator itself, so code written inside a case runs
    /// at call time: the LaserFan flags are set immediately. The bodies of the returned coroutines,
    /// including their GetBulletCount reads, run only once started. useDualShoot doubles the rounds
    /// of whichever pattern is chosen.
    /// </summary>
    public static IEnumerator ExecuteAttack(AIProxy ai, GameObject go, AttackType attack, int level, bool useDualShoot)
    {
        switch (attack)
        {
            case AttackType.GunShoot:
                return GunShoot(ai, go, useDualShoot, DataCache.EnemyBulletType.Gun);  

            case AttackType.GunDualShoot:
                return GunStrongShoot(ai, go, useDualShoot, DataCache.EnemyBulletType.GunCharged);

            case AttackType.GunTripleShoot:
                return GunTripleShoot(ai, go, useDualShoot);

            case AttackType.GunTripleParallelShoot:
                return GunTripleParallelShoot(ai, go, useDualShoot);

            case AttackType.ShootgunTriple:
                return ShootgunTriple(ai, go, useDualShoot, DataCache.EnemyBulletType.Shootgun);

            case AttackType.ShootgunBurst:
                return ShootgunBurst(ai, go, useDualShoot, DataCache.EnemyBulletType.Shootgun);

            case AttackType.ShootgunStrongBurst:
                return ShootgunStrongBurst(ai, go, useDualShoot, DataCache.EnemyBulletType.Shootgun);

            // RotSimple's arguments after go are: pass count, curved flag, chase delay. RotFull's
            // are: pass count, pause between rings, ring count, bullets per ring, curved flag,
            // chase delay.
            case AttackType.RotSimple:
                return RotSimple(ai, go, 1, false, 0.0f, useDualShoot, DataCache.EnemyBulletType.RotSimple);

            case AttackType.RotFull:
                // With one bullet per ring, ten rings 0.35 s apart produce a single bullet that
                // steps 36° at a time around the full circle.
                return RotFull(ai, go, 1, BASE_ROTFULL_DELAY, BASE_ROTFULL_COUNT, 1, false, 0.0f, useDualShoot, DataCache.EnemyBulletType.RotFull);

            case AttackType.RotSimpleDouble:
                return RotSimple(ai, go, 2, false, 0.0f, useDualShoot, DataCache.EnemyBulletType.RotSimple);

            case AttackType.RotFullDouble:
                return RotFull(ai, go, 2, BASE_ROTFULL_DELAY, BASE_ROTFULL_COUNT, 1, false, 0.0f, useDualShoot, DataCache.EnemyBulletType.RotFull);

            // Three passes of seven single-bullet rings, each ring 0.15 s after the last.
            case AttackType.SyncedRotFullTriple:
                return RotFull(ai, go, 3, BASE_SYNCEDROTFULL_DELAY, BASE_SYNCEDROTFULL_COUNT, 1, false, 0.0f, useDualShoot, DataCache.EnemyBulletType.RotFull);

            case AttackType.RouleteSimple:
                // One ring of 12 bullets, 30° apart, with no pause.
                return RotFull(ai, go, 1, 0.0f, 1, BASE_ROULETE_SUDDEN, false, 0.0f, useDualShoot, DataCache.EnemyBulletType.RouletteSimple);

            // Three rings of 9 bullets each, 40° apart, with 0.15 s between rings.
            case AttackType.RouleteMulti:
                return RotFull(ai, go, 1, BASE_ROULETEMULTI_DELAY, BASE_ROULETEMULTI_COUNT, BASE_ROULETEMULTI_SUDDEN, false, 0.0f, useDualShoot, DataCache.EnemyBulletType.RouletteMulti);

            case AttackType.Laser:
                return Laser(ai);

            case AttackType.CurvedShoot:
                return CurvedShoot(ai, go, useDualShoot, DataCache.EnemyBulletType.ShootgunCurved);

            case AttackType.CurvedTriple:
                return CurvedTriple(ai, go, useDualShoot, DataCache.EnemyBulletType.ShootgunCurved);

            case AttackType.CurvedBurst:
                return CurvedBurst(ai, go, useDualShoot, DataCache.EnemyBulletType.ShootgunCurved);

            // The synced form fires exactly what its plain counterpart fires.
            case AttackType.CurvedRotSimple:
            case AttackType.SyncedCurvedRotSimple:
                return RotSimple(ai, go, 1, true, 0f, useDualShoot, DataCache.EnemyBulletType.RotSimpleCurved);

            case AttackType.CurvedRotFull:
                return RotFull(ai, go, 1, 0.5f, 3, 9, true, 0.0f, useDualShoot, DataCache.EnemyBulletType.RotFullCurved);

            case AttackType.CurvedRotSimpleDouble:
                return RotSimple(ai, go, 2, true, 0f, useDualShoot, DataCache.EnemyBulletType.RotSimpleCurved);

            case AttackType.CurvedRotFullTriple:
            case AttackType.SyncedCurvedRotFullTriple:
                // EnemyBulletType.Random makes RotFull pick a concrete type from
                // DataCache.AvaliableBullets once per pass, so the three passes can use different
                // bullets.
                return RotFull(ai, go, 3, 0.5f, 3, 9, true, 0.0f, useDualShoot, DataCache.EnemyBulletType.Random);

            case AttackType.LaserDisabling:
            // LaserDisabling falls through to this case and fires the same chaser fan, without
            // touching the laser.
            case AttackType.RotSimpleChaser:
                return RotSimple(ai, go, 1, false, BASE_ROTSIMPLECHASER_DELAY, useDualShoot, DataCache.EnemyBulletType.RotSimpleChaser);

            case AttackType.RotSimpleDoubleChaser:
                return RotSimple(ai, go, 2, false, BASE_ROTSIMPLEDOUBLECHASER_DELAY, useDualShoot, DataCache.EnemyBulletType.RotSimpleChaser);

            case AttackType.RotFullChaser:
                return RotFull(ai, go, 1, BASE_ROTFULL_DELAY, 3, 9, false, BASE_ROTFULLCHASER_DELAY, useDualShoot, DataCache.EnemyBulletType.RotFullChaser);

            case AttackType.RotFullDoubleChaser:
                return RotFull(ai, go, 2, BASE_ROTFULL_DELAY, 3, 9, false, BASE_ROTFULLDOUBLECHASER_DELAY, useDualShoot, DataCache.EnemyBulletType.RotFullChaser);

            case AttackType.RouleteSimpleChaser:
                return RotFull(ai, go, 1, 0.0f, 1, BASE_ROULETE_SUDDEN, false, BASE_ROULETESIMPLECHASER_DELAY, useDualShoot, DataCache.EnemyBulletType.RotFullChaser);

            case AttackType.RouleteMultiChaser:
                return RotFull(ai, go, 1, BASE_ROULETEMULTI_DELAY, BASE_ROULETEMULTI_COUNT, BASE_ROULETEMULTI_SUDDEN, false, BASE_ROULETEMULTICHASER_DELAY, useDualShoot, DataCache.EnemyBulletType.RotSimpleChaser);

            // A 0.05 s delay still counts as chasing, because RotSimple sets chasePlayer for any
            // delay above zero.
            case AttackType.RotSimpleChaserInstant:
                return RotSimple(ai, go, 1, false, 0.05f, useDualShoot, DataCache.EnemyBulletType.RotFullInstant);

            case AttackType.RotSimpleDoubleChaserInstant:
                return RotSimple(ai, go, 2, false, 0.05f, useDualShoot, DataCache.EnemyBulletType.RotFullInstant);

            case AttackType.RotFullChaserInstant:
            case AttackType.SyncedRotFullChaserInstant:
                return RotFull(ai, go, 1, 0.15f, 3, 9, false, 0.05f, useDualShoot, DataCache.EnemyBulletType.RotFullInstant);

            case AttackType.RotFullDoubleChaserInstant:
                return RotFull(ai, go, 2, BASE_ROTFULL_DELAY, 3, 9, false, 0.05f, useDualShoot, DataCache.EnemyBulletType.RotFullInstant);

            case AttackType.RouleteSimpleChaserInstant:
                return RotFull(ai, go, 1, 0.0f, 1, BASE_ROULETE_SUDDEN, false, 0.05f, useDualShoot, DataCache.EnemyBulletType.RouletteMultiInstant);

            case AttackType.RouleteMultiChaserInstant:
                return RotFull(ai, go, 1, BASE_ROULETEMULTI_DELAY, BASE_ROULETEMULTI_COUNT, BASE_ROULETEMULTI_SUDDEN, false, 0.05f, useDualShoot, DataCache.EnemyBulletType.RouletteMultiInstant);

            // These two flags are set as soon as ExecuteAttack is called, before the returned
            // Laser coroutine runs, and nothing here resets them.
            case AttackType.LaserFan:
                ai.IsTargetting = true;
                ai.IsChasing = true;
                return Laser(ai);

            case AttackType.TeleportShoot:
                return TeleportShoot(ai, go, false, useDualShoot, DataCache.EnemyBulletType.Shootgun);

            case AttackType.TeleportShootChaser:
                return TeleportShoot(ai, go, true, useDualShoot, DataCache.EnemyBulletType.RotSimpleChaser);

            // Covers None and any value not listed above.
            default:
                return GunShoot(ai, go, useDualShoot, DataCache.EnemyBulletType.Gun);
        }
    }

    /// <summary>
    /// Rolls a category, then falls back past categories that the tier leaves null. A roll of 0.3
    /// gives weak and 0.6 gives strong. A roll of 0.8 gives special for elites but strong for
    /// everyone else, so a non-elite gets weak about half the time and strong otherwise. Throws
    /// KeyNotFoundException if tierType is not in AttackInfoHashList.
    /// </summary>
    public static SkillCategory GetRandomAttackSkillCategory(bool isElite, AIProxy.EnemyTierType tierType)
    {
        SkillCategory skillCategory;

        // Unity's float Random.Range includes both ends, so 1.0 can be drawn, and it lands in the
        // last branch.
        float randomThresshold = Random.Range(0.0f, 1.0f);
        // Weak covers rolls from 0 up to just below 0.5, and strong covers 0.5 up to just below
        // 0.65.
        if (randomThresshold < BASE_WEAK_SKILL_BASELINE)
        {
            skillCategory = SkillCategory.WeakAttack;
        }
        else if (randomThresshold < BASE_STRONG_SKILL_BASELINE)
        {
            skillCategory = SkillCategory.StrongAttack;
        }
        else
        {
            // Only elites can reach special from the roll; every other enemy takes strong for this
            // top band.
            if (isElite)
            {
                skillCategory = SkillCategory.SpecialAttack;
            }
            else
            {
                skillCategory = SkillCategory.StrongAttack;
            }
        }

        // Order matters here. Special falls back to strong first, and the next check can then drop
        // that strong to weak. For example, Brawler has both lists null, so a special roll ends as
        // weak.
        if (skillCategory == SkillCategory.SpecialAttack && AttackInfoHashList[tierType][skillCategory] == null)
        {
            skillCategory = SkillCategory.StrongAttack;
        }

        // Weak is never null in the table, so it is the final fallback and needs no check of its
        // own.
        if (skillCategory == SkillCategory.StrongAttack && AttackInfoHashList[tierType][skillCategory] == null)
        {
            skillCategory = SkillCategory.WeakAttack;
        }

        return skillCategory;
    }

    /// <summary>
    /// Returns the constant for the category. The result depends only on skillCategory, and a value
    /// outside the three cases returns 0.
    /// </summary>
    public static float GetRandomAttackThresshold(AIProxy.EnemyTierType tierType, SkillCategory skillCategory)
    {
        float threshold = 0;

        switch(skillCategory)
        {
            case SkillCategory.WeakAttack: threshold = BASE_WEAK_SKILL_THRESSHOLD; break;
            case SkillCategory.StrongAttack: threshold = BASE_STRONG_SKILL_THRESSHOLD; break;
            case SkillCategory.SpecialAttack: threshold = BASE_SPECIAL_SKILL_THRESSHOLD; break;
        }

        return threshold;
    }

    /// <summary>
    /// Picks uniformly from the tier's list for the category. Take the category from
    /// GetRandomAttackSkillCategory, which steers around null lists. A null list here throws
    /// NullReferenceException, and an empty list makes the index lookup throw.
    /// </summary>
    public static AttackType GetRandomAttackSkill(AIProxy.EnemyTierType tierType, SkillCategory skillCategory)
    {
        // Integer Random.Range excludes its upper bound, so i is always a valid index from 0 to
        // Count - 1.
        int i = Random.Range(0, AttackInfoHashList[tierType][skillCategory].Count);
        return AttackInfoHashList[tierType][skillCategory][i];
    }

    /// <summary>
    /// Dictionary lookup, so None or any type missing from AttackCostHashList throws
    /// KeyNotFoundException.
    /// </summary>
    public static float GetAttackActionCost(AttackType attack)
    {
        return AttackCostHashList[attack];
    }

    /// <summary>
    /// Returns true for exactly the four Synced types and false for every other value.
    /// </summary>
    public static bool IsSyncedAttack(AttackType attack)
    {
        switch(attack)
        {
            case AttackType.SyncedCurvedRotSimple:
            case AttackType.SyncedCurvedRotFullTriple:
            case AttackType.SyncedRotFullChaserInstant:
            case AttackType.SyncedRotFullTriple:
                return true;
        }

        return false;
    }
    #endregion // EXECUTE_ATTACK_WORKFLOW

    #region BULLETS_HELPERS
    /// <summary>
    /// Scales a base bullet count by difficulty and stage level, capped at
    /// BASE_MAX_BULLETS_PER_SHOOT. The level bonus is one per full 50 levels. For a base of 4 at
    /// level 120 (bonus 2): Easy gives 2, Normal 6, Hard 4 + 1 + 4 = 9, and Insane 4 + 3 + 6 = 13.
    /// The stage data is read at each call.
    /// </summary>
    private static int GetBulletCount(int baseBulletCount)
    {
        // The division happens before flooring: level 149 still gives a bonus of 2, and it becomes
        // 3 at level 150.
        int levelCount = Mathf.FloorToInt(PanelData<DataStage>.i.CurrentLevel / 50);

        // A difficulty not listed here leaves the base count unchanged.
        switch (PanelData<DataStage>.i.Difficulty)
        {
            // Easy ignores the level and takes two off, so a base of 4 becomes 2 and a base of 8
            // becomes 6.
            case DataStage.DifficultyMode.Easy: baseBulletCount -= 2; break;
            case DataStage.DifficultyMode.Normal: baseBulletCount += levelCount; break;
            case DataStage.DifficultyMode.Hard: baseBulletCount += 1 + levelCount * 2; break;
            case DataStage.DifficultyMode.Insane: baseBulletCount += 3 + levelCount * 3; break;
        }


        // This clamps only from above: a base of 30 or more on Insane still yields 30.
        return Mathf.Min(BASE_MAX_BULLETS_PER_SHOOT, baseBulletCount);
    }

    /// <summary>
    /// Takes a bullet from the enemy-bullet pool for the given type and places it at the gun with
    /// the gun's rotation, plus a world-space offset. It then stamps the owner and damage on it.
    /// Callers cast the result to EnemyStraightBullet or EnemyCurveBullet, so the pooled item for
    /// each type must be the class its caller expects.
    /// </summary>
    private static SwarmItem GetNewBullet(AIProxy ai, Vector3 offset, DataCache.EnemyBulletType bulletType)
    {
        // The pool is indexed by the integer value of the bullet-type enum.
        var item = PanelData<DataCache>.i.EnemyBullets.ActivateItem((int)bulletType) as EnemyStraightBullet;

        // Only x and y of the gun position are used; z is replaced below.
        var position = ai.GunPosition.position;
        var t = item.transform;
        // z is forced to the game depth plane so that bullets share one plane whatever the gun's
        // depth. The offset is added afterwards, so any z in the offset shifts the bullet off that
        // plane.
        t.position = new Vector3(position.x, position.y, DataPlayer.i.GameDepthPlane) + offset;
        // The bullet starts with the gun's rotation, and callers then Rotate it relative to that.
        t.rotation = ai.GunPosition.rotation;
        // Owner and damage are read from the AI's owner when the bullet spawns.
        item.myOwner = ai.myOwner;
        item.Damage = ai.myOwner.Data.AmmoDamage;

        return item;
    }

    /// <summary>
    /// Spawns one RouletteMulti bullet at position, turned so that its local up points from center
    /// towards position. Both points are flattened onto the depth plane first, so that direction
    /// lies in the plane.
    /// </summary>
    public static void CreateRebound(AIProxy ai, Vector3 position, Vector3 center)
    {
        position.z = DataPlayer.i.GameDepthPlane;
        center.z = position.z;

        // The zero offset does not matter, because Position is overwritten twice below.
        EnemyStraightBullet item = GetNewBullet(ai, Vector3.zero, DataCache.EnemyBulletType.RouletteMulti) as EnemyStraightBullet;

        // Placing the bullet at center first means LookAt aims its forward along +z from the
        // center, with the outward direction as the up hint. The bullet is then moved to position
        // and keeps that rotation.
        item.Position = center;
        item.transform.LookAt(center + Vector3.forward, (position - center).normalized);
        item.Position = position;
    }
    #endregion // BULLETS_HELPERS

    #region WEAK_ATTACKS

    /// <summary>
    /// Fires one bullet, or two when dualShoot is set, straight along the gun. In dual mode each
    /// bullet is followed by a quarter-cooldown pause, and the full cooldown always closes the
    /// attack. At ratio 1, a single shot takes 1.0 s and a dual shot 0.25 + 0.25 + 1.0 = 1.5 s.
    /// </summary>
    private static IEnumerator GunShoot(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType)
    {
        // dualShoot doubles the round loop; the same one-or-two-rounds shape recurs in every
        // attack below.
        int times = dualShoot ? 2 : 1;

        for (int i = 0; i < times; ++i)
        {
            EnemyStraightBullet sItem = GetNewBullet(ai, Vector3.zero, bulletType) as EnemyStraightBullet;

            // In dual mode the second shot lands a quarter cooldown after the first: 0.25 s at
            // ratio 1.
            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        // The full cooldown follows the last shot in both single and dual mode, and the caller's
        // wait on this coroutine includes it.
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio));
    }

    /// <summary>
    /// Works like GunShoot with its own cooldown constant. One call in ten (a roll below 0.1) hands
    /// the whole attack to GunShoot with the same bullet type and ends when that finishes.
    /// </summary>
    private static IEnumerator GunStrongShoot(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType)
    {
        if (Random.Range(0f, 1f) < 0.1f)
        {
            yield return ai.StartCoroutine(GunShoot(ai, go, dualShoot, bulletType));
            // Stops here so the strong shot below is not fired as well.
            yield break;
        }

        int times = dualShoot ? 2 : 1;

        for (int i = 0; i < times; ++i)
        {
            EnemyStraightBullet sItem = GetNewBullet(ai, Vector3.zero, bulletType) as EnemyStraightBullet;

            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNDUALSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        // Reads the GunDualShoot constant, which holds the same 1.0 s value as GunShoot's.
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNDUALSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio));
    }
    #endregion // WEAK_ATTACKS

    #region CHARGED_ATTACKS

    /// <summary>
    /// Each round fires two Gun bullets at ±XOFFSET along the gun's right axis, pauses DELAY, then
    /// fires one GunCharged bullet from the centre. The offsets are rebuilt every round, so they
    /// follow the gun's current rotation. At ratio 1 a single round takes 0.5 s plus the 1.5 s
    /// cooldown; dual adds a second round and 0.375 s pauses.
    /// </summary>
    private static IEnumerator GunTripleShoot(AIProxy ai, GameObject go, bool dualShoot)
    {
        int times = dualShoot ? 2 : 1;

        for (int i = 0; i < times; ++i)
        {
            Vector3 rightOffset = ai.GunPosition.right * BASE_GUNTRIPLESHOOT_XOFFSET;
            Vector3 leftOffset = -ai.GunPosition.right * BASE_GUNTRIPLESHOOT_XOFFSET;

            EnemyStraightBullet sRightItem = GetNewBullet(ai, rightOffset, DataCache.EnemyBulletType.Gun) as EnemyStraightBullet;
            EnemyStraightBullet sLeftItem = GetNewBullet(ai, leftOffset, DataCache.EnemyBulletType.Gun) as EnemyStraightBullet;

            // The side pair leads the centre bullet by this pause, scaled by CooldownRatio.
            yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNTRIPLESHOOT_DELAY * ai.myOwner.Data.CooldownRatio));

            EnemyStraightBullet sItem = GetNewBullet(ai, Vector3.zero, DataCache.EnemyBulletType.GunCharged) as EnemyStraightBullet;

            // Quarter cooldown between rounds: 1.5 × 0.25 = 0.375 s at ratio 1.
            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNTRIPLESHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        // Closing wait of 1.5 s at ratio 1, also paid by each volley that GunTripleParallelShoot
        // starts.
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNTRIPLESHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio));
    }

    /// <summary>
    /// Starts a jump of random length and fires three GunTripleShoot volleys at equal intervals
    /// while it runs. For example, a roll of 9 s at gameSpeed 1.5 gives travelTime 6 and shootTime
    /// 2, so at ratio 1 the volleys start at 0, 2 and 4 s, followed by the 1.5 s cooldown. The jump
    /// and the volleys are started but not awaited, so they keep running on the AI after this
    /// coroutine moves on, and their own delays overlap this one's.
    /// </summary>
    private static IEnumerator GunTripleParallelShoot(AIProxy ai, GameObject go, bool dualShoot)
    {
        int times = dualShoot ? 2 : 1;

        for (int i = 0; i < times; ++i)
        {
            // gameSpeed divides the duration, so a faster game gives a shorter jump, and a zero
            // gameSpeed makes the float division give infinity.
            float travelTime = Random.Range(BASE_GUNTRIPLEPARALLELSHOOT_MINTIME, BASE_GUNTRIPLEPARALLELSHOOT_MAXTIME) / PanelData<DataStage>.i.gameSpeed;
            // SHOOTCOUNT is a float, so this is float division. CooldownRatio is applied only in
            // the waits below, not to the jump length.
            float shootTime = travelTime / BASE_GUNTRIPLEPARALLELSHOOT_SHOOTCOUNT;

            ai.StartCoroutine(HelperSkillEvasion.FullJump(ai, go, travelTime, false));
            // The inner volleys always run single, whatever dualShoot is. Here dualShoot repeats
            // the whole jump-and-three-volleys sequence instead.
            ai.StartCoroutine(GunTripleShoot(ai, go, false));

            yield return ai.StartCoroutine(AIProxy.WaitForTime(shootTime * ai.myOwner.Data.CooldownRatio));
            ai.StartCoroutine(GunTripleShoot(ai, go, false));

            yield return ai.StartCoroutine(AIProxy.WaitForTime(shootTime * ai.myOwner.Data.CooldownRatio));
            // Third and last volley. The loop then pauses only in dual mode, before a second jump
            // starts.
            ai.StartCoroutine(GunTripleShoot(ai, go, false));

            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNTRIPLEPARALLELSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        // This wait can end the coroutine while a long jump is still under way.
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_GUNTRIPLEPARALLELSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio));
    }

    /// <summary>
    /// Each round fires one side bullet on each side at ±XOFFSET. The right one is turned -ZANGLE
    /// about z and the left one +ZANGLE. One round in ten also fires a centre bullet with no tilt.
    /// </summary>
    private static IEnumerator ShootgunTriple(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType)
    {
        int times = dualShoot ? 2 : 1;
        EnemyStraightBullet sItem = null;

        for (int i = 0; i < times; ++i)
        {
            Vector3 rightOffset = ai.GunPosition.right * BASE_SHOOTGUNTRIPLE_XOFFSET;
            Vector3 leftOffset = -ai.GunPosition.right * BASE_SHOOTGUNTRIPLE_XOFFSET;

            // The extra centre pellet is rolled per round, so a dual shot may carry it in only one
            // of its rounds.
            if (Random.Range(0f, 1f) < 0.1f)
            {
                GetNewBullet(ai, Vector3.zero, bulletType);
            }

            // The right-side bullet is turned -ZANGLE; the left one below gets +ZANGLE, mirroring
            // it.
            sItem = GetNewBullet(ai, rightOffset, bulletType) as EnemyStraightBullet;
            sItem.transform.Rotate(new Vector3(0, 0, -BASE_SHOOTGUNTRIPLE_ZANGLE));

            sItem = GetNewBullet(ai, leftOffset, bulletType) as EnemyStraightBullet;
            sItem.transform.Rotate(new Vector3(0, 0, BASE_SHOOTGUNTRIPLE_ZANGLE));

            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_SHOOTGUNTRIPLE_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_SHOOTGUNTRIPLE_COOLDOWN * ai.myOwner.Data.CooldownRatio));
    }

    /// <summary>
    /// Fires bulletCount pellets at once, each turned about z by its own random angle within
    /// ±MAXANGLE. Nothing keeps the pellets apart, so two can share a heading. The count is
    /// computed once and reused for both dual rounds. For example, at Normal on level 60,
    /// GetBulletCount(4) gives 5 pellets per round.
    /// </summary>
    private static IEnumerator ShootgunBurst(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType)
    {
        int times = dualShoot ? 2 : 1;
        int bulletCount = GetBulletCount(BASE_SHOOTGUNBURST_COUNT);
        EnemyStraightBullet sItem = null;

        for (int i = 0; i < times; ++i)
        {
            for (int j = 0; j < bulletCount; ++j)
            {
                // Each pellet draws its own angle, so the spread changes on every shot.
                float angle = Random.Range(BASE_SHOOTGUNBURST_MAXANGLE, -BASE_SHOOTGUNBURST_MAXANGLE);

                sItem = GetNewBullet(ai, Vector3.zero, bulletType) as EnemyStraightBullet;
                sItem.transform.Rotate(new Vector3(0, 0, angle));
            }

            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_SHOOTGUNBURST_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_SHOOTGUNBURST_COOLDOWN * ai.myOwner.Data.CooldownRatio));
    }

    /// <summary>
    /// Same as ShootgunBurst but with a wider spread and double the base count. floor(4 × 2.0) = 8
    /// base pellets, which GetBulletCount turns into 10 on Normal at level 100, or 8 + 3 + 6 = 17
    /// on Insane at level 100.
    /// </summary>
    private static IEnumerator ShootgunStrongBurst(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType)
    {
        int times = dualShoot ? 2 : 1;
        int bulletCount = GetBulletCount(Mathf.FloorToInt(BASE_SHOOTGUNBURST_COUNT * BASE_SHOOTGUNSTRONGBURST_COUNT_INCREASE));
        EnemyStraightBullet sItem = null;

        for (int i = 0; i < times; ++i)
        {
            for (int j = 0; j < bulletCount; ++j)
            {
                // The angle range is ±90°, wider than the ±70° of the normal burst.
                float angle = Random.Range(BASE_SHOOTGUNSTRONGBURST_MAXANGLE, -BASE_SHOOTGUNSTRONGBURST_MAXANGLE);

                sItem = GetNewBullet(ai, Vector3.zero, bulletType) as EnemyStraightBullet;
                sItem.transform.Rotate(new Vector3(0, 0, angle));
            }

            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_SHOOTGUNSTRONGBURST_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_SHOOTGUNSTRONGBURST_COOLDOWN * ai.myOwner.Data.CooldownRatio));
    }

    /// <summary>
    /// Fires bulletCount bullets one at a time in a fan around the gun, zigZagCount times,
    /// reversing the sweep direction after each pass. Each bullet is rotated and then pushed OFFSET
    /// along its own up axis, so the fan sits on an arc of radius 1.5 around the gun. A positive
    /// chaseDelay turns on chasing. isCurved gives each bullet an AngleStep, which needs the pooled
    /// type to be an EnemyCurveBullet. The pauses are DELAY per bullet, a quarter cooldown after
    /// each dual round and the full cooldown at the end.
    /// </summary>
    private static IEnumerator RotSimple(AIProxy ai, GameObject go, int zigZagCount, bool isCurved, float chaseDelay, bool dualShoot, DataCache.EnemyBulletType bulletType)
    {
        int times = dualShoot ? 2 : 1;
        int bulletCount = GetBulletCount(BASE_ROTSIMPLE_COUNT);
        EnemyStraightBullet sItem = null;

        for (int i = 0; i < times; ++i)
        {
            // The direction of the first pass is a fresh coin flip each round.
            float direction = Random.Range(-1f, 1f) < 0f ? -1f : 1f;

            for (int j = 0; j < zigZagCount; ++j)
            {
                // The 180° of BASE_ROTFULL_MAXANGLE is split into bulletCount steps. For example,
                // with 5 bullets and direction 1 the step is 36 and the start is -90. The headings
                // applied below are then 90, 54, 18, -18 and -54 degrees: a 144° fan that moves
                // 36° per bullet.
                float angleStep = BASE_ROTFULL_MAXANGLE / bulletCount * direction;
                // The start sits 90° out on the side opposite the sweep direction and is reset at
                // each pass.
                float angleStart = BASE_ROTSIMPLE_MAXANGLE * -direction;

                for (int k = 0; k < bulletCount; ++k)
                {
                    sItem = GetNewBullet(ai, Vector3.zero, bulletType) as EnemyStraightBullet;

                    var currentChild = sItem.transform;
                    // Adding 180 to the start angle gives the heading; the first bullet in the
                    // 5-bullet example gets -90 + 180 = 90°.
                    currentChild.Rotate(new Vector3(0, 0, angleStart + BASE_ROTFULL_MAXANGLE));
                    // Uses up after the rotation, so the push follows the bullet's new heading.
                    currentChild.position = (currentChild.position + currentChild.up * BASE_ROTSIMPLE_OFFSET);

                    // Both chase fields are written on every bullet, including the non-chasing
                    // case (false and 0).
                    sItem.chasePlayer = chaseDelay > 0f;
                    sItem.chaseTime = chaseDelay;

                    if (isCurved)
                    {
                        EnemyCurveBullet cItem = sItem as EnemyCurveBullet;
                        // Curve direction follows the sign of the start angle: 25 when it is
                        // negative, -25 when it is zero or positive. The sign is read before
                        // angleStart advances below.
                        cItem.AngleStep = angleStart >= 0f ? -BASE_CURVEDROTSIMPLE_ZANGLESPEED : BASE_CURVEDROTSIMPLE_ZANGLESPEED;
                    }

                    // Moves the start angle on for the next bullet by 180/bulletCount, in the
                    // sweep direction.
                    angleStart -= angleStep;

                    // Every bullet waits DELAY × CooldownRatio, so 5 bullets at ratio 1 take 0.5 s
                    // per pass.
                    yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_ROTSIMPLE_DELAY * ai.myOwner.Data.CooldownRatio));
                }

                // Reversing here makes a double fan sweep back the way it came.
                direction = -direction;
            }

            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_ROTSIMPLE_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_ROTSIMPLE_COOLDOWN * ai.myOwner.Data.CooldownRatio));
    }

    /// <summary>
    /// Fires bulletCount rings of suddenBullets bullets, zigZagCount passes per round. Bullets
    /// within a ring are suddenAngle apart, and each ring turns a further 360/bulletCount. Each
    /// bullet is pushed 2.5 along its own up axis, so rings start on a circle of radius 2.5 around
    /// the gun. The ring pause zigZagDelay is not scaled by CooldownRatio, unlike the dual and
    /// closing cooldowns. Curving is decided by the bullet's runtime type, not by isCurved.
    /// </summary>
    private static IEnumerator RotFull(AIProxy ai, GameObject go, int zigZagCount, float zigZagDelay, int bulletCount, int suddenBullets, bool isCurved, float chaseDelay, bool dualShoot, DataCache.EnemyBulletType bulletType)
    {
        int times = dualShoot ? 2 : 1;
        // This value is an angle in degrees, spread evenly around a full circle on every
        // difficulty: with 12 sudden bullets it is round(360/12) = 30, with 9 it is 40.
        float suddenAngle = Mathf.RoundToInt(BASE_ROTFULL_COMPLETE_ANGLE / suddenBullets);
        EnemyStraightBullet sItem = null;

        for (int i = 0; i < times; ++i)
        {
            // The direction is chosen once per round and, unlike in RotSimple, is not reversed
            // between passes.
            float direction = Random.Range(-1f, 1f) < 0f ? -1f : 1f;

            for (int j = 0; j < zigZagCount; ++j)
            {
                // Ring-to-ring turn: bulletCount 10 gives 36° and bulletCount 3 gives 120°.
                float angleStep = BASE_ROTFULL_COMPLETE_ANGLE / bulletCount * -direction;
                // Each pass starts at ±180° plus a random offset of 0 to suddenAngle. With one
                // bullet per ring, suddenAngle is 360, so the start can fall anywhere on the
                // circle.
                float angleStart = BASE_ROTFULL_MAXANGLE * direction + Random.Range(0f, suddenAngle);
                // One pass in five releases each ring one bullet per physics step instead of all
                // at once.
                bool secuentialBullets = Random.Range(0f, 1f) < 0.2f;
                // Chosen once per pass, so every bullet in a pass shares a type; any other
                // bulletType is used as given.
                DataCache.EnemyBulletType finalBulletType = bulletType == DataCache.EnemyBulletType.Random ?
                    DataCache.AvaliableBullets[Random.Range(0, DataCache.AvaliableBullets.Length)] : bulletType;

                for (int k = 0; k < bulletCount; ++k)
                {
                    // With suddenBullets 9, x from 0 to 8 gives offsets of 0, 40, …, 320 degrees
                    // from the ring's start.
                    for (int x = 0; x < suddenBullets; ++x)
                    {
                        sItem = GetNewBullet(ai, Vector3.zero, finalBulletType) as EnemyStraightBullet;

                        var currentChild = sItem.transform;
                        // Heading = ring start + 180 + x × suddenAngle. For example, a start of
                        // 200 (direction 1, random 20) with x = 2 at 40° spacing gives 200 + 180 +
                        // 80 = 460, the same heading as 100°.
                        currentChild.Rotate(new Vector3(0, 0, angleStart + BASE_ROTFULL_MAXANGLE + suddenAngle * x));
                        // Pushed along the rotated up axis, so each bullet starts on the
                        // 2.5-radius circle at its own heading.
                        currentChild.position = (currentChild.position + currentChild.up * BASE_ROTFULL_OFFSET);

                        sItem.chasePlayer = chaseDelay > 0f;
                        sItem.chaseTime = chaseDelay;

                        // A curve is applied whenever the pooled bullet is an EnemyCurveBullet,
                        // which includes curve types drawn through EnemyBulletType.Random.
                        if (sItem is EnemyCurveBullet)
                        {
                            EnemyCurveBullet cItem = sItem as EnemyCurveBullet;
                            // With direction 1 the start is at least 180 and only grows from ring
                            // to ring, so every bullet of that pass gets -25.
                            cItem.AngleStep = angleStart >= 0f ? -BASE_CURVEDROTFULL_ZANGLESPEED : BASE_CURVEDROTFULL_ZANGLESPEED;
                        }

                        // WaitForFixedUpdate yields until the next physics step, which staggers
                        // the ring.
                        if (secuentialBullets)
                        {
                            yield return new WaitForFixedUpdate();
                        }
                    }

                    // angleStart gains 360/bulletCount in the direction's sign each ring. For
                    // example, RotFull with 10 rings steps 36° per ring, taking its single bullet
                    // once round the circle over 10 × 0.35 = 3.5 s.
                    angleStart -= angleStep;

                    yield return ai.StartCoroutine(AIProxy.WaitForTime(zigZagDelay));
                }
            }

            // Quarter cooldown between dual rounds: 2 × 0.25 = 0.5 s at ratio 1.
            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_ROTFULL_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_ROTFULL_COOLDOWN * ai.myOwner.Data.CooldownRatio));
    }

    /// <summary>
    /// Turns on the owner's laser and returns once it no longer reports IsFiringSpecial, checking
    /// once per frame. The check runs before the first yield, so if the flag is already false after
    /// Enable, the coroutine ends at once. No cooldown follows.
    /// </summary>
    private static IEnumerator Laser(AIProxy ai)
    {
        ai.myOwner.Laser.Enable();

        // Polled at the end of each frame with no timeout, so the attack lasts exactly as long as
        // the laser reports firing.
        while (ai.myOwner.Laser.IsFiringSpecial)
        {
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Fires a mirrored pair of curve bullets from ±XOFFSET along the gun's right axis. The right
    /// one is tilted -9° with AngleStep 50, and the left one +9° with AngleStep -50. The cast
    /// results are used directly, so the pooled item for bulletType must be an EnemyCurveBullet.
    /// </summary>
    private static IEnumerator CurvedShoot(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType)
    {
        int times = dualShoot ? 2 : 1;

        for (int i = 0; i < times; ++i)
        {
            Vector3 rightOffset = ai.GunPosition.right * BASE_CURVEDSHOOT_XOFFSET;
            Vector3 leftOffset = -ai.GunPosition.right * BASE_CURVEDSHOOT_XOFFSET;

            EnemyCurveBullet sRightItem = GetNewBullet(ai, rightOffset, bulletType) as EnemyCurveBullet;
            sRightItem.transform.Rotate(new Vector3(0, 0, -BASE_CURVEDSHOOT_ZANGLE));
            // Positive AngleStep on the right and negative on the left, so the pair curves in
            // mirror image.
            sRightItem.AngleStep = BASE_CURVEDSHOOT_ZANGLESPEED;

            EnemyCurveBullet sLeftItem = GetNewBullet(ai, leftOffset, bulletType) as EnemyCurveBullet;
            sLeftItem.transform.Rotate(new Vector3(0, 0, BASE_CURVEDSHOOT_ZANGLE));
            sLeftItem.AngleStep = -BASE_CURVEDSHOOT_ZANGLESPEED;

            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio));
    }

    /// <summary>
    /// Fires up to COUNT (3) widening curve pairs, DELAY × CooldownRatio apart. Pair n (n = j + 1)
    /// multiplies the CurvedShoot spacing, tilt and curve speed by n, so the third pair sits at ±6,
    /// tilted 27°, with AngleStep ±150.
    /// </summary>
    private static IEnumerator CurvedTriple(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType)
    {
        int times = dualShoot ? 2 : 1;

        for (int i = 0; i < times; ++i)
        {
            for (int j = 0; j < BASE_CURVEDTRIPLE_COUNT; ++j)
            {
                // One pair in ten ends the attack early.
                if (Random.Range(0f, 1f) < 0.1f)
                {
                    // break leaves only the pair loop; the dual pause and the next round still
                    // run.
                    break;
                }

                // Pair spacing uses the CurvedShoot offset times the pair number: 2, 4 and then 6.
                Vector3 rightOffset = ai.GunPosition.right * (BASE_CURVEDSHOOT_XOFFSET * (j + 1));
                Vector3 leftOffset = -ai.GunPosition.right * (BASE_CURVEDSHOOT_XOFFSET * (j + 1));

                EnemyCurveBullet sRightItem = GetNewBullet(ai, rightOffset, bulletType) as EnemyCurveBullet;
                // The tilt grows with each pair: 9°, 18°, 27°.
                sRightItem.transform.Rotate(new Vector3(0, 0, -BASE_CURVEDSHOOT_ZANGLE * (j + 1)));
                // The curve speed grows the same way: 50, 100, 150.
                sRightItem.AngleStep = BASE_CURVEDSHOOT_ZANGLESPEED * (j + 1);

                EnemyCurveBullet sLeftItem = GetNewBullet(ai, leftOffset, bulletType) as EnemyCurveBullet;
                sLeftItem.transform.Rotate(new Vector3(0, 0, BASE_CURVEDSHOOT_ZANGLE * (j + 1)));
                sLeftItem.AngleStep = -BASE_CURVEDSHOOT_ZANGLESPEED * (j + 1);

                // This pause follows every pair, including the last, before the round's closing
                // waits.
                yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDTRIPLE_DELAY * ai.myOwner.Data.CooldownRatio));
            }

            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDTRIPLE_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDTRIPLE_COOLDOWN * ai.myOwner.Data.CooldownRatio));
    }

    /// <summary>
    /// Fires bulletCount curve pellets at once. Each is tilted by a random angle within ±45° and
    /// given an AngleStep of -1.3 times that tilt, so it curves against its tilt. A tilt of 30°
    /// gives AngleStep -39, and a tilt of -10° gives 13. The count is computed once per call and is
    /// 4 at Normal on level 0.
    /// </summary>
    private static IEnumerator CurvedBurst(AIProxy ai, GameObject go, bool dualShoot, DataCache.EnemyBulletType bulletType)
    {
        int times = dualShoot ? 2 : 1;
        // Computed when the coroutine body starts, reading the level and difficulty at that
        // moment.
        int bulletCount = GetBulletCount(BASE_CURVEDBURST_COUNT);
        EnemyCurveBullet sItem = null;

        for (int i = 0; i < times; ++i)
        {

            for (int j = 0; j < bulletCount; ++j)
            {
                // Float Random.Range includes both ends, so exactly ±45 can be drawn.
                float angle = Random.Range(-BASE_CURVEDBURST_MAXANGLE, BASE_CURVEDBURST_MAXANGLE);

                sItem = GetNewBullet(ai, Vector3.zero, bulletType) as EnemyCurveBullet;
                sItem.transform.Rotate(new Vector3(0, 0, angle));
                // Opposite in sign to the tilt and 1.3 times its size.
                sItem.AngleStep = -angle * BASE_CURVEDBURST_ZANGLESPEED_RATIO;
            }

            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDBURST_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_CURVEDBURST_COOLDOWN * ai.myOwner.Data.CooldownRatio));
    }
    #endregion // CHARGED_ATTACKS

    #region TELEPORT_SHOOT_ATTACKS

    /// <summary>
    /// Repeats bulletCount times per round: wait for a teleport jump to finish, fire a pair at
    /// ±XOFFSET along the gun's right axis, turned ±9° about y, then wait a fixed 2 s. chasePlayer
    /// follows isChaser, and chaseTime is always set to 1 s. At Normal on level 0 a single round is
    /// four jumps and at least 8 s of pauses, plus the closing cooldown.
    /// </summary>
    private static IEnumerator TeleportShoot(AIProxy ai, GameObject go, bool isChaser, bool dualShoot, DataCache.EnemyBulletType bulletType)
    {
        int times = dualShoot ? 2 : 1;
        EnemyStraightBullet sItem = null;

        for (int i = 0; i < times; ++i)
        {
            // Unlike the other count-based patterns, the count is recomputed at the start of every
            // round.
            int bulletCount = GetBulletCount(BASE_TELEPORTSHOOT_COUNT);

            for (int j = 0; j < bulletCount; ++j)
            {
                // Yielding on the started jump makes the pair fire only after the teleport
                // completes, from the gun's new position.
                yield return ai.StartCoroutine(HelperSkillEvasion.TeleportJump(ai, go));

                Vector3 rightOffset = ai.GunPosition.right * BASE_GUNTRIPLESHOOT_XOFFSET;
                Vector3 leftOffset = -ai.GunPosition.right * BASE_GUNTRIPLESHOOT_XOFFSET;

                sItem = GetNewBullet(ai, rightOffset, bulletType) as EnemyStraightBullet;
                // These turns are about the y axis, unlike the z-axis tilts of the other patterns.
                sItem.transform.Rotate(new Vector3(0, 9.0f, 0));
                sItem.chasePlayer = isChaser;
                sItem.chaseTime = BASE_TELEPORTSHOOTCHASER_DELAY;

                sItem = GetNewBullet(ai, leftOffset, bulletType) as EnemyStraightBullet;
                sItem.transform.Rotate(new Vector3(0, -9.0f, 0));
                sItem.chasePlayer = isChaser;
                sItem.chaseTime = BASE_TELEPORTSHOOTCHASER_DELAY;

                // A fixed 2 s, not scaled by CooldownRatio.
                yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_TELEPORTSHOOT_DELAY));
            }

            if (dualShoot) yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_TELEPORTSHOOT_COOLDOWN * ai.myOwner.Data.CooldownRatio * BASE_DUALSHOOT_COOLDOWN_MODIFIER));
        }

        // Closing cooldown, scaled by CooldownRatio like the other attacks.
        yield return ai.StartCoroutine(AIProxy.WaitForTime(BASE_TELEPORTSHOOT_COOLDOWN* ai.myOwner.Data.CooldownRatio));
    }
    #endregion // TELEPORT_SHOOT_ATTACKS
}
