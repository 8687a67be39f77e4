/*
 * Plays an enemy's death on a pooled object. It mirrors itself to the enemy's facing, then either
 * runs a dying animation with optional knockback or shows a fatality corpse at once. Awake caches
 * the corpse children by name and hooks the animation-completed callback; when a dying animation
 * ends, that callback swaps in the matching corpse, starts its dead shader and unlocks the body's
 * rotation. finalize undoes all of this before EnemiesManager returns the object to the pool, and
 * initialize relies on that reset because it scales relative to the current scale.
 */
using UnityEngine;

namespace LorriFen.BullJhonson
{
    public class EnemyDeathController : MonoBehaviour
    {
        private AnimationManager _animationManager;
        private Level _level;
		/// <summary>
		/// The scale at Awake. finalize restores it so the flip in initialize always starts from
		/// this value.
		/// </summary>
		private Vector3 _initialLocalScale;
		private EnemyType _enemyType;
		private EnemyDeathType _deathType;
        /// <summary>
        /// The corpse children found by name in Awake. finalize deactivates all four, so each must
        /// exist in the prefab.
        /// </summary>
        private GameObject _deadRolling1;
        private GameObject _deadHeadless1;
        private GameObject _deadFatality1;
        private GameObject _deadFatality3;

        public EnemyType enemyType { get { return _enemyType; } }
        public EnemyDeathType deathType { get { return _deathType; } }

        //___________________________________________________________________________________________________
        // AWAKE
        private void Awake()
        {
            _animationManager = GetComponent<AnimationManager>();
            // Assigned rather than added, so this replaces any earlier callback on the
            // AnimationManager.
            _animationManager.eventCompleted = onAnimationCompleted; // Evento de metodo ejecutado al completarse la creacion de una animacion

            _initialLocalScale = gameObject.transform.localScale;
            // Reads the manager's level, which is null unless EnemiesManager.initialize stored it
            // before this object woke.
            _level = EnemiesManager.getInstance().level;

            // Necesito la referencia a cada uno de los hijos de este Transform
            string currChildName;
            for (int i = 0; i < transform.childCount; i++)
            {
                currChildName = transform.GetChild(i).name;
                // Drops everything up to and including the first underscore, so
                // "Enemy1_dead_rolling_1" becomes "dead_rolling_1". A name with no underscore is
                // kept whole, because IndexOf returns -1.
                currChildName = currChildName.Substring(currChildName.IndexOf('_') + 1);
                switch (currChildName)
                {
                    case "dead_rolling_1":
                        _deadRolling1 = transform.GetChild(i).gameObject;
                        break;
                    case "dead_headless_1":
                        _deadHeadless1 = transform.GetChild(i).gameObject;
                        break;
                    case "dead_fatality_1":
                        _deadFatality1 = transform.GetChild(i).gameObject;
                        break;
                    case "dead_fatality_3":
                        _deadFatality3 = transform.GetChild(i).gameObject;
                        break;
                    // The dying children are matched only so they are not logged; they are not
                    // cached.
                    case "dying_rolling_1":
                    case "dying_headless_1":
                        // Note: Dejo esto aqui porque no quise simplificar el bloque con un default. Tambien ayuda a tener conocimiento de estos strings y la embedded animation dentro del prefab en el ej. dying_rolling_1
                        break;
                    default:
                        Log.Dorrovex("<color=red>Error en el switch, opcion no contemplada: </color>" + currChildName);
                        break;
                }
            }
        }

