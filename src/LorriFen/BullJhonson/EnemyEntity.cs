/*
 * Wires one enemy's components together and owns its EnemyData. Awake collects sibling components
 * and builds the EnemyStatesMachine. initialize then hands data, player and machine to each
 * component and applies the initial attitude, state and facing, and finalize tears those
 * components down. The class also flips facing, applies hit damage and reports death to
 * EnemiesManager.
 */
using System;
using UnityEngine;

namespace LorriFen.BullJhonson{
public class EnemyEntity : MonoBehaviour{

  EnemiesManager _enemiesManager;

  EnemySensor _enemySensor;
  EnemyAI _enemyAI;
  EnemyStatesMachine _statesController; //where transitions for decisions are performed
  EnemyMovementController _movementController;
  EnemyAnimationController _animationController;
  EnemySoundController _soundController;

  EnemyData _enemyData; //for both respect controllers

  void Awake(){
    Log.Dorrovex("<color=green>EnemyEntity startComponent()</color>");

    _enemiesManager = EnemiesManager.getInstance();
    _enemySensor =  GetComponent<EnemySensor>();
    _enemyAI =  gameObject.GetComponent<EnemyAI>();
    _movementController =  gameObject.GetComponent<EnemyMovementController>();
    _animationController =  gameObject.GetComponent<EnemyAnimationController>();
    _soundController =  gameObject.GetComponent<EnemySoundController>();


    _statesController = new EnemyStatesMachine(this, _animationController, _movementController);
  }

  /// <summary>
  /// Order matters here. _enemyData is set before EnemyAI.init reads it through the enemyData
  /// property, and the sensor is initialized before the AI takes its perception. The initial
  /// attitude and state are applied only after the AI has subscribed.
  /// </summary>
  public void initialize(EnemyData data, GameObject player){
    Log.Dorrovex("<color=green>EnemyEntity initialize()</color>");
    //initialize all components with the right enemyData
    _enemyData = data;
    _statesController.changeEnemyDataEvent += enemyDataChanged;

    _enemySensor.initialize(player, this, _statesController);
    _enemyAI.init(_statesController);

    _movementController.initialize(_enemyData);

    _animationController.initialize(_statesController, _soundController);
    _soundController.initialize();

    setEnemyAttitudeAndState();
    setInitialDirectionX();
  }



  public void finalize(){
    _statesController.changeEnemyDataEvent -= enemyDataChanged;

    _enemySensor.finalize();
    _statesController.finalize();
    _enemyAI.finalize();
    _movementController.finalize();
  }

  /// <summary>
  /// Sets the attitude first, then only the state that belongs to that attitude.
  /// </summary>
  void setEnemyAttitudeAndState(){

    _statesController.changeAttitude(enemyData.attitude);
    switch(enemyData.attitude){
      case EnemyAttitude.PASSIVE:
        _statesController.changePassiveState(enemyData.passiveState);
        break;
      case EnemyAttitude.AGGRESIVE:
        _statesController.changeAggresiveState(enemyData.aggresiveState);
        break;
      default:
        Log.Dorrovex("<color=red>Error en el switch, opcion no contemplada</color>");
        break;
    }
  }

  void enemyDataChanged(){
    _enemyData.attitude = _statesController.currentAttitude;
    _enemyData.passiveState = _statesController.currentPassiveState;
    _enemyData.aggresiveState = _statesController.currentAggresiveState;
  }

  /// <summary>
  /// LEFT gives a positive x scale and RIGHT a negative one. changeDirectionX then just negates the
  /// scale and toggles the direction together.
  /// </summary>
  void setInitialDirectionX(){
    Vector3 scale = gameObject.transform.localScale;
    if(enemyData.directionX == EnemyData.Directions.LEFT)
      scale.x =  Mathf.Abs(scale.x);
    else
      scale.x = -1f * Mathf.Abs(scale.x);

    gameObject.transform.localScale = scale;
  }

  public void changeDirectionX(){
    Log.Dorrovex("<color=red>changeDirectionX</color>");
    _enemyData.directionX = (_enemyData.directionX == EnemyData.Directions.RIGHT) ? EnemyData.Directions.LEFT : EnemyData.Directions.RIGHT;
    Vector3 scale = gameObject.transform.localScale;
    scale.x = -scale.x;
    gameObject.transform.localScale = scale;
  }

  /// <summary>
  /// Hits on a dead enemy are ignored. For example, with currentLive 5 a hit of 7 leaves -2 and
  /// calls kill once, and any later hit returns at the first check.
  /// </summary>
  public void receiveHitDamage(int damage){
    if(_enemyData.currentLive <= 0)
      return;

    _enemyData.currentLive -= damage;

    if(_enemyData.currentLive <= 0){
      // Range with int arguments excludes the max, so only ROLLING_1 or HEADLESS_1 are picked,
      // never a fatality.
      kill((EnemyDeathType)UnityEngine.Random.Range(0, 2));
    }
  }


  /// <summary>
  /// Forces life to 0 and finalizes first. Only the two listed death types are passed to
  /// setEnemyDeath, while every death marks the enemy inactive.
  /// </summary>
  public void kill(EnemyDeathType deathType){

    _enemyData.currentLive = 0;

    this.finalize();

    if(deathType == EnemyDeathType.ROLLING_1 || deathType == EnemyDeathType.HEADLESS_1){
      _enemiesManager.setEnemyDeath(this, deathType, this.transform.position);
    }
    _enemiesManager.setEnemyInactive(this);
  }


  //Setters and getters

  public EnemyData enemyData{
    get{
      return _enemyData;
    }
    set{
      _enemyData = value;
    }
  }

  public int enemyId{
    get{
      return _enemyData.enemyId;
    }
  }

  public bool isLive{
    get{
      return _enemyData.currentLive > 0;
    }
  }

}
}
