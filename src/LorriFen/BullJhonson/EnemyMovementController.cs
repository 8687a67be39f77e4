using System.Collections;
using UnityEngine;

namespace LorriFen.BullJhonson
{

	/// <summary>
	/// Moves the enemy along x with a coroutine, taking the direction from EnemyData.directionX as
	/// ±1, and applies impulses through the Rigidbody2D for attacks, dodges and knockback.
	/// </summary>
	public class EnemyMovementController : MonoBehaviour
	{
		private const float FALL_DASH_FORCE = 10f;

		private EnemyEntity _enemyEntity;
		private EnemyData _enemyData;
		private EnemyStatesMachine _statesController;
		private Rigidbody2D _rigidBody2D;

		private float _maxChaseSpeed;
		private float _maxWalkSpeed;
		private float _walkAcceleration;
		private float _chaseAcceleration;
		private float _initialGravityScale;

		private float _currentMaxSpeed;
		private float _currentAcceleration;
		private float _currentSpeed;
		private bool _movementCoroutineActivated;

		public EnemyMovementController()
		{

		}


		private void Awake()
		{
			Log.Armando("<color=green>EnemyMovementController Awake()</color>");
			this._enemyEntity = GetComponent<EnemyEntity>();
			this._rigidBody2D = GetComponent<Rigidbody2D>();

			// Stored once in Awake so that raiseByHorn, which sets gravity to zero, can be undone
			// by every later impulse and by finalize.
			this._initialGravityScale = this._rigidBody2D.gravityScale;
		}


		public void initialize(EnemyData enemyData)
		{
			Log.Armando("<color=green>EnemyMovementController init()</color>");

			this._enemyData = enemyData;
			this._maxWalkSpeed = enemyData.walkSpeed;
			this._maxChaseSpeed = enemyData.chaseSpeed;
			this._walkAcceleration = enemyData.walkAcceleration;
			this._chaseAcceleration = enemyData.chaseAcceleration;
		}


		public void finalize()
		{
			StopAllCoroutines();
			this._movementCoroutineActivated = false;
			this._rigidBody2D.gravityScale = this._initialGravityScale;
			this._rigidBody2D.velocity = Vector2.zero;
		}


		#region [METHODS]

		public void stand()
		{
			this._currentSpeed = 0f;
			this.stopMovementCoroutine();
		}


		public void turn()
		{
			this._currentSpeed = 0f;
			this.stopMovementCoroutine();
			this._enemyEntity.changeDirectionX();
		}


		public void walk()
		{
			this._currentMaxSpeed = this._maxWalkSpeed;
			this._currentAcceleration = this._walkAcceleration;

			// If the coroutine is already running, only its limit and acceleration change; the
			// current speed is kept, so a switch from walk to chase speeds up smoothly.
			if (!this._movementCoroutineActivated)
			{
				this.startMovementCoroutine();
			}
		}


		public void chase()
		{
			this._currentMaxSpeed = this._maxChaseSpeed;
			this._currentAcceleration = this._chaseAcceleration;

			if (!this._movementCoroutineActivated)
			{
				this.startMovementCoroutine();
			}
		}


		public void mediumAttackJump()
		{
			// Para la simulación de fisicas y quitar todo el momento acumulado
			this._rigidBody2D.velocity = Vector3.zero;
			this._rigidBody2D.gravityScale = this._initialGravityScale;

			// Aplicar un inpulso de ataque
			this._rigidBody2D.AddForce(new Vector2(20 * (int)this._enemyData.directionX, 15f), ForceMode2D.Impulse);
		}


		public void mediuAttackBrake()
		{
			// Para la simulación de fisicas y quitar todo el momento acumulado
			this._rigidBody2D.velocity = Vector3.zero;
			this._rigidBody2D.gravityScale = this._initialGravityScale;

			// Aplicar un empuje en x para parar el desplazamiento hacia adelante que tiene el eje
			this._rigidBody2D.AddForce(new Vector2(11 * (int)this._enemyData.directionX, 0), ForceMode2D.Impulse);
		}


		public void longAttackJump()
		{
			// Para la simulación de fisicas y quitar todo el momento acumulado
			this._rigidBody2D.velocity = Vector3.zero;
			this._rigidBody2D.gravityScale = this._initialGravityScale;

			// Aplicar un inpulso de ataque
			this._rigidBody2D.AddForce(new Vector2(30 * (int)this._enemyData.directionX, 40), ForceMode2D.Impulse);
		}


		public void longAttackFall()
		{
			// Para la simulación de fisicas y quitar todo el momento acumulado
			this._rigidBody2D.velocity = Vector3.zero;
			this._rigidBody2D.gravityScale = this._initialGravityScale;

			// Aplicar un inpulso de ataque
			this._rigidBody2D.AddForce(new Vector2(25 * (int)this._enemyData.directionX, -20f), ForceMode2D.Impulse);
		}


