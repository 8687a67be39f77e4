/*
 * Drives one level as an ordered list of scenes read from level data. initialize wires the camera,
 * player, enemy, effects, tutorial and HUD managers, then activates scene 0. Each activated scene
 * sets its camera moves, effects, in-game events, player animations, checkpoint and player mode.
 * It then schedules the next scene by player x position, by timer or by an external trigger. A
 * player death replays the level from the last checkpoint scene, and the last scene arms the end
 * of level, which fades out and loads the next Unity level. The other public methods forward
 * combat calls to EnemyPlayerController.
 */
using System;
using LorriFen.BullJhonson.XMLReader;
using UnityEngine;
using System.Globalization;

namespace LorriFen.BullJhonson
{
	public class Level : MonoBehaviour
    {
    	#region CONSTANTES
    	/// <summary>
    	/// Read by checkNextIngameSceneActivation to start the following scene; LEVEL_START has no
    	/// case there and only reaches the logged default.
    	/// </summary>
    	public enum SceneStartCondition {
			LEVEL_START, PLAYER_POSITION, TIMER, TRIGGER_EVENT
		}

		public enum SceneType {
			TUTORIAL, FIGHT, PUZZLE, CINEMATIC, INTERLUDE
		}

		public enum PlayerAnimationStartCondition {
			IMMEDIATE, TIMER
		}
		
		public enum EventStartCondition {
			IMMEDIATE, PLAYER_POSITION, TIMER
		}

		public enum EndOfLevelStartCondition {
			PLAYER_POSITION, EVENT_TRIGGER
		}
    	#endregion

    	#region	VARIABLES PRIVADAS
    	private LevelManager _levelManager;
    	private EnemiesManager _enemiesManager;
    	private EnemyPlayerController _controller;
    	private CameraDirector _cameraDirector;
    	private EffectsManager _effectsManager;
    	private ObjectsManager _objectsManager;
    	private TutorialManager _tutorialManager;
    	private PlayerEnergyHUD _playerEnergyHUD;
    	private Player _player;

    	private LevelData _levelData;
    	private SceneData _currentScene;
		private SceneData _nextScene;
		/// <summary>
		/// After a scene activates, this points to the following scene, except in the last scene,
		/// where it stays on the current one.
		/// </summary>
		private int _sceneIndex;
		/// <summary>
		/// Where a death returns the player; set by updateCheckPoint, or to the start position with
		/// scene 0 when no scene has supplied one.
		/// </summary>
		private CheckPointData _lastCheckPoint;
    	#endregion

    	#region FUNCIONES DE UNITY	
		/// <summary>
		/// Always loads level index 0; initialize needs a non-null result because it reads the
		/// scene list straight away.
		/// </summary>
		void Start () {
			Log.Dorrovex("<color=green>Level Start()</color>");
    		_levelManager = LevelManager.getInstance();
			initialize(_levelManager.loadLevelData(0));
    	}

		private void test() {
			Debug.Log("Esto es una prueba");
		}
    	#endregion


		#region FUNCIONES PUBLICAS
    	public void initialize(LevelData levelData) {
			Log.Dorrovex("<color=green>Level Start()</color>");
    		_levelData = levelData;

    		_objectsManager = GetComponent<ObjectsManager>();

    		// Needs scene objects named Camera, Bull, Player Energy and Parallax. GameObject.Find
    		// returns null for a missing one, and the GetComponent call then throws.
    		_cameraDirector = GameObject.Find("Camera").GetComponent<CameraDirector>();

    		Player player = GameObject.Find("Bull").GetComponent<Player>();
    		player.init(this);
    		_player = player;
			_player.playerDeathEvent += restartPlayerToCheckPoint;
    		_cameraDirector.initialize(player.transform);

            // The controller fetches the EnemiesManager singleton for its death event itself, so
            // it can be built before _enemiesManager is assigned.
            _controller = new EnemyPlayerController(player, _enemiesManager);
            _enemiesManager = EnemiesManager.getInstance();
			_enemiesManager.initialize(this, player.gameObject, _cameraDirector.gameObject, _levelData);
    		
			// Each initialize call creates new Effects Manager and Tutorial Manager objects.
			_effectsManager = new GameObject("Effects Manager").AddComponent<EffectsManager>();
			_effectsManager.initialize(this, player.transform, _cameraDirector);

			_tutorialManager = new GameObject("Tutorial Manager").AddComponent<TutorialManager>();
			_tutorialManager.initialize(_levelData.listSceneData, _player.transform);

			_playerEnergyHUD = GameObject.Find("Player Energy").GetComponent<PlayerEnergyHUD>();
			_playerEnergyHUD.initialize(_player);

			GameObject.Find("Parallax").GetComponent<ParallaxController>().initialize(_cameraDirector.transform);

			_effectsManager.showFadeOutLevelStart();

			// Scene 0 is activated at once whatever its start condition. Activation runs
			// updateCheckPoint, so a checkpoint in scene 0 wins over the start-position default
			// below.
			_sceneIndex = 0;
    		activateNextIngameScene();
			// Until a scene with checkpoint data starts, a death puts the player back at the start.
			if (_lastCheckPoint == null)
				_lastCheckPoint = new CheckPointData(0, _player.transform.position, 0);
    	}

