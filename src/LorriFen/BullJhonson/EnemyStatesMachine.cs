/*
 * Drives one enemy through three layers of state: an attitude, and under it either a passive or an
 * aggressive sub-state. Each change request is first checked by a validate method against the
 * current state; rejected requests are logged and ignored, while accepted ones store the new
 * state, start the matching animation and movement, and fire changeEnemyDataEvent. Some aggressive
 * exits also wait for the animation controller to report a finished clip by name, which
 * animationCompletedHandler stores and validateCompletedAnimation consumes. EnemySensor queries
 * canBeGrabbed through this class, and finalize returns everything to NONE and drops all event
 * subscribers.
 */
using UnityEngine;

namespace LorriFen.BullJhonson
{
    public class EnemyStatesMachine					
    {
        EnemyEntity _enemyEntity; 			//Entidad de enemigo a la que controla esta maqiuna de estados
        EnemyAnimationController _animationController;
        EnemyMovementController _movementController;
        EnemyAttitude _currentAttitude;
        EnemyPassiveStates _currentPassiveState;
        EnemyAggresiveStates _currentAggresiveState;
        /// <summary>
        /// Name of the last clip reported finished that no transition check has used yet; a
        /// successful check clears it, so one completion can open only one transition.
        /// </summary>
        string _animationCompletedName = string.Empty;

        #region LIFE-CICLE
        /// <summary>
        /// The animation and movement controllers are called for every accepted state, and the
        /// entity receives hit damage and is read for liveness.
        /// </summary>
        public EnemyStatesMachine (EnemyEntity entity, 
                                 EnemyAnimationController animationController,
                                 EnemyMovementController movementController
                                 )
        {
            Log.Dorrovex ("<color=green>EnemyStatesMachine Constuctor()</color>");
            _enemyEntity = entity;
            _animationController = animationController;
            _movementController = movementController;
            // From here on, every clip the animation controller reports finished reaches
            // animationCompletedHandler.
            _animationController.setAnimationCompletedHandler (animationCompletedHandler);
        }

        public void finalize ()
        {
            // Assigning NONE directly bypasses the validate methods, so this works from any state,
            // including DUMMY, which changeAttitude can never leave.
            _currentAttitude = EnemyAttitude.NONE;
            _currentPassiveState = EnemyPassiveStates.NONE;
            _currentAggresiveState = EnemyAggresiveStates.NONE;
            if (changeEnemyDataEvent != null) 
            {
                changeEnemyDataEvent.Invoke ();
            } 
            else 
            {
                Log.Dorrovex ("<color=red>changeEnemyDataEvent es nulo!</color>");
            }
            // Clearing the event after the last notification removes every subscriber; anything
            // that wants updates after reuse must subscribe again.
            changeEnemyDataEvent = null;

        }
        #endregion

        #region EVENTS
        /// <summary>
        /// Fired after every accepted state change and once from finalize; when it has no
        /// subscriber the change still happens and only a log line is added.
        /// </summary>
        public event changeEnemyDataHandler changeEnemyDataEvent;
        #endregion


        #region CHANGE STATES
        /// <summary>
        /// A rejected request leaves every field untouched. An accepted one stores the attitude
        /// first, then clears the sub-state that doesn't belong to it: NONE clears both, PASSIVE
        /// clears the aggressive state, and AGGRESIVE clears the passive one. For example, going
        /// from PASSIVE with PATROL to AGGRESIVE sets the passive state to NONE and leaves the
        /// aggressive state as it was. No animation or movement starts here; a sub-state request
        /// has to follow.
        /// </summary>
        public void changeAttitude (EnemyAttitude newAttitude)
        {
            if (!validateAttitudeTransition (newAttitude)) {
                Log.Dorrovex("<color=red>NO</color> se va a realizar el cambio de <b>"+_currentAttitude.ToString()+"</b> a <b>"+newAttitude.ToString()+"</b>");
                return;
            }
            Log.Dorrovex("<color=green>SI</color> se va a realizar el cambio de <b>"+_currentAttitude.ToString()+"</b> a <b>"+newAttitude.ToString()+"</b>");
            _currentAttitude = newAttitude;
            switch (_currentAttitude) 
            {
                case EnemyAttitude.NONE:
                    _currentPassiveState = EnemyPassiveStates.NONE;
                    _currentAggresiveState = EnemyAggresiveStates.NONE;
                    break;
                case EnemyAttitude.PASSIVE:
                    _currentAggresiveState = EnemyAggresiveStates.NONE;
                    break;
                case EnemyAttitude.AGGRESIVE:
                    _currentPassiveState = EnemyPassiveStates.NONE;
                    break;
                default:
                    Log.Dorrovex ("<color=red>Error en el switch, opcion no contemplada: </color>"+_currentAttitude.ToString());
                    break;
            }
            if (changeEnemyDataEvent != null) 
            {
                changeEnemyDataEvent.Invoke ();
            } 
            else 
            {
                Log.Dorrovex ("<color=red>changeEnemyDataEvent es nulo!</color>");
            }
        }

