/*
 * Plays an explosion animation when a collider tagged "Plane" enters its trigger. Start stops the
 * GAF clip and hides the destroyed door; at frame 23 a trigger plays the door sound through the
 * level's ObjectsManager and swaps the masked door for the destroyed one.
 */
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;

namespace LorriFen.BullJhonson
{
	public class Explosion : MonoBehaviour
	{
		private GAFMovieClip _gaf;
		private GameObject _maskDoor;
		private GameObject _doorDestroyed;
		private ObjectsManager _objectsManager;

		private void Start()
		{
			_gaf = GetComponent<GAFMovieClip> ();
			_gaf.addTrigger(hideMaskDoor, 23);
			_gaf.stop ();

			_maskDoor = GameObject.Find ("maskdoor");
			_doorDestroyed = GameObject.Find ("door_destroyed");
			_objectsManager = GameObject.Find ("Level").GetComponent<ObjectsManager> ();
			_doorDestroyed.SetActive (false);
		}

		private void OnTriggerEnter2D(Collider2D col)
		{
			Debug.Log ("Explosion.OnTriggerEnter2D: " + col.gameObject.tag);

			if(col.gameObject.tag == "Plane")
			{
				_gaf.gameObject.SetActive (true);
				_gaf.play ();
			}
		}

		private void hideMaskDoor(IGAFMovieClip aux)
		{
			_objectsManager.playSound(ObjectsManager.SOUND_DOOR);
			_maskDoor.SetActive (false);
			_doorDestroyed.SetActive (true);
		}
	}
}
