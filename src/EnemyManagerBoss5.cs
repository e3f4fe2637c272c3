/*
 * Final boss with four tiers, 5A to 5S, chosen by hull fraction. applyHit moves the tier down one
 * step at 75%, 50% and 25%. In tiers 5B and 5S, physical hits also trigger a rebound shot.
 * ChangeTier updates every AI's tier and lowers BossCooldownScale. It also swaps materials and
 * looping effects and sets `state`, which sizes the globe and decides how many rings show.
 * FrameUpdate turns the player toward the boss, and in 5A and 5S pulls the player toward it.
 * OnStateChange resets the boss to 5A on every non-dead state and clears its effects on death.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManagerBoss5 : EnemyManager
{
    /// <summary>
    /// Holds the looping effects owned by the current tier; ClearEffects kills them on every tier
    /// change and on death.
    /// </summary>
    private List<EffectLoop> ActiveEffects = new List<EffectLoop>();
    /// <summary>
    /// Runs 3 for 5A down to 0 for 5S. It indexes Sizes and gives the number of active Rings.
    /// </summary>
    private int state = 3;
    /// <summary>
    /// Counts down physical hits. It starts at 0, so the first physical hit in a reprisal tier
    /// fires at once and sets it to 2. After that, every second hit fires: for example, the count
    /// goes 1, then 0, then fires. The count is not reset when the tier changes.
    /// </summary>
    private int currentReprisalIteration;
    private int baseReprisalIteration = 2;
    public float CooldownScalingOnStatusChange = 0.05f;
    /// <summary>
    /// The player moves this many units per second, multiplied by the stage's ElapsedTime each
    /// frame.
    /// </summary>
    public float atractionSpeedPerSecondOnHit = 10.0f;
    // Referencias...
    public GameObject[] Rings;
    /// <summary>
    /// Needs four entries, one per value of state from 0 to 3.
    /// </summary>
    public float[]      Sizes;
    public GameObject   Globe;
    public MeshRenderer RendererMain;
    /// <summary>
    /// The first two entries both receive the halo material.
    /// </summary>
    public MeshRenderer[] RendererHalo;
    /// <summary>
    /// Both material arrays are indexed 0 to 3 in tier order from 5A to 5S.
    /// </summary>
    public Material[] MaterialMain;
    public Material[] MaterialHalo;

    private void AddEffect(DataCache.EffectType newEffect)
    {
        EffectLoop effect = (PanelData<DataCache>.i.Effects.ActivateItem((int)newEffect) as EffectLoop);
        effect.Relocate(myT);

        ActiveEffects.Add(effect);
    }

    private void ClearEffects()
    {
        // Walking backwards lets RemoveAt delete each entry without shifting the ones not yet
        // visited.
        for (int t = ActiveEffects.Count - 1; t >= 0; t--)
        {
            ActiveEffects[t].Kill();
            ActiveEffects.RemoveAt(t);
        }
    }

    public override void applyHit(float Damage, Vector3 impactPoint, bool physical)
    {
        //Aplica el hit.
        base.applyHit(Damage, impactPoint, physical);

        //Cambiar de tier
        if (Data.FilledHull < 0.75f && AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5A)
        {
            ChangeTier(AIProxy.EnemyTierType.BOSS_5B);
        }
        else if (Data.FilledHull < 0.50f && AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5B)
        {
            ChangeTier(AIProxy.EnemyTierType.BOSS_5C);
        }
        else if (Data.FilledHull < 0.25f && AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5C)
        {
            ChangeTier(AIProxy.EnemyTierType.BOSS_5S);
        }

        //Activar el contraataque
        if (AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5B || AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5S)
        {
            if (physical) //Para físico
            {
                currentReprisalIteration--;
                if (currentReprisalIteration <= 0)
                {
                    ReprisalShoot(impactPoint);
                    currentReprisalIteration = baseReprisalIteration;
                }
            }
        }
    }

    public override void hitScaleEnemy()
    {
        //never scale
    }

    private void ReprisalShoot(Vector3 impactPoint)
    {
        HelperSkillAttack.CreateRebound(AIs[0], impactPoint, myT.position);
    }

    private void Atraction()
    {
        Vector3 playerPos = DataPlayer.i.transform.position;
        Vector3 bossPos = myT.position;
        // The direction points from the player to the boss. With a speed of 10 and an ElapsedTime
        // of 0.02, the player moves 0.2 units toward the boss in one frame.
        Vector3 differenceVector = (bossPos - playerPos).normalized;
        DataPlayer.i.transform.position += differenceVector * atractionSpeedPerSecondOnHit * PanelData<DataStage>.i.ElapsedTime;
    }

    public void ChangeTier(AIProxy.EnemyTierType newTier)
    {
        for (int t = 0; t < AIs.Length; t++)
        {
            AIs[t].EnemyTier = newTier;
        }

        //Increase reprisal power on the next tier.
        BossCooldownScale -= 0.075f;
        EffectOneShoot explosion = (PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Explosion) as EffectOneShoot);
        explosion.Reset(myT);
        ClearEffects();

        Material newMaterialMain = null;
        Material newMaterialHalo = null;
        // Skipping the sound and the text for 5A keeps the reset on activation silent.
        if (newTier != AIProxy.EnemyTierType.BOSS_5A)
        {
            //Change To BoassChangedState
            PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossChangedState);
        }
        // The tiers scale ShieldResistance by 1, 1, 0.75 and 0.5 in turn. 5C adds no looping
        // effect, and 5S runs both the attractor and the counter.
        switch (newTier)
        {
            case AIProxy.EnemyTierType.BOSS_5A:
                state = 3;
                Data.ShieldResistance = Data.ShieldResistanceBase*1;
                newMaterialMain = MaterialMain[0];
                newMaterialHalo = MaterialHalo[0];
                AddEffect(DataCache.EffectType.PlayerShieldAtractor);
                break;
            case AIProxy.EnemyTierType.BOSS_5B:
                state = 2;
                Data.ShieldResistance = Data.ShieldResistanceBase * 1;
                newMaterialMain = MaterialMain[1];
                newMaterialHalo = MaterialHalo[1];
                AddEffect(DataCache.EffectType.PlayerShieldCounter);
                break;
            case AIProxy.EnemyTierType.BOSS_5C:
                state = 1;
                Data.ShieldResistance = Data.ShieldResistanceBase * 0.75f;
                newMaterialMain = MaterialMain[2];
                newMaterialHalo = MaterialHalo[2];
                break;
            case AIProxy.EnemyTierType.BOSS_5S:
                state = 0;
                Data.ShieldResistance = Data.ShieldResistanceBase * 0.5f;
                newMaterialMain = MaterialMain[3];
                newMaterialHalo = MaterialHalo[3];
                AddEffect(DataCache.EffectType.PlayerShieldAtractor);
                AddEffect(DataCache.EffectType.PlayerShieldCounter);
                break;
        }
        if (newTier != AIProxy.EnemyTierType.BOSS_5A)
        {
            UIItem_TextEffect textEffect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.ComplexUIEffects.dragon_bossChangedState) as UIItem_TextEffect;
            textEffect.transform.position = transform.position;
        }
        RendererMain.material = newMaterialMain;
        RendererHalo[0].material = newMaterialHalo;
        RendererHalo[1].material = newMaterialHalo;
        updateGlobeStatus();
        updateRingStatus();
    }

    private void updateGlobeStatus()
    {
        // The globe eases to Sizes[state] with a bouncing curve.
        Globe.ScaleTo(Vector3.one * Sizes[state], 0.5f, 0, EaseType.easeOutBounce);
    }

    private void updateRingStatus()
    {
        for (int t = 0; t < Rings.Length; t++)
        {
            // Ring t shows only while state exceeds t. At state 2 (5B), rings 0 and 1 show and the
            // rest hide; at 5S, every ring hides.
            Rings[t].SetActiveRecursively(state > t);
        }
    }

    public override void FrameUpdate()
    {
        base.FrameUpdate();
        
        // The pull and the facing run only while the shield holds and the low-level cache exists.
        // Otherwise the player looks up, if canBeFinished is set.
        if (State == STATE.ACTIVE && PanelData<DataGame>.i.HasBuiltLowLevelCache && Data.ShieldResistance > 0.0f)
        {
            DataPlayer.i.lookAtPoint(myT.position);
            //Atraction while not firing the special skill
            if (AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5A || AIs[0].EnemyTier == AIProxy.EnemyTierType.BOSS_5S)
            {
                if (!DataPlayer.i.SpecialSkill.IsFiringSpecial)
                {
                    Atraction();
                }
            }
        }
        else if (canBeFinished)
        {
            DataPlayer.i.lookUp();
        }
    }

    protected override void OnStateChange()
    {
        // The early return also skips base.OnStateChange until the cache exists.
        if (!PanelData<DataGame>.i.HasBuiltLowLevelCache)
        {
            return;
        }

        if (State == STATE.DEAD)
        {
            ClearEffects();
        }
        else
        {
            DataPlayer.i.lookUp();
            ChangeTier(AIProxy.EnemyTierType.BOSS_5A); //Reset .
            // This value is set after ChangeTier(BOSS_5A), so it overrides that call's 0.075
            // decrease. Later tiers then lower it to 0.425, 0.35 and 0.275.
            BossCooldownScale = 0.5f;
            // The music changes only in Campaign games.
            if (PanelData<DataStage>.i.CurrentGameType == DataStage.GameType.Campaign)
            {
                PanelData<DataMusic>.i.CrossfadeTrackC(DataMusic.MusicTrackFiles.Boss3, true, false);
            }
        }

        base.OnStateChange();
    }

    public void Move()
    {
        Vector3 CampPos = DataPlayer.i.GameCenter;
        // The path holds 30 random stage points, with the game center as the 31st and final point.
        Vector3[] vectorPath = new Vector3[31];
        for (int n = 0; n < 30; n++)
        {
            vectorPath[n] = PanelData<DataStage>.i.GetRandomStagePoint(0.5f);
        }
        vectorPath[30] = CampPos;
        gameObject.MoveTo(vectorPath, 150, 0, EaseType.easeInOutSine);
    }
}