        /// <summary>
        /// Allowed attitude changes are from NONE to any other value, and PASSIVE to AGGRESIVE and
        /// back. A request for the current attitude is refused, and so is every request while in
        /// DUMMY, so DUMMY is left only through finalize.
        /// </summary>
        bool validateAttitudeTransition(EnemyAttitude newAttitude)
        {
            if (_currentAttitude == newAttitude) 
            {
                return false;
            }
            switch (_currentAttitude) 
            {
                case EnemyAttitude.NONE:
                    return true;
                case EnemyAttitude.PASSIVE:
                    if (newAttitude == EnemyAttitude.AGGRESIVE) 
                    {
                        return true;
                    }
                    break;
                case EnemyAttitude.AGGRESIVE:
                    if (newAttitude == EnemyAttitude.PASSIVE) 
                    {
                        return true;
                    }
                    break;
                case EnemyAttitude.DUMMY:
                    break;
                default:
                    Log.Dorrovex ("<color=red>Error en el switch, opcion no contemplada: </color>"+_currentAttitude.ToString());
                    break;
            }
            return false;
        }
        #endregion

        #region PASSIVE
        /// <summary>
        /// Follows the same pattern as changeAttitude. IDLE and VICTORY both call stand but show
        /// different idle animations, PATROL walks, and TURN pairs the turn animation with the turn
        /// movement. NONE only stores the state. Nothing here checks the current attitude, so
        /// callers decide when passive states apply.
        /// </summary>
        public void changePassiveState(EnemyPassiveStates newState)
        {
            if (!validatePassiveTransition (newState)) {
                Log.Dorrovex("<color=red>NO</color> se va a realizar el cambio de <b>"+_currentPassiveState.ToString()+"</b> a <b>"+newState.ToString()+"</b>");
                return;
            }
            Log.Dorrovex("<color=green>SI</color> se va a realizar el cambio de <b>"+_currentPassiveState.ToString()+"</b> a <b>"+newState.ToString()+"</b>");
            _currentPassiveState = newState;
            switch (_currentPassiveState) 
            {
                case EnemyPassiveStates.NONE:
                    break;
                case EnemyPassiveStates.IDLE:
                    _animationController.showFrontIdle ();
                    _movementController.stand ();
                    break;
                case EnemyPassiveStates.PATROL:
                    _animationController.showWalk ();
                    _movementController.walk ();
                    break;
                case EnemyPassiveStates.TURN:
                    _animationController.showTurn ();
                    _movementController.turn ();
                    break;
                case EnemyPassiveStates.VICTORY:
                    _animationController.showBackIdle ();
                    _movementController.stand ();
                    break;
                default:
                    Log.Dorrovex ("<color=red>Error en el switch, opcion no contemplada: </color>"+_currentPassiveState.ToString());
                    break;
            }
            if (changeEnemyDataEvent != null) 
            {
                changeEnemyDataEvent.Invoke ();
            } 
            else 
            {
                Log.Dorrovex ("<color=red>changeEnemyDataEvent es nulo!</color>");
            }
        }

