/*
 * Plays an enemy's GAF animations through two AnimationManagers: one for the body and one for
 * effects on the fifth child. It also turns animation frames into gameplay. The show methods play
 * a clip and, for attacks, dodges and grab escapes, register a frame trigger. That trigger applies
 * an impulse on EnemyMovementController, damages the player through the level, and may register
 * the next trigger in a chain. When a body clip completes, the event goes to the handler set with
 * setAnimationCompletedHandler, while effect clips simply stop. initialize must run before any
 * trigger fires.
 */
using System;
using UnityEngine;
using GAF.Core;
using GAFInternal.Core;

namespace LorriFen.BullJhonson
{
	public class EnemyAnimationController : MonoBehaviour
	{
		private AnimationManager _animationManager;
		private AnimationManager _effectsManager;
		private Action<string> _animationCompletedCallback;
		private EnemyMovementController _movementController;
		private EnemiesManager _enemiesManager;
		private EnemySensor _enemySensor;
		private EnemyStatesMachine _statesMachine;
		private EnemySoundController _soundController;
		private System.Random _randomGenerator;

		public EnemyAnimationController()
		{

		}

		private void Awake()
		{
			Log.Armando("<color=green>EnemyAnimationController Awake()</color>");

			this._enemiesManager = EnemiesManager.getInstance();
			this._animationManager = GetComponentInChildren<AnimationManager>();
			// Completion events of body clips are routed through onCompletedAnimation.
			this._animationManager.eventCompleted = this.onCompletedAnimation;
			this._enemySensor = GetComponent<EnemySensor>();
			this._randomGenerator = new System.Random();

			// The effects manager is found by child position, so the hierarchy order matters, and
			// fewer than five children makes this fail.
			this._effectsManager = transform.GetChild(4).GetComponent<AnimationManager>();
			this._effectsManager.eventCompleted = this.onCompletedEffect;
		}


		/// <summary>
		/// Every direct child of the body manager must carry a GAFMovieClip, since each child's
		/// sprite layer value is set here.
		/// </summary>
		public void setAnimationOrderInLayer(int order)
		{
			int childCount = this._animationManager.transform.childCount;
			for (int i = 0; i < childCount; i++)
			{
				this._animationManager.transform.GetChild(i).GetComponent<GAFMovieClip>().settings.spriteLayerValue = order;
			}
		}


		/// <summary>
		/// The triggers use the movement and sound controllers set here, and the long attack also
		/// uses the state machine.
		/// </summary>
		public void initialize(EnemyStatesMachine statesMachine, EnemySoundController soundController)
		{
			Log.Armando("<color=green>EnemyAnimationController initialize()</color>");
			this._statesMachine = statesMachine;
			this._soundController = soundController;
			this._movementController = gameObject.GetComponent<EnemyMovementController>();
		}


		#region [SECTION] LOCOMOTION STATE

		public void showFrontIdle()
		{
			this._animationManager.play("idle_front", true);
		}


		public void showFrontToBackIdleTransition()
		{
			this._animationManager.play("idle_front_to_back", true);
		}


		public void showBackIdle()
		{
			this._animationManager.play("idle_back", true);
		}


		/// <summary>
		/// Walking reuses the run-start clip.
		/// </summary>
		public void showWalk()
		{
			showRunStart();
		}


		public void showRunStart()
		{
			this._animationManager.play("run_start", true);
		}


		public void showRun()
		{
			this._animationManager.play("run", true);
		}


		public void showTurn()
		{
			this._animationManager.play("flip_idle_front", true);
		}


		public void showDodgeFront()
		{
			this._animationManager.play("dodge_front", true);
			// The trigger fires at frame 11 and applies the forward dodge impulse.
			this._animationManager.addTrigger(this.dodgeFrontJumpTrigger, 11);
		}


		public void showDodgeBack()
		{
			this._animationManager.play("dodge_back1", true);
			this._animationManager.addTrigger(this.dodgeBackJumpTrigger, 15);
		}


		public void hideAnimations()
		{
			this._animationManager.stopAll();
		}
		
		#endregion ///////////////////////////


		#region [SECTION] GRAB BY HORN STATE

		public void showGrabByHorn()
		{
			this._animationManager.play("grab_idle", true);
		}


		public void showEscapeFromGrab()
		{
			this._animationManager.play("grab_release", true);
			this._animationManager.addTrigger(this.releaseFromGrabJumpTrigger, 33);
		}

		#endregion ///////////////////////////


		#region [SECTION] HURT STATE

		/// <summary>
		/// Next(2) returns 0 or 1, so each hurt clip plays about half the time; a blood splash
		/// plays on the effects manager alongside it.
		/// </summary>
		public void showRandomLightHurt()
		{
			if (Convert.ToBoolean(this._randomGenerator.Next(2)))
			{
				this._animationManager.playRepeat("damage1");
			}
			else
			{
				this._animationManager.playRepeat("damage2");
			}
			this._effectsManager.playRepeat("blood_splash2");
		}


		public void showStrongHurt1()
		{
			this._animationManager.play("damage_strong1", true);
			this._effectsManager.playRepeat("blood_splash2");
		}


		public void showStrongHurt2()
		{
			this._animationManager.play("damage_strong2", true);
			this._effectsManager.playRepeat("blood_splash2");
		}


		public void showGetUp1()
		{
			this._animationManager.play("get_up1", true);
		}


		public void showGetUp2()
		{
			this._animationManager.play("get_up2", true);
		}

		#endregion ///////////////////////////


		#region [SECTION] ATTACK STATE

