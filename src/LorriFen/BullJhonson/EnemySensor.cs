/*
 * Gathers what one enemy perceives into an EnemyPerception object for other code to read. Child
 * trigger and collider components report through events hooked up in OnEnable, floor collisions
 * set the landed flag, and LateUpdate refreshes the player offset and dash state each frame.
 * Public methods called by other code set damage and grab flags or forward requests to the state
 * machine, the entity and the enemies manager. initialize supplies the player, entity and state
 * machine, and finalize undoes the player subscription and restarts the flags.
 */
using UnityEngine;

namespace LorriFen.BullJhonson
{
    public class EnemySensor : MonoBehaviour
    {
        public GameObject frontBelowTrigger;
        public GameObject shortAttackTrigger;
        public GameObject longAttackTrigger;
        public GameObject belowAttackTrigger;
        public GameObject defenseTrigger;
        EnemiesManager _enemiesManager;
        EnemyEntity _enemyEntity;
        EnemyStatesMachine _statesMachine;
        Player _player;
        bool _initialized;
        EnemyPerception _enemyPerception;

        public EnemyPerception enemyPerception {
            get { return _enemyPerception; }
        }

        /// <summary>
        /// These three read through _enemyEntity, which is assigned only in initialize, so reading
        /// them earlier throws a NullReferenceException.
        /// </summary>
        public bool isLive {
            get { return _enemyEntity.isLive; }
        }

        public EnemyType enemyType {
            get { return _enemyEntity.enemyData.type; }
        }

        public int enemyId {
            get { return _enemyEntity.enemyData.enemyId; }
        }


        #region LIFE-CICLE
		void Awake () 
		{
            Log.Dorrovex ("<color=green>EnemySensor Awake()</color>");
            _enemiesManager = EnemiesManager.getInstance ();
            // Created here rather than in initialize, so trigger and collision events have an
            // object to write into even before initialize is called.
            _enemyPerception = new EnemyPerception ();
		}

        public void initialize(GameObject player, EnemyEntity entity, EnemyStatesMachine statesMachine)
        {
            Log.Dorrovex ("<color=green>EnemySensor.initialize()</color>");
            _player = player.GetComponent <Player> ();
            _enemyEntity = entity;
            _statesMachine = statesMachine;
            _initialized = true;
            // Each initialize needs one finalize, because every call adds this handler once more
            // and finalize removes it only once.
            _player.playerDeathEvent += playerDeathHandler;
        }

        public void finalize()
        {
            _player.playerDeathEvent -= playerDeathHandler;
            _enemyPerception.restartFlags ();
        }

        void OnEnable()
        {
            // Hooks added here are removed in OnDisable, so a disabled enemy stops updating
            // perception from its child objects; each referenced object must carry the matching
            // component, or the += on a null result throws.
            frontBelowTrigger.GetComponent <EnemyPhysicTrigger> ().triggerCheckedEvent += physicsTriggerHandler;
            shortAttackTrigger.GetComponent <EnemyAttackTrigger> ().attackTriggerEvent += attackTriggerActivated;
            longAttackTrigger.GetComponent <EnemyAttackTrigger> ().attackTriggerEvent += attackTriggerActivated;
            belowAttackTrigger.GetComponent <EnemyAttackTrigger> ().attackTriggerEvent += attackTriggerActivated;
            defenseTrigger.GetComponent <EnemyDefenseCollider> ().defenseColliderEvent += defenseColliderActivated;
        }

        void OnDisable()
        {
            frontBelowTrigger.GetComponent <EnemyPhysicTrigger> ().triggerCheckedEvent -= physicsTriggerHandler;
            shortAttackTrigger.GetComponent <EnemyAttackTrigger> ().attackTriggerEvent -= attackTriggerActivated;
            longAttackTrigger.GetComponent <EnemyAttackTrigger> ().attackTriggerEvent -= attackTriggerActivated;
            belowAttackTrigger.GetComponent <EnemyAttackTrigger> ().attackTriggerEvent -= attackTriggerActivated;
            defenseTrigger.GetComponent <EnemyDefenseCollider> ().defenseColliderEvent -= defenseColliderActivated;
        }

        void OnCollisionEnter2D(Collision2D collidedObject)
        {
            // Only colliders tagged Floor change isLanded: true on contact, false on separation.
            if (collidedObject.gameObject.tag == "Floor") 
            {
                _enemyPerception.isLanded = true;
            }
        }

        void OnCollisionExit2D(Collision2D collidedObject)
        {
            if (collidedObject.gameObject.tag == "Floor") 
            {
                _enemyPerception.isLanded = false;
            }
        }
        #endregion