        /// <summary>
        /// NONE, TURN and VICTORY may go to any other state, IDLE only to PATROL, and PATROL to
        /// IDLE or TURN. For example, IDLE to TURN is refused, so an idle enemy must start
        /// patrolling before it can turn; repeating the current state is always refused.
        /// </summary>
        bool validatePassiveTransition(EnemyPassiveStates newState)
        {
            if (newState == _currentPassiveState) 
            {
                return false;
            }
            switch (_currentPassiveState) 
            {
                case EnemyPassiveStates.NONE:
                    return true;
                case EnemyPassiveStates.IDLE:
                    if (newState == EnemyPassiveStates.PATROL) 
                    {
                        return true;
                    }
                    break;
                case EnemyPassiveStates.PATROL:
                    if (newState == EnemyPassiveStates.IDLE
                        || newState == EnemyPassiveStates.TURN) 
                    {
                        return true;
                    }
                    break;
                case EnemyPassiveStates.TURN:
                    return true;
                case EnemyPassiveStates.VICTORY:
                    return true;
                default:
                    Log.Dorrovex ("<color=red>Error en el switch, opcion no contemplada: </color>"+_currentPassiveState.ToString());
                    break;
            }
            return false;
        }
        #endregion

        #region AGGRESIVE STATES
        /// <summary>
        /// Stores the new aggressive state and applies its animation and movement. Hurt states
        /// first pass 5 for LIGHT_HURT or 10 for the others to receiveHitDamage. APPEAR, NONE and
        /// TRANSITION_TO_VICTORY change only the stored state before the event fires.
        /// </summary>
        public void changeAggresiveState(EnemyAggresiveStates newState)
        {
            if (!validateAggresiveTransition (newState)) {
                Log.Dorrovex("<color=red>NO</color> se va a realizar el cambio de <b>"+_currentAggresiveState.ToString()+"</b> a <b>"+newState.ToString()+"</b>");
                return;
            }
            Log.Dorrovex("<color=green>SI</color> se va a realizar el cambio de <b>"+_currentAggresiveState.ToString()+"</b> a <b>"+newState.ToString()+"</b>");
            _currentAggresiveState = newState;
            switch (_currentAggresiveState) 
            {
                case EnemyAggresiveStates.NONE:
                    break;
                case EnemyAggresiveStates.APPEAR:
                    break;
                case EnemyAggresiveStates.IDLE:
                    _animationController.showFrontIdle ();
                    _movementController.stand ();
                    break;
                case EnemyAggresiveStates.CHASE:
                    // Only the run start plays here; animationCompletedHandler switches to showRun
                    // once run_start is reported finished.
                    _animationController.showRunStart ();
                    _movementController.chase ();
                    break;
                case EnemyAggresiveStates.TURN:
                    _animationController.showTurn ();
                    _movementController.turn ();
                    break;
                case EnemyAggresiveStates.DODGE_FRONT:
                    _animationController.showDodgeFront ();
                    _movementController.stopMovements ();
                    break;
                case EnemyAggresiveStates.DODGE_BACK:
                    _animationController.showDodgeBack ();
                    _movementController.stopMovements ();
                    break;
                case EnemyAggresiveStates.FALLING:
                    _animationController.showFalling ();
                    _movementController.stopMovements ();
                    break;
                case EnemyAggresiveStates.LANDING:
                    _animationController.showLanding ();
                    _movementController.setInpulseToZero ();
                    break;
                case EnemyAggresiveStates.RAISED:
                    // RAISED hides all animations and hands motion to the horn raise; CAUGHT,
                    // which can follow only RAISED, then shows the grab.
                    _animationController.hideAnimations();
                    _movementController.raiseByHorn();
                    break;
                case EnemyAggresiveStates.CAUGHT:
                    _animationController.showGrabByHorn();
                    _movementController.grabByHorn();
                    break;
                case EnemyAggresiveStates.ESCAPE_FROM_GRAB:
                    _animationController.showEscapeFromGrab();
                    _movementController.escapeFromGrab();
                    break;
                case EnemyAggresiveStates.SHORT_ATTACK:
                    _animationController.showShortAttack();
                    _movementController.stopMovements();
                    break;
                case EnemyAggresiveStates.MEDIUM_ATTACK:
                    _animationController.showMediumAttack ();
                    _movementController.stand ();
                    break;
                case EnemyAggresiveStates.LONG_ATTACK_START:
                    _animationController.showLongAttack();
                    _movementController.stopMovements();
                    break;
                case EnemyAggresiveStates.DEFY:
                    _animationController.showDefy ();
                    _movementController.stopMovements ();
                    break;
                case EnemyAggresiveStates.TAUNT:
                    _animationController.showTaunt ();
                    _movementController.stopMovements ();
                    break;
                case EnemyAggresiveStates.IDLE_TO_BACK:
                    _animationController.showFrontToBackIdleTransition();
                    _movementController.stopMovements();
                    break;
                case EnemyAggresiveStates.TRANSITION_TO_VICTORY:
                    break;
                case EnemyAggresiveStates.LIGHT_HURT:
                    // LIGHT_HURT is the only state allowed to repeat, so each further request
                    // while already in it is accepted and passes another 5: three quick light hits
                    // pass 15 in total.
                    _enemyEntity.receiveHitDamage(5);
                    // If the hit kills the entity, no hurt animation or movement starts here, but
                    // the state is still stored and changeEnemyDataEvent still fires.
                    if (_enemyEntity.isLive) 
                    {
                        _animationController.showRandomLightHurt();
                        _movementController.stopMovements();
                    }
                    break;
                case EnemyAggresiveStates.STRONG_HURT_1:
                    _enemyEntity.receiveHitDamage(10);
                    if (_enemyEntity.isLive) 
                    {
                        _animationController.showStrongHurt1();
                        _movementController.strongHurt1();
                    }
                    break;
                case EnemyAggresiveStates.STRONG_HURT_2:
                    _enemyEntity.receiveHitDamage (10);
                    if (_enemyEntity.isLive) 
                    {
                        _animationController.showStrongHurt2 ();
                        _movementController.strongHurt2 ();
                    }
                    break;
                // Dash hurts reuse the strong hurt animations but use the dash movement.
                case EnemyAggresiveStates.DASH_HURT_1:
                    _enemyEntity.receiveHitDamage (10);
                    if (_enemyEntity.isLive) 
                    {
                        _animationController.showStrongHurt1 ();
                        _movementController.dashHurt ();
                    }
                    break;
                case EnemyAggresiveStates.DASH_HURT_2:
                    _enemyEntity.receiveHitDamage (10);
                    if (_enemyEntity.isLive) 
                    {
                        _animationController.showStrongHurt2 ();
                        _movementController.dashHurt ();
                    }
                    break;
                // Both get-up states use the same getUp movement and differ only in animation.
                case EnemyAggresiveStates.GET_UP_1:
                    _animationController.showGetUp1 ();
                    _movementController.getUp ();
                    break;
                case EnemyAggresiveStates.GET_UP_2:
                    _animationController.showGetUp2 ();
                    _movementController.getUp ();
                    break;
                // DUMMY_WAIT shows and moves like IDLE but has its own exit rules; in validation
                // it is reachable only from NONE and CHASE.
                case EnemyAggresiveStates.DUMMY_WAIT:
                    _animationController.showFrontIdle ();
                    _movementController.stand ();
                    break;
                default:
                    Log.Dorrovex ("<color=red>Error en el switch, opcion no contemplada: </color>"+_currentAggresiveState.ToString());
                    break;
            }
            if (changeEnemyDataEvent != null) 
            {
                changeEnemyDataEvent.Invoke ();
            } 
            else 
            {
                Log.Dorrovex ("<color=red>changeEnemyDataEvent es nulo!</color>");
            }
        }

