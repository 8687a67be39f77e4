/*
 * Snapshot of what one enemy senses, read by EnemyAI. Continuous values such as distanceToPlayer
 * and canMoveFront are plain fields. One-shot events (damage kinds, horn raise, grab, escape) sit
 * behind getters that return true once and clear the flag, so each event is acted on only once.
 */
using UnityEngine;

namespace LorriFen.BullJhonson{
public class EnemyPerception{

  public bool isLanded; //used for jump states
  public bool canMoveFront;
  public Vector2 distanceToPlayer; //for states calculations
  public bool shortFrontAttackTrigger; //used for short attack
  public bool longFrontAttackTrigger; //used for long attack
  public bool belowAttackTrigger; //used for low attack

  public bool contactWithPlayer; //used for contact attacks and throw them
  public bool playerIsRamming; //used to dodge

  //these flags are been read only once
  private bool _receivingWeakDamage;
  private bool _receivingStrongDamage;
  private bool _receivingDashDamage;
  private bool _raisedByHorn;
  private bool _grabByHorn;
  private bool _escapeFromGrab;

  public bool playerWasKilled;

  /// <summary>
  /// A second read in the same frame returns false, so callers must read each flag once and act on
  /// that result. Setting it to false cancels a pending event.
  /// </summary>
  public bool raisedByHorn{
    get{
      if(_raisedByHorn){
        _raisedByHorn = false;
        return true;
      }
      return false;
    }

    set{
      _raisedByHorn = value;
    }
  }

  public bool grabByHorn{
    get{
      if(_grabByHorn){
        _grabByHorn = false;
        return true;
      }
      return false;
    }

    set{
      _grabByHorn = value;
    }
  }

  public bool escapeFromGrab{
    get{
      if(_escapeFromGrab){
        _escapeFromGrab = false;
        return true;
      }
      return false;
    }

    set{
      _escapeFromGrab = value;
    }
  }

  public bool receivingWeakDamage{
    get{
      if(_receivingWeakDamage){
        _receivingWeakDamage = false;
        return true;
      }
      return false;
    }

    set{
      _receivingWeakDamage = value;
    }
  }

  public bool receivingStrongDamage{
    get{
      if(_receivingStrongDamage){
        _receivingStrongDamage = false;
        return true;
      }
      return false;
    }

    set{
      _receivingStrongDamage = value;
    }
  }

  public bool receivingDashDamage{
    get{
      if(_receivingDashDamage){
        _receivingDashDamage = false;
        return true;
      }
      return false;
    }

    set{
      _receivingDashDamage = value;
    }
  }

  /// <summary>
  /// Resets triggers and pending events, but leaves canMoveFront, distanceToPlayer and
  /// playerIsRamming as they are.
  /// </summary>
  public void restartFlags(){
    isLanded = false;
    shortFrontAttackTrigger = false;
    longFrontAttackTrigger = false;
    belowAttackTrigger = false;
    contactWithPlayer = false;

    playerWasKilled = false;

    _receivingWeakDamage = false;
    _receivingStrongDamage = false;
    _receivingDashDamage = false;
    _raisedByHorn = false;
    _grabByHorn = false;
    _escapeFromGrab = false;
  }

  public EnemyPerception(){}

}
}
