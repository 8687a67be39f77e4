/*
 * Decides each frame which state an enemy should be in and proposes it to the shared
 * EnemyStatesMachine instead of setting it directly. It reads sensor results from EnemyPerception
 * and tuning values from EnemyData, and caches the machine's attitude and states whenever the
 * machine raises changeEnemyDataEvent. LateUpdate first checks forced reactions such as hits, horn
 * grabs and falling, then dispatches on the cached attitude to a passive or aggressive handler,
 * which either holds the current state or proposes the next one. init must run after Awake and
 * after the sensor is set up, and finalize undoes it.
 */
using System;
using UnityEngine;

namespace LorriFen.BullJhonson{
//AQUI SE DECIDE QUE SE HACE KO_

public class EnemyAI: MonoBehaviour{

  /// <summary>
  /// Percentages compared against a roll in [0,100] by getTrueWithProbability. In
  /// verifyAttackConditions the long roll only happens when the medium roll fails, so with 30 and
  /// 43 a long attack is picked 70% × 43% ≈ 30.1% of the time, and neither about 39.9%.
  /// </summary>
  const float MEDIUM_DISTANCE_ATTACK_PROBABILITY = 30f;
  const float LONG_DISTANCE_ATTACK_PROBABILITY = 43f;
  /// <summary>
  /// Also used as the 50/50 coin that picks hurt variant 1 or 2, and front or back in
  /// verifyEscapeConditions.
  /// </summary>
  const float DEFY_PROBABILITY = 50f;
  /// <summary>
  /// At 100 the roll always succeeds, so escape and dodge depend only on their distance and ramming
  /// checks.
  /// </summary>
  const float ESCAPE_PROBABILITY = 100f;
  const float DODGE_PROBABILITY = 100f;

  EnemyEntity _enemyEntity;
  EnemySensor _enemySensor;
  EnemyData _enemyData;
  EnemyPerception _enemyPerception;

  EnemyStatesMachine _enemyStatesMachine;

  public int _currentLive;

  /// <summary>
  /// LateUpdate dispatches on these cached copies, so a proposed change takes effect here only
  /// after the machine raises its event and statesChanged runs.
  /// </summary>
  public EnemyAttitude _currentAttitude;
  public EnemyPassiveStates _currentPassiveState;
  public EnemyAggresiveStates _currentAggresiveState;

  public EnemyData.Directions _currentDirection;
  bool _initialized = false;
  /// <summary>
  /// Memory for getDistanceToPlayerState. The transition values last a single call: NEAR followed
  /// by an out-of-range call gives NEAR_TO_FAR, and the next out-of-range call gives FAR.
  /// </summary>
  DistanceToPlayerState _distanceState = DistanceToPlayerState.NONE;
  enum DistanceToPlayerState{
    NONE,
    FAR,
    FAR_TO_NEAR,
    NEAR,
    NEAR_TO_FAR
  }

  /// <summary>
  /// Only fetches sibling components. Data and perception are taken in init, after
  /// EnemyEntity.initialize has assigned the data and initialized the sensor.
  /// </summary>
  void Awake() {
    Log.Dorrovex("<color=green>EnemyAI Awake()</color>");

    _enemyEntity = this.gameObject.GetComponent<EnemyEntity>();
    _enemySensor = this.gameObject.GetComponent<EnemySensor>();
  }

  public void init(EnemyStatesMachine enemyStatesController){
    Log.Dorrovex("<color=green>EnemyAI init()</color>");

    _enemyData = _enemyEntity.enemyData;

    _enemyPerception = _enemySensor.enemyPerception;

    _enemyStatesMachine = enemyStatesController;
    // Subscribed before EnemyEntity applies the initial attitude and state, so the caches also
    // pick up that first change.
    _enemyStatesMachine.changeEnemyDataEvent += statesChanged;

    _initialized = true;

    _currentLive = _enemyData.currentLive;

  }

