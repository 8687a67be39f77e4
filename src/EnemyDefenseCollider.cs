/*
 * Reports physical, non-trigger 2D collisions on the enemy's defense body: every contact's tag is
 * logged, then subscribers get the tag with true when contact starts and false on separation, or a
 * log line is written if none subscribed.
 */
using UnityEngine;

public class EnemyDefenseCollider : MonoBehaviour
{
	public event defenseTriggerHandler defenseColliderEvent;

	void OnCollisionEnter2D(Collision2D collidedObject)
	{
		Debug.Log ("<color=blue>Defense OnTriggerEnter2D: "+collidedObject.collider.tag+"</color>");
		if (defenseColliderEvent != null) 
		{
			defenseColliderEvent.Invoke (collidedObject.collider.tag, true);
		}
		else 
		{
			Debug.Log ("<color=red>El handler es nulo.</color>");
		}
	}

	void OnCollisionExit2D(Collision2D collidedObject)
	{
		Debug.Log ("<color=blue>Defense OnTriggerExit2D: "+collidedObject.collider.tag+"</color>");
		if (defenseColliderEvent != null) 
		{
			defenseColliderEvent.Invoke (collidedObject.collider.tag, false);
		}
		else 
		{
			Debug.Log ("<color=red>El handler es nulo.</color>");
		}
	}
}