        /// <summary>
        /// Each case lists where the current aggressive state may go. A target paired with
        /// validateCompletedAnimation is allowed only after the named clip was reported finished,
        /// and because &amp;&amp; binds tighter than ||, only the target next to it is gated. For
        /// example, from SHORT_ATTACK a STRONG_HURT_1 request passes at once, while IDLE passes
        /// only if attack_short is the stored completion, which the check then clears.
        /// </summary>
        bool validateAggresiveTransition(EnemyAggresiveStates newState)
        {
            // The LIGHT_HURT exception lets repeated light hits through, each applying damage
            // again; every other state refuses a request for itself, so its animation and movement
            // calls are not repeated.
            if (newState == _currentAggresiveState && _currentAggresiveState != EnemyAggresiveStates.LIGHT_HURT) 
            {
                return false;
            }
            switch (_currentAggresiveState) 
            {
                // From NONE any state is accepted, including states such as CAUGHT that otherwise
                // need RAISED first.
                case EnemyAggresiveStates.NONE:
                    return true;
                // APPEAR leads only to IDLE, and no case here leads into APPEAR except NONE.
                case EnemyAggresiveStates.APPEAR:
                    if (newState == EnemyAggresiveStates.IDLE) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.IDLE:
                    // IDLE and CHASE share most targets; only CHASE may enter DUMMY_WAIT, and
                    // neither may go directly to CAUGHT, LANDING or the get-up states.
                    if (newState == EnemyAggresiveStates.CHASE
                        || newState == EnemyAggresiveStates.TURN
                        || newState == EnemyAggresiveStates.SHORT_ATTACK
                        || newState == EnemyAggresiveStates.MEDIUM_ATTACK
                        || newState == EnemyAggresiveStates.LONG_ATTACK_START
                        || newState == EnemyAggresiveStates.LIGHT_HURT
                        || newState == EnemyAggresiveStates.STRONG_HURT_1
                        || newState == EnemyAggresiveStates.STRONG_HURT_2
                        || newState == EnemyAggresiveStates.DASH_HURT_1
                        || newState == EnemyAggresiveStates.DASH_HURT_2
                        || newState == EnemyAggresiveStates.RAISED
                        || newState == EnemyAggresiveStates.FALLING
                        || newState == EnemyAggresiveStates.DODGE_FRONT
                        || newState == EnemyAggresiveStates.DODGE_BACK
                        || newState == EnemyAggresiveStates.DEFY
                        || newState == EnemyAggresiveStates.TAUNT
                        ) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.CHASE:
                    if (newState == EnemyAggresiveStates.IDLE
                        || newState == EnemyAggresiveStates.TURN
                        || newState == EnemyAggresiveStates.SHORT_ATTACK
                        || newState == EnemyAggresiveStates.MEDIUM_ATTACK
                        || newState == EnemyAggresiveStates.LONG_ATTACK_START
                        || newState == EnemyAggresiveStates.LIGHT_HURT
                        || newState == EnemyAggresiveStates.STRONG_HURT_1
                        || newState == EnemyAggresiveStates.STRONG_HURT_2
                        || newState == EnemyAggresiveStates.DASH_HURT_1
                        || newState == EnemyAggresiveStates.DASH_HURT_2
                        || newState == EnemyAggresiveStates.RAISED
                        || newState == EnemyAggresiveStates.FALLING
                        || newState == EnemyAggresiveStates.DODGE_FRONT
                        || newState == EnemyAggresiveStates.DODGE_BACK
                        || newState == EnemyAggresiveStates.DEFY
                        || newState == EnemyAggresiveStates.TAUNT
                        || newState == EnemyAggresiveStates.DUMMY_WAIT
                        ) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.TURN:
                    // A turn can be cut short by hurts, RAISED, FALLING or a front dodge at any
                    // time, but returns to IDLE only after flip_idle_front finishes.
                    if (newState == EnemyAggresiveStates.LIGHT_HURT
                        || newState == EnemyAggresiveStates.STRONG_HURT_1
                        || newState == EnemyAggresiveStates.STRONG_HURT_2
                        || newState == EnemyAggresiveStates.RAISED
                        || newState == EnemyAggresiveStates.DASH_HURT_1
                        || newState == EnemyAggresiveStates.DASH_HURT_2
                        || newState == EnemyAggresiveStates.FALLING
                        || newState == EnemyAggresiveStates.DODGE_FRONT
                        || newState == EnemyAggresiveStates.IDLE && validateCompletedAnimation("flip_idle_front")
                        ) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.DODGE_FRONT:
                    // Dodges lock the enemy until their clip finishes, dodge_front for a front
                    // dodge and dodge_back1 for a back dodge; nothing else, not even a hit, is
                    // accepted meanwhile.
                    if (newState == EnemyAggresiveStates.IDLE && validateCompletedAnimation("dodge_front")) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.DODGE_BACK:
                    if (newState == EnemyAggresiveStates.IDLE && validateCompletedAnimation("dodge_back1")) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.FALLING:
                    // FALLING ends only in LANDING, without waiting for any clip, and LANDING
                    // returns to IDLE after its landing clip.
                    if (newState == EnemyAggresiveStates.LANDING) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.LANDING:
                    if (newState == EnemyAggresiveStates.IDLE && validateCompletedAnimation("landing")) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.RAISED:
                    // The grab chain runs RAISED, then CAUGHT, then ESCAPE_FROM_GRAB or FALLING;
                    // the escape returns to IDLE only after grab_release finishes.
                    if (newState == EnemyAggresiveStates.CAUGHT) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.CAUGHT:
                    if (newState == EnemyAggresiveStates.ESCAPE_FROM_GRAB
                        || newState == EnemyAggresiveStates.FALLING
                        ) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.ESCAPE_FROM_GRAB:
                    if (newState == EnemyAggresiveStates.IDLE
                        && validateCompletedAnimation("grab_release")) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.SHORT_ATTACK:
                    // Short and medium attacks can be broken by any hurt or RAISED, but return to
                    // IDLE only after their own attack clip.
                    if (newState == EnemyAggresiveStates.LIGHT_HURT
                        || newState == EnemyAggresiveStates.STRONG_HURT_1
                        || newState == EnemyAggresiveStates.STRONG_HURT_2
                        || newState == EnemyAggresiveStates.RAISED
                        || newState == EnemyAggresiveStates.DASH_HURT_1
                        || newState == EnemyAggresiveStates.DASH_HURT_2
                        || newState == EnemyAggresiveStates.IDLE && validateCompletedAnimation("attack_short")) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.MEDIUM_ATTACK:
                    if (newState == EnemyAggresiveStates.LIGHT_HURT
                        || newState == EnemyAggresiveStates.STRONG_HURT_1
                        || newState == EnemyAggresiveStates.STRONG_HURT_2
                        || newState == EnemyAggresiveStates.RAISED
                        || newState == EnemyAggresiveStates.DASH_HURT_1
                        || newState == EnemyAggresiveStates.DASH_HURT_2
                        || newState == EnemyAggresiveStates.IDLE && validateCompletedAnimation("attack_medium")) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.LONG_ATTACK_START:
                    // LONG_ATTACK_START moves on to LONG_ATTACK_END with no clip check; the
                    // attack_long clip gates only the later step back to IDLE.
                    if (newState == EnemyAggresiveStates.LONG_ATTACK_END
                        || newState == EnemyAggresiveStates.LIGHT_HURT
                        || newState == EnemyAggresiveStates.STRONG_HURT_1
                        || newState == EnemyAggresiveStates.STRONG_HURT_2
                        || newState == EnemyAggresiveStates.RAISED
                        || newState == EnemyAggresiveStates.DASH_HURT_1
                        || newState == EnemyAggresiveStates.DASH_HURT_2
                        ) 
                    {
                        return true;
                    }
                    break;
                // LONG_ATTACK_END cannot be interrupted; it waits for attack_long and then allows
                // only IDLE.
                case EnemyAggresiveStates.LONG_ATTACK_END:
                    if (newState == EnemyAggresiveStates.IDLE && validateCompletedAnimation("attack_long")) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.DEFY:
                    // The parentheses make the defy clip gate both IDLE and TAUNT, while dash
                    // hurts interrupt DEFY at any time; light and strong hurts cannot.
                    if (newState == EnemyAggresiveStates.DASH_HURT_1
                        || newState == EnemyAggresiveStates.DASH_HURT_2
                        || (newState == EnemyAggresiveStates.IDLE 
                            || newState == EnemyAggresiveStates.TAUNT) && validateCompletedAnimation("defy")) 
                    {
                        return true;
                    }
                    break;
                // The taunt chain to victory runs TAUNT, then IDLE_TO_BACK after a joke clip, then
                // TRANSITION_TO_VICTORY after idle_front_to_back.
                case EnemyAggresiveStates.TAUNT:
                    if (newState == EnemyAggresiveStates.IDLE
                        || newState == EnemyAggresiveStates.IDLE_TO_BACK
                        ) 
                    {
                        // Either joke clip finishing allows the exit; joke1 is checked first, and
                        // each check clears the stored name only when it matches.
                        if (validateCompletedAnimation("joke1") || validateCompletedAnimation("joke2")) 
                        {
                            return true;
                        }
                    }
                    break;
                case EnemyAggresiveStates.IDLE_TO_BACK:
                    if (newState == EnemyAggresiveStates.TRANSITION_TO_VICTORY
                        ) 
                    {
                        if (validateCompletedAnimation ("idle_front_to_back")) 
                        {
                            return true;
                        }
                    }
                    break;
                // TRANSITION_TO_VICTORY accepts any state other than itself, with no clip check.
                case EnemyAggresiveStates.TRANSITION_TO_VICTORY:
                    return true;
                case EnemyAggresiveStates.LIGHT_HURT:
                    // LIGHT_HURT may repeat itself or escalate to any heavier hit or RAISED at
                    // once; the recovery targets IDLE, DODGE_FRONT and DODGE_BACK wait for damage1
                    // or damage2 to finish.
                    if (newState == EnemyAggresiveStates.LIGHT_HURT
                        || newState == EnemyAggresiveStates.STRONG_HURT_1
                        || newState == EnemyAggresiveStates.STRONG_HURT_2
                        || newState == EnemyAggresiveStates.RAISED
                        || newState == EnemyAggresiveStates.DASH_HURT_1
                        || newState == EnemyAggresiveStates.DASH_HURT_2
                        || (newState == EnemyAggresiveStates.IDLE 
                            || newState == EnemyAggresiveStates.DODGE_FRONT 
                            || newState == EnemyAggresiveStates.DODGE_BACK)
                        && (validateCompletedAnimation("damage1") || validateCompletedAnimation("damage2"))
                        ) 
                    {
                        return true;
                    }
                    break;
                // Strong and dash hurts with the same number share one exit, the matching GET_UP
                // after damage_strong1 here or damage_strong2 below, so every hit during the
                // knockdown is refused.
                case EnemyAggresiveStates.STRONG_HURT_1:
                case EnemyAggresiveStates.DASH_HURT_1:
                    if (newState == EnemyAggresiveStates.GET_UP_1
                        ) 
                    {
                        if (validateCompletedAnimation ("damage_strong1")) 
                        {
                            return true;
                        }
                    }
                    break;
                case EnemyAggresiveStates.STRONG_HURT_2:
                case EnemyAggresiveStates.DASH_HURT_2:
                    if (newState == EnemyAggresiveStates.GET_UP_2
                        ) 
                    {
                        if (validateCompletedAnimation ("damage_strong2")) 
                        {
                            return true;
                        }
                    }
                    break;
                case EnemyAggresiveStates.GET_UP_1:
                    // While getting up, the enemy can be knocked down again, raised or made to
                    // dodge forward, but a LIGHT_HURT request is refused.
                    if (newState == EnemyAggresiveStates.STRONG_HURT_1
                        || newState == EnemyAggresiveStates.STRONG_HURT_2
                        || newState == EnemyAggresiveStates.RAISED
                        || newState == EnemyAggresiveStates.DASH_HURT_1
                        || newState == EnemyAggresiveStates.DASH_HURT_2
                        || newState == EnemyAggresiveStates.DODGE_FRONT
                        || newState == EnemyAggresiveStates.IDLE && validateCompletedAnimation("get_up1")
                        ) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.GET_UP_2:
                    if (newState == EnemyAggresiveStates.STRONG_HURT_1
                        || newState == EnemyAggresiveStates.STRONG_HURT_2
                        || newState == EnemyAggresiveStates.RAISED
                        || newState == EnemyAggresiveStates.DASH_HURT_1
                        || newState == EnemyAggresiveStates.DASH_HURT_2
                        || newState == EnemyAggresiveStates.DODGE_FRONT
                        || newState == EnemyAggresiveStates.IDLE && validateCompletedAnimation("get_up2")
                        ) 
                    {
                        return true;
                    }
                    break;
                case EnemyAggresiveStates.DUMMY_WAIT:
                    // DUMMY_WAIT leaves for any hurt, RAISED, either dodge, or IDLE, with no clip
                    // check.
                    if (newState == EnemyAggresiveStates.LIGHT_HURT
                        || newState == EnemyAggresiveStates.STRONG_HURT_1
                        || newState == EnemyAggresiveStates.STRONG_HURT_2
                        || newState == EnemyAggresiveStates.RAISED
                        || newState == EnemyAggresiveStates.DASH_HURT_1
                        || newState == EnemyAggresiveStates.DASH_HURT_2
                        || newState == EnemyAggresiveStates.DODGE_FRONT
                        || newState == EnemyAggresiveStates.DODGE_BACK
                        || newState == EnemyAggresiveStates.IDLE) 
                    {
                        return true;
                    }
                    break;
                default:
                    Log.Dorrovex ("<color=red>Error en el switch, opcion no contemplada.</color>");
                    break;
            }
            return false;
        }
        #endregion
                    
