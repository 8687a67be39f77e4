/*
 * A trap trigger that calls hitPlayerWithTrap on the Player component of a Player-tagged
 * collider's parent; colliders with any other tag, Enemy included, are only logged.
 */
using LorriFen.BullJhonson;
using UnityEngine;

namespace LorriFen.BullJhonson {
	public class TrapDeathTrigger : MonoBehaviour
	{
		private void OnTriggerEnter2D(Collider2D collidedObject)
		{
			switch (collidedObject.tag) {
				case "Player":
					collidedObject.transform.parent.GetComponent<Player>().hitPlayerWithTrap();
					break;
				case "Enemy":
					Debug.Log("Collision de un enemigo con TrapDeathTrigger no esta implementada aun.");	
					break;
				default:
					Debug.Log("Error en el switch, opcion no contemplada: " + collidedObject.tag);
					break;
			}
		}
	}
}