    	/// <summary>
    	/// Activates the scene at _sceneIndex, advances _sceneIndex and schedules the next scene;
    	/// in the last scene it arms the end of level instead. With three scenes, activating index
    	/// 2 leaves _sceneIndex at 2 and _nextScene null.
    	/// </summary>
    	private void activateNextIngameScene()
		{
			_currentScene = _levelData.listSceneData[_sceneIndex];
			
			Log.Dorrovex("<color=blue>currentScene: " + _currentScene.index + " - type: " + _currentScene.type + " - cameraMovements: " + _currentScene.cameraData.Count + "</color>");
			_cameraDirector.setSceneCameraMovements(_currentScene.cameraData);
			_effectsManager.setSceneEffects(_currentScene.effectsData);
			checkIngameEventsActivation();
			checkPlayerAnimationActivation();
			updateCheckPoint();
			// Runs before _sceneIndex advances, so the tutorial manager gets the current scene's
			// position.
			_tutorialManager.checkTutorialStartConditionInScene(_currentScene.type, _sceneIndex);
			
			switch (_currentScene.type)
			{
				// Only TUTORIAL and FIGHT scenes start enemy waves.
				case SceneType.TUTORIAL:
					_enemiesManager.beginEnemyWaves(_currentScene.enemyWavesData, _currentScene.type);
					_player.activeTutorialMode();
					break;
				case SceneType.FIGHT:
					_enemiesManager.beginEnemyWaves(_currentScene.enemyWavesData, _currentScene.type);
					_player.activeFigtherMode();
					break;
				case SceneType.PUZZLE:
					_player.activePuzzleMode();
					break;
				case SceneType.CINEMATIC:
					_player.activeCinematicMode();
					break;
				case SceneType.INTERLUDE:
					_player.activeInterludeMode();
					break;
				default:
					Log.Dorrovex("<color=red>Error en el switch, opcion no contemplada: </color>" + _currentScene.type);
					break;
			}
			
			// True while a later scene exists. The += inside the indexer advances _sceneIndex
			// before the read, so from 0 it reads index 1 and keeps 1.
			if (_sceneIndex + 1 <= _levelData.listSceneData.Count - 1)
			{
				_nextScene = _levelData.listSceneData[_sceneIndex += 1];
			}
			else
			{
				checkEndOfLevelActivation();
				_nextScene = null;
			}
			
			
			checkNextIngameSceneActivation();
		}

		/// <summary>
		/// TRIGGER_EVENT waits for activateNextSceneTrigger. The position wait is started by name
		/// because StopCoroutine(string) in restartPlayerToCheckPoint can stop only coroutines
		/// started that way.
		/// </summary>
		private void checkNextIngameSceneActivation()
		{
			if (_nextScene == null) {
				Log.Dorrovex("<color=blue>Level: No existen mas escenas en este nivel.</color>");
				return;
			}

			switch (_nextScene.startCondition)
			{
				case SceneStartCondition.PLAYER_POSITION:
					StartCoroutine("playerPositionSceneActivation");
					break;
				case SceneStartCondition.TIMER:
					// startParameter must parse as a float written with a dot or
					// float.Parse throws and the next scene never starts.
					var startTime = float.Parse(_nextScene.startParameter, CultureInfo.InvariantCulture);
					Invoke("activateNextIngameScene", startTime);
					break;
				case SceneStartCondition.TRIGGER_EVENT:
					break;
				default:
					Log.Dorrovex("<color=red>Opcion en el switch, opcion no contemplada: </color>" + _nextScene.startCondition);
					break;
			}
		}