  /// <summary>
  /// Clearing _initialized makes LateUpdate return early, so no further proposals reach the machine
  /// after teardown.
  /// </summary>
  public void finalize(){
    _enemyStatesMachine.changeEnemyDataEvent -= statesChanged;
    _initialized = false;
    StopAllCoroutines();
    CancelInvoke();
  }

  void statesChanged(){
    Log.Dorrovex("<color=green>State Changed</color>");

    _currentAttitude = _enemyStatesMachine.currentAttitude;
    _currentPassiveState = _enemyStatesMachine.currentPassiveState;
    _currentAggresiveState = _enemyStatesMachine.currentAggresiveState;

    _currentDirection = _enemyData.directionX;
    _currentLive = _enemyData.currentLive;
  }

  void LateUpdate(){

    if(!_initialized)
      return;

    // When a forced reaction is proposed, the normal per-state handlers are skipped for this
    // frame.
    if(checkFlagStatesActivation())
      return;


    switch(_currentAttitude){
      case EnemyAttitude.AGGRESIVE:
        processAggresiveStates();
        break;
      case EnemyAttitude.PASSIVE:
        processPassiveStates();
        break;
      default:
        Log.Dorrovex("<color=red>Error en el switch, opcion no contemplada: </color>"+_currentAttitude.ToString());
        break;
    }
  }

  void proposeNewAttitude(EnemyAttitude newAttitude){
    _enemyStatesMachine.changeAttitude(newAttitude);
  }

  void processPassiveStates(){
    switch (_currentPassiveState){
      case EnemyPassiveStates.IDLE:
        idlePassive();
        break;
      case EnemyPassiveStates.PATROL:
        Patrol();
        break;
      case EnemyPassiveStates.TURN:
        turnDirection();
        break;
      case EnemyPassiveStates.VICTORY:
        break;


      default:
        Log.Dorrovex("<color=red>Error en el switch, opcion no contemplada: </color>"+_currentPassiveState.ToString());
        break;
    }
  }

  /// <summary>
  /// Once the player has been killed, an idle passive enemy stays idle even with the player in
  /// range.
  /// </summary>
  void idlePassive(){
    if(_enemyPerception.playerWasKilled)
      return;
  
    if(isPlayerClose()){
      proposeNewAttitude(EnemyAttitude.AGGRESIVE);
      return;
    }
  }

  void Patrol(){
    if(isPlayerClose()){
      proposeNewAttitude(EnemyAttitude.AGGRESIVE);
      return;
    }
    // A blocked path during patrol leads to TURN, and turnDirection sends a passive enemy straight
    // back to PATROL.
    if(!_enemyPerception.canMoveFront)
      proposeNewPassiveState(EnemyPassiveStates.TURN);
  }


  void proposeNewPassiveState(EnemyPassiveStates newState){
    _enemyStatesMachine.changePassiveState(newState);
  }

