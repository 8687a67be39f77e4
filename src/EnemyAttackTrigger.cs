/*
 * Relays 2D trigger entry and exit to subscribers as the other collider's tag, this object's
 * configured trigger position, and true on enter or false on exit; with no subscriber it only
 * logs.
 */
using UnityEngine;

public class EnemyAttackTrigger : MonoBehaviour				
{
	public enum AttackTriggerPosition
	{
		NONE = 0,
		SHORT_FRONT = 1,
        LONG_FRONT = 2,
        BELOW = 3

    }
	public AttackTriggerPosition triggerPosition;

	public event attackTriggerHandler attackTriggerEvent;

	void OnTriggerEnter2D(Collider2D collidedObject)
	{
		if (attackTriggerEvent != null) 
		{
			attackTriggerEvent.Invoke (collidedObject.tag, triggerPosition, true);
		}
		else 
		{
			Debug.Log ("<color=red>El handler es nulo.</color>");
		}
	}

	void OnTriggerExit2D(Collider2D collidedObject)
	{
		if (attackTriggerEvent != null) 
		{
			attackTriggerEvent.Invoke (collidedObject.tag, triggerPosition, false);
		}
		else 
		{
			Debug.Log ("<color=red>El handler es nulo.</color>");
		}
	}
}
