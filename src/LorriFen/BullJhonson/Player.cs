/*
 * Drives a 2D fighting-platformer character. Awake adds the input, state and movement components
 * and registers button handlers by name, and Update reads the stick axes each frame, flips the
 * character and then moves it through movementAxisX. Animation completions reported to
 * eventCompletedAnimation advance multi-step sequences: landing, turning, combos, grabs and
 * fatalities, damage, and the wall quick-time. Many private bool flags are shared by all handlers,
 * and most of them either block input or are cleared by a later completion event. init must give
 * the Level before any path that plays sounds or reports hits, grabs or wall events to it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GAFInternal.Core;

namespace LorriFen.BullJhonson
{
    /// <summary>
    /// Most actions follow the same pattern: a handler checks the flags, sets some of them, and
    /// starts an animation. The matching case in eventCompletedAnimation clears those flags again,
    /// so a sequence whose completion never arrives leaves the player blocked.
    /// </summary>
    public class Player : MonoBehaviour
    {
        /// <summary>
        /// Extra vertical force that jumpPressAndHold adds once per jump when Jump is held long
        /// enough.
        /// </summary>
        public float MOD_POWER = 0.5f;
        /// <summary>
        /// Base horizontal speed. A run uses speed * inputX * 1.5, so with 365 and inputX 0.8 the
        /// velocity is 438. A walk uses speed / 2, which is 182.5 whatever the stick magnitude.
        /// </summary>
        public float speed = 365.0f;
        /// <summary>
        /// Counts Attack releases in the current combo. executeTriggers compares it with the stage
        /// number, and it returns to 0 after a hit, after the combo ends and on checkpoint reset.
        /// </summary>
        public int numAttacks;
        /// <summary>
        /// Handed to the Level when a grab animation completes, for holding the grabbed enemy.
        /// </summary>
        public Transform targetPoint;
        /// <summary>
        /// Vertical part of the jump force applied in jump.
        /// </summary>
        public int JUMP_POWER = 1000;
        /// <summary>
        /// Re-enabled on checkpoint reset.
        /// </summary>
        public BoxCollider2D colliderDefense;
        /// <summary>
        /// Enabled and switched to trigger when the wall quick-time succeeds. It is re-enabled when
        /// the quick-time is cancelled.
        /// </summary>
        public EdgeCollider2D wallDetector;

        /// <summary>
        /// Starts at 100. Any value of 0 or less makes hitToPlayer and hitPlayerWithTrap return at
        /// once, so each death is reported only one time.
        /// </summary>
        private int _health = 100;
        /// <summary>
        /// When false, Update still reads the axes but skips flipping and all movement.
        /// </summary>
        private bool _canMove = true;
        private bool _canFlip = true;
        /// <summary>
        /// When false, Update zeroes the axes, so the player settles into idle, and jumpPress and
        /// startDash ignore presses.
        /// </summary>
        private bool _enableInput = true;
        /// <summary>
        /// Toggled together with the sign of localScale.x in setFlip, so it tracks which way the
        /// player faces. isTryFlipOppositeDirection compares it with the stick.
        /// </summary>
        private bool _flip = false;
        private Rigidbody2D _rigi;
        private float _inputX = 0.0f;
        private float _inputY = 0.0f;
        private bool _canDown = false;
        private bool _canSpeedUp = false;
        /// <summary>
        /// Allows one extra hold boost per jump. It is set on press and cleared once the boost is
        /// applied.
        /// </summary>
        private bool _canDoImpulseJump = false;
        private bool _isDoingFatality = false;
        private bool _isDead = false;
        /// <summary>
        /// Set by jump and cleared when a landing animation completes, or early when jump_run_end
        /// hands over to run.
        /// </summary>
        private bool _isJump = false;
        /// <summary>
        /// Set while a turn is in progress. A ground turn keeps it set until flip_idle_end
        /// completes, and meanwhile movement, attacks, jumps, grabs and dashes are refused.
        /// </summary>
        private bool _isTurningAround = false;
        private bool _isDown = false;
        private bool _isDamage = false;
        /// <summary>
        /// True from a Jump press until its release. jumpPressAndHold needs it to apply the boost.
        /// </summary>
        private bool _isPressed = false;
        private bool _isGrabbing = false;
        private bool _isAttacking = false;
        /// <summary>
        /// The three quick-time flags pick the wall sequence phases in movementAxisX: walk back,
        /// then run at the wall, then roll.
        /// </summary>
        private bool _isRunQuickTime = false;
        private bool _isRollQuickTime = false;
        private bool _isWalkQuickTime = false;
        /// <summary>
        /// A dash has two phases: _isDashHitting covers the 0.4 s impulse and _isDashEnd covers the
        /// dash_end animation. isDash is true in either phase.
        /// </summary>
        private bool _isDashEnd = false;
        private bool _isDashHitting = false;
        private Level _level;
        private GameObject groundedCheck;
        private string _currentAnimation;
        /// <summary>
        /// Stick thresholds: |inputX| in the open range (0.2, 0.65) walks, above 0.65 runs, below
        /// 0.2 is idle. A value of exactly 0.2 or 0.65 matches none of them, so movementAxisX takes
        /// its idle branch. minValueInputWalk is also the Jump hold threshold in jumpPressAndHold.
        /// </summary>
        private float minValueInputWalk = 0.2f;
        private float minValueInputRun = 0.65f;
        /// <summary>
        /// Speed-up ramp. It grows by 1.5 per second while running, stops growing once it is above
        /// 2.0, and returns to 0 on SpeedUp release.
        /// </summary>
        private float _counterSpeedUp = 0.0f;
        private int MAX_SPEED = 10;
        /// <summary>
        /// Horizontal speed the run is clamped to while SpeedUp is held.
        /// </summary>
        private int MAX_SPEED_UP = 17;
        private const float KEEP_GRAB_TIME = 2.0f;
        private InputManager _inputManager;
        private ManagerState _managerState;
        private MovementComponent _movement;
        private AnalogueManager _analogueManager;
        public float timePressing = 0.2f;
        private AnimationManager _animationManager;
        /// <summary>
        /// Found in Awake on the child named Effects. It reports its completions to the same
        /// handler as the body animations.
        /// </summary>
        public AnimationManager _effectsManager;
        /// <summary>
        /// One-shot action for the Activator button, stored by enableObjectActivationAnimation.
        /// </summary>
        private Action _objectActivationCallback;
        /*********************************************
         * Animations parameters
         ********************************************/
        // Mx state machine parameters
        private const string SPEED_PARAM = "Speed";
        private const string NUM_ANIM_PARAM = "NumAnim";
        /// <summary>
        /// The hurt event passes the damage amount. The death event fires on a lethal hit or a
        /// trap.
        /// </summary>
        public event playerHurtHandler playerHurtEvent;
        public event playerDeathHandler playerDeathEvent;

        void Awake()
        {
            // Searches direct children only. If several children are named Effects, the last one
            // wins, and if there is none the serialized reference is kept.
            for (int i = 0; i < transform.childCount; i++)
                if (transform.GetChild(i).name == "Effects")
                {
                    _effectsManager = transform.GetChild(i).GetComponent<AnimationManager>();
                    _effectsManager.eventCompleted = eventCompletedAnimation;
                }

            _rigi = GetComponent<Rigidbody2D>();

            // The analogue reader (keyboard or controller) is chosen once, at Awake, from
            // GameController.
            if (GameController.Instance.isKeyBoard)
                _analogueManager = gameObject.AddComponent<Teclado>();
            else
                _analogueManager = gameObject.AddComponent<Control>();

            // These components are added at runtime, so every other method depends on Awake having
            // run first on this GameObject.
            _inputManager = gameObject.AddComponent<InputManager>();
            _managerState = gameObject.AddComponent<ManagerState>();
            _movement = gameObject.AddComponent<MovementComponent>();
            // RELEASE DELEGATES

            _inputManager.listReleaseAction.Add("Attack", attackRelease);
            // Jump appears in all three tables: the press starts the jump, holding adds the boost,
            // and the release ends the hold.
            _inputManager.listReleaseAction.Add("Jump", jumpRelease);
            _inputManager.listReleaseAction.Add("SpeedUp", speedUpRelease);
            _inputManager.listReleaseAction.Add("Grab", grabBtnRelease);
            _inputManager.listReleaseAction.Add("Activator", btnActivatorRelease);

            //PRESS DELEGATES
            _inputManager.listPressAction.Add("Jump", jumpPress);
            _inputManager.listPressAction.Add("Dash", startDash);

            //PRESS AND HOLD DELEGATES
            _inputManager.listPressAndHoldAction.Add("Jump", jumpPressAndHold);
            _inputManager.listPressAndHoldAction.Add("SpeedUp", speedUpPressAndHold);

            // The body animation and the effects animation both report to eventCompletedAnimation,
            // which is why that switch also handles blood_splash1.
            _animationManager = GetComponent<AnimationManager>();
            _animationManager.eventCompleted = eventCompletedAnimation;

            // Each transition pairs an animation with its follow-up, a frame number and
            // executeTriggers. The combo chain runs from 1 to 5 at frames 10, 14, 21 and 28, and a
            // running landing can hand over to run at frame 7.
            _animationManager.setTransition(new Transition("combo_attack_1", "combo_attack_2", 10, executeTriggers));
            _animationManager.setTransition(new Transition("combo_attack_2", "combo_attack_3", 14, executeTriggers));
            _animationManager.setTransition(new Transition("combo_attack_3", "combo_attack_4", 21, executeTriggers));
            _animationManager.setTransition(new Transition("combo_attack_4", "combo_attack_5", 28, executeTriggers));
            _animationManager.setTransition(new Transition("jump_run_end", "run", 7, executeTriggers));
        }

        /// <summary>
        /// Funcion que permite resetear el estado
        /// del jugador cuando hace un RESPAWN
        /// </summary>	
        public void resetInCheckPoint()
        {
            // Restores health, movement and turning, and clears the combo count. _enableInput,
            // _isDown and the speed-up state are left as they were.
            Debug.Log("resetInCheckPoint canFlip 1: " + _canFlip);
            _health = 100;
            _canMove = true;
            _canFlip = true;
            numAttacks = 0;
            colliderDefense.enabled = true;

            // A checkpoint reset clears every action flag at once so no half-finished jump, dash,
            // grab, hit, fatality, turn or wall quick-time state survives into the respawn and
            // blocks input afterwards.
            _isDead = _isDashEnd = _isDashHitting = _isJump = _isAttacking = _isDamage = _isGrabbing = _isPressed = false;
            _isDoingFatality = _isTurningAround = _isWalkQuickTime = _isRunQuickTime = _isRollQuickTime = false;

            Debug.Log("resetInCheckPoint canFlip 2: " + _canFlip);

            // getFlip is -1 when localScale.x is negative. setFlip then negates the scale and
            // toggles _flip, so the respawned player faces positive x.
            if (getFlip() == -1)
                setFlip();

            Debug.Log("resetInCheckPoint canFlip 3: " + _canFlip);

            // The second argument of play is true here, as for looping animations elsewhere, and
            // false for one-shot damage, death and fatality clips.
            _animationManager.play("idle", true);

            Debug.Log("resetInCheckPoint canFlip 4: " + _canFlip);

            Debug.Log("Reset Player Flip: " + getFlip());
        }

        /// <summary>
        /// Funcion que permite inicializar todos los componentes del Personaje
        /// </summary>
        /// <param name="level">Referencia hacia el nivel que lo contiene</param>
        public void init(Level level)
        {
            // Must run before any grab, hit, combo or sound path, since those call into _level.
            this._level = level;
            this._level.playSound("background");
        }

        /// <summary>
        /// Funcion que configura los botones activos para la primera parte del Tutorial
        /// </summary>
        public void settingFirstPartTutorial()
        {

        }

        /// <summary>
        /// Funcion que configura los botones activos para la segunda parte del Tutorial
        /// </summary>
        public void settingSecondPartTutorial()
        {
            // Hands Grab to InputManager's single-button mode for this tutorial step.
            _inputManager.activedOneButton("Grab");
        }

        public void settingThirdPartTutorial()
        {
            _inputManager.setActiveButtonException("Activator");
            _inputManager.setActiveButtonException("Activator");
            _inputManager.setActiveButtonException("Activator");
        }

        public void settingFourthPartTutorial()
        {
            // Freezes movement so that only the SpeedUp step remains for the player.
            _canMove = false;
            _inputManager.activedOneButton("SpeedUp");
        }

        public void settingObjectActivationButton()
        {
            Debug.Log("settingObjectActivationButton");
        }

        void btnActivatorRelease()
        {
            Debug.Log("btnActivatorRelease");
            // The callback fires once: the player plays combo_attack_2, is marked attacking so
            // movement pauses until resetAfterAttack, and then the callback runs. Clearing it
            // afterwards also wipes any callback registered from inside the callback itself.
            if (_objectActivationCallback != null)
            {
                _animationManager.play("combo_attack_2", true);
                _isAttacking = true;
                _objectActivationCallback();
                _objectActivationCallback = null;
            }
            else
            {
                Debug.Log("No ejecuta callback de activacion");
            }
        }

        void cancelCombo(string comboName)
        {
            // Failure handler for the analogue gesture reads. Unless the player is dead, it stops
            // turning and makes the Level release the grabbed enemy.
            Log.traceE("Cancel Combo");
            if (_isDead)
                return;
            _canFlip = false;
            _level.releaseEnemyGrapped();
        }

        /// <summary>
        /// Funcion que se encarga de ejecutar los combos
        /// </summary>
        void executeCombo(string comboName)
        {
            Debug.Log("Player.executeCombo: " + comboName);
            // Success handler for the gesture reads. Returns without acting once the player is
            // dead.
            if (_isDead)
                return;
            switch (comboName)
            {
                // A fatality sets _isDoingFatality, which makes hitToPlayer ignore hits until the
                // matching grab_fighter completion clears it. The sound has the same name as the
                // combo, and the Level chooses the animation name from the combo name.
                case "fatality_1":
                case "fatality_2":
                case "fatality_3":
                    _isDoingFatality = true;
                    _canFlip = false;
                    _level.playSound(comboName);
                    _animationManager.play(_level.getNameEnemyGrapped(comboName), false);
                    _level.removeEnemyGrapped(); // Remueve enemigo de la colision
                    break;
                // A successful wall break restarts movement in the run quick-time, so the next
                // movementAxisX frames drive the run at the wall.
                case "break_wall":
                    _animationManager.play("run_wall_end", true);
                    _canMove = true;
                    _isRunQuickTime = true;
                    break;
            }
        }

        /// <summary>
        /// Funcion que se encarga de agarrar enemigos
        /// Si el jugador esta atacando o saltando no lo agarrara
        /// </summary>
        public void grabBtnRelease()
        {
            // A grab needs the Level to allow it and no damage, attack, turn, jump or dash in
            // progress. Setting _isAttacking blocks movement until the grab sequence completes.
            if (!_level.canGrab() || _isDamage || _isAttacking || _isTurningAround || _isJump || isDash)
                return;
            _isGrabbing = true;
            _canFlip = false;
            _isAttacking = true;
            EnemySensor enemy = _level.catchEnemy();
            // When this animation completes, the grab_fighter case switches to grab_idle. The
            // fatality gesture read starts right away.
            _animationManager.play(Utils.getNameGrab(enemy), true);
            startReadCombos();
        }

        /// <summary>
        /// Funcion que se encarga de realizar la animacion de recibir golpe cuando el jugador suelta al enemigo que tenia agarrado
        /// </summary>
        public void hitPlayerByReleaseGrab()
        {
            // Plays the damage animation without touching health. The damage_1 completion then
            // restores movement and input.
            _isDamage = true;
            _isGrabbing = false;
            _animationManager.play("damage_1", false);
        }

        /// <summary>
        /// Funcion que se llama por delegate el cual resta la vida del jugador
        /// Si el jugador llegara a 0 de vida entrara a un estado de muerte
        /// </summary>
        /// <param name="dmg">Valor de cuanta vida se le restara al jugador</param>
        public void hitToPlayer(int dmg)
        {
            // Hits are ignored when the player is already dead, dashing, in a damage animation or
            // doing a fatality.
            if (_health <= 0)
                return;
            if (_isDashHitting || _isDamage || _isDoingFatality)
                return;
            Log.traceE("<color=lime>Player Golpeado</color>");
            // Example: health 100 and dmg 30 leave 70, and the hurt event gets 30. A fourth such
            // hit takes health to -20, which counts as death and fires the death event once.
            _health -= dmg;
            // Any hit resets the combo count, so the next combo transition ends the chain.
            numAttacks = 0;
            if (_health <= 0)
            {
                _canMove = false;
                _inputManager.canPress = false;
                _isDead = true;
                _analogueManager.cancelQuickTime();
                _animationManager.play("dead_1", false);
                if (playerDeathEvent != null)
                    playerDeathEvent();
                return;
            }
            else
            {
                _effectsManager.playRepeat("blood_splash1");
                // While grabbing or jumping, health still drops and blood still plays, but no
                // damage animation runs and no action flags change.
                if (!_isGrabbing && !_isJump)
                {
                    Debug.Log("<color=yellow>Damage: " + _isJump + "</color>");
                    _isDamage = true;
                    _isAttacking = false;
                    _isDashEnd = false;
                    _isTurningAround = false;
                    _animationManager.play("damage_1", false);
                }

                if (playerHurtEvent != null)
                    playerHurtEvent(dmg);
            }
        }


        /// <summary>
        /// Funcion que se lanzara al activar una trampa 
        /// </summary>
        public void hitPlayerWithTrap()
        {
            if (_health <= 0)
                return;
            // A trap kills outright whatever health is left, and it is not blocked by dash or
            // fatality invulnerability the way hitToPlayer is. Like a death by hits, it cancels
            // any running quick time.
            _health = 0;
            numAttacks = 0;
            _isDamage = true;
            _isAttacking = false;
            _isDead = true;
            _canMove = false;
            _isTurningAround = false;
            // Besides stopping movement, this turns input off, so Update feeds zero axes from now
            // on.
            enableInputs(false);
            _analogueManager.cancelQuickTime();
            _animationManager.play("dead_3", false);
            _effectsManager.playRepeat("blood_splash1");
            if (playerDeathEvent != null)
                playerDeathEvent();

        }


        /// <summary>
        /// Funcion que se llamara cuando la animacion del personaje coincida justo con el frame de hash
        /// </summary>
        public void executeTriggers(string currentAnim, string nextAnim)
        {
            // Called at each transition frame. Stage N continues only if numAttacks > N. Example:
            // three Attack presses by frame 10 of combo_attack_1 give 3 > 1, so combo_attack_2
            // plays. At its frame 14, 3 > 2 gives combo_attack_3. At frame 21, 3 > 3 fails, the
            // count resets, and completion of combo_attack_3 returns to idle.
            Log.traceE("<color=white>attackTriggers numAttacks: " + numAttacks + "</color>");
            Log.traceE("<color=white>attackTriggers Current Anim: " + currentAnim + "</color>");
            switch (currentAnim)
            {
                case "combo_attack_1":
                    if (numAttacks > 1)
                    {
                        _level.playSound("player_attack_2");
                        _animationManager.play(nextAnim, true);
                        // Registers the hit callback on a frame of the next animation. The
                        // callback removes all triggers, so it lands only once per animation.
                        _animationManager.addTrigger(showAnimationDamageToEnemy, 11);
                    }
                    else
                    {
                        numAttacks = 0;
                    }
                    // The first stage deals its hit here directly, whether or not the chain
                    // continues.
                    showAnimationDamageToEnemy(null);
                    break;
                case "combo_attack_2":
                    if (numAttacks > 2)
                    {
                        _level.playSound("player_attack_3");
                        _animationManager.play(nextAnim, true);
                        _animationManager.addTrigger(showAnimationDamageToEnemy, 11);
                    }
                    else
                    {

                        numAttacks = 0;
                    }
                    break;
                case "combo_attack_3":
                    if (numAttacks > 3)
                    {
                        _level.playSound("player_attack_4");
                        _animationManager.play(nextAnim, true);
                        _animationManager.addTrigger(showAnimationDamageToEnemy, 20);
                    }
                    else
                    {
                        numAttacks = 0;
                    }
                    break;
                case "combo_attack_4":
                    if (numAttacks > 4)
                    {
                        _level.playSound("player_attack_5");
                        _animationManager.play(nextAnim, true);
                        // The fourth stage hands over to combo_attack_5 with the strong hit
                        // instead of the normal one.
                        _animationManager.addTrigger(showAnimationStrongDamageToEnemy, 20);
                    }
                    else
                    {
                        numAttacks = 0;
                    }
                    break;
                case "jump_run_end":
                    // If the stick still asks for a run at this frame, the rest of the landing is
                    // skipped and running resumes with movement restored.
                    if (isRun)
                    {
                        _isTurningAround = false;
                        _canMove = true;
                        _isJump = false;
                        _animationManager.play(nextAnim, true);
                    }
                    break;
            }

        }

        /// <summary>
        /// Funcion que se encarga de pedir al level que realice la animacion de golpe al enemigo
        /// </summary>
        void showAnimationDamageToEnemy(IGAFMovieClip gaf)
        {
            Log.traceE("Player.showAnimationDamageToEnemy NumAttacks: " + numAttacks);
            _level.enemyHitByPlayer();
            // gaf is null when the method is called directly from executeTriggers, and set when a
            // frame trigger calls it.
            if (gaf != null)
                gaf.removeAllTriggers();
        }

        /// <summary>
        /// Funcion que se encarga de pedir al level que realice la animacion de golpe fuerte al enemigo
        /// </summary>
        void showAnimationStrongDamageToEnemy(IGAFMovieClip gaf)
        {
            Log.traceE("Player.showAnimationStrongDamageToEnemy NumAttacks: " + numAttacks);
            _level.enemyHitStrongByPlayer();
            if (gaf != null)
                gaf.removeAllTriggers();
        }

        void showAnimationDashDamageToEnemy()
        {
            // Called every frame from movementAxisX while the dash impulse lasts, so the Level is
            // notified repeatedly during one dash.
            _level.enemyDashByPlayer();
        }

        void downRelease()
        {
            // Each call toggles crouching and mirrors the new value into the IsDown state
            // parameter.
            _isDown = !_isDown;
            _managerState.setState("IsDown", _isDown);
        }

        void speedUpPressAndHold()
        {
            _canSpeedUp = true;
            Log.traceE("Player.speedUpPressAndHolds");
        }

        void speedUpRelease()
        {
            _canSpeedUp = false;
            // Resetting the counter makes the next speed-up ramp start again from zero.
            _counterSpeedUp = 0;
        }

        void OnCollisionEnter2D(Collision2D col)
        {
            // Only collisions with objects not tagged Limit count. A jump ends with velocity
            // cancelled and a landing animation chosen from the stick, and movement stays locked
            // until that landing animation completes.
            if (col.gameObject.tag != "Limit")
            { 
                if (this._isJump)
                {
                    Debug.Log("<color=white>Player.OnCollisionEnter2D</color>");
                    _movement.cancelVelocity();
                    if (isRun || isWalk)
                        _animationManager.play("jump_run_end", true);
                    else
                        _animationManager.play("jump_idle_end", true);
                    _rigi.gravityScale = 0;
                    _canMove = false;
                }
                // After any non-Limit collision, the gravity scale ends at 10.
                _rigi.gravityScale = 10;
            }
        }

        /// <summary>
        /// Starts the wall sequence: hear_wall_start completes into hear_wall_idle and schedules
        /// quickTime one second later.
        /// </summary>
        public void hitWithWall()
        {
            _canMove = false;
            _movement.cancelVelocity();
            _animationManager.play("hear_wall_start", true);
            _level.startTutorialTipByEvent(0);
        }
           
        void Update()
        {
            // Debug key U logs the current action flags.
            if (Input.GetKeyUp(KeyCode.U))
            {
                Debug.Log("isJump: " + _isJump + " - isDown: " + _isDown + " - isGrabbing: " + _isGrabbing + " - _isAttacking: " + _isAttacking + " - _isTurningAround: " + _isTurningAround + " - _isDamage: " + _isDamage);
                Debug.Log("isDashCharging: " + _isDashEnd + " - isDashMoving: " + _isDashHitting + " - canMove: " + _canMove + " - enableInput: " + _enableInput + " - canFlip: " + _canFlip + " - _canMove: " + _canMove);
            }

            // The axes are read even while the player is frozen, so isRun and isWalk reflect the
            // live stick for the collision and transition checks.
            _inputY = _inputManager.axisY;
            _inputX = _inputManager.axisX;
            if (!_canMove)
                return;
            // With input disabled, movement still runs with zero axes, which leads to the idle
            // branch and zero velocity.
            if (!_enableInput)
                _inputX = _inputY = 0;
            doFlip();
            movementAxisX();
        }

        void quickTime()
        {
            Log.traceE("quickTime");
            _animationManager.play("hear_wall_end", true);
            // Circular quick-time with a 7.0 limit. Success, cancellation and progress go to the
            // three handlers below. quickTime is started through Invoke by name, so renaming it
            // would silently stop the wall sequence.
            _analogueManager.addQuickTime("circular", 7.0f, finishedQuickTime, cancelQuickTime, updateQuickTime);
        }

        void updateQuickTime(string name)
        {
            Debug.Log("updateQuickTime");
            // Progress switches on the walk-back phase. movementAxisX then moves at -2.5 whatever
            // the facing and locks button presses.
            _isWalkQuickTime = true;
        }

        void finishedQuickTime(string name)
        {
            if (_isDead)
                return;
            // On success, the walk-back ends and movement freezes while run_wall_start plays. Its
            // completion goes to run_wall_idle and starts the break_wall gesture read.
            _isRunQuickTime = false;
            _isWalkQuickTime = false;
            _canMove = false;
            _isTurningAround = false;
            wallDetector.enabled = true;
            wallDetector.isTrigger = true;
            _animationManager.play("run_wall_start", true);
            _level.startTutorialTipByEvent(1);
            Log.traceE("finishedQuickTime: " + name);
        }

        void cancelQuickTime(string name)
        {
            Debug.Log("Player.cancelQuickTime CanFlip: " + _canFlip);
            // The 0.1 nudge toward negative x happens before the death check, so it also applies
            // to a dead player.
            Vector3 temp = this.gameObject.transform.position;
            temp.x -= 0.1f;
            this.gameObject.transform.position = temp;

            if (_isDead)
                return;
            _canFlip = true;
            _isTurningAround = false;
            _isWalkQuickTime = false;
            _isRunQuickTime = false;
            // The Level's wall-break mode is switched off and turning is allowed again.
            _level.disableDestroyWall();
            wallDetector.enabled = true;
            Debug.Log("cancelQuickTime: " + _enableInput);
        }

        void eventCompletedAnimation(string name)
        {
            Log.traceE("<color=yellow>Completed: " + name + "</color>");
            Log.traceE("<color=yellow>CanMove: " + _canMove + "</color>");
            switch (name)
            {
                // Landing completes the jump and gives movement back.
                case "jump_run_end":
                case "jump_idle_end":
                    _isJump = false;
                    _isTurningAround = false;
                    _canMove = true;
                    break;
                case "jump_run_start":
                    _animationManager.play("jump_run_end", true);
                    break;
                // A ground turn flips the scale between its two halves. _isTurningAround clears
                // only when the second half completes.
                case "flip_idle_start":
                    setFlip();
                    _animationManager.play("flip_idle_end", true);
                    break;
                case "crouch_flip_end":
                case "flip_idle_end":
                    _isTurningAround = false;
                    break;
                case "combo_attack_1":
                case "combo_attack_2":
                case "combo_attack_3":
                case "combo_attack_4":
                case "combo_attack_5":
                    resetAfterAttack();
                    break;
                // Each fatality completion restores every action flag and tells the Level which
                // death type to use: attack_1 maps to FATALITY_1, and so on.
                case "grab_fighter_1_attack_1":
                case "grab_fighter_2_attack_1":
                case "grab_fighter_3_attack_1":
                    _canMove = true;
                    _isDoingFatality = false;
                    _enableInput = true;
                    _isAttacking = false;
                    _isGrabbing = false;
                    _isDamage = false;
                    _canFlip = true;
                    _level.setEnemyDeadByFatality(EnemyDeathType.FATALITY_1);
                    Log.traceE("<color=lime>_isAttacking: " + _isAttacking + " -- _isFlip: " + _isTurningAround + " --- _isJump: " + _isJump + "</color>");
                    Debug.Log("_enableInput: " + _enableInput);

                    break;
                case "grab_fighter_1_attack_2":
                case "grab_fighter_2_attack_2":
                case "grab_fighter_3_attack_2":
                    _canMove = true;
                    _isDoingFatality = false;
                    _enableInput = true;
                    _isAttacking = false;
                    _isGrabbing = false;
                    _isDamage = false;
                    _canFlip = true;
                    _level.setEnemyDeadByFatality(EnemyDeathType.FATALITY_2);
                    Log.traceE("<color=lime>_isAttacking: " + _isAttacking + " -- _isFlip: " + _isTurningAround + " --- _isJump: " + _isJump + "</color>");
                    Debug.Log("_enableInput: " + _enableInput);
                    break;
                case "grab_fighter_1_attack_3":
                case "grab_fighter_2_attack_3":
                case "grab_fighter_3_attack_3":
                    _canMove = true;
                    _isDoingFatality = false;
                    _enableInput = true;
                    _isGrabbing = false;
                    _isAttacking = false;
                    _isDamage = false;
                    _canFlip = true;
                    _level.setEnemyDeadByFatality(EnemyDeathType.FATALITY_3);
                    Log.traceE("<color=lime>_isAttacking: " + _isAttacking + " -- _isFlip: " + _isTurningAround + " --- _isJump: " + _isJump + "</color>");
                    Debug.Log("_enableInput: " + _enableInput);
                    break;
                // Once the grab animation finishes, the player loops grab_idle, the Level holds
                // the enemy at targetPoint, and the analogue reader is initialised.
                case "grab_fighter_1":
                case "grab_fighter_2":
                case "grab_fighter_3":
                    _animationManager.play("grab_idle", true);
                    _level.idleEnemyGrab(targetPoint);
                    _analogueManager.init(false);
                    break;
                case "crouch_start":
                    _animationManager.play("crouch_idle", true);
                    break;
                case "crouch_end":
                    _isDown = false;
                    break;
                case "crouch_flip_start":
                    setFlip();
                    _animationManager.play("crouch_flip_end", true);
                    break;
                // The end of the damage animation is the only place where a hit's lock on
                // movement, turning, attacking and input is released.
                case "damage_1":
                    _canFlip = true;
                    _isAttacking = false;
                    _isDamage = false;
                    _canMove = true;
                    enableInputs(true);
                    break;
                case "awake":
                    _animationManager.play("idle", true);
                    _canMove = true;
                    break;
                // Run_wall_idle loops while the break_wall gesture is read.
                case "run_wall_start":
                    _animationManager.play("run_wall_idle", true);
                    startReadAnalogueToBreakWall();
                    break;
                // The roll phase starts with a fixed impulse of 25 toward positive x. Movement
                // resumes when the roll animation completes.
                case "run_wall_end":
                    Debug.Log("Init Roll");
                    _isRunQuickTime = false;
                    _isRollQuickTime = true;
                    _rigi.AddForce(new Vector2(25, 0), ForceMode2D.Impulse);
                    break;
                case "hear_wall_start":
                    Debug.Log("Init Hear Idle");
                    _animationManager.play("hear_wall_idle", true);
                    // Invoked by name one second later.
                    Invoke("quickTime", 1.0f);
                    break;
                case "hear_wall_end":
                    Debug.Log("Init Hear End");
                    _canFlip = false;
                    _canMove = true;
                    break;
                case "roll":
                    Debug.Log("<color=green>FIN ROLL !!!!!</color>");
                    _canFlip = true;
                    _isRollQuickTime = false;
                    _canMove = true;
                    enableInputs(true);
                    break;
                case "dead_1":
                case "dead_3":
                    Debug.Log("Fin Dead");
                    _isDamage = false;
                    // Reset the animation manager after a death clip ends.
                    _animationManager.reset();
                    break;
                case "shake":
                    _animationManager.play("idle", true);
                    _canMove = true;
                    break;
                case "dash_end":
                    _isDashEnd = false;
                    // The dash is over only here, when _isDashEnd clears and the Level is told.
                    _level.dashFinalized();
                    break;
                case "blood_splash1":
                    // Stops the effects clip when the blood splash ends.
                    _effectsManager.stop();
                    break;
            }
        }

        void startReadCombos()
        {
            // The fatality gestures accepted while an enemy is held.
            List<string> commands = new List<string>();
            commands.Add("fatality_1");
            commands.Add("fatality_2");
            commands.Add("fatality_3");

            // The fatality gesture is read with a 2.0 s limit; a match calls executeCombo, and a
            // failure calls cancelCombo, which releases the enemy.
            _analogueManager.setting(commands, executeCombo, cancelCombo);
            _analogueManager.readAxis(2.0f);
        }

        void startReadAnalogueToBreakWall()
        {
            List<string> commands = new List<string>();
            // Break_wall is the only gesture accepted. The Level's destroy-wall mode is activated
            // before the read starts, and a failure goes to cancelCombo like a failed fatality.
            commands.Add("break_wall");

            _level.activeDestroyWall();
            _analogueManager.setting(commands, executeCombo, cancelCombo);
            _analogueManager.readAxis(-1.0f);
            _analogueManager.init(false);
        }

        void resetAfterAttack()
        {
            Log.traceE("Player.resetAfterAttack");
            // Shared end of every combo stage and of the activation animation.
            numAttacks = 0;
            _isAttacking = false;
            _animationManager.play("idle", true);
        }

        void attackRelease()
        {
            // Attacks are refused during turns, damage, grabs, jumps and dashes.
            if (_isTurningAround || _isDamage || _isGrabbing || _isJump || isDash)
                return;
            // The first press after a reset makes the count 1 and starts combo_attack_1. Later
            // presses while attacking only raise the count that executeTriggers reads.
            numAttacks++;
            Log.traceE("<color=lime>Player.attackRelease numAttacks: " + numAttacks + "</color>");
            if (!_isAttacking)
            {
                _level.playSound("player_attack_1");
                _animationManager.play("combo_attack_" + numAttacks, true);
            }
            _isAttacking = true;
        }

        private void impulseCrouchWalk()
        {
            // Velocity of 2 in the direction of the stick. Mathf.Sign returns 1 for zero input.
            float dx = Mathf.Sign(_inputX) * Vector2.right.x * 2.0f;
            Log.traceE("Player.impulseCrouchWalk: " + dx);
            _movement.applyVelocity(dx, _rigi.velocity.y);
        }

        private void movementAxisX()
        {
            Log.traceE("<color=lime>_isAttacking: " + _isAttacking + " -- _isFlip: " + _isTurningAround + " --- _isJump: " + _isJump + "</color>");
            Log.traceE("<color=lime>_isDown: " + _isDown + " -- _isDamage: " + _isDamage + "</color>");
            // dx is the run velocity, computed before the gates below. With speed 365 and inputX 1
            // it is 547.5.
            float dx = Vector2.right.x * speed * _inputX * 1.5f;

            // Order of precedence: blocking states, then the three wall quick-time phases, then
            // the _canMove check, then dash, walk, run, and finally idle.
            if (_isAttacking || _isTurningAround || _isJump || _isDown || _isDamage || _isDead)
                return;
            if (_isWalkQuickTime)
            {
                dx = 2.5f;
                Log.traceE("Speed: " + dx);
                _movement.applyVelocity(-dx, _rigi.velocity.y);
                _animationManager.play("walk_back", true);
                _inputManager.canPress = false;
                return;
            }

            if (_isRunQuickTime)
            {
                Debug.Log("<color=magenta>_isRunQuickTime</color>");
                // The run at the wall goes at 4 * speed / 2, which is 730 for a speed of 365,
                // always toward positive x.
                dx = Vector2.right.x * speed / 2.0f;
                _movement.applyVelocity(4.0f * dx, _rigi.velocity.y);
                _animationManager.play("run_wall_end", true);
                _inputManager.canPress = false;
                return;
            }

            if (_isRollQuickTime)
            {
                Debug.Log("<color=magenta>_isRollQuickTime</color>");
                dx = Vector2.right.x * speed / 2.0f;
                _animationManager.play("roll", true);
                _inputManager.canPress = false;
                return;
            }

            if (!_canMove)
                return;
            
            if (isDash)
            {
                if (_isDashHitting)
                    showAnimationDashDamageToEnemy();
            }
            else if (isWalk)
            {
                dx = Mathf.Sign(_inputX) * Vector2.right.x * speed / 2.0f;
                _managerState.setState(SPEED_PARAM, Mathf.Abs(_inputX));
                _movement.applyVelocity(dx, _rigi.velocity.y);
                _animationManager.play("walk", true);
            }
            else if (isRun)
            {
                // The counter grows by 1.5 per second and stops once above 2.0.
                if (_counterSpeedUp <= 2.0f)
                    _counterSpeedUp += 1.5f * Time.deltaTime;

                float speedUpMultiplier = _canSpeedUp ? _counterSpeedUp : 10.0f;

                _movement.applyVelocity(dx, _rigi.velocity.y);
                _managerState.setState(SPEED_PARAM, Mathf.Abs(_inputX));
                _animationManager.play("run", true);
                // While boosting, the velocity is overwritten with dx * counter. With dx 547.5 and
                // counter 0.5 that is 273.75, and once MovementComponent reports MAX_SPEED_UP the
                // speed is clamped to ±17 in the current direction.
                if (_canSpeedUp)
                {
                    _movement.applyVelocity(dx * speedUpMultiplier, _rigi.velocity.y);
                    if (_movement.isMaxVelocityX(MAX_SPEED_UP))
                    {
                        _movement.applyVelocity(Mathf.Sign(_rigi.velocity.x) * MAX_SPEED_UP, _rigi.velocity.y);
                    }
                }
            }
            else
            {
                // Idle also zeroes vertical velocity.
                _movement.applyVelocity(0, 0);
                _animationManager.play("idle", true);
            }
        }

        public void setFlip()
        {
            // Negating scale.x mirrors the sprite and its children. _flip toggles with it, so two
            // calls restore the original facing.
            Vector3 scale = gameObject.transform.localScale;
            scale.x *= -1;
            gameObject.transform.localScale = scale;
            if (!_flip)
            {
                _flip = true;
            }

            else
            {
                _flip = false;
            }
        }

        void jumpPress()
        {
            // A jump is refused while input is off, while already jumping, crouching, grabbing,
            // hurt, turning, attacking or dashing.
            if (!_enableInput || _isJump || _isDown || _isGrabbing || _isDamage || _isTurningAround || _isAttacking || isDash)
                return;
            _isPressed = true;
            _canDoImpulseJump = true;
            jump();
        }

        void jumpPressAndHold()
        {
            if (!_isJump || !_isPressed || !_canDoImpulseJump)
                return;
            // Once Jump has been held for 0.2 or more, MOD_POWER is added one time. Clearing the
            // flag stops later hold calls in the same jump.
            if (_inputManager.getTimePress("Jump") >= minValueInputWalk)
            {
                _movement.applyForce(0, MOD_POWER, true);
                _canDoImpulseJump = false;
            }
        }

        void jumpRelease()
        {
            _isPressed = false;
        }

        void jump()
        {
            if (_isPressed && !_canDoImpulseJump)
            {
                _isPressed = false;
                return;
            }
            _isJump = true;
            // The start animation depends on the stick: above 0.65 gives the running jump.
            if (Mathf.Abs(_inputX) > minValueInputRun)
                _animationManager.play("jump_run_start", true);
            else
                _animationManager.play("jump_idle_start", true);
            // Vertical velocity is zeroed before the force, so the jump height does not depend on
            // any current fall. The horizontal push of 3 points the way the player faces.
            _movement.applyVelocity(_rigi.velocity.x, 0);
            _movement.applyForce(3 * Mathf.Sign(getFlip()), JUMP_POWER, true);
        }

        public void activePuzzleMode()
        {
            // Each mode turns off general presses, empties the active list and then names the
            // buttons that stay usable. Cinematic mode also zeroes the axes.
            _inputManager.canPress = false;
            _inputManager.listActiveButtons.Clear();
            _inputManager.setActiveButtonException("Activator");
        }

        public void activeFigtherMode()
        {
            _inputManager.canPress = false;
            _inputManager.listActiveButtons.Clear();
            _inputManager.setActiveButtonException("Attack");
            _inputManager.setActiveButtonException("Grab");
            _inputManager.setActiveButtonException("Jump");
            _inputManager.setActiveButtonException("Dash");
            _inputManager.setActiveButtonException("SpeedUp");
        }

        public void activeCinematicMode()
        {
            enableInputs(false);
            _inputManager.canPress = false;
            _inputManager.listActiveButtons.Clear();
        }

        public void activeTutorialMode()
        {
            _inputManager.canPress = false;
            _inputManager.listActiveButtons.Clear();
            _inputManager.setActiveButtonException("SpeedUp");
            _inputManager.setActiveButtonException("Jump");
        }

        public void activeInterludeMode()
        {
            _inputManager.canPress = false;
            _inputManager.listActiveButtons.Clear();
            _inputManager.setActiveButtonException("SpeedUp");
            _inputManager.setActiveButtonException("Jump");
        }

        public void showHitByBox()
        {
            // Freezes the player during the shake. The shake completion plays idle and gives
            // movement back.
            _canMove = false;
            _animationManager.play("shake", true);
        }

        private void doFlip()
        {
            // Turning happens only when the stick points against the facing, and never while
            // turning is locked, while hurt or while dashing.
            if (!_canFlip || _isTurningAround || !isTryFlipOppositeDirection || _isDamage || isDash)
                return;

            _isTurningAround = true;
            if (_isAttacking)
            {
                // While attacking, the flip happens only in the first 5 frames of the attack
                // animation, so a later attack keeps its facing.
                if (_animationManager.currentAnimationFrame < 5)
                    setFlip();
                _isTurningAround = false;
            }
            else if (_isJump)
            {
                setFlip();
                // Mid-air turns are instant: the whole velocity is mirrored on x and scaled, so
                // (10, 5) becomes (-8, 4).
                Vector3 flipSpeed = _rigi.velocity;
                flipSpeed.x *= -1;
                flipSpeed *= 0.8f;
                _rigi.velocity = flipSpeed;
                _isTurningAround = false;
            }
            else
            {
                // On the ground, the turn waits for the flip_idle_start completion, which flips
                // the scale.
                _animationManager.play("flip_idle_start", true);
            }
        }

        public void addActiveButtonException(string buttonName)
        {
            _inputManager.setActiveButtonException(buttonName);
        }

        public void activeAllButton(bool value = true)
        {
            // Turns InputManager's general press handling on or off.
            _inputManager.canPress = value;
        }

        int getFlip()
        {
            // Returns +1 or -1 from the scale sign. Mathf.Sign maps a zero scale to +1.
            return (int)Mathf.Sign(gameObject.transform.localScale.x);
        }

        /// <summary>
        /// True when the stick points left while facing unflipped, or right while flipped. Zero
        /// input never asks for a turn.
        /// </summary>
        bool isTryFlipOppositeDirection { get { return (_inputX < 0 && !_flip || _inputX > 0 && _flip); } }

        void startDash()
        {
            if (!_enableInput || _isJump || _isTurningAround || _isAttacking || _isDamage || _isGrabbing || isDash)
                return;

            // Mathf.Sign returns 1 for a zero axis, so a dash with no axis input goes toward
            // positive x. The player is flipped first to face the dash.
            float dashDirection = Mathf.Sign(Input.GetAxis("Dash"));

            if (_flip && dashDirection > 0 || !_flip && dashDirection < 0)
                setFlip();
            dashMovement(dashDirection);
        }

        void dashMovement(float dashDirection)
        {
            _isDashHitting = true;
            // The velocity is cleared so that the 40-unit impulse alone sets the dash speed.
            // endDash runs 0.4 s later by name, and hitToPlayer ignores hits until then.
            _rigi.velocity = Vector2.zero;
            _rigi.AddForce(new Vector2(dashDirection * 40.0f, 0), ForceMode2D.Impulse);
            _animationManager.play("dash_start", true);
            Invoke("endDash", 0.4f);
        }

        void endDash()
        {
            // Stops the impulse and plays dash_end. isDash stays true until that animation
            // completes.
            _isDashHitting = false;
            _isDashEnd = true;
            _rigi.velocity = Vector2.zero;
            _animationManager.play("dash_end", true);
        }

        public bool isDash { get { return _isDashEnd || _isDashHitting; } }

        public void addEnemy(EnemySensor enemyTemp)
        {
            // Forwards enemy sensors to the Level's list.
            _level.addEnemy(enemyTemp);
        }

        public void removeEnemy(EnemySensor enemyTemp)
        {
            _level.removeEnemy(enemyTemp);
        }

        public void playAnimationInScene(string animationName)
        {	
			// Movement is frozen for every name, including unknown ones. Only the awake and shake
			// completions give it back.
			_canMove = false;
			
			switch(animationName)
			{
				case "sleep":
					_animationManager.play("sleep",true);
					break;
				case "awake":
					_animationManager.play("awake",true);
					break;
				case "shake":
					_animationManager.play("shake", true);
					break;
				default:
					Debug.Log("<color=red>La animacion "+animationName+" no ha sido asignada a la funcion playAnimationInCinematicScene.</color>");
					break;	
			}
        }

        public void enableInputs(bool value)
        {
            // Off means Update zeroes the axes, and jump and dash presses are ignored.
            _enableInput = value;
        }

		public void enableObjectActivationAnimation(bool activate, Action callback = null)
		{
            // With activate true, the callback is stored even when it is null, and then
            // btnActivatorRelease only logs. With false, any stored callback is dropped.
            if (activate)
            {
                Debug.Log("enableObjectActivationAnimation No es nulo.");
                _objectActivationCallback = callback;
            }
            else
            {
                Debug.Log("enableObjectActivationAnimation es nulo.");
                _objectActivationCallback = null;
            }
        }

        public bool isWalk
        {
            get
            {
                // Open range: 0.4 walks, while 0.2 and 0.65 do not.
                return (Mathf.Abs(_inputX) > minValueInputWalk && Mathf.Abs(_inputX) < minValueInputRun);
            }
        }

        public bool isRun        {            get            {				return (Mathf.Abs(_inputX) > minValueInputRun);            }        }
        public bool isIdle        {            get            {                return (Mathf.Abs(_inputX) < minValueInputWalk);            }        }
        public int health        {            get            {                return _health;            }        }
        public bool flip        {            get            {                return _flip;            }        }
    }
}
