using System;
using System.Collections;
using UnityEngine;
using XInputDotNetPure;

/// <summary>
/// Script that manages cinematics during gameplay.
/// </summary>
public class DataCinematics : PanelData<DataCinematics>
{
    public USSequencer Boss4AIN;
    public USSequencer Boss4AOUT;
    public USSequencer Boss4BIN;
    public USSequencer Boss4BOUT;
    public USSequencer Boss4CIN;
    public USSequencer Boss4COUT;
    public USSequencer Boss4SIN;
    public USSequencer Boss4SOUT;
    public USSequencer PlayerFinishMove;
    public Transform FinishDummy;
    public Transform BossDummy;
    public GameObject Boss4Mesh;
    public Transform[] Boss4PositionDummies;
    private EnemyManager Boss;
    public bool IsInCinematic = false;

    #region Main camera cinematics

    /// <summary>
    /// Prepares the player for main camera cinematics.
    /// </summary>
    private void preparePlayerForCinematics()
    {
        Log("Entering cinematic status");

        // The flag is set before the player and stage are changed, so it is already true while
        // those steps run.
        IsInCinematic = true;

        disableBackgroundScrolling();
        setPlayerInCinematicState();
        hideBonus();
        // Bullets are cleared after the player is made immune, so there are no hits during the
        // cinematic and none waiting once it ends.
        clearBullets();
    }

    /// <summary>
    /// Removes all enemy bullets on stage.
    /// </summary>
    private void clearBullets()
    {
        PanelData<DataCache>.i.ClearEnemyBullets(false);
    }

    /// <summary>
    /// Hides the current bonus.
    /// </summary>
    private void hideBonus()
    {
        PanelData<DataCache>.i.changeBonusVisibility(false);
    }

    /// <summary>
    /// Disables the background scrolling on the stage.
    /// </summary>
    private void disableBackgroundScrolling()
    {
        Log("Disabling background scrolling");

        PanelData<DataStage>.i.SwitchToCinematicBackground();
    }

    /// <summary>
    /// Switches the player into a cinematic state.
    /// </summary>
    private void setPlayerInCinematicState()
    {
        Log("Switching the player into cinematic status");

        disableDamageToPlayer();
        disablePlayerShooting();
        disablePlayerSpecial();
        disablePlayerMovement();
    }

    /// <summary>
    /// Disables the damage state on the player.
    /// </summary>
    private void disableDamageToPlayer()
    {
        Log("Disabling damage to player");

        DataPlayer.i.Data.IgnoreDamage = true;
    }

    /// <summary>
    /// Disables the player shooting state.
    /// </summary>
    private void disablePlayerShooting()
    {
        Log("Disabling player shooting");

        DataPlayer.i.PauseShooting();
    }

    /// <summary>
    /// Disables the player special state
    /// </summary>
    private void disablePlayerSpecial()
    {
        Log("Disabling player special");

        // Stop is called only while a special is firing, so an idle special skill is left alone.
        if(DataPlayer.i.SpecialSkill.IsFiringSpecial)
        {
            DataPlayer.i.SpecialSkill.Stop();
        }
    }

    /// <summary>
    /// Disables the player movement by touch.
    /// </summary>
    private void disablePlayerMovement()
    {
        Log("Disabling player movement");

        DataPlayer.i.ControlIsActive = false;
    }

    /// <summary>
    /// Restores the camera and player state after a main camera cinematic.
    /// </summary>
    private void restorePlayerFromCinematics()
    {
        Log("Leaving cinematic status");

        enableBackgroundScrolling();
        restorePlayerFromCinematicState();
        restoreCamera();

        // The flag is cleared only after the background, player and camera have all been restored.
        IsInCinematic = false;
    }

    /// <summary>
    /// Restores the camera position and zoom level.
    /// </summary>
    private void restoreCamera()
    {
        PanelData<DataCamera>.i.MoveTo(DataCamera.Positions.GamePlay);
        PanelData<DataOptions>.i.LoadZoom();
        // The play area is worked out again after the zoom is reloaded, because the visible area
        // depends on the camera.
        DataPlayer.i.calculateVisualPlayArea();
    }

    /// <summary>
    /// Enables the background scrolling on the stage.
    /// </summary>
    private void enableBackgroundScrolling()
    {
        Log("Enabling background scrolling");

        PanelData<DataStage>.i.switchToNormalBackground();
    }

    /// <summary>
    /// Restores the player from a cinematic state.
    /// </summary>
    public void restorePlayerFromCinematicState()
    {
        Log("Switching the player out of cinematic status");

        enableDamageToPlayer();
        enablePlayerShooting();
        enablePlayerMovement();
        updatePlayArea();
        showBonus();
    }

