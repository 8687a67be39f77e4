/*
 * Holds one enemy's configuration and mutable status: life, attack and movement tuning, facing,
 * current attitude and states, and the distance thresholds EnemyAI compares against. The
 * constructor copies its arguments and starts currentLive at initLive.
 */
using UnityEngine;

namespace LorriFen.BullJhonson{
public class EnemyData{
  public int enemyId;
  public EnemyType type;
  public int initialLive;
  public int currentLive;

  public float attackPower;
  public float attackSpeed;
  public bool isDummy;


  public float walkSpeed;
  public float walkAcceleration;
  public float chaseSpeed;
  public float chaseAcceleration;

  public Directions directionX;

  /// <summary>
  /// Kept in sync with the state machine by EnemyEntity.enemyDataChanged; until then they hold the
  /// initial choices.
  /// </summary>
  public EnemyAttitude attitude;
  public EnemyPassiveStates passiveState;
  public EnemyAggresiveStates aggresiveState;

  public float distanceToAggression;
  public float distanceToEscape;
  public float distanceToDodge;

  /// <summary>
  /// The values -1 and 1 let EnemyAI compare the facing, cast to int, with Mathf.Sign of the player
  /// offset.
  /// </summary>
  public enum Directions{
    LEFT = -1,
    RIGHT = 1
  }

  public EnemyData(int id,
          EnemyType typ,
          int initLive,
          float atkPow,
          float atkSpd,
          float patrolSpd,
          float patrolAcc,
          float runSpd,
          float runAcc,
          Directions initialDirectionX,
          float distToAggresion,
          float distToEscape,
          float distToDodge,
          EnemyAttitude initialAttitude,
          EnemyPassiveStates initialPassiveState,
          EnemyAggresiveStates initialAggresiveState,
      bool dummy){

    enemyId = id;
    type = typ;
    initialLive = initLive;
    currentLive = initialLive;

    attackPower= atkPow;
    attackSpeed = atkSpd;
    isDummy = dummy;

    walkSpeed = patrolSpd;
    walkAcceleration = patrolAcc;
    chaseSpeed = runSpd;
    chaseAcceleration = runAcc;

    directionX = initialDirectionX;

    attitude = initialAttitude;
    passiveState = initialPassiveState;
    aggresiveState = initialAggresiveState;

    distanceToAggression = distToAggresion;
    distanceToEscape = distToEscape;
    distanceToDodge = distToDodge;
  }

}
}
