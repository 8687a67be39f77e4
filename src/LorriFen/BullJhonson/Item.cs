/*
 * Acts as a pulley the player can use while enabled. enablePolley turns its BoxCollider2D on and
 * stores a callback; when the player's "raycast_object" enters or leaves, the Player is told to
 * offer or withdraw the activation animation. Activation disables the collider, plays the clip and
 * runs the callback at frame 30.
 */
using System;
using GAF.Core;
using UnityEngine;
using GAFInternal.Core;

namespace LorriFen.BullJhonson
{
	public class Item : MonoBehaviour
	{
		private bool _onEnter;
		private GAFMovieClip _gaf;
		private Action _polleyActivateCallback;

		private void Start()
		{
			_gaf = GetComponent<GAFMovieClip> ();
			_gaf.stop ();
		}

		public void enablePolley(Action polleyActivateCallback)
		{
			Debug.Log ("<color=blue>activatePolley</color>");
			GetComponent<BoxCollider2D> ().enabled = true;
			_polleyActivateCallback = polleyActivateCallback;
		}

		public void disablePolley()
		{
			Debug.Log ("<color=blue>disablePolley</color>");
			GetComponent<BoxCollider2D> ().enabled = false;
			_polleyActivateCallback = null;
		}

		private void playPolleyAnimation()
		{
			GetComponent<BoxCollider2D> ().enabled = false;
			_gaf.play ();
			// The trigger is added after play starts, so each activation registers exactly one
			// completion handler.
			_gaf.addTrigger(animationComplete, 30);
		}

		private void animationComplete(IGAFMovieClip gaf)
		{
			// Each play adds its own trigger, so this one is removed once it has fired.
			gaf.removeAllTriggers();
			// After disablePolley the callback is null, so a finishing animation then only clears
			// its triggers.
			if (_polleyActivateCallback != null)
				_polleyActivateCallback ();
		}

		private void OnTriggerEnter2D(Collider2D col)
		{
			Debug.Log ("<color=magenta>Polley.OnTriggerEnter2D: </color>" + col.gameObject.name);
			if (col.gameObject.name == "raycast_object")
			{
				// The Player component is looked up on the parent of the entering object, not on
				// the object itself.
				col.transform.parent.GetComponent<Player> ().enableObjectActivationAnimation (true, playPolleyAnimation);
			}
		}

		private void OnTriggerExit2D(Collider2D col)
		{
			Debug.Log ("<color=magenta>Polley.OnTriggerExit2D: </color>" + col.gameObject.name);
			if (col.gameObject.name == "raycast_object")
			{
				col.transform.parent.GetComponent<Player> ().enableObjectActivationAnimation (false, null);
			}
		}

		public bool onEnter
		{
			get{ return _onEnter; }
		}
	}
}