    /// <summary>
    /// Shows the current bonus.
    /// </summary>
    private void showBonus()
    {
        PanelData<DataCache>.i.changeBonusVisibility(true);
    }

    /// <summary>
    /// Enables the damage state on the player.
    /// </summary>
    private void enableDamageToPlayer()
    {
        Log("Enabling damage to player");

        DataPlayer.i.Data.IgnoreDamage = false;
    }

    /// <summary>
    /// Enables the player shooting state.
    /// </summary>
    private void enablePlayerShooting()
    {
        Log("Enabling player shooting");

        DataPlayer.i.ResumeShooting();
    }

    /// <summary>
    /// Enables the player movement by touch.
    /// </summary>
    private void enablePlayerMovement()
    {
        Log("Enabling player movement");

        DataPlayer.i.ControlIsActive = true;
        // The player's rotation is reset to zero because a cinematic may have left the ship
        // turned.
        DataPlayer.i.transform.rotation = Quaternion.Euler(0,0,0);
    }

    /// <summary>
    /// Updates the play area after a main camera cinematic.
    /// </summary>
    private void updatePlayArea()
    {
        DataPlayer.i.calculateVisualPlayArea();
    }

    #endregion

    #region Player destruction and bomb cinematics

    /// <summary>
    /// Do an explosion on the player.
    /// </summary>
    public void explosionOnPlayerPosition()
    {
        EffectSprite explosion = null;

        //Explode the player
        explosion = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.ExplosionCrossElite) as EffectSprite;
        // The elite cross explosion is put at the player's current position.
        explosion.Reset(DataPlayer.i.myT.position);
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossExploded);
    }

    /// <summary>
    /// Starts the enemy finish sequence.
    /// </summary>
    public IEnumerator startFinishSequence(Action callback)
    {
        //Cache some data
        EnemyManager boss = PanelData<DataStage>.i.CurrentBoss;
        boss.rigidbody.Sleep();

        // A boss that cannot be finished leaves the coroutine here, before the cameras or player
        // are touched, so nothing needs restoring and the callback is never invoked.
        if(!boss.canBeFinished)
        {
            yield break;
        }
        else
        {
            // Clearing canBeFinished before any yield means a second call for the same boss exits
            // at the check above instead of replaying the sequence.
            boss.canBeFinished = false;
            boss.hasBeenFinished = true;
        }

        // The field of view is saved before it is forced to 75 so both cameras can be put back to
        // it once the sequence is over.
        float cameraFov = PanelData<DataCamera>.i.mainCamera.fov;

        //Update camera setting
        PanelData<DataCamera>.i.mainCamera.fov = 75;
        PanelData<DataCamera>.i.bulletCamera.fov = 75;
        PanelData<DataStage>.i.effectSpeed = 0.01f;

        //Set everything to do a cinematic
        preparePlayerForCinematics();

        // The boss is made immune only while the finishing move plays, and damage is enabled again
        // right before the callback.
        boss.Data.IgnoreDamage = true;

        //Move the boss in center of the stage
        boss.Position = FinishDummy.position;

        //Stop possible boss attacks
        if(boss.Laser.IsFiringSpecial)
        {
            boss.Laser.Stop();
        }

        //Disrupt boss from any attack.
        boss.BeenDisrupted(10);

        //Stop any movement animation.
        iTween.Stop(boss.gameObject);

        // Rewinding and setting the rate to 1 before Play makes the wait below equal to the
        // sequence's duration plus half a second.
        PlayerFinishMove.SetPlaybackTime(0);
        PlayerFinishMove.SetPlaybackRate(1.0f);
        PlayerFinishMove.Play();

        // Waits for the sequence's real running time plus half a second; at a playback rate of 1
        // and a 4 second sequence that is 4.5 seconds before the boss can take damage again.
        yield return new WaitForSeconds(PlayerFinishMove.Duration/PlayerFinishMove.PlaybackRate + 0.5f);

        boss.Data.IgnoreDamage = false;

        // The callback runs while the player is still frozen, and the state is only restored one
        // second later.
        callback();

        yield return new WaitForSeconds(1);

        // Both cameras get the main camera's saved value, so the bullet camera ends up matching
        // the main camera even if it started with a different field of view.
        PanelData<DataCamera>.i.mainCamera.fov = cameraFov;
        PanelData<DataCamera>.i.bulletCamera.fov = cameraFov;
        PanelData<DataStage>.i.effectSpeed = 1;

        restorePlayerFromCinematics();
    }
    #endregion

    #region Boss 4 Entering sequences

    /// <summary>
    /// This function plays the appropriate IN sequence for boss 4 variants.
    /// </summary>
    /// <param name="sequence">The appropriate sequence to play.</param>
    /// <param name="boss4Type">The appropriate enemy type.</param>
    private IEnumerator playBoss4EnterSequence(USSequencer sequence, DataCache.EnemyType boss4Type)
    {
        //Activate pipe graphic
        Boss4Mesh.SetActiveRecursively(true);

        //Prepare player for cinematic
        preparePlayerForCinematics();

        sequence.SetPlaybackTime(0);
        sequence.Play();

        yield return new WaitForSeconds(sequence.Duration);

        // The player is released before the boss is activated and placed, so the boss appears once
        // normal play has resumed.
        restorePlayerFromCinematics();

        // The enemy type value is used as the pool index, so the enemy pool must follow the order
        // of DataCache.EnemyType.
        SwarmItem boss4 = PanelData<DataCache>.i.Enemies.ActivateItem((int)boss4Type);

        // Boss 4A, 4B and 4C go to dummies 0, 1 and 2; every other type, including 4S, goes to
        // dummy 3, so at least four dummies must be assigned.
        boss4.transform.position = boss4Type == DataCache.EnemyType.BOSS_4A ? Boss4PositionDummies[0].position :
            boss4Type == DataCache.EnemyType.BOSS_4B ? Boss4PositionDummies[1].position :
            boss4Type == DataCache.EnemyType.BOSS_4C ? Boss4PositionDummies[2].position :
            Boss4PositionDummies[3].position;
    }

    /// <summary>
    /// This function plays the appropriate OUT sequence for boss 4 variants.
    /// </summary>
    /// <param name="sequence">The appropriate sequence to play.</param>
    /// <param name="boss4Type">The appropriate enemy type.</param>
    private void playBoss4ExitSequence(USSequencer sequence, DataCache.EnemyType boss4Type)
    {
        sequence.SetPlaybackTime(0);
        sequence.Play();
    }

    #endregion

    #region Boss4A
    public IEnumerator boss4AEntersTheStage()
    {
        Log("Boss4A ENTERS");

        yield return StartCoroutine(this.playBoss4EnterSequence(Boss4AIN, DataCache.EnemyType.BOSS_4A));
    }

    public IEnumerator boss4AExitsTheStage()
    {
        Log("Boss4A EXITS");

        this.playBoss4ExitSequence(Boss4AOUT, DataCache.EnemyType.BOSS_4A);

        yield break;
    }
    #endregion

    #region Boss4B
    public IEnumerator boss4BEntersTheStage()
    {
        Log("Boss4B ENTERS");

        yield return StartCoroutine(this.playBoss4EnterSequence(Boss4BIN, DataCache.EnemyType.BOSS_4B));
    }

    public IEnumerator boss4BExitsTheStage()
    {
        Log("Boss4B EXITS");

        this.playBoss4ExitSequence(Boss4BOUT, DataCache.EnemyType.BOSS_4B);

        yield break;
    }
    #endregion

    #region Boss4C
    public IEnumerator boss4CEntersTheStage()
    {
        Log("Boss4C ENTERS");

        yield return StartCoroutine(this.playBoss4EnterSequence(Boss4CIN, DataCache.EnemyType.BOSS_4C));
    }

    public IEnumerator boss4CExitsTheStage()
    {
        Log("Boss4C EXITS");

        this.playBoss4ExitSequence(Boss4COUT, DataCache.EnemyType.BOSS_4C);

        yield break;
    }
    #endregion

    #region Boss4S
    public IEnumerator boss4SEntersTheStage()
    {
        Log("Boss4S ENTERS");

        yield return StartCoroutine(this.playBoss4EnterSequence(Boss4SIN, DataCache.EnemyType.BOSS_4S));
    }

    public IEnumerator boss4SExitsTheStage()
    {
        Log("Boss4S EXITS");

        this.playBoss4ExitSequence(Boss4SOUT, DataCache.EnemyType.BOSS_4S);

        yield break;
    }
    #endregion

    #region Boss5
    public void spawnBoss5InCampaign()
    {
        Log("Boss5 SPAWNS");

        PanelData<DataStage>.i.SpawnBoss(DataCache.EnemyType.BOSS_5);
    }

    #endregion

    #region CinematicHelpers

    /// <summary>
    /// Changes the near clipping plane to hide objects that enter in main camera and not bullet camera.
    /// </summary>
    public void hideNearInMainCamera()
    {
        // Objects closer than this near plane are hidden in the main camera, while the bullet
        // camera still shows them.
        PanelData<DataCamera>.i.mainCamera.nearClipPlane = 86.25f;
    }

    /// <summary>
    /// Changes the near clipping plane to show object that entered the view and was hidden.
    /// </summary>
    public void showNearInMainCamera()
    {
        PanelData<DataCamera>.i.mainCamera.nearClipPlane = 2;
    }

    #endregion
}