  void processAggresiveStates(){
    switch (_currentAggresiveState){
      case EnemyAggresiveStates.NONE:
        chooseInitialAgressiveState();
        break;
      case EnemyAggresiveStates.APPEAR:
        showAppear();
        break;
      case EnemyAggresiveStates.IDLE:
        idleAggresive();
        break;
      case EnemyAggresiveStates.CHASE:
        chasePlayer();
        break;
      case EnemyAggresiveStates.TURN:
        turnDirection();
        break;
      case EnemyAggresiveStates.FALLING:
        falling();
        break;
      case EnemyAggresiveStates.LANDING:
        landing();
        break;
      case EnemyAggresiveStates.SHORT_ATTACK:
      case EnemyAggresiveStates.MEDIUM_ATTACK:
      case EnemyAggresiveStates.LONG_ATTACK_END:
        attackPlayer();
        break;
      case EnemyAggresiveStates.LONG_ATTACK_START:
        longAttackStart();
        break;
      case EnemyAggresiveStates.RAISED:
        raiseByHorn();
        break;
      case EnemyAggresiveStates.CAUGHT:
        grabByHorn();
        break;
      case EnemyAggresiveStates.ESCAPE_FROM_GRAB:
        escapeFromGrab();
        break;
      case EnemyAggresiveStates.LIGHT_HURT:
        getLightHurt();
        break;
      case EnemyAggresiveStates.STRONG_HURT_1:
      case EnemyAggresiveStates.STRONG_HURT_2:
        getStrongHurt();
        break;
      case EnemyAggresiveStates.DASH_HURT_1:
      case EnemyAggresiveStates.DASH_HURT_2:
        getDashHurt();
        break;
      case EnemyAggresiveStates.GET_UP_1:
      case EnemyAggresiveStates.GET_UP_2:
        getUp();
        break;
      case EnemyAggresiveStates.DODGE_FRONT:
      case EnemyAggresiveStates.DODGE_BACK:
        dodge();
        break;
      case EnemyAggresiveStates.DEFY:
        defyingPlayer();
        break;
      case EnemyAggresiveStates.TAUNT:
        mockingPlayer();
        break;
      case EnemyAggresiveStates.IDLE_TO_BACK:
        gotoTransitionToVictory();
        break;
      case EnemyAggresiveStates.TRANSITION_TO_VICTORY:
        gotoVictory();
        break;
      case EnemyAggresiveStates.DUMMY_WAIT:
        dummyWait();
        break;

      default:
        Log.Dorrovex("<color=red>Error en el switch, opcion no contemplada: </color>"+_currentAggresiveState.ToString());
        break;
    }
  }

  /// <summary>
  /// Checks the read-once damage and horn flags in priority order. Each getter clears its flag, so
  /// only the first set flag is consumed and any later ones stay set for the next frame. A passive
  /// enemy is switched to aggressive before the state is proposed. Returns true when a reaction was
  /// proposed.
  /// </summary>
  bool checkFlagStatesActivation(){
    if(_enemyPerception.raisedByHorn){
      if(_currentAttitude == EnemyAttitude.PASSIVE)
        proposeNewAttitude(EnemyAttitude.AGGRESIVE);

      proposeNewAggresiveState(EnemyAggresiveStates.RAISED);
      return true;
    }

    if(_enemyPerception.receivingWeakDamage){
      if(_currentAttitude == EnemyAttitude.PASSIVE)
        proposeNewAttitude(EnemyAttitude.AGGRESIVE);

      proposeNewAggresiveState(EnemyAggresiveStates.LIGHT_HURT);
      return true;
    }

    if(_enemyPerception.receivingStrongDamage){
      if(_currentAttitude == EnemyAttitude.PASSIVE)
        proposeNewAttitude(EnemyAttitude.AGGRESIVE);

      // 50/50 choice of knock-down variant; getStrongHurt later pairs each variant with its own
      // get-up state.
      if(getTrueWithProbability(DEFY_PROBABILITY))
        proposeNewAggresiveState(EnemyAggresiveStates.STRONG_HURT_1);
      else
        proposeNewAggresiveState(EnemyAggresiveStates.STRONG_HURT_2);

      return true;
    }

    if(_enemyPerception.receivingDashDamage){
      if(_currentAttitude == EnemyAttitude.PASSIVE)
        proposeNewAttitude(EnemyAttitude.AGGRESIVE);

      if(getTrueWithProbability(DEFY_PROBABILITY))
        proposeNewAggresiveState(EnemyAggresiveStates.DASH_HURT_1);
      else
        proposeNewAggresiveState(EnemyAggresiveStates.DASH_HURT_2);

      return true;
    }

    // Falling is not forced while raised, caught or knocked down, so those animations are not cut
    // off by leaving the ground.
    if(!_enemyPerception.isLanded &&
        _currentAggresiveState != EnemyAggresiveStates.RAISED &&
        _currentAggresiveState != EnemyAggresiveStates.CAUGHT &&
        _currentAggresiveState != EnemyAggresiveStates.STRONG_HURT_1 &&
      _currentAggresiveState != EnemyAggresiveStates.STRONG_HURT_2 &&
      _currentAggresiveState != EnemyAggresiveStates.DASH_HURT_1 &&
      _currentAggresiveState != EnemyAggresiveStates.DASH_HURT_2){
        if(_currentAttitude == EnemyAttitude.PASSIVE)
          proposeNewAttitude(EnemyAttitude.AGGRESIVE);

        proposeNewAggresiveState(EnemyAggresiveStates.FALLING);
        return true;
    }

    return false;
 }