		/// <summary>
		/// Polls at each frame end. The next scene starts once the player's world x reaches
		/// startParameter, so 12.5 starts it at x = 12.5 or more.
		/// </summary>
		private System.Collections.IEnumerator playerPositionSceneActivation()
		{
			Transform player = _player.transform;
			float beginScenePosition = float.Parse(_nextScene.startParameter, CultureInfo.InvariantCulture);
			
			WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
			while (player.position.x < beginScenePosition) {
				yield return waitForEndOfFrame;
			}
			
			activateNextIngameScene();
		}

		/// <summary>
		/// Valid only while a next scene exists, since _nextScene is null after the last scene. A
		/// next scene with any other start condition is only logged.
		/// </summary>
		public void activateNextSceneTrigger() {
			if (_nextScene.startCondition == SceneStartCondition.TRIGGER_EVENT) {
				activateNextIngameScene();
			} else {
				Debug.Log("<color=red>La presente escena no puede finalizarse mediante un evento, revise el XML del nivel.</color>");	
			}
		}

		public void playSound(string type)
		{
			Debug.Log("PlaySound type: " + type);
			_objectsManager.playSound(type);
		}

		/// <summary>
		/// Each event starts by its own condition; a condition outside the three cases is skipped
		/// without a log.
		/// </summary>
		private void checkIngameEventsActivation()
        {
			if (_currentScene.ingameEventsData.Count == 0) {
				return;
			}

			IngameEventData ingameEvent = null;
			for (int i = 0; i < _currentScene.ingameEventsData.Count; i++)
			{
				ingameEvent = _currentScene.ingameEventsData[i];
				switch (ingameEvent.startCondition)
				{
					case EventStartCondition.IMMEDIATE:
						startIngameEvent(ingameEvent);
						break;
					case EventStartCondition.TIMER:
						var startTime = float.Parse(ingameEvent.startParameter, CultureInfo.InvariantCulture);
						StartCoroutine(startIngameEventByTimer(ingameEvent, startTime));
						break;
					case EventStartCondition.PLAYER_POSITION:
						var startXPosition = float.Parse(ingameEvent.startParameter, CultureInfo.InvariantCulture);
						StartCoroutine(startIngameEventByPlayerPosition(ingameEvent, startXPosition));
						break;
				}
			}
		}

		private System.Collections.IEnumerator startIngameEventByTimer(IngameEventData ingameEvent, float startTime)
        {
			yield return new WaitForSeconds(startTime);
			startIngameEvent(ingameEvent);
		}

		/// <summary>
		/// Strict &lt;, so an x exactly at startPosition starts the event.
		/// </summary>
		private System.Collections.IEnumerator startIngameEventByPlayerPosition(IngameEventData ingameEvent, float startPosition) {
			WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
			while (_player.transform.position.x < startPosition) {
				yield return waitForEndOfFrame;
			}
			
			startIngameEvent(ingameEvent);
		}

		/// <summary>
		/// parameterList is comma-separated: entry 0 is the message sent on start and entry 1 the
		/// one sent on restart, so "a, b" sends a now and b after a death. SendMessage with default
		/// options logs an error when no component on ObjectsManager's object has that method.
		/// </summary>
		private void startIngameEvent(IngameEventData ingameEvent) {
			var action = ingameEvent.parameterList.Split(',')[0].Trim();
			_objectsManager.SendMessage(action);
		}

		private void restartIngameEvent(IngameEventData ingameEvent) {
			// Needs a second entry, or the [1] index throws.
			var action = ingameEvent.parameterList.Split(',')[1].Trim();
			_objectsManager.SendMessage(action);
		}

		/// <summary>
		/// IMMEDIATE plays the animation at activation. TIMER waits startParameter seconds in a
		/// coroutine that a death does not stop.
		/// </summary>
		private void checkPlayerAnimationActivation()
        {
			Log.Dorrovex("playerAnimations: " + _currentScene.playerAnimationData.Count);

			PlayerAnimationData playerAnimation = null;
			for (int i = 0; i < _currentScene.playerAnimationData.Count; i++)
			{
				playerAnimation = _currentScene.playerAnimationData[i];
				
				switch (playerAnimation.startCondition)
				{
					case PlayerAnimationStartCondition.IMMEDIATE:
						startPlayerAnimation(playerAnimation.animationName);
						break;
					case PlayerAnimationStartCondition.TIMER:
						var startTime = float.Parse(playerAnimation.startParameter, CultureInfo.InvariantCulture);
						StartCoroutine(startPlayerAnimationByTimer(playerAnimation.animationName, startTime));
						break;
					default:
						Log.Dorrovex("<color=red>Error en el switch, opcion no comtemplada: </color>" + playerAnimation.startParameter);
						break;
				}
			}
		}

