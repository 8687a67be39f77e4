/*
 * Keeps pre-instantiated enemy and enemy-death objects per EnemyType and hands them out by
 * switching their active state. initialize loads prefabs from Resources by the position of each
 * entry in the pool-size array, clones them under named scene containers and deactivates them.
 * getEnemy and getEnemyDeath return the first inactive clone after activating it, or null when all
 * are in use. Returning an enemy reparents it to its type's container and deactivates it, while
 * returning a death object only deactivates it.
 */
using UnityEngine;
using System.Collections.Generic;
using LorriFen.BullJhonson.XMLReader;

namespace LorriFen.BullJhonson
{
    /// <summary>
    /// Pool de enemigos e instancias de muertes de enemigos
    /// </summary>
    public class EnemiesPoolManager : MonoBehaviour
    {
        /// <summary>
        /// Holds the clones for each type. Only types with numClones above zero get an entry, so
        /// lookups for any other type throw KeyNotFoundException.
        /// </summary>
        private Dictionary<EnemyType, List<GameObject>> _enemiesPool;
        /// <summary>
        /// The container for each enemy type, used as the parent whenever an enemy is returned.
        /// </summary>
        private Dictionary<EnemyType, GameObject> _enemiesContainers;
        /// <summary>
        /// Holds the death objects for each type. Their containers are not stored, so a returned
        /// death object keeps its current parent.
        /// </summary>
        private Dictionary<EnemyType, List<GameObject>> _deathPool;
        /// <summary>
        /// Keeps increasing across all clones and all initialize calls, so each clone gets its own
        /// sorting order. For example, two types with four clones each get 0–3 and 4–7.
        /// </summary>
        private int _orderInLayerCount;

        /// <summary>
        /// Indexed by the position of the poolSize entry, not by its enemyType. Entry 1 loads
        /// Enemy_2/Enemy2 and uses "Enemy2 Container", so entries must be listed in this order and
        /// there can be at most three.
        /// </summary>
        private readonly string[] ENEMY_PATH 
            = new string[] { "Prefabs/Enemies/Enemy_1/Enemy1", "Prefabs/Enemies/Enemy_2/Enemy2", "Prefabs/Enemies/Enemy_3/Enemy3" };
        private readonly string[] ENEMY_DEATH_PATH
            = new string[] { "Prefabs/Enemies/Enemy_1/Enemy1_Deaths", "Prefabs/Enemies/Enemy_2/Enemy2_Deaths", "Prefabs/Enemies/Enemy_3/Enemy3_Deaths" };

        void Start()
        {
            Log.Dorrovex("<color=green>EnemiesPoolManager Start()</color>");
        }

        //___________________________________________________________________________________________________
        // INITIALIZE
        public void initialize(LevelData.PoolSize[] poolSize)
        {
            Log.Dorrovex("<color=green>EnemiesPoolManager initialize()</color>");
            // The dictionaries are rebuilt on every call, and clones from an earlier call are no
            // longer tracked.
            _enemiesPool = new Dictionary<EnemyType, List<GameObject>>();
            _enemiesContainers = new Dictionary<EnemyType, GameObject>();
            _deathPool = new Dictionary<EnemyType, List<GameObject>>();

            //__________________________________________________
            // Cargo cada lista de GO enemigos
            GameObject enemyContainer = null;
            GameObject prefab = null;
            for (int i = 0; i < poolSize.Length; i++)
            {
                //__________________________________________________
                // Enemigos
                if (poolSize[i].numClones > 0)
                {
                    // Elementos en *Jerarquia* resguardo comun para el cache y muertes del enemigo
                    enemyContainer = GameObject.Find("Enemy" + (i + 1) + " Container");
                    // Add throws if two entries share an enemyType. The container must exist in
                    // the scene under that exact name, because a null result makes the later
                    // parent assignment throw.
                    _enemiesContainers.Add(poolSize[i].enemyType, enemyContainer);

                    // Creo los numClones del enemigo
                    prefab = Resources.Load(ENEMY_PATH[i]) as GameObject;
                    instantiateEnemies(poolSize[i].enemyType, prefab, enemyContainer, poolSize[i].numClones);
                }

                //__________________________________________________
                // Muertes
                if (poolSize[i].numDeaths > 0)
                {
                    // Death objects use a separate container, such as "Enemy1_Death Container" for
                    // the first entry.
                    enemyContainer = GameObject.Find("Enemy" + (i + 1) + "_Death Container");

                    // Creo los numDeaths de la muerte del enemigo
                    prefab = Resources.Load(ENEMY_DEATH_PATH[i]) as GameObject;
                    instantiateDeaths(poolSize[i].enemyType, prefab, enemyContainer, poolSize[i].numDeaths);
                }
            }
        }