  void chooseInitialAgressiveState(){
    proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
  }

  void showAppear(){
    Log.Dorrovex("Muestra el Appear.");
    proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
  }

  /// <summary>
  /// Checks run in a fixed priority: victory, dodge, escape, attack, then facing. If none fires and
  /// the player is on the side the enemy faces, it chases when the path ahead is open.
  /// </summary>
  void idleAggresive(){

    if(verifyVictoryConditions())
      return;

    if(verifyDodgeConditions())
      return;

    if(verifyEscapeConditions())
      return;

    if(verifyAttackConditions())
      return;

    // Directions values are -1 and 1, which matches the result of Mathf.Sign. Sign returns 1 for
    // 0, so a player at x offset 0 makes a LEFT-facing enemy turn.
    if((int)_enemyData.directionX != Mathf.Sign(_enemyPerception.distanceToPlayer.x))
      proposeNewAggresiveState(EnemyAggresiveStates.TURN);
    else{
      // A true result ends the frame even when the defy roll failed, so no chase is proposed on
      // that frame.
      if(checkForDefyConditions())
        return;
      if(_enemyPerception.canMoveFront)
        proposeNewAggresiveState(EnemyAggresiveStates.CHASE);
    }
  }

  void chasePlayer(){

    if(verifyVictoryConditions())
      return;

    if(verifyDodgeConditions())
      return;

    if(verifyEscapeConditions())
      return;

    if(verifyAttackConditions())
      return;

    if((int)_enemyData.directionX != Mathf.Sign(_enemyPerception.distanceToPlayer.x))
      proposeNewAggresiveState(EnemyAggresiveStates.TURN);
    else{
      if(checkForDefyConditions())
        return;
      // Chase drops back to IDLE when blocked, and idleAggresive resumes it once canMoveFront is
      // true again.
      if(!_enemyPerception.canMoveFront)
        proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
    }


  }

  bool verifyVictoryConditions(){
    if(_enemyPerception.playerWasKilled){
      proposeNewAggresiveState(EnemyAggresiveStates.TAUNT);
      return true;
    }
    return false;
  }

  /// <summary>
  /// Needs the player ramming within distanceToDodge, measured on the full 2D offset. It always
  /// proposes the front dodge.
  /// </summary>
  bool verifyDodgeConditions(){
    if(_enemyPerception.playerIsRamming &&
        _enemyPerception.distanceToPlayer.magnitude <= _enemyData.distanceToDodge &&
        getTrueWithProbability(DODGE_PROBABILITY)){
          proposeNewAggresiveState(EnemyAggresiveStates.DODGE_FRONT);
          return true;
    }
    return false;
  }

