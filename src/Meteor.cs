/*
 * Destructible asteroid that drops a bonus sized to its MeteorType. Becoming active adds it to the
 * stage EnemyList and rebuilds its stats through reset(); any other state removes it from the
 * list. clearAndPush places it at the left or right bound near the top and launches it across the
 * screen with a random vertical drift and spin. FixedUpdate caps its speed at MaxSpeed. Destroyed
 * spawns a bonus, an explosion and a sound by size. Collisions with non-bullets make it bounce in
 * scale, at most once per scaleMinTime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Meteor : EnemyManager
{
    public enum MeteorTypeEnum
    {
        SmallMoneyA,
        SmallMoneyB,
        MediumMoneyA,
        BigMoneyA,
        BigMoneyB,
        SmallBoostA,
        SmallBoostB,
        MediumBoostA,
        BigBoostA,
        BigBoostB,
    }

    public MeteorTypeEnum MeteorType = MeteorTypeEnum.SmallMoneyA;

    public float MaxSpeed = 5;
    public float MinSpeed = 1;

    private Rigidbody myR;

    /// <summary>
    /// This is computed once in Awake, so a later change to MaxSpeed does not move the cap that
    /// FixedUpdate tests.
    /// </summary>
    private float sqrMaxSpeed;

    private float positionChance;
    private Vector3 spawnPosition;
    private Vector3 spawnSpeed;

    protected override void OnStateChange()
    {
        if (State == STATE.ACTIVE)
        {
            {
                PanelData<DataStage>.i.EnemyList.Add(myT);
                //Then reset stats
                reset();
            }
        }
        else
        {
            PanelData<DataStage>.i.EnemyList.Remove(myT);
        }
    }

    #region Reset

    void Awake()
    {
        myR = gameObject.GetComponent<Rigidbody>();
        // Unity measures this in radians per second, so it also caps the random spin added in
        // clearAndPush.
        myR.maxAngularVelocity = 2;
        sqrMaxSpeed = MaxSpeed * MaxSpeed;

        // Pointing myMesh at the whole object's transform lets hitScale scale the entire asteroid.
        myMesh = myT;
    }

    void FixedUpdate()
    {
        // With MaxSpeed 5, a velocity of (6, 8, 0) has a squared length of 100, which exceeds 25,
        // so it is rescaled to (3, 4, 0).
        if (myR.velocity.sqrMagnitude > sqrMaxSpeed)
        {
            myR.velocity = myR.velocity.normalized * MaxSpeed;
        }
    }

    #endregion

    #region Public methods - Life, Movement, Animations and Stuff

    public void clearAndPush()
    {
        PanelData<DataStage>.i.Log("Pushing new asteroid");
        positionChance = UnityEngine.Random.Range(0, 1f);

        if (positionChance < 0.5f)
        {
            // Spawn heights range from 10 to 50 units below TopBound. A launch of (5, 3) has a
            // length of about 5.83, so FixedUpdate trims it to 5 on the next physics step.
            spawnPosition = new Vector3(PanelData<DataPlayer>.i.LeftBound, PanelData<DataPlayer>.i.TopBound - 10f - UnityEngine.Random.Range(0, 40.0f), PanelData<DataPlayer>.i.GameDepthPlane);
            spawnSpeed = new Vector3(MaxSpeed, UnityEngine.Random.Range(-3f, 3f), 0);
        }
        else
        {
            spawnPosition = new Vector3(PanelData<DataPlayer>.i.RightBound, PanelData<DataPlayer>.i.TopBound - 10f - UnityEngine.Random.Range(0, 40.0f), PanelData<DataPlayer>.i.GameDepthPlane);
            spawnSpeed = new Vector3(-MaxSpeed, UnityEngine.Random.Range(-3f, 3f), 0);
        }

        myT.position = spawnPosition;

        // Clearing the leftover motion first makes the VelocityChange impulses set the exact
        // launch velocity and spin.
        rigidbody.velocity = Vector3.zero;
        rigidbody.angularVelocity = Vector3.zero;

        rigidbody.AddForce(spawnSpeed, ForceMode.VelocityChange);
        rigidbody.AddTorque(Vector3.forward * UnityEngine.Random.Range(-1f, 1f), ForceMode.VelocityChange);
    }

    public override void reset()
    {
        int level = PanelData<DataStage>.i.CurrentLevel;

        //Stage Stat Scaling
        float EnemyEliteScale = loadBaseStatScale(ref level);
        //Obtener la escala del stat

        adjustStatsScale(ref EnemyEliteScale);

        //Activate Boss
        LifeEnabled = false;
        // ImActive stays false while Data is swapped and reset, and only turns true once the
        // graphics and UI match the new stats.
        ImActive = false;
        ImDead = false;
        Data = PanelData<DataHangar>.i.getStatsDataFromStage(level, this);
        Data.Reset(false, EnemyEliteScale, BASE_STATS_SCALEDAMAGE_ELITE);
        ResetGraphics();
        UpdateUI();
        ImActive = true;
    }

    #endregion

    private static float loadBaseStatScale(ref int level)
    {
        // The 1.5 base is multiplied by the difficulty. Easy and unknown modes leave it at 1.5,
        // while Insane gives 3.
        float retVal = 1.5f;
        switch (PanelData<DataStage>.i.Difficulty)
        {
            case DataStage.DifficultyMode.Easy:
                retVal *= 1;
                break;
            case DataStage.DifficultyMode.Normal:
                retVal *= 1.5f;
                break;
            case DataStage.DifficultyMode.Hard:
                retVal *= 1.75f;
                break;
            case DataStage.DifficultyMode.Insane:
                retVal *= 2.0f;
                break;
            default:
                break;
        }

        // The level adds one thousandth per level; for example, level 100 adds 0.1. On Hard at
        // level 20, the result is 2.625 + 0.02 = 2.645.
        return retVal + (level / 1000.0f);
    }

    private void adjustStatsScale(ref float EnemyEliteScale)
    {
        switch (MeteorType)
        {
            // BigBoostB is multiplied by 12, the other big types by 4, the mediums by 2, and the
            // smalls stay unchanged. A BigMoneyA on Hard at level 20 therefore scales by 10.58.
            case MeteorTypeEnum.BigBoostB:
                EnemyEliteScale *= 12;
                break;
            case MeteorTypeEnum.BigBoostA:
            case MeteorTypeEnum.BigMoneyB:
            case MeteorTypeEnum.BigMoneyA:
                EnemyEliteScale *= 4;
                break;
            case MeteorTypeEnum.MediumMoneyA:
            case MeteorTypeEnum.MediumBoostA:
                EnemyEliteScale *= 2;
                break;
            case MeteorTypeEnum.SmallMoneyA:
            case MeteorTypeEnum.SmallMoneyB:
            case MeteorTypeEnum.SmallBoostA:
            case MeteorTypeEnum.SmallBoostB:
                break;
            default:
                break;
        }
    }

    #region Impact

    public override void Destroyed()
    {
        PanelData<DataStage>.i.Log("Asteroid destroyed!");
        IEffect explosion = null;
        SwarmItem Bonus = null;
        // Only BigBoostB drops the BigBoost bonus. The other big types drop BigMoney, and both
        // medium types drop MediumMoney.
        switch (MeteorType)
        {
            case MeteorTypeEnum.BigBoostB:
                Bonus = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.vzzzzhhh_BigBoost);
                explosion = (PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyBigExplosion) as IEffect);
                PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossExploded); //Change the selected sound.
                break;

            case MeteorTypeEnum.BigBoostA:
            case MeteorTypeEnum.BigMoneyB:
            case MeteorTypeEnum.BigMoneyA:
                Bonus = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.vzzzzhhh_BigMoney);
                explosion = (PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyBigExplosion) as IEffect);
                PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossExploded); 
                break;

            case MeteorTypeEnum.MediumMoneyA:
            case MeteorTypeEnum.MediumBoostA:
                 Bonus = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.vzzzzhhh_MediumMoney);
                 explosion = (PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemyMediumExplosion) as IEffect);
                 PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.EnemyExploded);
                 break;

            case MeteorTypeEnum.SmallMoneyA:
            case MeteorTypeEnum.SmallMoneyB:
            case MeteorTypeEnum.SmallBoostA:
            case MeteorTypeEnum.SmallBoostB:
            // Unknown types fall back to the small drop so explosion and Bonus are always set.
            default:
                 Bonus = PanelData<DataCache>.i.Bonus.ActivateItem((int)DataCache.BonusType.vzzzzhhh_SmallMoney);
                 explosion = (PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.EnemySmallExplosion) as IEffect);
                 PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.EnemyExploded);
                break;
        }

        // The explosion and the bonus appear at the asteroid's position. The bonus item must carry
        // an EnemyBonus component, which is reset here.
        explosion.Reset(transform.position);
        Bonus.transform.position = transform.position;
        EnemyBonus enemyBonus = Bonus.gameObject.GetComponent<EnemyBonus>();
        enemyBonus.reset();
    }

    #endregion

    #region Special Colliders
    /// <summary>
    /// With this left empty, the scale bounce comes only from collisions, through hitScale.
    /// </summary>
    public override void hitScaleEnemy()
    {
    }

    private void OnCollisionEnter(Collision collision)
    {
        // A collider whose parent carries EnemyStraightBullet is ignored, as is one that carries
        // PlayerStraightBullet itself.
        if(collision.collider.transform.parent != null)
        { 
            EnemyStraightBullet Bullet = collision.collider.transform.parent.GetComponent<EnemyStraightBullet>();
            if (Bullet != null)
            {
                return;
            }
        }

        //This will never hit bullets or players.
        PlayerStraightBullet myBullet = collision.collider.GetComponent<PlayerStraightBullet>();
        if (myBullet != null)
        {
            return;
        }

        hitScale();
    }

    private void hitScale()
    {
        // Each bounce pushes the next allowed time scaleMinTime ahead. With 0.5, a hit at 10.0 s
        // blocks any further bounce until after 10.5 s.
        if (myMesh != null && Time.timeSinceLevelLoad > lastScaleTime)
        {
            lastScaleTime = Time.timeSinceLevelLoad + scaleMinTime;

            Vector3 destiny = Vector3.one * scaleRatioOnHit;
            // The mesh snaps to scaleRatioOnHit on every axis, then eases back to unit scale with
            // an elastic curve.
            myMesh.localScale = destiny;
            myMesh.gameObject.ScaleTo(Vector3.one, 1, 0, EaseType.easeOutElastic);
        }
    }

    #endregion
}
