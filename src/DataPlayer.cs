/*
 * Controls the player ship. It reads touch gestures through FingerGestures or a gamepad through
 * InControl, moves and turns the ship inside a rectangle taken from the camera, fires weapon
 * patterns from coroutines, and handles hits, shield absorption and pickups. PrepareData must run
 * before play: it computes GameBounds and ScreenToWorldProportion, reloads Data from the hangar,
 * and sets ControlIsActive, which subscribes the input handlers. StartShooting launches the Shoot
 * and AutoShoot coroutines; both loop while ShootingEnabled is set and fire only while the shared
 * CanShoot flag allows. Update polls the pad every frame and, while the stage is playing, ticks
 * the disabled timer, bonus status and Autocharge drain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Overrides applyHit, OnCollisionEnter and CollisionDetected from HelperHitEntity. Other code
/// reaches the live instance through the static field i rather than through a reference.
/// </summary>
public class DataPlayer : HelperHitEntity {

    private const int BASE_CHARGE_AMMOUNT = 10;

    /// <summary>
    /// Together with the max delay this sets the double-tap window. A finger-down counts as a
    /// double tap only if it comes more than 0.1 s and less than 0.4 s after the last recorded one,
    /// measured on Time.fixedTime.
    /// </summary>
    private const float BASE_DOUBLE_TAP_MIN_DELAY = 0.1f;
    
    private const float BASE_DOUBLE_TAP_MAX_DELAY = 0.4f;
    
    private const string H_AXIS = "Horizontal";
    
    private const string V_AXIS = "Vertical";

    private const string B_SLOW = "Slow";

    private const string B_LASER = "Laser";

    /// <summary>
    /// Multiplier on the stick direction in UpdateControls, applied together with the screen-width
    /// and sensitivity factors.
    /// </summary>
    private const float BASE_JOY_SPEED = 1f;

    private const float BASE_STATS_SCALE = 1.0f;

    /// <summary>
    /// Pixel insets used by calculateVisualPlayArea: 35 px off the bottom and top edges and 1 px
    /// off the left and right edges, before the screen corners are projected into the world.
    /// </summary>
    private const float SCREEN_VERTICAL_MARGIN = 35f;

    private const float SCREEN_HORIZONTAL_MARGIN = 1f;

    /// <summary>
    /// Base seconds between waves. GetActualCooldown scales it by the per-level modifier and
    /// Data.CooldownRatio, so level 1 with a ratio of 1 gives 1 * 0.2 * 1 * 0.7 = 0.14 s.
    /// </summary>
    private const float BASE_SHOOT_TIME = 0.7f;

    private const float BASE_OL_CHECK_TIME = 0.333333333333333E-01f;

    private const float BASE_OL_SHOOT_CHARGE_DURATION = 0f;

    private const float BASE_OL_EXTRA_DURATION = 0.8f;

    private const int BASE_OL_CHARGE_REDUCTION = 1;

    private const float BASE_LASER_DAMAGE_MODIFIER = 4f;

    private const float BASE_FOCUSED_DAMAGE_MODIFIER = 0.5f;
    
    
    private const float BASE_MULTILASER_DAMAGE_MODIFIER = -0.5f;

    private const float BASE_REINFORCED_DAMAGE_MODIFIER = 0.25f;

    private const float BASE_DISRUPTOR_DAMAGE_MODIFIER = -0.1f;
    
    private const float BASE_CHARGED_DAMAGE_MODIFIER = 0.25f;

    /// <summary>
    /// The absorption rate and amount feed applyHitInShield: the rate scales Data.ShieldRecovery
    /// and the amount scales the per-hit refill.
    /// </summary>
    private const float BASE_ABSORPTION_TIME_REDUCTION = 0.7f;

    private const float BASE_ABSORPTION_RATE = 1f;

    private const float BASE_ABSORPTION_AMMOUNT = 1f;

    /// <summary>
    /// Grid names that BulletHit matches: a hull hit takes damage through applyHit, and either
    /// shield grid refills through applyHitInShield.
    /// </summary>
    private const string GRID_HULL = "HULL";
    
    private const string GRID_SMALL = "SHIELD";
    
    private const string GRID_BIG   = "SHIELD_BIG";
    
    
    /// <summary>
    /// Set in Awake, so the last DataPlayer to wake owns it. DisablePlayer, GetBullet, lookAtPoint
    /// and pickedUpBonus read through it.
    /// </summary>
    public static DataPlayer i;

    /// <summary>
    /// Chooses the input path in enable/disableShipControls. When true only ControllerActive is
    /// flipped; when false the FingerGestures events are subscribed or removed. UpdateControls
    /// polls the pad either way, gated only by ControlIsActive.
    /// </summary>
    public bool UsingController = false;

    public bool ControllerActive = false;

    public Renderer myMeshRenderer;

    /// <summary>
    /// Backing field of ControlIsActive. Writing it directly skips the subscribe and unsubscribe
    /// logic in the property setter.
    /// </summary>
    private bool _controlIsActive;

    public Transform myLeftHelper;

    public Transform myRightHelper;

    public Transform cockpit;

    public RaycastCollisionManager CollisionManager;

    private EffectLoop _atractionEffect;

    /// <summary>
    /// Time.fixedTime of the last finger-down that did not complete a double tap. ClearTaps sets it
    /// back to 0.
    /// </summary>
    private float lastFingerDown = 0f;
    
    public float GameDepthPlane;
    
    /// <summary>
    /// Only read when calculateVisualPlayArea bakes it into ScreenToWorldProportion. A later change
    /// has no effect on movement until that method runs again.
    /// </summary>
    public float Sensibility = 1.5f; //El escalado entre los dedos del usuario y el desplazamiento de los proyectiles
    
    private float ScreenToWorldProportion; //La relacion de escalado entre la pantalla real en pixels y las coordenadas del plano de juego
    
    /// <summary>
    /// Play rectangle in world units on the ship's depth plane. MoveShip clamps the ship's x and y
    /// to it.
    /// </summary>
    public Rect GameBounds = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
    
    /// <summary>
    /// The four cached bounds use -1 to mean "not computed yet". The properties fill them on first
    /// read, and calculateVisualPlayArea resets them to -1.
    /// </summary>
    private float leftBound = -1f;
    
    private float rightBound = -1f;
    
    private float topBound = -1f;

    private float bottomBound = -1f;

    /// <summary>
    /// Index of the single finger that steers the ship, or -1 when no finger owns steering. Drags
    /// from any other finger are ignored.
    /// </summary>
    private int currentFingerIndex = -1;

    public Transform GunPosition;
    
    public GameObject myModel;

    public HelperLaser SpecialSkill;

    /// <summary>
    /// One looping effect per gun point, rebuilt by ResetShootingEffects and killed by
    /// CancelShootingEffects and StopShooting.
    /// </summary>
    private EffectLoop[] ShootingEffects = null;

    //Estado de los disparos
    public bool ShootingEnabled = false;

    public bool AltShoot = false;

    /// <summary>
    /// Shared gate for both firing coroutines. checkAbsorb, PauseShooting and ResumeShooting toggle
    /// it, and StartShooting forces it true.
    /// </summary>
    public bool CanShoot = true;

    /// <summary>
    /// FireSpecial requires this flag unless Debug mode is on. reloadPlayerStatsAndSkills clears
    /// it.
    /// </summary>
    public bool CanFireOverload = false;
    
    /// <summary>
    /// Seconds until Shoot may start another volley. Shoot lowers it every frame by the stage's
    /// ElapsedTime, so it can drop below zero; the check only asks for &lt;= 0.
    /// </summary>
    public float remainingCooldown = 0f;

    /// <summary>
    /// Upper limit on the damage of a single hull hit in applyHit.
    /// updateMaxDamageReceiverPerDifficulty overwrites it as a share of the base shield.
    /// </summary>
    public float maxDamagePerHit = 0.4f;

    /// <summary>
    /// Run counters that make a second Shoot or AutoShoot coroutine exit at once while one is
    /// already looping.
    /// </summary>
    private int parallelShootingCount = 0; 

    private int parallelAutoCount = 0; 

    /// <summary>
    /// Set by Shoot before each volley. The LevelNShoot patterns read this field for the waits
    /// between their waves, and Shoot reads it again for the cooldown after the volley.
    /// </summary>
    private float localCooldownModifier = 1f;

    private PlayerStraightBullet pBullet;

    public Vector3 HitShakeAmmount = new Vector3(1f,1f,1f);

    public float HitShakeDuration = 0.5f;

    public float AutoShootTimeLeft = 0f;

    /// <summary>
    /// The Autocharge drain check runs once every frameSkip (6) Updates. drainEnergy multiplies by
    /// frameSkip to make up for the skipped frames.
    /// </summary>
    private int frameSkip = 6;

    private int frameLeft = 0;

    private Transform closeEnemy;

    /// <summary>
    /// The setter acts only on a change of state. true to false calls disableShipControls and false
    /// to true calls enableShipControls; setting the same value twice does nothing, so the handlers
    /// are never subscribed twice.
    /// </summary>
    public bool ControlIsActive
    {
        get
        {
            return _controlIsActive;
        }
        set
        {
            if (_controlIsActive && !value)
            {
                disableShipControls();
            }
            else if (!_controlIsActive && value)
            {
                enableShipControls();
            }
            _controlIsActive = value;
        }
    }

    /// <summary>
    /// On the controller path this also hides the attraction effect; reading atractionEffect
    /// creates it first if needed. Calling this method directly leaves _controlIsActive unchanged.
    /// </summary>
    public void disableShipControls()
    {
        if (UsingController)
        {
            ControllerActive = false;
            atractionEffect.Hide();
        }
        else
        {
            FingerGestures.OnFingerDragMove -= this.HandleFingerGesturesOnFingerDragMove;
            FingerGestures.OnFingerDown -= this.HandleFingerGesturesOnFingerDown;
            FingerGestures.OnFingerUp -= this.HandleFingerGesturesOnFingerUp;
            FingerGestures.OnFingerSwipe -= this.HandleFingerGesturesOnFingerSwipe;

        }
    }

    /// <summary>
    /// On the touch path this subscribes the drag, down, up and swipe handlers, which stay active
    /// until disableShipControls removes them.
    /// </summary>
    public void enableShipControls()
    {
        if (UsingController)
        {
            ControllerActive = true;
        }
        else{
            FingerGestures.OnFingerDragMove += this.HandleFingerGesturesOnFingerDragMove;
            FingerGestures.OnFingerDown += this.HandleFingerGesturesOnFingerDown;
            FingerGestures.OnFingerUp += this.HandleFingerGesturesOnFingerUp;
            FingerGestures.OnFingerSwipe += this.HandleFingerGesturesOnFingerSwipe;
        }
        
    }

    /// <summary>
    /// The effect is taken from the cache's effect pool, cast to EffectLoop and attached to the
    /// ship's transform, so it follows the ship.
    /// </summary>
    private EffectLoop atractionEffect
    { 
        get 
        {
            // Lazily created from the effect pool and hidden at once, so the first Show only
            // happens on a bumper press.
            if (_atractionEffect == null)
            {
                _atractionEffect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.PlayerShieldAtractor) as EffectLoop;
                _atractionEffect.Relocate(myT);
                _atractionEffect.Hide();
            }
            return _atractionEffect;
        }
        
    }

    /// <summary>
    /// Read fresh on every access, so the code follows whichever device InControl currently reports
    /// as active.
    /// </summary>
    private InControl.InputDevice pad
    {
        get
        {
            return InControl.InputManager.ActiveDevice;
        }
    }

    // HANDLERS
    private void HandleFingerGesturesOnFingerSwipe(int fingerIndex, Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {

    }

    /// <summary>
    /// Resetting the timestamp stops the next tap from pairing with the one that just fired the
    /// special.
    /// </summary>
    public void ClearTaps()
    {
        lastFingerDown = 0f;
    }

    /// <summary>
    /// Ignored while the stage is paused. The first finger down claims steering, and every
    /// finger-down also takes part in double-tap detection.
    /// </summary>
    private void HandleFingerGesturesOnFingerDown(int fingerIndex, Vector2 fingerPos)
    {
        if (PanelData<DataStage>.i.GameIsPaused)
        {
            return;
        }

        // Steering goes to this finger if no finger owns it, or if the touch list is empty, which
        // recovers from a missed finger-up.
        if (currentFingerIndex == -1 || FingerGestures.Touches.Count() == 0)
        {
            currentFingerIndex = fingerIndex;
        }

        // Example: last tap at 5.00 and this one at 5.25 gives a gap of 0.25, inside (0.1, 0.4),
        // so the special fires and the taps are cleared. A tap at 5.05 is too quick and just
        // becomes the new lastFingerDown.
        float newFingerDown = Time.fixedTime;

        if (newFingerDown - lastFingerDown < BASE_DOUBLE_TAP_MAX_DELAY && newFingerDown - lastFingerDown > BASE_DOUBLE_TAP_MIN_DELAY)
        {
            FireSpecial();
            
            ClearTaps();
        }
        else
        {
            lastFingerDown = newFingerDown;
        }
    }

    /// <summary>
    /// Only the steering finger's release frees steering; other fingers lifting have no effect.
    /// </summary>
    private void HandleFingerGesturesOnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
        if (fingerIndex == currentFingerIndex)
        {
            currentFingerIndex = -1;
        }
    }

    /// <summary>
    /// delta is in screen pixels and is converted to world units by MoveShip.
    /// </summary>
    private void HandleFingerGesturesOnFingerDragMove(int fingerIndex, Vector2 fingerPos, Vector2 delta)
    {
        if (fingerIndex == currentFingerIndex)
        {
            MoveShip(delta);
        }   
    }

    // UPDATE CONTROLS
    private void UpdateControls()
    {
        // Runs at the top of every Update, before the stage-playing check. Stick movement is per
        // frame with no deltaTime: on a 720 px wide screen with sensitivity 1, full right stick
        // gives a delta of 2 px per frame, or 1 px while RightBumper is held.
        if (!ControlIsActive)
        {
            return;
        }

        //Lee el movimiento de la nave y la dirección de visión
        MoveShip(pad.Direction * BASE_JOY_SPEED * (Screen.width / 360f) * PanelData<DataOptions>.i.Sensibility * (pad.RightBumper.IsPressed ? 0.5f : 1.0f));
        
        // The right stick sets the heading; RotateShip ignores small deflections.
        RotateShip(pad.RightStickVector);
        
        //Comprueba las teclas especiales
        checkAbsorb();
        checkSpecial();
        checkPause();
    }

    /// <summary>
    /// Converts a pixel delta to world units through ScreenToWorldProportion, clamps to GameBounds
    /// and keeps z. While Data.DisabledTime &gt; 0 the delta is scaled by
    /// EntityData.MovementRatioWhenDisabled. Example: a proportion of 0.02 and a 10 px drag move
    /// the ship 0.2 units.
    /// </summary>
    private void MoveShip(Vector2 Delta)
    {
        if (PanelData<DataStage>.i.GameIsPaused)
        {
            return;
        }

        if (Data.DisabledTime > 0)
        {
            Delta *= EntityData.MovementRatioWhenDisabled;
        }

        Transform player = myT;

        player.position = new Vector3(
                 Mathf.Clamp(player.position.x + Delta.x * ScreenToWorldProportion, GameBounds.xMin, GameBounds.xMax),
                 Mathf.Clamp(player.position.y + Delta.y * ScreenToWorldProportion, GameBounds.yMin, GameBounds.yMax),
                 player.position.z);
    }

    private void RotateShip(Vector2 direction)
    {
        // A dead zone: right-stick deflections of 0.1 or less leave the heading unchanged.
        if (Mathf.Abs(direction.magnitude) > 0.1f)
        {
            // The target sits one stick vector away from the ship in its plane, so only the
            // stick's direction affects the heading.
            lookAtPoint(new Vector3(myT.position.x + direction.x, myT.position.y + direction.y, myT.position.z));
        }
    }

    /// <summary>
    /// A LeftBumper press shows the attraction effect and blocks shooting. Release hides it and
    /// restores shooting unless a non-extra special is firing. While the bumper is held, every
    /// coin, elite coin or boss coin in the enemy-bullet list is turned and sped toward the ship.
    /// </summary>
    private void checkAbsorb()
    {
        if (pad.LeftBumper.WasPressed)
        {
            atractionEffect.Show();
            CanShoot = false;
        }
        if (pad.LeftBumper.WasReleased)
        {
            atractionEffect.Hide();
            if (!SpecialSkill.IsFiringSpecial || SpecialSkill.IsExtra)
            {
                CanShoot = true;
            }
        }
        if (pad.LeftBumper.IsPressed)
        {
            Transform player = myT;
            // Walks the list backward and rechecks the index against the live count on every pass,
            // so if the list shrinks during the loop, stale indices are skipped rather than read.
            for (int i = PanelData<DataStage>.i.EnemyBullets.Count - 1; i >= 0; i--)
            {
                if (i >= PanelData<DataStage>.i.EnemyBullets.Count)
                {
                    continue;
                }
                if (
                    PanelData<DataStage>.i.EnemyBullets[i].EnemyItem == EnemyProyectileType.Coin
                    || PanelData<DataStage>.i.EnemyBullets[i].EnemyItem == EnemyProyectileType.EliteCoin
                    || PanelData<DataStage>.i.EnemyBullets[i].EnemyItem == EnemyProyectileType.BossCoin)
                {
                    PanelData<DataStage>.i.EnemyBullets[i].RotateAndSpeedUp(player.position, false);
                }
            }
        }
    }

    private void checkSpecial()
    {
        if (pad.Action1.WasPressed)
        {
            FireSpecial();
        }
    }

    /// <summary>
    /// Shared by the pad's Action1 and the touch double tap. A special must be equipped and not
    /// already firing, and CanFireOverload (or Debug) must allow it; then a normal, non-extra
    /// overload starts.
    /// </summary>
    private void FireSpecial()
    {
        if (PanelData<DataHangar>.i.hasEquipedSpecialSkill() && !SpecialSkill.IsFiringSpecial)
        {
            if (CanFireOverload || PanelData<DataGame>.i.Debug)
            {
                FireOverload(false);
            }
        }
    }

    /// <summary>
    /// The pad's Start button toggles the stage pause.
    /// </summary>
    private void checkPause()
    {
        if (pad.GetControl(InControl.InputControlType.Start).WasPressed)
        {
            PanelData<DataStage>.i.TogglePause();
        }
    }

    // CLAMP AROUND LIMITS
    public float RightBound
    {
        // Computed on first read as the GameBounds edge offset by the stage tolerance, then cached
        // until calculateVisualPlayArea resets it to -1. The other three bounds follow the same
        // pattern.
        get
        {
            if (rightBound == -1f)
            {
                rightBound = GameBounds.xMax + DataStage.BASE_GAMEBOUND_RIGHT_TOLERANCE;
            }
            return rightBound;
        }
    }

    /// <summary>
    /// GameBounds.xMin minus the stage's left tolerance, cached the same way.
    /// </summary>
    public float LeftBound
    {
        get
        {
            if (leftBound == -1f)
            {
                leftBound = GameBounds.xMin - DataStage.BASE_GAMEBOUND_LEFT_TOLERANCE;
            }
            return leftBound;
        }
    }

    /// <summary>
    /// GameBounds.yMax plus the stage's top tolerance, cached the same way.
    /// </summary>
    public float TopBound
    {
        get
        {
            if (topBound == -1f)
            {
                topBound = GameBounds.yMax + DataStage.BASE_GAMEBOUND_TOP_TOLERANCE;
            }
            return topBound;
        }
    }

    /// <summary>
    /// GameBounds.yMin minus the stage's bottom tolerance, cached the same way.
    /// </summary>
    public float BottomBound
    {
        get
        {
            if (bottomBound == -1f)
            {
                bottomBound = GameBounds.yMin - DataStage.BASE_GAMEBOUND_BOTTOM_TOLERANCE;
            }
            return bottomBound;
        }
    }

    /// <summary>
    /// Centre of the play rectangle, placed at the ship's depth plane.
    /// </summary>
    public Vector3 GameCenter
    {
        get
        {
            return new Vector3(GameBounds.center.x, GameBounds.center.y, GameDepthPlane);
        }
    }

    // SHOOTING

    private void searchMatCapMaterial()
    {
        // Stores the renderer's material array as the single group in myMats. Reading
        // Renderer.materials gives this renderer its own material instances.
        myMats = new Material[1][];
        myMats[0] = myMeshRenderer.materials;
    }

    private void Awake()
    {   
        searchMatCapMaterial();
        
        // Claiming the static reference here, during Awake, lets other objects use DataPlayer.i
        // from their Start onward.
        i = this; 
    }

    // DISABLING CONTROLS

    public static void DisablePlayer()
    {
        // Static shutdown through i: removes the charged effect, turns controls off (unsubscribing
        // input), ends the firing loops and stops the special skill.
        i.Data.removeChargedEffect();
        i.ControlIsActive = false;
        i.StopShooting();
        i.StopOverload();
    }

    /// <summary>
    /// Does nothing if shooting is already on. Otherwise it also forces CanShoot true, undoing an
    /// earlier PauseShooting, and starts both coroutines.
    /// </summary>
    public void StartShooting()
    {
        if (ShootingEnabled)
        {
            return;
        }

        ShootingEnabled = true;
        CanShoot = true;
        
        StartCoroutine(Shoot());
        StartCoroutine(AutoShoot());
    }
    
    /// <summary>
    /// Kills the current loops and builds new ones per gun point. Models 1–2 get one slow effect at
    /// the gun. Models 3–4 get a normal effect at the gun and slow ones at both helpers. Models 5–7
    /// get normal effects at all three points. Any other value leaves the array null.
    /// </summary>
    public void ResetShootingEffects(int weaponModel)
    {
        if (ShootingEffects != null)
        {
            for (int i = 0; i < ShootingEffects.Length; i++)
            {
                ShootingEffects[i].Kill();
            }
        }
        ShootingEffects = null;
        
        EffectLoop eLoop = null;
        switch(weaponModel)
        {
            case 1:
            case 2:
                ShootingEffects = new EffectLoop[1];
                eLoop = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Player_Shooting_Effect_Slow) as EffectLoop;
                eLoop.Relocate(GunPosition);
                ShootingEffects[0] = eLoop;
                break;
            case 3:
            case 4:
                ShootingEffects = new EffectLoop[3];
                eLoop = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Player_Shooting_Effect_Normal) as EffectLoop;
                eLoop.Relocate(GunPosition);
                ShootingEffects[0] = eLoop;

                eLoop = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Player_Shooting_Effect_Slow) as EffectLoop;
                eLoop.Relocate(myLeftHelper);
                ShootingEffects[1] = eLoop;
                
                eLoop = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Player_Shooting_Effect_Slow) as EffectLoop;
                eLoop.Relocate(myRightHelper);
                ShootingEffects[2] = eLoop;
                break;
            case 5:
            case 6:
            case 7:
                ShootingEffects = new EffectLoop[3];
                eLoop = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Player_Shooting_Effect_Normal) as EffectLoop;
                eLoop.Relocate(GunPosition);
                ShootingEffects[0] = eLoop;

                eLoop = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Player_Shooting_Effect_Normal) as EffectLoop;
                eLoop.Relocate(myLeftHelper);
                ShootingEffects[1] = eLoop;
                
                eLoop = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Player_Shooting_Effect_Normal) as EffectLoop;
                eLoop.Relocate(myRightHelper);
                ShootingEffects[2] = eLoop;
                break;
        }
    }

    /// <summary>
    /// Kills every loop but keeps the array reference; ResetShootingEffects replaces it.
    /// </summary>
    public void CancelShootingEffects()
    {
        if (ShootingEffects != null)
        {
            for (int i = 0; i < ShootingEffects.Length; i++)
            {
                ShootingEffects[i].Kill();
            }
        }
    }

    /// <summary>
    /// Clearing ShootingEnabled ends both coroutine loops at their next check, which also lowers
    /// their run counters.
    /// </summary>
    public void StopShooting()
    {
        if (!ShootingEnabled)
        {
            return;
        }

        ShootingEnabled = false;

        StopCoroutine("Shoot");
        StopCoroutine("AutoShoot");
        
        CancelShootingEffects();
    }

    public void PauseShooting()
    {
        CanShoot = false;
    }

    /// <summary>
    /// Refuses to re-enable shooting while the absorb bumper is held, matching checkAbsorb's rule
    /// that absorbing and firing exclude each other.
    /// </summary>
    public void ResumeShooting()
    {
        if (!pad.LeftBumper.IsPressed)
        {
            CanShoot = true;
        }
    }

    /// <summary>
    ///  Special (over) Shoot code
    /// </summary>
    public void StopOverload()
    {
        SpecialSkill.Stop();
    }

    /// <summary>
    /// isExtraOL is true only from applyHit's regen-shield rescue; FireSpecial passes false.
    /// </summary>
    public void FireOverload(bool isExtraOL)
    {
        SpecialSkill.Enable(isExtraOL);
    }

    // BASIC SHOOTING CODE

    private float GetActualCooldown(float LocalModifier)
    {

        // Example: level 5 with no special gives a modifier of 0.12, so with a CooldownRatio of 1
        // the wait is 0.12 * 1 * 0.7 = 0.084 s; while a special fires it is 0.18 * 0.7 = 0.126 s.
        return LocalModifier * Data.CooldownRatio * BASE_SHOOT_TIME;
    }

    /// <summary>
    /// Counts down on the stage's ElapsedTime and skips the subtraction while paused, so a pause
    /// freezes a wave in progress; it checks once per frame at end of frame.
    /// </summary>
    private IEnumerator WaitForTime(float timeToWait)
    {
        while (timeToWait > 0f)
        {
            if (!PanelData<DataStage>.i.GameIsPaused)
            {
                timeToWait -= PanelData<DataStage>.i.ElapsedTime;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Rolls a critical once per call against DataPlayer.i's CriticalChance, even for types that
    /// ignore it. A crit turns StraightNormal into StraightCritical and MultiShoot into
    /// CurvedCritical; the other listed types come back as asked, and unknown types give null.
    /// </summary>
    public SwarmItem GetBullet(DataCache.PlayerBulletType bulletType)
    {
        bool IsCritical = UnityEngine.Random.Range(0f, 1f) < DataPlayer.i.Data.CriticalChance;

        switch (bulletType)
        {
            case DataCache.PlayerBulletType.Homing:
                return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int)DataCache.PlayerBulletType.Homing);
            case DataCache.PlayerBulletType.CurvedCritical:
                return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int)DataCache.PlayerBulletType.CurvedCritical);
            case DataCache.PlayerBulletType.MultiShoot:
                if (IsCritical)
                {
                    return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int)DataCache.PlayerBulletType.CurvedCritical);
                }
                return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int)DataCache.PlayerBulletType.MultiShoot);
            case DataCache.PlayerBulletType.StraightCritical:
                return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int)DataCache.PlayerBulletType.StraightCritical);
            case DataCache.PlayerBulletType.StraightNormal:
                if (IsCritical)
                {
                    return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int)DataCache.PlayerBulletType.StraightCritical);
                }
                return PanelData<DataCache>.i.PlayerBullets.ActivateItem((int)DataCache.PlayerBulletType.StraightNormal);
            default:
                return null;
        }
    }

    /// <summary>
    /// Always asks for StraightNormal, so any bullet may come out critical. The bullet is offset
    /// along GunPosition.right by PositionOffset, takes the given rotation, then turns AngleOffset
    /// degrees about -forward, so positive angles and positive offsets mirror negative ones.
    /// </summary>
    private void NewBullet(Vector3 Position, float PositionOffset, Quaternion Rotation, float AngleOffset)
    {
        pBullet = GetBullet(DataCache.PlayerBulletType.StraightNormal) as PlayerStraightBullet;
        
        Transform t = pBullet.transform;
        t.position = Position + GunPosition.right * PositionOffset;
        t.rotation = Rotation;
        t.Rotate(-Vector3.forward, AngleOffset);
    }

    // BASIC SHOOTING LEVELS

    public IEnumerator Level1Shoot(float localCooldown)
    {
        // Level 1 is one straight shot with no internal wait; Shoot's cooldown alone sets the
        // rate.
        NewBullet(GunPosition.position, 0f, GunPosition.rotation, 0f);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);
        
        yield break;
    }

    public IEnumerator Level2Shoot(float localCooldown)
    {
        // Level 2 fires one centre shot, waits one cooldown, then fires a pair offset ±1 and
        // angled ±3°. The wait uses the field localCooldownModifier, which Shoot set to the value
        // it passes in.
        NewBullet(GunPosition.position, 0f, GunPosition.rotation, 0f);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);

        yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
        
        NewBullet(GunPosition.position, 1f, GunPosition.rotation, 3f);
        NewBullet(GunPosition.position, -1f, GunPosition.rotation, -3f);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);

        yield break;
    }

    public IEnumerator Level3Shoot(float localCooldown)
    {     
        // Level 3: the centre plus both helpers angled ±6°, then after one cooldown the ±1 / ±3°
        // pair.
        NewBullet(GunPosition.position, 0f, GunPosition.rotation, 0);
        NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, -6f);
        NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 6f);

        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);
        
        yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
        
        NewBullet(GunPosition.position, 1f, GunPosition.rotation, 3f);
        NewBullet(GunPosition.position, -1f, GunPosition.rotation, -3f);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);

        yield break;
    }

    public IEnumerator Level4Shoot(float localCooldown)
    {
        // Level 4 fires four bullets per wave over two waves: a ±1 straight pair plus the helpers
        // at ±6°, then a ±1.5 / ±3° pair plus the helpers at ±9°.
        NewBullet(GunPosition.position, 1f, GunPosition.rotation, 0f);
        NewBullet(GunPosition.position, -1f, GunPosition.rotation, 0);
        NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, -6f);
        NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 6f);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);
        
        yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
        
        NewBullet(GunPosition.position, 1.5f, GunPosition.rotation, 3f);
        NewBullet(GunPosition.position, -1.5f, GunPosition.rotation, -3f);
        NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, -9f);
        NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 9f);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);

        yield break;
    }

    public IEnumerator Level5Shoot(float localCooldown)
    {
        // Level 5 has three waves of 3, 2 and 4 bullets with a cooldown between each, and its
        // spread widens from ±6° to ±9°.
        NewBullet(GunPosition.position, 0f, GunPosition.rotation, 0);
        NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, -6f);
        NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 6f);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);
        
        yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
        
        NewBullet(GunPosition.position, 1.5f, GunPosition.rotation, 3f);
        NewBullet(GunPosition.position, -1.5f, GunPosition.rotation, -3f);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);
        
        yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
        
        NewBullet(GunPosition.position, 1f, GunPosition.rotation, 6f);
        NewBullet(GunPosition.position, -1f, GunPosition.rotation, -6f);
        NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, -9f);
        NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 9f);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);

        yield break;
    }

    public IEnumerator Level6Shoot(float localCooldown)
    {
        // Level 6 has three waves of 5, 4 and 4 bullets. The first wave also fires both helpers
        // straight ahead.
        NewBullet(GunPosition.position, 1f, GunPosition.rotation, 3f);
        NewBullet(GunPosition.position, -1f, GunPosition.rotation, -3f);
        NewBullet(GunPosition.position, 0f, GunPosition.rotation, 0);
        NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, 0);
        NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 0);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);
        
        yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
        
        NewBullet(GunPosition.position, 1.5f, GunPosition.rotation, 2f);
        NewBullet(GunPosition.position, -1.5f, GunPosition.rotation, -2f);
        NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, -6f);
        NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 6f);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);
        
        yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
        
        NewBullet(GunPosition.position, 1f, GunPosition.rotation, 6f);
        NewBullet(GunPosition.position, -1f, GunPosition.rotation, -6f);
        NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, -9f);
        NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 9f);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);

        yield break;
    }

    public IEnumerator Level7Shoot(float localCooldown)
    {
        // Level 7 has four waves of 3, 4, 4 and 4 bullets, with helper angles alternating between
        // ±15°, straight, ±15° and ±9°.
        NewBullet(GunPosition.position, 0f, GunPosition.rotation, 0);
        NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, -15);
        NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 15f);

        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);
        
        yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
        
        NewBullet(GunPosition.position, 1f, GunPosition.rotation, 6f);
        NewBullet(GunPosition.position, -1f, GunPosition.rotation, -6f);
        NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, 0f);
        NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 0f);

        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);
        
        yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
        
        NewBullet(GunPosition.position, 1.5f, GunPosition.rotation, 3f);
        NewBullet(GunPosition.position, -1.5f, GunPosition.rotation, -3f);
        NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, -15f);
        NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 15f);

        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);
        
        yield return StartCoroutine(WaitForTime(GetActualCooldown(localCooldownModifier)));
        
        NewBullet(GunPosition.position, 2.5f, GunPosition.rotation, 3f);
        NewBullet(GunPosition.position, -2.5f, GunPosition.rotation, -3f);
        NewBullet(myLeftHelper.position, 0f, GunPosition.rotation, -9f);
        NewBullet(myRightHelper.position, 0f, GunPosition.rotation, 9f);
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.PlayerFiredBullet);

        yield break;
    }

    /// <summary>
    /// Each pass that may fire picks a pattern by Data.WeaponLevel and waits for it to finish, then
    /// sets the cooldown. Example: level 2, no special, ratio 1 gives a modifier of 0.2.
    /// Level2Shoot fires, waits 0.14 s and fires again, then the 0.14 s cooldown starts, so a
    /// volley begins about every 0.28 s. An unlisted level fires nothing, yet still gets a 0.7 *
    /// ratio cooldown.
    /// </summary>
    public IEnumerator Shoot()
    {
        // Guard against a duplicate loop when StartShooting runs again before the first loop has
        // seen ShootingEnabled go false.
        if (parallelShootingCount > 0)
        {
            yield break;
        }
        
        parallelShootingCount++;
        while (ShootingEnabled)
        {
            if (CanShoot && !PanelData<DataStage>.i.GameIsPaused && remainingCooldown <= 0)
            {   
                localCooldownModifier = 1f;
                // A running special makes every wait 1.5 times longer.
                if (SpecialSkill.IsFiringSpecial)
                {
                    localCooldownModifier *= 1.5f;
                }
                switch (Data.WeaponLevel)
                {
                    case 1:
                        localCooldownModifier *= 0.2f;
                        yield return StartCoroutine(Level1Shoot(localCooldownModifier));
                        break;
                    case 2:
                        localCooldownModifier *= 0.2f;
                        yield return StartCoroutine(Level2Shoot(localCooldownModifier));
                        break;
                    case 3:
                        localCooldownModifier *= 0.2f;
                        yield return StartCoroutine(Level3Shoot(localCooldownModifier));
                        break;
                    case 4:
                        localCooldownModifier *= 0.2f;
                        yield return StartCoroutine(Level4Shoot(localCooldownModifier));
                        break;
                    case 5:
                        localCooldownModifier *= 0.12f;
                        yield return StartCoroutine(Level5Shoot(localCooldownModifier));
                        break;
                    case 6:
                        localCooldownModifier *= 0.144f;
                        yield return StartCoroutine(Level6Shoot(localCooldownModifier));
                        break;
                    case 7:
                        localCooldownModifier *= 0.107f;
                        yield return StartCoroutine(Level7Shoot(localCooldownModifier));
                        break;
                    default:
                        break;
                }
                // The cooldown starts only after the pattern's own waits have finished, so the
                // full cycle is the pattern's waves plus one more cooldown.
                remainingCooldown = GetActualCooldown(localCooldownModifier);
            }
            // Lowered every frame whether or not the player fired or may fire.
            remainingCooldown -= PanelData<DataStage>.i.ElapsedTime;

            yield return new WaitForEndOfFrame();
        }
        parallelShootingCount--;
    }
    
    /// <summary>
    /// Every HomingDelay * CooldownRatio seconds (Unity's WaitForSeconds, on scaled time) it calls
    /// MakeCounter if HomingLevel &gt; 0 and firing is allowed. The wait runs even on passes that
    /// do not fire.
    /// </summary>
    public IEnumerator AutoShoot()
    {
        if (parallelAutoCount > 0)
        {
            yield break;
        }
        
        parallelAutoCount++;
        while (ShootingEnabled)
        {
            if (CanShoot && !PanelData<DataStage>.i.GameIsPaused)
            {
                if (Data.HomingLevel > 0)
                {
                    SpecialSkill.MakeCounter(Vector3.zero, false);
                }
            }
            yield return new WaitForSeconds(Data.HomingDelay * Data.CooldownRatio);
        }
        parallelAutoCount--;
    }

    public void addEnergy()
    {
        // Shot-rate factor: level 1 gives 1/1 = 1, level 4 gives 1/(4 + 0.99), about 0.2, so
        // higher levels, which fire more bullets, earn less per call.
        float velocidadDisparo = 1f / (Data.WeaponLevel + (Data.WeaponLevel - 1) * 0.33f);
        
        float energiaNew = 0f;
        if (PanelData<DataGame>.i.Debug)
        {
            energiaNew = Data.MaxEnergy / 10f;
        }
        else
        {
            // Example: MaxEnergy 1000, SpecialCharge 0.2, level 1 gives min(5, 12) = 5. The
            // private overload then multiplies by 1.2 again, so 6 is added. In Debug mode the base
            // is MaxEnergy / 10 instead.
            energiaNew = Mathf.Min(Data.MaxEnergy * 0.005f, 10f * (1f + Data.SpecialCharge) * velocidadDisparo);
        }
        addEnergy(energiaNew);
    }
    
    /// <summary>
    /// No charge is gained while a special is firing. SpecialCharge is applied here as well, on top
    /// of any scaling by the caller. Only positive amounts add to the cumulative total, while
    /// ChargedEnergy takes the amount with its sign.
    /// </summary>
    private void addEnergy(float Energy)
    {
        if (SpecialSkill.IsFiringSpecial)
        {
            return;
        }

        Energy *= (1f + Data.SpecialCharge);

        if (Energy > 0)
        {
            Data.ChargedEnergyCummulative += Energy;
        }
        
        Data.ChargedEnergy += Energy;

        PanelData<DataGame>.i.Log(string.Format("Charged {0} energy, current charge {1}/{2} ({3:P0})", Energy, Data.ChargedEnergy, Data.MaxEnergy, Data.FilledEnergy));
    }

    /// <summary>
    /// The player takes no hit while a special fires with a Shield-class skill equipped, while an
    /// extra special runs, or while IgnoreDamage is set. Otherwise damage is capped, the camera
    /// shakes, and a hit at or above the remaining shield is turned into an extra overload when a
    /// regen shield is equipped and the safe shield is unused.
    /// </summary>
    public override void applyHit(float Damage, Vector3 impactPoint, bool physical)
    {   
        if((SpecialSkill.IsFiringSpecial && PanelData<DataHangar>.i.hasEquipedSkillClass(SkillData.SkillClass.Shield)) || SpecialSkill.IsExtra || Data.IgnoreDamage)
        {
            return;
        }

    	// Example: a base shield of 100 on Normal gives a cap of 32, so a 50-damage bullet removes
    	// 32.
    	if (Damage > maxDamagePerHit)
    	{
            Damage = maxDamagePerHit;
    	}
        
    	if (Damage > 0 && !Data.IgnoreDamage)
    	{
            iTweenExtensions.ShakePosition(PanelData<DataCamera>.i.mainCamera.gameObject, HitShakeAmmount, HitShakeDuration, 0f);	
    	}       
        
        if(Data.ShieldResistance <= Damage && PanelData<DataHangar>.i.hasEquipedRegenShield() && !Data.HasUsedSafeShield)
        {
    	    // Leaves the shield at 1 and starts the extra overload instead of subtracting the
    	    // fatal hit.
    	    Data.ShieldResistance = 1;
    		FireOverload(true);
        }
        else
        {
            Data.ShieldResistance -= Damage; 
        }
        
        // Every hull hit resets the combo, except in Survival games.
        if (PanelData<DataStage>.i.CurrentGameType != DataStage.GameType.Survival)
        {
            Data.Combo = 0;
        }
    }

    /// <summary>
    /// Refills the shield only while a special fires. With the ShieldRecovery skill, recovery =
    /// ShieldRecovery * rate; an extra special replaces that value using the regen-shield ratio.
    /// Example: recovery 2 becomes 3, so a 10-damage bullet gives min(base * 0.005, 0.3); with a
    /// base of 100 that adds 0.3. Nothing here caps the shield at its base.
    /// </summary>
    public void applyHitInShield(float damage, Vector3 position, Transform origin)
    {
        if(SpecialSkill.IsFiringSpecial)
        {
            float recovery = 0f;
            
            if(PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.ShieldRecovery))
            {
                recovery += Data.ShieldRecovery * BASE_ABSORPTION_RATE;
            }
            if(SpecialSkill.IsExtra)
            {
                recovery = Data.ShieldRecovery * BASE_ABSORPTION_RATE * PanelData<DataHangar>.i.getRecoveryRationFromRegenShield();
            }
            if(recovery > 0)
            {
                recovery = recovery + 1;
                float Ammount = Mathf.Min(Data.ShieldResistanceBase * 0.005f, BASE_ABSORPTION_AMMOUNT * recovery * damage * 0.01f);
                Data.ShieldResistance = Data.ShieldResistance + Ammount;
            }
        }
    }

    /// <summary>
    /// Death sequence: restore the normal matcap, hide the model (which also stops collision checks
    /// and input), clear bonuses, spawn the explosion, hide the attractor and play the explosion
    /// sound twice, the second call with an extra 1.5 argument. The stage is flagged as died and
    /// finished last, after all effects are set up.
    /// </summary>
    public void applyDeadEffects()
    {
        setNormalMatcap();
        toggleMeshVisibility(false);
        Data.ClearAllBonus();
        EffectOneShoot effect = PanelData<DataCache>.i.Effects.ActivateItem((int)DataCache.EffectType.Explosion_Player) as EffectOneShoot;
        effect.Reset(myT.position);
        
        atractionEffect.Hide();
        
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossExploded);
        PanelData<DataMusic>.i.PlayFx(DataMusic.FXTrackFiles.BossExploded, 1.5f);

        PanelData<DataStage>.i.hasDied = true;
        PanelData<DataStage>.i.FinishStage(false);
    }

    /// <summary>
    /// A single flag drives collision checking, input control and model visibility together, so
    /// they cannot drift apart.
    /// </summary>
    public void toggleMeshVisibility(bool status)
    {
        CollisionManager.Data.CheckForCollisions = status;
        ControlIsActive = status;
        myModel.SetActiveRecursively(status);
    }

    /// <summary>
    /// Left empty, so Unity physics collision events have no effect on the player here.
    /// </summary>
    public override void OnCollisionEnter(Collision collision)
    {
        // EMPTY
    }

    /// <summary>
    /// An EnemyManager collider starts the finish sequence if that enemy can be finished, then
    /// returns either way. Otherwise an EnemyStraightBullet is looked for on the collider, then on
    /// its parent. Every bullet found gets Collided() before its type is handled: damage types go
    /// to BulletHit and bonus types to pickedUpBonus.
    /// </summary>
    public override void CollisionDetected(string gridName, Collider collider, Vector3 position)
    {
        EnemyManager manager = collider.gameObject.GetComponent<EnemyManager>();
        if (manager != null)
        {
            if (manager.canBeFinished)
            {
                StartCoroutine(PanelData<DataCinematics>.i.startFinishSequence(manager.playerHasKilledEnemy));
            }
            return;
        }

        EnemyStraightBullet bullet = collider.gameObject.GetComponent<EnemyStraightBullet>();
        if (bullet == null && collider.transform.parent != null)
        {
            bullet = collider.transform.parent.gameObject.GetComponent<EnemyStraightBullet>();
        }
        
        if (bullet == null)
        {
            return;
        }
        bullet.Collided();

        switch (bullet.EnemyItem)
        {
            case EnemyProyectileType.StraightBullet:
            case EnemyProyectileType.CurvedBullet:
                BulletHit(bullet, gridName, collider, position);
                break;
            case EnemyProyectileType.Coin:
            case EnemyProyectileType.EliteCoin:
            case EnemyProyectileType.BossCoin:
            case EnemyProyectileType.WeaponLevelBonus:
            case EnemyProyectileType.CriticalChanceBonus:
            case EnemyProyectileType.HullRecoveryBonus:
            case EnemyProyectileType.EnergyChargeBonus:
            case EnemyProyectileType.CooldownBonus:
            case EnemyProyectileType.FullPowerup:
                pickedUpBonus(bullet as EnemyBonus);
                break;
            default:
            break; 
        }
    }

    // CHECK HITS
    public void BulletHit(EnemyStraightBullet eBullet, string gridName, Collider collider, Vector3 position)
    {
        EffectSprite eSprite = null;
        // Grid names other than hull and the two shield grids leave the player untouched.
        switch(gridName)
        {
            case GRID_HULL:
                applyHit(eBullet.Damage, position, true);     
                break;
            case GRID_SMALL:
            case GRID_BIG:
                applyHitInShield(eBullet.Damage, position, collider.transform);     
                break;
        }

        if (eSprite != null)
        {
            eSprite.Reset(position);
        }
    }
     
    public void pickedUpBonus(EnemyBonus bonus)
    {   
        // Coins add 1, 10 or 100 money. FullPowerup grants the cooldown, critical, energy and
        // weapon bonuses and refills the shield to its base value instead of granting the
        // hull-recovery bonus.
        switch (bonus.EnemyItem)
        {
            case EnemyProyectileType.Coin:
                Data.Money += 1;
                break;
            case EnemyProyectileType.EliteCoin:
                Data.Money += 10;
                break;
            case EnemyProyectileType.BossCoin:
                Data.Money += 100;
                break;
            case EnemyProyectileType.WeaponLevelBonus:
            case EnemyProyectileType.CriticalChanceBonus:
            case EnemyProyectileType.HullRecoveryBonus:
            case EnemyProyectileType.EnergyChargeBonus:
            case EnemyProyectileType.CooldownBonus:
                Data.AddBonus(bonus.EnemyItem);
                break;
            case EnemyProyectileType.FullPowerup:
                Data.AddBonus(EnemyProyectileType.CooldownBonus);
                Data.AddBonus(EnemyProyectileType.CriticalChanceBonus);
                Data.AddBonus(EnemyProyectileType.EnergyChargeBonus);
                Data.AddBonus(EnemyProyectileType.WeaponLevelBonus);
                i.Data.ShieldResistance = i.Data.ShieldResistanceBase;
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        // Input is handled before the ready/playing gate, so controls respond even when the stage
        // is not playing; the timers and drain below do not run then.
        UpdateControls();

        if (!PanelData<DataStage>.Ready || !PanelData<DataStage>.i.IsPlaying)
        {
            return;
        }

        // DisabledTime counts down on the stage's ElapsedTime; MoveShip slows movement while it is
        // positive.
        if (Data.DisabledTime > 0)
        {
            Data.DisabledTime -= PanelData<DataStage>.i.ElapsedTime;
        }

        Data.UpdateBonusStatus();

        checkAndDrain();
    }

	/// <summary>
	/// frameLeft starts at 0, so with Autocharge equipped the first check runs at once and every
	/// 6th Update after that.
	/// </summary>
	private void checkAndDrain()
	{
		if (PanelData<DataHangar>.i.hasEquipedSkill(SkillData.SkillType.Autocharge))
		{
			frameLeft--;
			if (frameLeft <= 0)
			{
				frameLeft = frameSkip;
        		lookForEnemyAndDrain();
			}
		}
	}

	/// <summary>
	/// Energy is drained only when GetNearEnemy returns an enemy for the ship's position.
	/// </summary>
	private void lookForEnemyAndDrain()
	{
        closeEnemy = PanelData<DataStage>.i.GetNearEnemy(myT.position);
        if (closeEnemy != null)
        {
            drainEnergy();
        }
	}

	private void drainEnergy()
	{
		// Uses the current frame's deltaTime times frameSkip to stand in for the frames skipped
		// since the last check. Example: 5 per second at 1/60 s gives 0.5, which addEnergy then
		// multiplies by (1 + SpecialCharge).
		addEnergy(PanelData<DataHangar>.i.EnergyDainedPerSecond * Time.deltaTime * frameSkip);
	}

    private bool Validated()
    {
        // Unity's object-to-bool test, so this is true only if all six references are assigned and
        // not destroyed.
        return (myT &&  GunPosition && myLeftHelper && myRightHelper && SpecialSkill && CollisionManager);
    }

    public void lookAtPoint(Vector3 point)
    {
        // Turns the transform of DataPlayer.i, not necessarily this object's, through the shared
        // EnemyManager helper.
        EnemyManager.MeshLook(point, DataPlayer.i.transform, 180f);
    }

    public void lookUp()
    {
        // Aims at a point 10 units up the world Y axis from the ship.
        lookAtPoint(myT.position + Vector3.up * 10f);
    }

    public void PrepareData()
    {
        // Order matters. Bounds come first, from the ship's current position. Data must be
        // reloaded before the damage cap, which reads ShieldResistanceBase. The Sensibility
        // assigned after calculateVisualPlayArea is not yet part of ScreenToWorldProportion.
        // Turning ControlIsActive on subscribes input.
        calculateVisualPlayArea();
        reloadPlayerStatsAndSkills();

        updateMaxDamageReceiverPerDifficulty();

        Sensibility = PanelData<DataSettings>.i.GetSensibility();

        PanelData<DataStage>.i.StageCombo = Data.Combo;
        PanelData<DataStage>.i.StageScore = Data.Score;

        ControlIsActive = true;
        Data.CanDie = true;
    }

    /// <summary>
    /// Example: a base shield of 100 gives a per-hit cap of 24 on Easy, 32 on Normal and 49 on Hard
    /// or Insane; any other mode gives 100.
    /// </summary>
    private void updateMaxDamageReceiverPerDifficulty()
    {
        float percentage = 1f;
        
        switch (PanelData<DataStage>.i.Difficulty)
        {
            case DataStage.DifficultyMode.Easy:
                percentage = 0.24f;
                break;
            case DataStage.DifficultyMode.Normal:
                percentage = 0.32f;
                break;
            case DataStage.DifficultyMode.Hard:
            case DataStage.DifficultyMode.Insane:
                percentage = 0.49f;
                break;
            default:
                break;
        }

        maxDamagePerHit = Data.ShieldResistanceBase * percentage;
    }

    public void calculateVisualPlayArea()
    {
        // The ship's world z becomes the depth plane and is passed as the z of both screen points
        // given to ScreenToWorldPoint.
        GameDepthPlane = myT.position.z;
        

        //Calcula las coordenadas locales en el plano de juego de los limites de la pantalla Teniendo en cuenta el SCREEN_VERTICAL_MARGIN

        Vector3 CamLeftBottom = PanelData<DataCamera>.i.mainCamera.ScreenToWorldPoint(new Vector3(SCREEN_HORIZONTAL_MARGIN, SCREEN_VERTICAL_MARGIN, GameDepthPlane));
        Vector3 CamRightTop = PanelData<DataCamera>.i.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width - SCREEN_HORIZONTAL_MARGIN, Screen.height - SCREEN_VERTICAL_MARGIN, GameDepthPlane));

        //Prepara un rect con los limites de la zona de juego, evitando que sea ridiculo
        GameBounds = new Rect(
            CamLeftBottom.x,    CamLeftBottom.y - 5f,
            CamRightTop.x - CamLeftBottom.x,
            CamRightTop.y - CamLeftBottom.y + 5f);
        
        // Example: corners (-10,-18) and (10,18) give a rect from x -10, width 20, and y -23,
        // height 41, so the floor is extended 5 units down while the top stays at 18. On a 722 px
        // screen with Sensibility 1.5, one pixel moves 20 / 720 * 1.5, about 0.042 units.
        ScreenToWorldProportion = (GameBounds.xMax - GameBounds.xMin) / (Screen.width - 2) * Sensibility;
        
        // Clears the cached edges so the bound properties recompute from the new GameBounds.
        topBound = -1f;
        bottomBound = -1;
        rightBound = -1;
        leftBound = -1;
    }

    public void reloadPlayerStatsAndSkills()
    {
        // Replaces Data with the hangar's player data and resets it, then resets the special skill
        // against this player. CanFireOverload stays false until other code sets it.
        Data = PanelData<DataHangar>.i.getPlayerData();
        Data.Reset(true, 1f, 1f);
        SpecialSkill.Reset(this);
        CanFireOverload = false;
    }
}