  bool verifyEscapeConditions(){
    // Escape reuses the dodge states, split 50/50 between front and back. Any player within
    // distanceToEscape triggers it, which keeps the attack checks that follow from running.
    if(_enemyPerception.distanceToPlayer.magnitude <= _enemyData.distanceToEscape && getTrueWithProbability(ESCAPE_PROBABILITY)){
      if(getTrueWithProbability(DEFY_PROBABILITY))
        proposeNewAggresiveState(EnemyAggresiveStates.DODGE_FRONT);
      else
        proposeNewAggresiveState(EnemyAggresiveStates.DODGE_BACK);
      return true;
    }
    return false;
  }


bool verifyAttackConditions(){

    // The short trigger is not cleared here. A dummy waits in DUMMY_WAIT until the trigger goes
    // false.
    if(_enemyPerception.shortFrontAttackTrigger){
      if(_enemyData.isDummy)
        proposeNewAggresiveState(EnemyAggresiveStates.DUMMY_WAIT);
      else
        proposeNewAggresiveState(EnemyAggresiveStates.SHORT_ATTACK);
      return true;
    }

	if(_enemyPerception.longFrontAttackTrigger && !_enemyData.isDummy){
      // Consumed before rolling, so if both rolls fail there is no attack until the trigger is set
      // again. A dummy skips this block and its long trigger stays set.
      _enemyPerception.longFrontAttackTrigger = false;

      if(getTrueWithProbability(MEDIUM_DISTANCE_ATTACK_PROBABILITY)){
        proposeNewAggresiveState(EnemyAggresiveStates.MEDIUM_ATTACK);
        return true;
        }
      if(getTrueWithProbability(LONG_DISTANCE_ATTACK_PROBABILITY)){
        proposeNewAggresiveState(EnemyAggresiveStates.LONG_ATTACK_START);
        return true;
      }
    }
    return false;
  }

  /// <summary>
  /// A passive turn always ends in PATROL. An aggressive turn goes to IDLE unless victory or dodge
  /// applies.
  /// </summary>
  void turnDirection(){
    if(_currentAttitude == EnemyAttitude.PASSIVE){
      proposeNewPassiveState(EnemyPassiveStates.PATROL);
      return;
    }

    if(verifyVictoryConditions())
      return;

    if(verifyDodgeConditions())
      return;

    proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
  }


  void falling(){
    if(_enemyPerception.isLanded)
      proposeNewAggresiveState(EnemyAggresiveStates.LANDING);
  }

  void landing(){
    proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
  }

  void attackPlayer(){
    proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
  }

  /// <summary>
  /// LONG_ATTACK_START is left here only for victory or dodge; otherwise nothing is proposed.
  /// </summary>
  void longAttackStart(){
    if(verifyVictoryConditions())
      return;

    if(verifyDodgeConditions())
        return;
  }

  void dummyWait() {
    if(!_enemyPerception.shortFrontAttackTrigger){
      proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
    }
  }

  /// <summary>
  /// Waits in RAISED until the read-once grabByHorn flag arrives, then waits in CAUGHT until
  /// escapeFromGrab arrives.
  /// </summary>
  void raiseByHorn(){
    if(_enemyPerception.grabByHorn)
      proposeNewAggresiveState(EnemyAggresiveStates.CAUGHT);
  }

  void grabByHorn(){
    if(_enemyPerception.escapeFromGrab)
      proposeNewAggresiveState(EnemyAggresiveStates.ESCAPE_FROM_GRAB);
  }


  void escapeFromGrab(){
    proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
  }

  void getLightHurt(){
    proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
  }

  /// <summary>
  /// Maps each knock-down variant to its matching get-up: STRONG_HURT_1 goes to GET_UP_1 and
  /// STRONG_HURT_2 to GET_UP_2. getDashHurt does the same for the dash variants.
  /// </summary>
  void getStrongHurt(){
    if(_currentAggresiveState == EnemyAggresiveStates.STRONG_HURT_1)
      proposeNewAggresiveState(EnemyAggresiveStates.GET_UP_1);
    else if (_currentAggresiveState == EnemyAggresiveStates.STRONG_HURT_2)
      proposeNewAggresiveState(EnemyAggresiveStates.GET_UP_2);
  }

  void getDashHurt(){
    if(_currentAggresiveState == EnemyAggresiveStates.DASH_HURT_1)
      proposeNewAggresiveState(EnemyAggresiveStates.GET_UP_1);
    else if (_currentAggresiveState == EnemyAggresiveStates.DASH_HURT_2)
      proposeNewAggresiveState(EnemyAggresiveStates.GET_UP_2);
  }

  void getUp(){
    if(verifyVictoryConditions())
      return;

    if(verifyDodgeConditions())
      return;

    if(verifyEscapeConditions())
      return;

    proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
  }

