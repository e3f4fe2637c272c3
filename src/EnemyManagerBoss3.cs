/*
 * Splits two helper AIs off a boss once its hull fraction falls below a threshold chosen by
 * EnemyType. applyHit first scales incoming damage by damageRatioWhenDetached if the split has
 * happened, then applies it. It then checks the threshold and calls DetachAis at most once per
 * life. DetachAis frees and resets AIs[1] and AIs[2] and turns on DetachedEffects. OnStateChange
 * clears the flag and the effects each time the boss becomes active.
 */
using UnityEngine;
using System;

public class EnemyManagerBoss3 : EnemyManager
{
    #region Properties

    private bool Detached;
    public float damageRatioWhenDetached = 1;
    public GameObject[] DetachedEffects;

    protected override void OnStateChange()
    {
        //Revert it to normal when reseting.
        if (State == STATE.ACTIVE)
        {
            // The split flag and its effects are reset, so the boss splits again in each life.
            Detached = false;
            disableDetachedEffects();
        }

        base.OnStateChange();
    }

    #endregion

    public override void applyHit(float Damage, Vector3 impactPoint, bool physical)
    {
        if (Detached)
        {
            // With a ratio of 0.5, a 40-point hit lands as 20. The default of 1 leaves damage
            // unchanged. The scaling happens before the base hit, so the threshold check below
            // sees the reduced damage.
            Damage *= damageRatioWhenDetached;
        }

        base.applyHit(Damage, impactPoint, physical);

        switch (EnemyType)
        {
            case DataCache.EnemyType.BOSS_3A:
                //Detach the AIs when it reaches 25% hp.
                if (Data.FilledHull < 0.25f && !Detached)
                {
                    DetachAis();
                }
                break;

            case DataCache.EnemyType.BOSS_3B:
                //Same, when it reaches 50% hp.
                if (Data.FilledHull < 0.5f && !Detached)
                {
                    DetachAis();
                }
                break;

            case DataCache.EnemyType.BOSS_3C:
                //Same, when it reaches 75% hp.
                if (Data.FilledHull < 0.75f && !Detached)
                {
                    DetachAis();
                }
                break;

            case DataCache.EnemyType.BOSS_3S:
                //Same, when it reaches 95% hp.
                if (Data.FilledHull < 0.95f && !Detached)
                {
                    DetachAis();
                }
                break;

            // Any other enemy type using this manager never splits.
            default:
                break;
        }//switch
    }

    public void DetachAis()
    {
        UIItem_TextEffect textEffect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.ComplexUIEffects.vzzzzhhh_apartsTwoParts) as UIItem_TextEffect;
        textEffect.transform.position = transform.position;

        //Change To BoassChangedState
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossChangedState);
        // Setting the flag first makes every !Detached check in applyHit fail from now on, so the
        // split happens only once per life.
        Detached = true;

        EffectOneShoot explosion = (PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Explosion) as EffectOneShoot);
        explosion.Reset(myT);
        // The AIs array must hold at least three entries. Index 0 stays attached, while 1 and 2
        // become independent and restart from their own Index.
        AIs[1].IsIndependent = true;
        AIs[2].IsIndependent = true;
        AIs[1].Reset(AIs[1].Index);
        AIs[2].Reset(AIs[2].Index);

        enableDetachedEffects();
    }

    private void enableDetachedEffects()
    {
        setDetachedEffectsStatus(true);
    }

    private void disableDetachedEffects()
    {
        setDetachedEffectsStatus(false);
    }

    private void setDetachedEffectsStatus(bool status)
    {
        // DetachedEffects must be assigned; every entry is switched on or off together with the
        // split state.
        for (int t = 0; t < DetachedEffects.Length; t++) 
        { 
            DetachedEffects[t].SetActiveRecursively(status);
        }
    }

}
