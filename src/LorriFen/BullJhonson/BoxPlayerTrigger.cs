/*
 * Forwards Player-tagged trigger contacts to the parent Box, taking the Player component from the
 * collider's parent object.
 */
using UnityEngine;

namespace LorriFen.BullJhonson
{
	public class BoxPlayerTrigger : MonoBehaviour
	{
		private void OnTriggerEnter2D(Collider2D collidedObject)
		{
			if (collidedObject.tag == "Player") {
				Debug.Log("La caja colisiono con el PLAYER");
				transform.parent.GetComponent<Box>().collisionWithPlayer(collidedObject.transform.parent.GetComponent<Player>());
			}
		}
	}
}