        private void instantiateEnemies(EnemyType type, GameObject prefab, GameObject enemyContainer, int poolSize)
        {
            GameObject enemyGO = null;
            _enemiesPool.Add(type, new List<GameObject>());
            for (int i = 0; i < poolSize; i++)
            {
                enemyGO = (GameObject)Instantiate(prefab);
                enemyGO.transform.parent = enemyContainer.transform;
                enemyGO.transform.localPosition = Vector3.zero;
                // Each clone gets the next sorting order.
                enemyGO.GetComponent<EnemyAnimationController>().setAnimationOrderInLayer(_orderInLayerCount++);

                // Clones start inactive, which is what marks them as free for getEnemy.
                enemyGO.SetActive(false);

                _enemiesPool[type].Add(enemyGO);
            }
        }

        private void instantiateDeaths(EnemyType type, GameObject prefab, GameObject enemyDeathContainer, int poolSize)
        {
            GameObject enemyGO = null;
            _deathPool.Add(type, new List<GameObject>());
            for (int i = 0; i < poolSize; i++)
            {
                enemyGO = (GameObject)Instantiate(prefab);
                enemyGO.transform.parent = enemyDeathContainer.transform;
                enemyGO.transform.localPosition = Vector3.zero;

                enemyGO.SetActive(false);

                _deathPool[type].Add(enemyGO);
            }
        }
        
        //___________________________________________________________________________________________________
        // ENEMY
        public GameObject getEnemy(EnemyType type)
        {
            // A linear scan for the first clone that is not active in the hierarchy. It is
            // activated before it is returned, so the same object is not handed out twice.
            for (int i = 0; i < _enemiesPool[type].Count; i++)
            {
                if (!_enemiesPool[type][i].activeInHierarchy)
                {
                    _enemiesPool[type][i].SetActive(true);
                    return _enemiesPool[type][i];
                }
            }

            Log.Dorrovex("<color=red>Advertencia: El pool de enemigos no tiene mas enemigos de tipo " + type.ToString() + " disponibles.</color>");
            return null;
        }

        public Transform getEnemiesContainerTransform(EnemyType type)
        {
            return _enemiesContainers[type].transform;
        }

        public void returnEnemy(GameObject enemyGO, EnemyType type)
        {
            // Reparented before deactivation, so an enemy moved under another parent comes back
            // under its container.
            returnToPoolContainer(enemyGO, type);
            enemyGO.SetActive(false);
        }

        public void returnToPoolContainer(GameObject enemyGO, EnemyType type)
        {
            enemyGO.transform.parent = _enemiesContainers[type].transform;
        }



        //___________________________________________________________________________________________________
        // DEATH
        public GameObject getEnemyDeath(EnemyType type)
        {
            for (int i = 0; i < _deathPool[type].Count; i++)
            {
                if (!_deathPool[type][i].activeInHierarchy)
                {
                    _deathPool[type][i].SetActive(true);
                    return _deathPool[type][i];
                }
            }

            Log.Dorrovex("<color=red>Advertencia: El pool de muertes de enemigos no tiene mas elementos de tipo " + type.ToString() + " disponibles.</color>");
            return null;
        }

        public void returnEnemyDeath(GameObject enemyGO, EnemyType type)
        {
            // The type argument is not used, and the object stays under its current parent.
            enemyGO.SetActive(false);
        }

        //___________________________________________________________________________________________________
        // DEACTIVATE         
        public List<GameObject> getActiveEnemies()
        {
            List<GameObject> activeEnemies = new List<GameObject>();

            // Walks the EnemyType values from 0 up to the Length member, so it relies on the enum
            // being numbered without gaps from zero.
            for (int i = 0; i < (int)EnemyType.Length; i++)
            {
                EnemyType enemyType = (EnemyType)i;

                if (!_enemiesPool.ContainsKey(enemyType))
                {
                    continue;
                }

                for (int j = 0; j < _enemiesPool[enemyType].Count; j++)
                {
                    if (_enemiesPool[enemyType][j].activeInHierarchy)
                    {
                        activeEnemies.Add(_enemiesPool[enemyType][j]);
                    }
                }
            }

            return activeEnemies;
        }

        public void returnAllEnemiesToPool()
        {
            List<GameObject> enemyList;
            for (int i = 0; i < (int)EnemyType.Length; i++)
            {
                if (!_enemiesPool.ContainsKey((EnemyType)i))
                {
                    continue;
                }

                enemyList = _enemiesPool[(EnemyType)i];
                for (int j = 0; j < enemyList.Count; j++)
                {
                    // Every clone is deactivated, active or not, and then put back under its
                    // container.
                    enemyList[j].SetActive(false);
                    returnToPoolContainer(enemyList[j], (EnemyType)i);
                }
            }
        }
    }
}