        /// <summary>
        /// Compares against the last reported clip and, on a match, overwrites the stored name with
        /// "none" so the same completion cannot open a second transition. A mismatch leaves the
        /// name in place for a later check.
        /// </summary>
        bool validateCompletedAnimation(string animationName)
        {
            bool result = (_animationCompletedName == animationName);
            if (result) 
            {
                _animationCompletedName = "none";
            }
            return result;
        }
        /// <summary>
        /// Every finished clip overwrites the stored name, even if an earlier one was never used.
        /// The listed dodge, grab release, medium attack and long attack clips also zero the
        /// movement impulse, and run_start hands over to the run animation.
        /// </summary>
        void animationCompletedHandler(string animationName)
        {
            Log.Dorrovex ("<color=blue>animationCompletedHandler: "+animationName+"</color>");
            _animationCompletedName = animationName;
            // The stored name stays set after these side effects, so the same completion can still
            // gate a transition.
            switch (_animationCompletedName) 
            {
                case "dodge_front":
                case "dodge_back1":
                case "grab_release":
                case "attack_medium":
                case "attack_long":
                    _movementController.setInpulseToZero();
                    break;
                case "run_start":
                    _animationController.showRun();
                    break;
            }
        }
        #region PUBLIC METHODS

        /// <summary>
        /// Metodo llamado por el EnemySensor, para establecer si el enemigo se puede agarrar de los cuernos.
        /// </summary>
        /// <returns><c>true</c>, si el enemigo se puede agarrar, <c>false</c> en caso contrario.</returns>
        public bool canBeGrabbed ()
        {
            // Returns true whenever the attitude is not AGGRESIVE; otherwise it asks whether
            // RAISED is an allowed next state. Checking RAISED never reaches a
            // validateCompletedAnimation call in any case, so this query leaves the stored
            // completion name untouched.
            return _currentAttitude != EnemyAttitude.AGGRESIVE || validateAggresiveTransition (EnemyAggresiveStates.RAISED);
        }
        #endregion


        #region PROPERTIES
        /// <summary>
        /// These are read-only views; state changes go through the change methods and finalize.
        /// </summary>
        public EnemyAttitude currentAttitude {
            get { return _currentAttitude; }
        }

        public EnemyPassiveStates currentPassiveState {
            get { return _currentPassiveState; }
        }

        public EnemyAggresiveStates currentAggresiveState {
            get { return _currentAggresiveState; }
        }
        #endregion
    }
}
