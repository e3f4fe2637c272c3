/*
 * Gives a boss a timed shielded phase in which it ignores hits. applyHit routes each hit by
 * Status. In ofense the boss takes damage and may call ActivateDefense. ActivateDefense spends one
 * of the DefenseCount charges, switches to defense and starts the ChangeBack coroutine. After a
 * random delay, ChangeBack returns the boss to ofense. OnStateChange restores ofense and two
 * charges each time the boss becomes active.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EnemyManagerBoss2 : EnemyManager
{
    #region Properties

    public enum StatusType
    {
        ofense,
        defense,
        special
    }

    public GameObject ShieldEffect;
    public float DefenseMinTime = 10;
    public float DefenseMaxTime = 20;
    public int DefenseCount = 1;

    private StatusType Status;

    protected override void OnStateChange()
    {
        //Revert it to normal when reseting.
        if (State == STATE.ACTIVE)
        {
            ChangeStatus(StatusType.ofense);
            // This replaces the field's starting value of 1, so both the 50% and the 25% defenses
            // are available again in every life.
            DefenseCount = 2;
        }

        base.OnStateChange();
    }

    #endregion

    public override void applyHit(float Damage, Vector3 impactPoint, bool physical)
    {
        //First of all, let's check the state
        switch (Status)
        {
            case StatusType.ofense:
                //Apply the hit
                base.applyHit(Damage, impactPoint, physical);

                // The else-if lets only one threshold fire per hit. With two charges, a hit from
                // 0.6 to 0.2 triggers only the 0.75 defense. Once back in ofense, the next hit
                // finds one charge and a hull below 0.25, and triggers the second.
                if (DefenseCount == 2 && Data.FilledHull < 0.5f)
                {
                    ActivateDefense(0.75f);
                }
                else if (DefenseCount == 1 && Data.FilledHull < 0.25f)
                {
                    ActivateDefense(1.25f);
                }
                break;

            // While shielded, hits are dropped entirely: no damage is applied and no threshold is
            // checked.
            case StatusType.defense:
                break;

            case StatusType.special:
                base.applyHit(Damage, impactPoint, physical);
                break;
        }
    }

    private void ActivateDefense(float timeScale)
    {
        UIItem_TextEffect textEffect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.ComplexUIEffects.vzzzzhhh_startsDefenseMode) as UIItem_TextEffect;
        textEffect.transform.position = transform.position;
        //Change To BoassChangedState
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossChangedState);
        // The charge is spent before the status switch, so applyHit moves on to the next threshold
        // once offense resumes.
        DefenseCount--;
        ChangeStatus(StatusType.defense);
        StartCoroutine(ChangeBack(timeScale));
    }

    #region Dynamic status change

    public void ChangeStatus(EnemyManagerBoss2.StatusType newStatus)
    {
        EffectOneShoot explosion = (PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Explosion) as EffectOneShoot);
        // An explosion plays on every status change, including the reset to ofense on activation.
        explosion.Reset(myT);
        this.Status = newStatus;
        switch (newStatus)
        {
            case StatusType.ofense:
                ShieldEffect.SetActiveRecursively(false);
                break;

            case StatusType.defense:
                ShieldEffect.SetActiveRecursively(true);
                break;

            case StatusType.special:
                break;
        }
    }

    private IEnumerator ChangeBack(float timeScale)
    {
        // With the default 10–20 s range, timeScale 0.75 gives a wait of 7.5–15 s, and 1.25 gives
        // 12.5–25 s.
        float changeTime = UnityEngine.Random.Range(DefenseMinTime, DefenseMaxTime);
        yield return new WaitForSeconds(changeTime * timeScale);
        UIItem_TextEffect textEffect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.ComplexUIEffects.vzzzzhhh_endsDefenseMode) as UIItem_TextEffect;
        textEffect.transform.position = transform.position;
        ChangeStatus(StatusType.ofense);
    }

    #endregion

}
