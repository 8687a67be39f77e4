/*
 * Holds the plane still until activateMovement makes its Rigidbody2D non-kinematic so physics
 * moves it, then deactivates it five seconds later. Any trigger contact hides its first child.
 */
using GAF.Core;
using UnityEngine;

namespace LorriFen.BullJhonson
{
	public class Plane : MonoBehaviour
	{
		private GameObject _rope;

		private void Start()
		{
			_rope = transform.GetChild (0).gameObject;
		}

		public void activateMovement()
		{
			GetComponent<Rigidbody2D> ().isKinematic = false;
			Invoke("disablePlane", 5f);
		}

		private void disablePlane()
		{
			gameObject.SetActive(false);
		}

		private void OnTriggerEnter2D(Collider2D col)
		{
			Debug.Log ("PLane.OnTriggerEnter2D: " + col.gameObject.name);
			_rope.SetActive (false);
		}

		private void OnTriggerExit2D(Collider2D col)
		{
		}
	}
}
