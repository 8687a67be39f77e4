/*
 * Relays this object's 2D trigger contacts to subscribers of triggerCheckedEvent. Each call passes
 * the other collider's tag, this trigger's configured position, and true on enter or false on
 * exit; with no subscriber it logs a red message instead.
 */
using UnityEngine;

public class EnemyPhysicTrigger : MonoBehaviour {
	public enum PhysicsTriggerPosition {
		NONE		= 0,
		
		BACK_BELOW	= 1,
		FRONT_BELOW	= 2
	}
	
	public PhysicsTriggerPosition triggerPosition;
	
	public event physicTriggerHandler triggerCheckedEvent;
	void OnTriggerEnter2D (Collider2D collidedObject) {
		if (triggerCheckedEvent != null) {
			triggerCheckedEvent(collidedObject.tag, triggerPosition, true);
		}
		else {
			Debug.Log("<color=red>El handler es nulo.</color>");
		}
	}
	void OnTriggerExit2D (Collider2D collidedObject) {
		if (triggerCheckedEvent != null) {
			triggerCheckedEvent(collidedObject.tag, triggerPosition, false);
		}
		else {
			Debug.Log("<color=red>El handler es nulo.</color>");
		}
	}
}
