/*
 * A falling trap box. active() stores a sound callback, turns the Rigidbody2D from kinematic to
 * dynamic so it drops, and plays the falling animation. restart() makes it kinematic again and
 * returns it to the local position saved in Start. Touching an object tagged Floor, or a call to
 * collisionWithPlayer from BoxPlayerTrigger, plays the destroying animation and the stored
 * callback. Only the Floor path clears actived, and only the player path stops the body.
 */
using UnityEngine;

namespace LorriFen.BullJhonson {
	public class Box : MonoBehaviour
	{
		private bool _actived = false;
		private Vector3 _initialPosition;
		private AnimationManager _animationManager;
		private Rigidbody2D _rigibody;
		private GameObject _boxDestroyingGO;
		private System.Action _callbackSound;

		// Use this for initialization
		void Start()
		{
		    _animationManager = GetComponent<AnimationManager>();
			_rigibody = GetComponent<Rigidbody2D>();
			_initialPosition = transform.localPosition;
			// Needs at least two children; child 1 holds the GAF clip whose sprite layer drops to
			// -2 on landing.
			_boxDestroyingGO = transform.GetChild(1).gameObject;
		}

		private void OnCollisionEnter2D(Collision2D col)
		{
			if (col.gameObject.tag == "Floor")
			{
				_actived = false;
				if (_animationManager != null)
				{
					if (_callbackSound != null) {
						_callbackSound();
					}
					_animationManager.play("box_destroying", true);
				}

				_boxDestroyingGO.GetComponent<GAF.Core.GAFMovieClip>().settings.spriteLayerValue = -2;
			}
		}

		public void collisionWithPlayer(Player player)
		{
			player.hitPlayerWithTrap();
			_rigibody.velocity = Vector2.zero;
			if (_callbackSound != null) {
				_callbackSound();
			}
			if (_animationManager != null) {
				_animationManager.play("box_destroying", true);
			}
		}

		public void active(System.Action callbackSound)
		{
			_callbackSound = callbackSound;
			_actived = true;
			_rigibody.isKinematic = false;
			_animationManager.play("box_falling", true);
		}

		public void restart()
		{
			_actived = false;
			_rigibody.isKinematic = true;
			_rigibody.velocity = Vector2.zero;
			transform.localPosition = _initialPosition;
			GetComponent<BoxCollider2D>().enabled = true;
			_animationManager.stop();
		}

		public bool actived
		{
			get { return _actived; }
		}

	}

}