		private System.Collections.IEnumerator startPlayerAnimationByTimer(string animationName, float startTime) {
			yield return new WaitForSeconds(startTime);
			startPlayerAnimation(animationName);
		}

		private void startPlayerAnimation(string animationName) {
			_player.playAnimationInScene(animationName);
		}

		/// <summary>
		/// Scenes without checkpoint data keep the stored checkpoint. A checkpoint with the same
		/// sceneIndex as the stored one is not taken again, so re-entering that scene after a death
		/// keeps the first registration.
		/// </summary>
		private void updateCheckPoint()
		{
			if (_currentScene.checkPointData != null)
			{
				//Guardo o actualizo el ultimo checkpoint
				if (_lastCheckPoint == null || (_lastCheckPoint.sceneIndex != _currentScene.checkPointData.sceneIndex))
				{
					_lastCheckPoint = _currentScene.checkPointData;
					Log.Dorrovex("<color=purple>Registrado nuevo checkpoint: sceneIndex: " + _lastCheckPoint.sceneIndex + "</color>");
				}
			}
		}

		/// <summary>
		/// Death sequence: fade at 1.5 s, move to checkpoint at 3 s, inputs back at 4.5 s. A next
		/// scene waiting on its position or timer is held back; event coroutines already running
		/// are not stopped.
		/// </summary>
		private void restartPlayerToCheckPoint() {
			Log.Dorrovex("restartPlayerToCheckPoint");
			StopCoroutine("playerPositionSceneActivation");
			CancelInvoke("activateNextIngameScene");
			Invoke("showFadeInOutInPlayerDeath", 1.5f);
			Invoke("putPlayerInCheckPoint", 3f);
			Invoke("enablePlayerMovements", 4.5f);
		}

		private void showFadeInOutInPlayerDeath() {
			_effectsManager.showFadeInOutInPlayerDeath();
		}

		/// <summary>
		/// Order matters here. restartSceneEvents reads _currentScene, the scene of death, before
		/// the checkpoint scene is re-activated, and re-activation also reschedules the scene after
		/// it. Dying in scene 5 with checkpoint sceneIndex 3 resets the events of scenes 3 to 5 and
		/// activates scene 3.
		/// </summary>
		private void putPlayerInCheckPoint() {
			Log.Dorrovex("putPlayerInCheckPoint");
			restartSceneEvents();

			_player.resetInCheckPoint();
			_playerEnergyHUD.updateEnergyBar();

			// sceneIndex is used as a list position here but compared with SceneData.index in
			// restartSceneEvents, so the two must agree.
			_sceneIndex = _lastCheckPoint.sceneIndex;
			_player.transform.position = _lastCheckPoint.position;
			SceneData scene = _levelData.listSceneData[_sceneIndex];
			// The checkpoint scene needs at least one camera entry.
			_cameraDirector.restartCameraToCheckPoint(_lastCheckPoint.position, scene.cameraData[0]);
			
			_enemiesManager.deactivateEnemiesInScene();

			// Empties the reach list and current grab so enemies from before the death are neither
			// hit nor grabbed.
			_controller.resetEnemy();
			activateNextIngameScene();
		}

		private void enablePlayerMovements() {
			_player.enableInputs(true);
		}

		private void restartSceneEvents()
		{
			Debug.Log("_currentScene: " + _currentScene.index + " - ingameEventsData: " + _currentScene.ingameEventsData.Count);
			SceneData scene;
			for (int i = 0; i < _levelData.listSceneData.Count; i++)
			{
				scene = _levelData.listSceneData[i];
				// Inclusive range over SceneData.index values; scenes without events are skipped.
				if (scene.index >= _lastCheckPoint.sceneIndex && scene.index <= _currentScene.index && scene.ingameEventsData.Count > 0)
				{
					for (int j = 0; j < scene.ingameEventsData.Count; j++)
					{
						restartIngameEvent(scene.ingameEventsData[j]);
					}
				}
			}
			
		}