		public void showShortAttack()
		{
			this._animationManager.play("attack_short", true);
			this._animationManager.addTrigger(this.shortRangeAttackHitTrigger, 39);
		}


		public void showMediumAttack()
		{
			this._animationManager.play("attack_medium", true);
			this._animationManager.addTrigger(this.mediumRangeAttackRunTrigger, 26);
		}


		public void showLongAttack()
		{
			this._animationManager.play("attack_long", true);
			this._animationManager.addTrigger(this.longRangeAttackJumpTrigger, 50);
		}


		public void showFalling()
		{
			this._animationManager.play("falling", true);
		}


		public void showLanding()
		{
			this._animationManager.play("landing", true);
		}

		#endregion ///////////////////////////


		#region [SECTION] TAUNT STATE

		public void showDefy()
		{
			this._animationManager.play("defy", true);
		}


		public void showTaunt()
		{
			// Next(0, 2) also gives each taunt an even chance.
			if (this._randomGenerator.Next(0, 2) == 0)
			{
				this._animationManager.play("joke1", true);
			}
			else
			{
				this._animationManager.play("joke2", true);
			}
		}

		#endregion ///////////////////////////



		#region [SECTION] ANIMATION CALLBACKS

		public void setAnimationCompletedHandler(Action<string> handler)
		{
			this._animationCompletedCallback = handler;
		}


		private void onCompletedAnimation(string animationName)
		{
			// With no handler set, the completion is only logged and no exception is thrown.
			if (this._animationCompletedCallback != null)
			{
				this._animationCompletedCallback(animationName);
			}
			else
			{
				Debug.Log("<color=red>Error: el _animationCompletedCallback es nulo.</color>");
			}
		}


		private void onCompletedEffect(string animationName)
		{
			// Effect clips are stopped as soon as they complete.
			this._effectsManager.stop();
		}

		#endregion ///////////////////////////


		#region [SECTION] TRIGGERS

		private void dodgeFrontJumpTrigger(IGAFMovieClip aux)
		{
			// Every trigger handler first clears the clip's triggers, so it runs once per play
			// before any follow-up trigger is added.
			if (aux != null) { aux.removeAllTriggers(); }
			this._movementController.inpulseInDodgeFront();
		}

		private void dodgeBackJumpTrigger(IGAFMovieClip aux)
		{
			if (aux != null) { aux.removeAllTriggers(); }
			this._movementController.inpulseInDodgeBack();
		}


		private void releaseFromGrabJumpTrigger(IGAFMovieClip aux)
		{
			if (aux != null) { aux.removeAllTriggers(); }
			// The player is hit through the level before the enemy is pushed backwards.
			this._enemiesManager.level.hitPlayerByReleaseGrab();
			this._movementController.inpulseInReleaseFromGrap();
		}


		private void shortRangeAttackHitTrigger(IGAFMovieClip aux)
		{
			if (aux != null) { aux.removeAllTriggers(); }

			// Damage of 5 and the attack sound apply only if the sensor reports the player in the
			// short front zone on this frame; otherwise the attack misses.
			if (this._enemySensor.enemyPerception.shortFrontAttackTrigger)
			{
				this._enemiesManager.level.playerHitByEnemy(5);
            	this._soundController.playSound("enemy_attack");
			}
		}


		private void mediumRangeAttackRunTrigger(IGAFMovieClip aux)
		{
			if (aux != null) { aux.removeAllTriggers(); }
			
			// Ejecutar un movimiento de chase para acercarse hacia el enemigo
			this._movementController.chase();
			// The medium attack is a three-step chain: run at frame 26, jump at frame 46 (64-18),
			// and hit at frame 63 (81-18).
			this._animationManager.addTrigger(this.mediumRangeAttackJumpTrigger, 64-18);
		}


		private void mediumRangeAttackJumpTrigger(IGAFMovieClip aux)
		{
			if (aux != null) { aux.removeAllTriggers(); }

			// Aplicar un pequeno inpulso de ataque
			this._movementController.mediumAttackJump();
			this._animationManager.addTrigger(this.mediumRangeAttackHitTrigger, 81-18);
		}


		private void mediumRangeAttackHitTrigger(IGAFMovieClip aux)
		{
			if (aux != null) { aux.removeAllTriggers(); }

			if (this._enemySensor.enemyPerception.shortFrontAttackTrigger)
			{
				this._enemiesManager.level.playerHitByEnemy(5);
            	this._soundController.playSound("enemy_attack");
			}

			// Pararse rapidamente
			this._movementController.mediuAttackBrake();
		}


		private void longRangeAttackJumpTrigger(IGAFMovieClip aux)
		{
			if (aux != null) { aux.removeAllTriggers(); }

			// Aplicar inpulso tipo parabola
			this._movementController.longAttackJump();

			// The state changes to LONG_ATTACK_END at the jump, before the hit check at frame 66.
			this._statesMachine.changeAggresiveState(EnemyAggresiveStates.LONG_ATTACK_END);
			this._animationManager.addTrigger(this.longRangeAttackHitTrigger, 66);
		}


		private void longRangeAttackHitTrigger(IGAFMovieClip aux)
		{
			if (aux != null) { aux.removeAllTriggers(); }

			if (this._enemySensor.enemyPerception.belowAttackTrigger)
			{
				this._enemiesManager.level.playerHitByEnemy(5);
            	this._soundController.playSound("enemy_attack");
			}
			// The fall impulse runs whether or not the player was below the enemy.
			this._movementController.longAttackFall();
		}

		#endregion ///////////////////////////

	}
}
