/*
 * Plays the explosives-placing cutscene. The reveal call starts the child animation and, after
 * FADEOUT_SPEED seconds, fades child 1's renderer to transparent. killBullFightersActivator stops
 * all animations half a second later through Invoke.
 */
using UnityEngine;
using System.Collections;

namespace LorriFen.BullJhonson {
	public class BullFightersPlacingExplosives : MonoBehaviour
	{
		private const float FADEOUT_SPEED = 1;
		private AnimationManager _animationManager;
		private Renderer _blackCurtain;

		// Use this for initialization
		void Start ()
		{
			_animationManager = GetComponentInChildren<AnimationManager>();
			_blackCurtain = transform.GetChild(1).GetComponent<Renderer>();
		}
		
		public void revealBullFightersPlacingTheExplosives() {
			_animationManager.play("placing_explosives", true);
			StartCoroutine ("fadeOutBackCurtain", FADEOUT_SPEED);
		}

		private System.Collections.IEnumerator fadeOutBackCurtain(float startTime) {
			yield return new WaitForSeconds(startTime);

			Color finalColor = Color.clear;
			WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
			// Lerp moves the colour toward clear by a fraction each frame, so alpha only
			// approaches zero. The 0.05 cut-off ends the loop, and the assignment after it makes
			// the colour fully clear.
			while (_blackCurtain.material.color.a > 0.05f) {
				_blackCurtain.material.color = Color.Lerp(_blackCurtain.material.color, finalColor, FADEOUT_SPEED * Time.deltaTime);	
				yield return waitForEndOfFrame;
			}
			_blackCurtain.material.color = finalColor;
		}

		public void killBullFightersActivator() {
			Invoke("killBullFighters", 0.5f);
		}

		private void killBullFighters() {
			_animationManager.stopAll();
		}
	}
}