		/// <summary>
		/// Called only from the last scene's activation. EVENT_TRIGGER arms nothing here, and a
		/// missing endOfLevel block is only logged.
		/// </summary>
		private void checkEndOfLevelActivation()
        {
			EndOfLevelData endLevelData = _currentScene.endOfLevelData;
			if (endLevelData == null) {
				Debug.Log("<color=red>Advertencia: La ultima escena del nivel no tiene datos del final del nivel (endOfLevel), revisar el XML.</color>");
				return;
			}

			switch (endLevelData.startCondition)
			{
				case EndOfLevelStartCondition.PLAYER_POSITION:
					float playerPosition = float.Parse(endLevelData.startParameter, CultureInfo.InvariantCulture);
					StartCoroutine(checkEndOfLevelByPlayerPosition(playerPosition));
					break;
				case EndOfLevelStartCondition.EVENT_TRIGGER:
					break;
				default:
					Log.Dorrovex("<color=red>Error en el switch, opcion no comtemplada: </color>" + endLevelData);
					break;
			}
		}

		private System.Collections.IEnumerator checkEndOfLevelByPlayerPosition(float playerPosition) {
			WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
			// Uses <=, so unlike the scene and event checks, the level ends only once x is
			// strictly past the value.
			while (_player.transform.position.x <= playerPosition) {
				yield return waitForEndOfFrame;
			}
			
			startEndOfLevel();
		}

		private void startEndOfLevel()
        {
			_effectsManager.showFadeInLevelEnd(launchNextLevel);
		}

		private void launchNextLevel()
		{
			// Application.LoadLevel loads by name, so nextLevelName must match a level in the
			// build settings.
			Application.LoadLevel(_currentScene.endOfLevelData.nextLevelName);
		}
		
    	public void addEnemy(EnemySensor enemyTemp)
    	{
    		_controller.addEnemy(enemyTemp);
    	}

    	public void removeEnemy(EnemySensor enemyTemp = null)
    	{
    		_controller.removeEnemy(enemyTemp);
    	}

		/// <summary>
		/// Passes the current grab, which may already be out of the reach list after a release or
		/// kill.
		/// </summary>
		public void setEnemyDeadByFatality(EnemyDeathType deathType) {
			_enemiesManager.setEnemyFatalityDeath(_controller.getCurrentEnemyGrapped(), deathType);	
		}
		
		public bool canGrab()
    	{
    		return _controller.canCatchEnemy();
    	}

    	public EnemySensor catchEnemy()
    	{
    		return _controller.catchEnemy();
    	}

    	public void idleEnemyGrab(Transform newParent)
    	{
    		_controller.idleEnemyGrab(newParent);
    	}

    	public void removeEnemyGrapped()
    	{
    		_controller.killEnemyByGrappling();
    	}

		public void releaseEnemyGrapped()
    	{
    		_controller.releaseFromGrab();
    	}

    	public void hitPlayerByReleaseGrab()
    	{
    		_player.hitPlayerByReleaseGrab();
    	}

    	public void playerHitByEnemy(int dmg)
    	{
    		_controller.playerHitByEnemy(dmg);
    	}
		
    	public void enemyHitByPlayer()
    	{
    		_controller.enemyHitByPlayer();
    	}

		public void enemyHitStrongByPlayer()
    	{
    		_controller.enemyHitStrongByPlayer();
			// The camera shake runs on every strong hit, even with no enemy in reach.
			_cameraDirector.startEartquakeEffect(0, 0.3f, 0.3f, 0.1f);
    	}

		public void enemyDashByPlayer() {
			_controller.enemyDashByPlayer();
		}

		public void dashFinalized()
    	{
    		_controller.dashFinalized();
    	}

    	public string getNameEnemyGrapped(string typeFatality)
    	{
    		return _controller.getNameEnemyGrapped(typeFatality);
    	}

		public void disableDestroyWall() {
			_objectsManager.disabledDestroyWall();
		}

		public void activeDestroyWall() {
			_objectsManager.enableDestroyWall();
		}

		public void startTutorialTipByEvent(int tutorialIndex) {
			Debug.Log("previo: _sceneIndex: " + _sceneIndex);
			// The current scene's position in the list; _sceneIndex already points past it, except
			// in the last scene.
			_tutorialManager.startTutorialTipByEvent(_levelData.listSceneData.IndexOf(_currentScene), tutorialIndex);
		}
		#endregion
	}
}