  void dodge(){
    proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
  }

  /// <summary>
  /// A defy can only start on the single NEAR_TO_FAR call, which is the first check after the
  /// player leaves distanceToAggression. That call also advances the state memory.
  /// </summary>
  bool checkForDefyConditions(){
    if(_currentAttitude == EnemyAttitude.AGGRESIVE &&
        getDistanceToPlayerState() == DistanceToPlayerState.NEAR_TO_FAR){

        if(getTrueWithProbability(DEFY_PROBABILITY))
            proposeNewAggresiveState(EnemyAggresiveStates.DEFY);
        return true;
    }
    return false;
  }

  void defyingPlayer(){
    proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
  }

  /// <summary>
  /// Returns to IDLE if the kill flag was cleared. Otherwise it goes through IDLE_TO_BACK and
  /// TRANSITION_TO_VICTORY to passive VICTORY, where processPassiveStates does nothing.
  /// </summary>
  void mockingPlayer(){
    if(!_enemyPerception.playerWasKilled)
      proposeNewAggresiveState(EnemyAggresiveStates.IDLE);
    else
      proposeNewAggresiveState(EnemyAggresiveStates.IDLE_TO_BACK);
  }

  void gotoTransitionToVictory(){
      proposeNewAggresiveState(EnemyAggresiveStates.TRANSITION_TO_VICTORY);
  }

  void gotoVictory(){
    proposeNewAttitude(EnemyAttitude.PASSIVE);
    proposeNewPassiveState(EnemyPassiveStates.VICTORY);
  }

  void proposeNewAggresiveState(EnemyAggresiveStates newState){
    _enemyStatesMachine.changeAggresiveState(newState);
  }

  /// <summary>
  /// A passive enemy only notices a player in front of it. For example, facing LEFT with
  /// distanceToAggression 3, an x offset of -2 gives true and +2 gives false. An aggressive enemy
  /// checks |x| alone. Only x is used here, unlike getDistanceToPlayerState.
  /// </summary>
  bool isPlayerClose(){
    if(_currentAttitude == EnemyAttitude.PASSIVE){
      if (Mathf.Abs(_enemyPerception.distanceToPlayer.x) <= _enemyData.distanceToAggression){
        if(_enemyData.directionX == EnemyData.Directions.LEFT && _enemyPerception.distanceToPlayer.x < 0)
          return true;
        else if (_enemyData.directionX == EnemyData.Directions.RIGHT && _enemyPerception.distanceToPlayer.x > 0)
          return true;
        else
          return false;
      }
    }else if(Mathf.Abs(_enemyPerception.distanceToPlayer.x) <= _enemyData.distanceToAggression)
      return true;

    return false;
  }

  /// <summary>
  /// Uses the full 2D distance. Starting from NONE, an in-range call gives NEAR rather than
  /// FAR_TO_NEAR, since the previous value was not FAR. After that, out of range gives NEAR_TO_FAR,
  /// then FAR, and back in range gives FAR_TO_NEAR, then NEAR.
  /// </summary>
  DistanceToPlayerState getDistanceToPlayerState(){
    if(_enemyPerception.distanceToPlayer.magnitude > _enemyData.distanceToAggression){
      if(_distanceState == DistanceToPlayerState.NEAR)
        _distanceState = DistanceToPlayerState.NEAR_TO_FAR;
      else
        _distanceState = DistanceToPlayerState.FAR;
    } else{
      if(_distanceState == DistanceToPlayerState.FAR)
        _distanceState = DistanceToPlayerState.FAR_TO_NEAR;
      else
        _distanceState = DistanceToPlayerState.NEAR;
    }
    return _distanceState;
  }


  /// <summary>
  /// Random.Range with float arguments includes both ends, so a probability of 100 always succeeds.
  /// </summary>
  bool getTrueWithProbability(float probability){
    return UnityEngine.Random.Range(0f,100f) <= probability ? true : false;
  }

}
}