        #region EVENTS
        void physicsTriggerHandler (string objectTag, EnemyPhysicTrigger.PhysicsTriggerPosition position, bool onEnter)
        {
            // Floor entering or leaving the front-below probe sets canMoveFront to true or false;
            // a Floor report from any other position is ignored, and any other tag only logs.
            switch (objectTag) 
            {
                case "Floor":
                    if (position == EnemyPhysicTrigger.PhysicsTriggerPosition.FRONT_BELOW) 
                    {
                        _enemyPerception.canMoveFront = onEnter;
                    }
                    break;
                default:
                    Log.Dorrovex ("<color=red>Error en el switch, opcion no contemplada.</color>");
                    break;
            }
        }

        void attackTriggerActivated (string objectTag, EnemyAttackTrigger.AttackTriggerPosition position, bool onEnter)
        {
            // Only the Player tag counts; each trigger position sets its own flag, true while the
            // player is inside, and a trigger left at NONE falls into the default branch and only
            // logs.
            if (objectTag == "Player") 
            {
                switch (position) 
                {
                    case EnemyAttackTrigger.AttackTriggerPosition.SHORT_FRONT:
                        _enemyPerception.shortFrontAttackTrigger = onEnter;
                        break;
                    case EnemyAttackTrigger.AttackTriggerPosition.LONG_FRONT:
                        _enemyPerception.longFrontAttackTrigger = onEnter;
                        break;
                    case EnemyAttackTrigger.AttackTriggerPosition.BELOW:
                        _enemyPerception.belowAttackTrigger = onEnter;
                        break;
                    default:
                        Log.Dorrovex ("<color=red>Error en el switch, opcion no contemplada.</color>");
                        break;
                }
            }
        }

        void defenseColliderActivated (string objectTag, bool onEnter)
        {
            // Only contact with something tagged PlayerAttack changes contactWithPlayer; any other
            // tag is logged and ignored.
            if (objectTag == "PlayerAttack") 
            {
                _enemyPerception.contactWithPlayer = onEnter;
                Log.Dorrovex("<color=red>contact with player</color>");
            } 
            else 
            {
                Log.Dorrovex ("<color=red>Error en el if, opcion no contemplada.</color>");
            }
        }
        #endregion

        #region UPDATES
        void LateUpdate ()
        {
            if (!_initialized) 
            {
                return;
            }
            // An offset from this enemy to the player, not a distance: enemy at x 2, y 0 and
            // player at x 5, y 1 gives x 3, y 1.
            _enemyPerception.distanceToPlayer = _player.transform.position - transform.position;
            _enemyPerception.playerIsRamming = _player.isDash;
            // Releasing the O key logs the landed, front-movement and offset values.
            if (Input.GetKeyUp (KeyCode.O)) 
            {
                printObservation (_enemyPerception);
            }
        }
        #endregion

        void printObservation (EnemyPerception perception)
        {
            Log.Dorrovex ("Observation: " +
                "isLanded: " + perception.isLanded + " - " +
                "canMoveFront: " + perception.canMoveFront + " - " +
                "distanceToPlayer: " + perception.distanceToPlayer
                );
        }

        /// <summary>
        /// These three methods only set their flag to true; no method here writes false to them
        /// directly.
        /// </summary>
        public void receiveWeakDamage()
        {
            _enemyPerception.receivingWeakDamage = true;
        }

        public void receiveStrongDamage()
        {
            _enemyPerception.receivingStrongDamage = true;
        }

        public void receiveDashDamage()
        {
            _enemyPerception.receivingDashDamage = true;
        }

        public void raiseByHorn()
        {
            _enemyPerception.raisedByHorn = true;
        }

        public void grabByHorn(Transform newParent)
        {
            // Reparenting and then zeroing the local position puts the enemy exactly at the new
            // parent's origin, so from then on it moves with that transform.
            _enemyPerception.grabByHorn = true;
            gameObject.transform.parent = newParent;
            gameObject.transform.localPosition = Vector3.zero;
        }

        public bool canBeGrabbed()
        {
            // Answered by the state machine from its current attitude and aggressive state.
            return _statesMachine.canBeGrabbed ();
        }

        public void releaseFromGrab()
        {
            _enemyPerception.escapeFromGrab = true;
            _enemiesManager.returnEnemyToPoolContainer (_enemyEntity);
        }

        public void killEnemyByGrappling ()
        {
            _enemyEntity.kill (EnemyDeathType.FATALITY_1);
        }

        void playerDeathHandler()
        {
            Debug.Log ("<color=red>SE LANZA EVENTO playerDeathEvent</color>");
            // Runs on the player's playerDeathEvent, hooked up in initialize.
            _enemyPerception.playerWasKilled = true;
        }
	}
}