		public void raiseByHorn()
		{
			this._rigidBody2D.gravityScale = 0f;
			this._rigidBody2D.velocity = Vector3.zero;
			this.stopMovements();
		}


		public void grabByHorn()
		{
		}


		public void escapeFromGrab()
		{
		}


		public void stopMovements()
		{
			this.stopMovementCoroutine();
			this.setInpulseToZero();
		}


		public void strongHurt1()
		{
			this.stopMovementCoroutine();

			// Para la simulación de fisicas y quitar todo el momento acumulado
			this._rigidBody2D.velocity = Vector3.zero;
			this._rigidBody2D.gravityScale = this._initialGravityScale;

			// Aplicar un inpulso detrás de él
			this._rigidBody2D.AddForce(new Vector2(-30 * (int)this._enemyData.directionX, 0f), ForceMode2D.Impulse);
		}


		public void strongHurt2()
		{
			stopMovementCoroutine();

			// Para la simulación de fisicas y quitar todo el momento acumulado
			this._rigidBody2D.velocity = Vector3.zero;
			this._rigidBody2D.gravityScale = this._initialGravityScale;

			// Aplicar un inpulso detrás de él
			this._rigidBody2D.AddForce(new Vector2(-20 * (int)this._enemyData.directionX, 0f), ForceMode2D.Impulse);
		}


		public void dashHurt()
		{
			stopMovementCoroutine();

			// Para la simulación de fisicas y quitar todo el momento acumulado
			this._rigidBody2D.velocity = Vector3.zero;
			this._rigidBody2D.gravityScale = this._initialGravityScale;

			this._rigidBody2D.AddForce(new Vector2(0, FALL_DASH_FORCE), ForceMode2D.Impulse);
		}


		public void getUp()
		{
			this.stopMovementCoroutine();

			// Para la simulación de fisicas y quitar todo el momento acumulado
			this._rigidBody2D.velocity = Vector3.zero;
			this._rigidBody2D.gravityScale = this._initialGravityScale;
		}


		public void inpulseInDodgeFront()
		{
			// Para la simulación de fisicas y quitar todo el momento acumulado
			this._rigidBody2D.velocity = Vector3.zero;
			this._rigidBody2D.gravityScale = this._initialGravityScale;

			// Aplicar un inpulso en Front
			this._rigidBody2D.AddForce(new Vector2(20 * (int)this._enemyData.directionX, 0f), ForceMode2D.Impulse);
		}


		public void inpulseInDodgeBack()
		{
			// Para la simulación de fisicas y quitar todo el momento acumulado
			this._rigidBody2D.velocity = Vector3.zero;
			this._rigidBody2D.gravityScale = this._initialGravityScale;

			// Aplicar un inpulso detrás de él
			this._rigidBody2D.AddForce(new Vector2(-20 * (int)this._enemyData.directionX, -5), ForceMode2D.Impulse);
		}


		public void inpulseInReleaseFromGrap()
		{
			// Para la simulación de fisicas y quitar todo el momento acumulado
			this._rigidBody2D.velocity = Vector3.zero;
			this._rigidBody2D.gravityScale = this._initialGravityScale;

			// Aplicar un inpulso detrás de él
			this._rigidBody2D.AddForce(new Vector2(-20 * (int)this._enemyData.directionX, -10f), ForceMode2D.Impulse);
		}


		public void setInpulseToZero()
		{
			Log.Armando("<color=red>setInpulseToZero()</color>");
			// Para la simulación de fisicas y quitar todo el momento acumulado
			this._rigidBody2D.velocity = Vector2.zero;
			this._rigidBody2D.angularVelocity = 0f;
		}


		#endregion /////////////////////////////////





		#region [MOVEMENT COROUTINE]

		private void startMovementCoroutine()
		{
			StartCoroutine("movementCoroutine");
		}


		private void stopMovementCoroutine()
		{
			// Stopped by name; that only works because startMovementCoroutine also starts it by
			// string name.
			StopCoroutine("movementCoroutine");
			this._movementCoroutineActivated = false;
		}


		private IEnumerator movementCoroutine()
		{
			this._movementCoroutineActivated = true;
			WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();

			while (true)
			{
				this.updateSpeed();
				// Translate moves the transform directly and skips the physics velocity, so
				// collisions do not slow down this walk or chase.
				transform.Translate((int)this._enemyData.directionX * this._currentSpeed * Time.deltaTime, 0f, 0f);

				yield return waitForEndOfFrame;
			}
		}


		private void updateSpeed()
		{
			// Speed only ever rises to the limit and is set to zero only by stand and turn. For
			// example, acceleration 10 at 60 fps adds about 0.17 per frame.
			this._currentSpeed += this._currentAcceleration * Time.deltaTime;
			if (this._currentSpeed > this._currentMaxSpeed)
			{
				this._currentSpeed = this._currentMaxSpeed;
			}
		}


		#endregion /////////////////////////////////

	}
}
