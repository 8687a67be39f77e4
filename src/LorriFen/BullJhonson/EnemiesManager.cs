/*
 * Spawns enemies in ordered waves and counts how many are alive. A separate pool component holds
 * the enemy objects and the death-effect objects. initialize must run first: it stores the level,
 * player and camera, builds the pool and takes the spawn points from the camera's CameraDirector.
 * beginEnemyWaves resets the wave state and calls iterateEnemyWaves, which either schedules
 * setEnemiesAppearInWave through Invoke or, once every wave has spawned and no enemy is counted in
 * the scene, tells the level to activate the next scene trigger. setEnemyInactive lowers the alive
 * count and runs that check again, so each removed enemy can start the next wave, while deaths
 * swap in a pooled death object and raise enemyDeathEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using LorriFen.BullJhonson.XMLReader;
using System.Globalization;

namespace LorriFen.BullJhonson
{
    // NOTA: EN ESTE SCRIPT SE ENCUENTRA LOS ENEMIES POOLS PARA LA REUTILIZACION DE ENEMIGOS. ESTE SCRIPT MANEJA
    // ESA POOL.
    public class EnemiesManager : MonoBehaviour
    {
        // El orden de estas posiciones corresponde con el orden de las posiciones en el CameraDirector
        public enum EnemyAppearPoints { MIDDLE_LEFT = 0, MIDDLE_RIGHT = 1, TOP_LEFT = 2, TOP_RIGHT = 3, Length };
        private const string ENEMY_PATH = "Prefabs/Enemies/Enemy1";
        private const float _initializationTime = 1.0f;

        private Level _level;
        private GameObject _playerGO;
        private GameObject _cameraGO;
        /// <summary>
        /// Sized from the enum's Length member, so it has four slots, but initialize replaces it
        /// with the CameraDirector's array. setNewEnemy indexes it by the EnemyAppearPoints value,
        /// so both must keep the same order.
        /// </summary>
        private GameObject[] _enemyAppearPoints = new GameObject[(int)EnemyAppearPoints.Length];
        /// <summary>
        /// The single shared instance, created on demand by getInstance.
        /// </summary>
        private static EnemiesManager _instance = null;
        /// <summary>
        /// Counts enemies spawned by the current waves that have not yet been passed to
        /// setEnemyInactive. When it reaches zero a KILLED_ALL wave can start, and after the last
        /// wave the scene can end.
        /// </summary>
        private int _enemiesInSceneCounter;
        /// <summary>
        /// Holds death objects taken from the pool and not yet given back.
        /// disablePreviousActivedEnemyDeaths empties it.
        /// </summary>
        private List<GameObject> _enemiesDeathEnabled;
        private List<EnemyWaveData> _listWavesData;
        /// <summary>
        /// Index of the next wave to spawn. setEnemiesAppearInWave advances it, so a value equal to
        /// the wave count means every wave has been spawned.
        /// </summary>
        private int _waveIndex;
        private Level.SceneType _sceneType;
        private EnemiesPoolManager _enemiesPoolManager;
        /// <summary>
        /// Incremented for each EnemyData built, so every spawned enemy gets a distinct id for the
        /// lifetime of this manager.
        /// </summary>
        private int _enemyIdCounter = 0;

        /// <summary>
        /// Raised from setEnemyDeath with the dying enemy's EnemySensor. It is checked for null
        /// first because it has no subscribers by default.
        /// </summary>
        public event enemyDeathHandler enemyDeathEvent;

        /// <summary>
        /// Returns the shared instance, creating a GameObject named "Enemies Manager" with this
        /// component on first use. It only checks the static field and never searches the scene for
        /// an existing manager.
        /// </summary>
        public static EnemiesManager getInstance()
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("Enemies Manager");
                _instance = go.AddComponent<EnemiesManager>();
            }
            return _instance;
        }

        /// <summary>
        /// Inicializacion del manager
        /// </summary>
        /// <param name="level">Script Level</param>
        /// <param name="player">Posicion del player</param>
        /// <param name="camera">
        /// Es la posicion de la que saco la referencia de spawn.
        /// </param>
        public void initialize(Level level, GameObject player, GameObject camera, LevelData levelData)
        {
            Log.Dorrovex("<color=green>EnemiesManager.initialize()</color>");

            // The level is stored before the pool is built. EnemyDeathController.Awake reads
            // EnemiesManager.getInstance().level, and Awake can run during the Instantiate calls
            // that fill the death pool.
            _level = level;

            _playerGO = player;
            _cameraGO = camera;

            // This list must exist before beginEnemyWaves or deactivateEnemiesInScene run, because
            // both read it.
            _enemiesDeathEnabled = new List<GameObject>();

            getEnemiesPool(levelData.enemyPoolSize);

            // Replaces the default array. EnemyAppearPoints values index this array, so its order
            // has to match the enum.
            _enemyAppearPoints = _cameraGO.GetComponent<CameraDirector>().enemyAppearPoints;
        }

        /// <summary>
        /// Reuses a scene object named "Enemies Pool" if one exists; otherwise it instantiates the
        /// prefab from Resources and gives it that exact name so later lookups find it. In either
        /// case the pool is rebuilt from poolSize.
        /// </summary>
        private void getEnemiesPool(LevelData.PoolSize[] poolSize)
        {
            GameObject enemiesPool;
            enemiesPool = GameObject.Find("Enemies Pool");
            if (enemiesPool == null)
            {
                enemiesPool = (GameObject)Instantiate(Resources.Load("Prefabs/Enemies/Enemies Pool"));
                enemiesPool.name = "Enemies Pool";
            }

            _enemiesPoolManager = enemiesPool.GetComponent<EnemiesPoolManager>();

            _enemiesPoolManager.initialize(poolSize);
        }

        private void setNewEnemy(EnemyType type, int appearIndex, string parameterList)
        {
            // Returns null when every clone of this type is active. The enemy is then skipped and
            // the alive counter stays unchanged.
            GameObject enemy = _enemiesPoolManager.getEnemy(type); // Enemigo del pool del tipo solicitado
            if (enemy == null)
            {
                return;
            }

            enemy.transform.position = _enemyAppearPoints[appearIndex].transform.position;

            // Inicializo la data del enemigo con valores por defecto y envio sus parametros
            EnemyAppearPoints spawnPoint = (EnemyAppearPoints)appearIndex;
            // Left-side points spawn enemies facing right and right-side points spawn them facing
            // left. For example, appearIndex 3 (TOP_RIGHT) gives LEFT.
            EnemyData.Directions enemyInitialDirection = (
                (spawnPoint == EnemyAppearPoints.MIDDLE_LEFT) || (spawnPoint == EnemyAppearPoints.TOP_LEFT)
                ? EnemyData.Directions.RIGHT
                : EnemyData.Directions.LEFT);
            EnemyData data = getEnemyDataByType(type, enemyInitialDirection, parameterList);

            // Envio los parametros de estructura del enemigo a la entidad
            enemy.GetComponent<EnemyEntity>().initialize(data, _playerGO);

            // Counted only after a successful spawn, so a skipped enemy never holds back a
            // KILLED_ALL wave or the scene end.
            _enemiesInSceneCounter++;
        }

        public GameObject playerGO { get { return _playerGO; } }

        /// <summary>
        /// Datos por defecto declarados en el script del manager
        /// </summary>
        /// <param name="parameterList">La lista de parametros que el nivel enviara: El valor entregado aqui corresponde a la configuracion del nivel en el XML</param>
        private EnemyData getEnemyDataByType(EnemyType type, EnemyData.Directions initialDirection, string parameterList)
        {
            // parameterList is a comma-separated string. Only its first field is read, and that
            // field must parse as a bool or bool.Parse throws.
            string[] paramsSplitted = parameterList.Split(',');

            // The flag is negated: a first field of "true" gives isDefending false, and "false"
            // gives true.
            bool isDefending = !bool.Parse(paramsSplitted[0]);

            switch (type)
            {
                // All three fighter types get the same stats and differ only in the type passed
                // in. The id counter is post-incremented, so the first enemy built gets id 0.
                case EnemyType.BULL_FIGHTER_1:
                    return new EnemyData(
                                _enemyIdCounter++,
                                type,
                                60, //healthPoints
                                20.0f,    //attackDamage
                                10.0f,   //specialAttackDamage
                                2.0f,    //deathTime
                                5.0f,   //hurtingTime
                                10.0f,   //minDistanceToAttack
                                30.0f,    //maxDistanceStartToAttack
                                initialDirection,
                                15.0f,   //velocityX
                                2.0f,   //velocityY
                                8.5f,    //distanceDefenceTime
                                EnemyAttitude.AGGRESIVE,
                                EnemyPassiveStates.NONE,
                                EnemyAggresiveStates.CHASE,
                                isDefending
                                );
                case EnemyType.BULL_FIGHTER_2:
                    return new EnemyData(_enemyIdCounter++, type, 60, 20f, 10f, 2f, 5f, 10f, 30f, initialDirection, 15f, 2f, 8.5f, EnemyAttitude.AGGRESIVE, EnemyPassiveStates.NONE, EnemyAggresiveStates.CHASE, isDefending);
                case EnemyType.BULL_FIGHTER_3:
                    return new EnemyData(_enemyIdCounter++, type, 60, 20f, 10f, 2f, 5f, 10f, 30f, initialDirection, 15f, 2f, 8.5f, EnemyAttitude.AGGRESIVE, EnemyPassiveStates.NONE, EnemyAggresiveStates.CHASE, isDefending);
                // Any other type is logged and yields null.
                default:
                    Log.Dorrovex("<color=red>Error en el switch, opcion no contemplada.</color>");
                    return null;
            }
        }

        /// <summary>
        /// Moves the enemy back under its type's container but leaves it active.
        /// </summary>
        public void returnEnemyToPoolContainer(EnemyEntity entity)
        {
            _enemiesPoolManager.returnToPoolContainer(entity.gameObject, entity.enemyData.type);
        }

        /// <summary>
        /// Called when an enemy leaves play. The counter drops, the entity is finalized and
        /// deactivated back in the pool, and then the wave check runs so the next wave or the scene
        /// end can trigger.
        /// </summary>
        public void setEnemyInactive(EnemyEntity entity)
        {
            _enemiesInSceneCounter--;
            
            entity.finalize();
            _enemiesPoolManager.returnEnemy(entity.gameObject, entity.enemyData.type);

            iterateEnemyWaves();
        }

        /// <summary>
        /// The death object is taken from the pool by the enemy's type, placed at deathPosition and
        /// tracked so that beginEnemyWaves or deactivateEnemiesInScene can return it later. The
        /// enemy itself is not returned here; setEnemyInactive does that.
        /// </summary>
        public void setEnemyDeath(EnemyEntity entity, EnemyDeathType deathType, Vector3 deathPosition)
        {
            GameObject enemyDeath = _enemiesPoolManager.getEnemyDeath(entity.enemyData.type);
            enemyDeath.transform.position = deathPosition;
            enemyDeath.GetComponent<EnemyDeathController>().initialize(entity, deathType);

            _enemiesDeathEnabled.Add(enemyDeath);

            if (enemyDeathEvent != null)
            {
                // Listeners receive the EnemySensor on the dying enemy, not its EnemyEntity.
                enemyDeathEvent(entity.GetComponent<EnemySensor>());
            }

        }

        /// <summary>
        /// Fatality deaths are placed at the player's position instead of the enemy's.
        /// </summary>
        public void setEnemyFatalityDeath(EnemySensor sensor, EnemyDeathType deathType)
        {
            EnemyEntity entity = sensor.GetComponent<EnemyEntity>();
            setEnemyDeath(entity, deathType, _playerGO.transform.position);
        }
        
        /// <summary>
        /// The death object is finalized before it is deactivated, so its scale, velocity and
        /// corpse children are reset for reuse.
        /// </summary>
        private void setEnemyDeathInactive(GameObject enemyDeath, EnemyType enemyType)
        {
            enemyDeath.GetComponent<EnemyDeathController>().finalize();
            _enemiesPoolManager.returnEnemyDeath(enemyDeath, enemyType);
        }

        //_______________________________________________________________________________________________
        // OLEADAS

        public void beginEnemyWaves(List<EnemyWaveData> wavesData, Level.SceneType sceneType)
        {
            Log.Dorrovex("<color=red>Activada beginEnemyWaves()</color>");
            // Runs before the empty-waves check, so leftover death objects are cleared even when
            // this section has no waves.
            disablePreviousActivedEnemyDeaths();

            // With no waves, the index and counter keep their old values and nothing is scheduled.
            if ((wavesData == null) || (wavesData.Count == 0))
            {
                return;
            }

            _listWavesData = wavesData;
            _sceneType = sceneType;
            _waveIndex = 0;
            // Reset so the first KILLED_ALL wave sees zero enemies and is scheduled right away.
            _enemiesInSceneCounter = 0;

            // Example with waves [KILLED_ALL "1.5", KILLED_ALL "0"]: this call schedules wave 0 in
            // 1.5 s. Wave 0 spawns three enemies, so the counter is 3 and the index is 1. The
            // third setEnemyInactive brings the counter to 0 and schedules wave 1. Once wave 1's
            // enemies are gone, index 2 is past the last wave and the next scene trigger is
            // activated.
            iterateEnemyWaves();
        }

        private void disablePreviousActivedEnemyDeaths()
        {
            if (_enemiesDeathEnabled.Count == 0)
            {
                return;
            }

            EnemyType enemyType;
            GameObject enemyDeath;
            // Walks backwards because entries are removed from the list inside the loop.
            for (int i = _enemiesDeathEnabled.Count - 1; i >= 0; i--)
            {
                enemyDeath = _enemiesDeathEnabled[i];
                // The type is read from the controller because the pool needs it to take the
                // object back.
                enemyType = enemyDeath.GetComponent<EnemyDeathController>().enemyType;

                _enemiesDeathEnabled.Remove(enemyDeath);

                setEnemyDeathInactive(enemyDeath, enemyType);
            }
        }

        private void iterateEnemyWaves()
        {
            Log.Dorrovex("<color=red>Activada iterateEnemyWaves()</color>");

            // Checked first, so the trigger fires only when every wave has spawned and the alive
            // counter is at or below zero.
            if (verifyEnemyWavesEnd())
            {
                _level.activateNextSceneTrigger();
                return;
            }

            // All waves have spawned but enemies remain, so there is nothing to schedule.
            if (_waveIndex > _listWavesData.Count - 1)
            { 
                return;
            }

            switch (_listWavesData[_waveIndex].startCondition)
            {
                case EnemyWaveData.WaveStartCondition.KILLED_ALL:
                    if (_enemiesInSceneCounter == 0)
                    {
                        // startParameter is the delay in seconds. It is parsed with the invariant
                        // culture so "1.5" reads the same under any device locale.
                        float startTime = float.Parse(_listWavesData[_waveIndex].startParameter, CultureInfo.InvariantCulture);
                        // Invoke calls the method by its string name, so renaming
                        // setEnemiesAppearInWave breaks this without a compile error.
                        Invoke("setEnemiesAppearInWave", startTime);
                    }
                    break;
                case EnemyWaveData.WaveStartCondition.KILLED_ONE:
                    {
                        // The wave is scheduled by the first removal, or by the call from
                        // beginEnemyWaves; calls before it fires queue nothing more.
                        float startTime = float.Parse(_listWavesData[_waveIndex].startParameter, CultureInfo.InvariantCulture);
                        if (!IsInvoking("setEnemiesAppearInWave"))
                            Invoke("setEnemiesAppearInWave", startTime);
                    }
                    break;
                // No timer is set here, so a wave with this condition never starts from this
                // method.
                case EnemyWaveData.WaveStartCondition.EVENT_TRIGGER:
                    break;
                default:
                    Log.Dorrovex("<color=red>Error en el switch, opcion no contemplada.</color>");
                    break;
            }
        }

        /// <summary>
        /// Si ya no quedan oleadas por lanzar ni enemigos en escena, se retorna true
        /// </summary>
        /// <returns></returns>
        private bool verifyEnemyWavesEnd()
        {
            Log.Dorrovex("_waveIndex: " + _waveIndex + " - _enemiesInSceneCounter: " + _enemiesInSceneCounter + " - _listWavesData.Count: " + _listWavesData.Count);
            // Example: with 3 waves, _waveIndex 3 and 0 enemies returns true, while _waveIndex 3
            // and 1 enemy returns false.
            if ((_waveIndex > _listWavesData.Count - 1) && _enemiesInSceneCounter <= 0)
                return true;
            else
                return false;
        }

        private void setEnemiesAppearInWave()
        {
            Log.Dorrovex("<color=red>setEnemiesAppearInWave. INDEX: </color>" + _waveIndex);
            // Reads the wave at _waveIndex at the moment the Invoke fires, then spawns every entry
            // in it.
            List<EnemyAppearData> list = _listWavesData[_waveIndex].enemiesAppearData;
            EnemyType type;
            EnemyAppearPoints appearPoint;
            string parameters;

            for (int i = 0; i < list.Count; i++)
            {
                type = list[i].enemyType;
                appearPoint = list[i].appearPoint;
                parameters = list[i].parameterList;
                setNewEnemy(type, (int)appearPoint, parameters); // Cast para enviar int
            }

            // Advanced after the spawn loop, so a wave whose enemies all found the pool empty
            // still counts as spawned.
            _waveIndex++;
        }

        public EnemiesPoolManager enemiesPoolManager { get { return _enemiesPoolManager; } }
        public Level level { get { return _level; } }

        //_______________________________________________________________________________________________
        // DEACTIVATE

        public void deactivateEnemiesInScene()
        {
            // Enemigos (Solo los activos disponibles)
            List<GameObject> activeEnemies = _enemiesPoolManager.getActiveEnemies();
            EnemyEntity enemyEntity = null;
            // Each active enemy is finalized before it is deactivated so its entity state is
            // reset.
            for (int i = 0; i < activeEnemies.Count; i++)
            {
                enemyEntity = activeEnemies[i].GetComponent<EnemyEntity>();

                enemyEntity.finalize();
                _enemiesPoolManager.returnEnemy(enemyEntity.gameObject, enemyEntity.enemyData.type);
            }
            // Then every clone of every pooled type, active or not, is deactivated and put back
            // under its container.
            _enemiesPoolManager.returnAllEnemiesToPool();

            // Death objects are returned last.
            disablePreviousActivedEnemyDeaths();
        }
    }
}
