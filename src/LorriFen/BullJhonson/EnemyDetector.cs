/*
 * Keeps the parent Player's list of enemies in reach. Entering or leaving a collider named
 * DefenseCollider adds or removes the EnemySensor two levels above that collider.
 */
using UnityEngine;

namespace LorriFen.BullJhonson
{
	public class EnemyDetector : MonoBehaviour
    {
		void OnTriggerEnter2D(Collider2D col)
		{
			if(col.gameObject.name == "DefenseCollider")
			{
				transform.parent.GetComponent<Player>().addEnemy(col.transform.parent.parent.GetComponent<EnemySensor>());
			}
		}

		void OnTriggerExit2D(Collider2D col)
		{
			if(col.gameObject.name == "DefenseCollider")
			{
				transform.parent.GetComponent<Player>().removeEnemy(col.transform.parent.parent.GetComponent<EnemySensor>());
			}
		}
    }
}
