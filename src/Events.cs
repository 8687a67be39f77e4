/*
 * Declares three trigger handler delegates; each takes an object tag and an onEnter flag, and two
 * also take a trigger position.
 */
using UnityEngine;

/* DECLARE EVENT HANDLER DELEGATES */
public delegate void attackTriggerHandler(string objectTag, EnemyAttackTrigger.AttackTriggerPosition position, bool onEnter);
public delegate void defenseTriggerHandler(string objectTag, bool onEnter);
public delegate void physicTriggerHandler(string objectTag, EnemyPhysicTrigger.PhysicsTriggerPosition position, bool onEnter);