		public void initialize(EnemyEntity entity, EnemyDeathType deathType)
		{
			Log.Dorrovex("<color=green>EnemyDeathController.initialize() </color>" + deathType.ToString());

			// Posicion segun la direccion del enemigo
			Vector3 localScale = gameObject.transform.localScale;
			// Multiplies the current x scale by minus the integer value of directionX. With a
			// value of 1, a scale of 1 becomes -1; with -1 it stays 1. Because the change is
			// relative, finalize must restore the scale before the object is reused.
			localScale.x *= -1 * (int)entity.enemyData.directionX;
			gameObject.transform.localScale = localScale;

			// Stored so EnemiesManager can later return this object to the right death pool.
			_enemyType = entity.enemyData.type;
			_deathType = deathType;
			switch (_deathType)
			{
				case EnemyDeathType.ROLLING_1:
					// Velocity is cleared before the impulse so motion left from the previous use
					// does not add to it. The push is 10 units opposite to directionX.
					GetComponent<Rigidbody2D>().velocity = Vector3.zero;
					GetComponent<Rigidbody2D>().AddForce(new Vector2(-10 * (int)entity.enemyData.directionX, 0), ForceMode2D.Impulse);

					_animationManager.playRepeat("dying_rolling_1");
					_level.playSound("enemy_dead");
					break;
				case EnemyDeathType.HEADLESS_1:
					GetComponent<Rigidbody2D>().velocity = Vector3.zero;

					// This death has no knockback.
					_animationManager.playRepeat("dying_headless_1");
					_level.playSound("enemy_head_destroy");
					break;
				case EnemyDeathType.FATALITY_1:
                case EnemyDeathType.FATALITY_2:
                case EnemyDeathType.FATALITY_3:
					// Fatalities skip the dying animation, so onAnimationCompleted never runs for
					// them and the corpse is shown here instead.
					_animationManager.stopAll();
                    showFatalityDead();
					break;
				default:
                    Debug.Log("<color=red>Error en el switch, opcion no contemplada: </color>" + deathType.ToString());
					break;
			}
		}

		public void finalize()
		{
			Log.Dorrovex("<color=green>EnemyDeathController.finalize()</color>");

            _animationManager.stopAll();

            // All four corpse children are hidden because any one of them may have been shown in
            // the last use.
            _deadRolling1.SetActive(false);
            _deadHeadless1.SetActive(false);
            _deadFatality1.SetActive(false);
            _deadFatality3.SetActive(false);

            gameObject.transform.localScale = _initialLocalScale;

            GetComponent<Rigidbody2D>().velocity = Vector2.zero; // Faltaba reiniciar la velocidad aqui, ya que esto va al pool nuevamente
			// Locks rotation again. onAnimationCompleted unlocks it once a rolling or headless
			// corpse is shown.
			GetComponent<Rigidbody2D>().fixedAngle = true;
		}

        //__________________________________________________________________________________________________
        // Event comlete animation
        private void onAnimationCompleted(string animationName)
        {
            // Runs for any completed animation and stops whatever motion the dying sequence still
            // had.
            GetComponent<Rigidbody2D>().velocity = Vector3.zero;

            switch (animationName)
            {
                case "dying_rolling_1":
                    _animationManager.stopAll();

                    _deadRolling1.SetActive(true);
                    _deadRolling1.GetComponent<EnemyDeadShader>().beginDeadShader();

                    // Rotation is unlocked only once the corpse is showing.
                    GetComponent<Rigidbody2D>().fixedAngle = false;
                    break;
                case "dying_headless_1":
                    _animationManager.stopAll();

                    _deadHeadless1.SetActive(true);
                    _deadHeadless1.GetComponent<EnemyDeadShader>().beginDeadShader();

                    GetComponent<Rigidbody2D>().fixedAngle = false;
                    break;
                default:
                    Debug.Log("<color=red>Error en el switch, opcion no contemplada: </color>" + animationName.ToString());
                    break;
            }
        }

        //_______________________________________________________________________________________________
        // FATALITY
        private void showFatalityDead()
        {
            switch (_deathType)
            {
                case EnemyDeathType.FATALITY_1:
                    _deadFatality1.SetActive(true);
                    _deadFatality1.GetComponent<EnemyDeadShader>().beginDeadShader();
                    break;
                // FATALITY_2 shows no corpse child.
                case EnemyDeathType.FATALITY_2:
                    break;
                case EnemyDeathType.FATALITY_3:
                    _deadFatality3.SetActive(true);
                    _deadFatality3.GetComponent<EnemyDeadShader>().beginDeadShader();
                    break;
            }
        }
	}
}
