/*
 * Runs a per-type exit cinematic when this boss dies. For BOSS_4S, it also moves two helper AIs
 * into place five seconds after activation. Die starts the matching cinematic, then runs the base
 * death routine as a separate coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyManagerBoss4 : EnemyManager
{
    protected override void OnStateChange()
    {
        //Reposicionar a los ayudantes
        if (EnemyType == DataCache.EnemyType.BOSS_4S && State == STATE.ACTIVE)
        {
            this.StartCoroutine(RepositionAis());
        }

        base.OnStateChange();
    }

    #region Helpers

    private IEnumerator RepositionAis()
    {
        yield return new WaitForSeconds(5.0f);

        const float yPos = 0;
        // The helpers are placed 24 units outside each horizontal bound on the game depth plane.
        // For example, an xMax of 50 gives x = 74, and an xMin of -50 gives x = -74.
        AIs[1].transform.position = new Vector3(PanelData<DataPlayer>.i.GameBounds.xMax - 1 + 25, yPos, PanelData<DataPlayer>.i.GameDepthPlane);
        AIs[2].transform.position = new Vector3(PanelData<DataPlayer>.i.GameBounds.xMin + 1 - 25, yPos, PanelData<DataPlayer>.i.GameDepthPlane);
    }

    #endregion

    public override IEnumerator Die()
    {
        //Start the cinematics
        switch (EnemyType)
        {
            case DataCache.EnemyType.BOSS_4A:
                // Running the cinematic on DataGame means it is not tied to this enemy's own
                // MonoBehaviour coroutines. Enemy types other than the four listed get no
                // cinematic.
                PanelData<DataGame>.i.StartCoroutine(PanelData<DataCinematics>.i.boss4AExitsTheStage());
                break;
            case DataCache.EnemyType.BOSS_4B:
                PanelData<DataGame>.i.StartCoroutine(PanelData<DataCinematics>.i.boss4BExitsTheStage());
                break;
            case DataCache.EnemyType.BOSS_4C:
                PanelData<DataGame>.i.StartCoroutine(PanelData<DataCinematics>.i.boss4CExitsTheStage());
                break;
            case DataCache.EnemyType.BOSS_4S:
                PanelData<DataGame>.i.StartCoroutine(PanelData<DataCinematics>.i.boss4SExitsTheStage());
                break;
        }

        //Call the Base Manager
        StartCoroutine(base.Die());
        // Die finishes at once, while base.Die keeps running as its own coroutine on this object.
        yield break;
    }

}
