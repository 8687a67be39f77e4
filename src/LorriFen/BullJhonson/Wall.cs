/*
 * Breakable wall whose GAF clip starts stopped. showAnimationDestroy plays the wall sound,
 * disables its BoxCollider2D so it no longer blocks, and plays the clip. canDestroy starts false
 * and is set by ObjectsManager.
 */
using GAF.Core;
using UnityEngine;

namespace LorriFen.BullJhonson
{
	public class Wall : MonoBehaviour
	{
		private bool _canDestroy;
		private GAFMovieClip _gaf;
		private ObjectsManager _objectManager;

		private void Start()
		{
			_objectManager = GameObject.Find ("Level").GetComponent<ObjectsManager> ();
			_gaf = GetComponent<GAFMovieClip> ();
			_gaf.stop ();
		}

		public void showAnimationDestroy()
		{
			_objectManager.playSound (ObjectsManager.SOUND_WALL);
			GetComponent<BoxCollider2D> ().enabled = false;
			_gaf.play ();
			Debug.Log ("showAnimationDestroy");
		}

		public bool canDestroy
		{
			get{ return _canDestroy; }
			set{ _canDestroy = value; }
		}
	}
}
