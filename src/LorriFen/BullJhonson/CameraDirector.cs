/*
 * Builds the camera's child objects when initialize is given the player: two edge colliders, enemy
 * appear points placed around the view, and a fade screen. It then forwards scripted camera
 * movements to the CameraController, either at once or after a timer. Each entry in the scene list
 * becomes a CameraMovementInfo whose target is the player or a named object in a targets
 * container. The edge colliders are switched on only for panning moves and are placed at the
 * view's edges. The three fade starters share one stored completion callback, which the controller
 * triggers through fadeEffectCompleted. initialize must run before any other method, because they
 * all rely on the camera, the controller and the created children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LorriFen.BullJhonson.XMLReader;
using System.Globalization;

namespace LorriFen.BullJhonson
{
	public class CameraDirector : MonoBehaviour {

		#region [SECTION] FIELDS

		/// <summary>
		/// IMMEDIATE starts the move while the list is being read; TIMER waits the number of
		/// seconds parsed from the entry's startParameter.
		/// </summary>
		public enum CameraStartCondition {
			IMMEDIATE,
			TIMER
		}

		// Private ////////////////////////////////
		private const string FADE_SCREEN_PATH = "Prefabs/Camera/fade_screen";
		private const string BOUND_MATERIAL = "Materials/FrictionlessMaterial";

		private CameraController _cameraController;
		private Transform _playerTarget;
		private Transform _cameraTargetsContainer;
		private GameObject _leftBound;
		private GameObject _rightBound;
		/// <summary>
		/// One slot per EnemiesManager.EnemyAppearPoints value, indexed by the enum's integer
		/// value.
		/// </summary>
		private GameObject[] _enemyAppearPoints = new GameObject[(int)EnemiesManager.EnemyAppearPoints.Length];
		private GameObject _fadeScreen;
		/// <summary>
		/// A single slot shared by all fade starters, so starting a new fade before the last one
		/// ends replaces the earlier callback.
		/// </summary>
		private Action _onCompletedFade;
		private Camera _camera;
		private List<CameraData> _sceneCameraMovements;

		#endregion ///////////////////////////////


		#region [SECTION] PROPERTIES

		/// Public /////////////////////////////////
		public GameObject[] enemyAppearPoints
		{
			get { return _enemyAppearPoints; }
		}

		/// <summary>
		/// Valid only after initialize has created the fade screen.
		/// </summary>
		public Material fadeScreen
		{
			get { return this._fadeScreen.GetComponent<Renderer>().material; }
		}

		#endregion ///////////////////////////////


		#region [SECTION] CORE

		private void Awake()
		{
			Log.Armando("<color=green>CameraController.Awake()</color>");
		}


		public void initialize(Transform player)
		{
			Log.Armando("<color=green>CameraDirector.initialize()</color>");

			this._playerTarget = player;

			// A container that already exists in the scene is reused, which lets targets placed
			// there be found by getCameraTarget. A newly created container is empty, so only
			// "Bull" can resolve until children are added to it.
			GameObject targetsContainer = GameObject.Find("Camera Targets Container");
			if (targetsContainer == null)
			{
				targetsContainer = new GameObject("Camera Targets Container");
			}
			this._cameraTargetsContainer = targetsContainer.transform;

			// The camera must be fetched before the bounds and appear points are created, because
			// their positions come from its orthographic size and aspect.
			this._camera = GetComponent<Camera>();
			this.createCameraBounds();
			this.createEnemyAppearPoints();
			this.createFadeScreen();

			this._sceneCameraMovements = new List<CameraData>();
			this._cameraController = GetComponent<CameraController>();
			this._cameraController.initialize();
		}


		private void createCameraBounds()
		{
			// Each bound is a 1-by-50 box with a frictionless shared material. Both start at the
			// camera's local origin until resetCameraBoundPosition places them.
			Vector2 boundSize = new Vector2(1f, 50f);
			PhysicsMaterial2D frictionlessMaterial = Resources.Load<PhysicsMaterial2D>(BOUND_MATERIAL);

			this._leftBound = new GameObject("Left Bound");
			this._leftBound.transform.parent = transform;
			this._leftBound.layer = 15;
			BoxCollider2D boxCollider = this._leftBound.AddComponent<BoxCollider2D>();
			boxCollider.size = boundSize;
			boxCollider.sharedMaterial = frictionlessMaterial;

			this._rightBound = new GameObject("Rigth Bound");
			this._rightBound.transform.parent = transform;
			this._rightBound.layer = 15;
			boxCollider = this._rightBound.AddComponent<BoxCollider2D>();
			boxCollider.size = boundSize;
			boxCollider.sharedMaterial = frictionlessMaterial;
		}


		private void createEnemyAppearPoints()
		{
			for (int i = 0; i < (int)EnemiesManager.EnemyAppearPoints.Length; i++)
			{
				// The object name comes from the lower-cased enum name, so MIDDLE_LEFT gives
				// "EnemyRespawn middle_left".
				string appearPointName = ((EnemiesManager.EnemyAppearPoints)i).ToString().ToLower();
				this._enemyAppearPoints[i] = new GameObject("EnemyRespawn " + appearPointName);
				this._enemyAppearPoints[i].transform.parent = transform;
				// The points are children of the camera, so they follow it; their local positions
				// need refreshing only when the view size changes.
				this._enemyAppearPoints[i].transform.localPosition = this.getAppearPointPosition((EnemiesManager.EnemyAppearPoints)i);
			}
		}


		private void createFadeScreen()
		{
			this._fadeScreen = Instantiate(Resources.Load(FADE_SCREEN_PATH)) as GameObject;
			this._fadeScreen.name = "Fade Screen";

			// Parented at the camera's local origin so the screen covers the view wherever the
			// camera moves.
			this._fadeScreen.transform.parent = gameObject.transform;
			this._fadeScreen.transform.localPosition = Vector3.zero;
		}


		public void setSceneCameraMovements(List<CameraData> cameraMovements)
		{
			// The list is stored as given, not copied.
			this._sceneCameraMovements = cameraMovements;

			// Crear todos los movimientos de camara que estan en la lista
			CameraData cameraData = null;
			for (int i = 0; i < this._sceneCameraMovements.Count; i++)
			{
				cameraData = this._sceneCameraMovements[i];
				switch (cameraData.startCondition)
				{
					case CameraStartCondition.IMMEDIATE:
						Log.Armando("IMMEDIATE");
						this.activateCameraMovement(cameraData.movementType, cameraData.targetObjectName, cameraData.size, cameraData.height, cameraData.transitionSpeed, cameraData.parameterList);
						break;
					case CameraStartCondition.TIMER:
						Log.Armando("TIMER");
						// Parsed with the invariant culture, so "1.5" means 1.5 seconds in any
						// locale. Text that cannot be parsed throws, and the rest of the list is
						// then left unprocessed.
						float startTime = float.Parse(cameraData.startParameter, CultureInfo.InvariantCulture);
						StartCoroutine(this.startCameraMovementByTimer(cameraData, startTime));
						break;
					default:
						Log.Armando("<color=red>Error en el switch, opcion no contemplada: </color>" + cameraData.startCondition.ToString());
						break;
				}
			}
		}


		private IEnumerator startCameraMovementByTimer(CameraData camera, float startTime)
		{
			yield return new WaitForSeconds(startTime);
			this.activateCameraMovement(camera.movementType, camera.targetObjectName, camera.size, camera.height, camera.transitionSpeed, camera.parameterList);
		}


		private void activateCameraMovement(CameraController.CameraMovement movementType, string targetName, float size, float height, float transitionSpeed, string parameterList)
		{
			Log.Armando("activateCameraMovement");

			// Encontrar el objetivo del movimiento de la camara
			Transform cameraTarget;
			// The name "Bull" is reserved for the player transform. Other names are looked up in
			// the targets container, and a name that is not found yields a null target.
			if (targetName == "Bull")
			{
				cameraTarget = this._playerTarget;
			}
			else
			{
				cameraTarget = this.getCameraTarget(targetName);
			}

			CameraMovementInfo newMovementData = new CameraMovementInfo(movementType, cameraTarget, size, height, transitionSpeed);
			switch (newMovementData.type)
			{
				case CameraController.CameraMovement.TRAVELLING:
					// Travelling moves turn the edge colliders off.
					this.activatePlayerBounds(false);
					break;
				case CameraController.CameraMovement.PANNING:
					// Expects at least three comma-separated numbers: the centre, then the left
					// and right panning values. For example, "0,-5,5" sets the centre to 0, left
					// to -5 and right to 5; fewer than three parts throws.
					string[] aux = parameterList.Split(',');
					newMovementData.panningCenterPosition = float.Parse(aux[0], CultureInfo.InvariantCulture);
					newMovementData.leftPanning = float.Parse(aux[1], CultureInfo.InvariantCulture);
					newMovementData.rightPanning = float.Parse(aux[2], CultureInfo.InvariantCulture);
					this.activatePlayerBounds(true);
					break;
				default:
					Log.Armando("<color=red>Error en el switch, opcion no contemplada: </color>" + newMovementData.type.ToString());
					break;
			}

			// Mover la camara con este nuevo movimiento
			this._cameraController.changeMovementType(newMovementData);
		}


		public void startEartquakeEffect(float horizontalMagnitude, float verticalMagnitude, float duration, float frecuency)
		{
			this._cameraController.startEartquakeEffect(horizontalMagnitude, verticalMagnitude, duration, frecuency);
		}


		/// <summary>
		/// Searches only direct children, and the first child with a matching name wins.
		/// </summary>
		private Transform getCameraTarget(string targetName)
		{
			// Revisar todos los hijos del target container
			for (int i = 0; i < this._cameraTargetsContainer.childCount; i++)
			{
				if (this._cameraTargetsContainer.GetChild(i).name == targetName)
				{
					return this._cameraTargetsContainer.GetChild(i);
				}
			}

			// Si no se encontro el target entonces mandar un error
			Debug.Log("<color=red>Error, el Camera Target no fue encontrado.</color>");
			return null;
		}
		
		#endregion ///////////////////////////////


		#region [SECTION] BOUNDS

		private void activatePlayerBounds(bool option)
		{
			if (option)
			{
				// The bounds are repositioned before being enabled, so they appear at the current
				// view edges.
				this.resetCameraBoundPosition();
			}

			this._leftBound.SetActive(option);
			this._rightBound.SetActive(option);
		}


		public void resetCameraBoundPosition()
		{
			// The half-width of the view is orthographicSize × aspect. For example, a size of 5
			// and an aspect of about 1.78 place the bounds at roughly ±8.9 from the camera.
			this._leftBound.transform.localPosition = new Vector3(-this._camera.orthographicSize * this._camera.aspect, 0f, 0f);
			this._rightBound.transform.localPosition = new Vector3(this._camera.orthographicSize * this._camera.aspect, 0f, 0f);
		}

		#endregion ///////////////////////////////


		#region [SECTION] ENEMY APPEAR POINTS

		public void resetEnemiesAppearPointPosition()
		{
			Log.Armando("<color=purple>resetEnemiesAppearPointPosition()</color>");
			// Recomputed from the current camera size and aspect, since the points are created
			// only once.
			for (int i = 0; i < (int)EnemiesManager.EnemyAppearPoints.Length; i++)
			{
				this._enemyAppearPoints[i].transform.localPosition = this.getAppearPointPosition((EnemiesManager.EnemyAppearPoints)i);
			}
		}


		/// <summary>
		/// Positions are relative to the camera. The middle points sit 2.5 beyond the left or right
		/// edge at the vertical centre; the top points sit at ± half of the half-width and 2.5
		/// above the top edge. With size 5 and aspect 2, MIDDLE_LEFT is (-12.5, 0) and TOP_RIGHT is
		/// (5, 7.5). Any other value returns the camera's centre.
		/// </summary>
		private Vector3 getAppearPointPosition(EnemiesManager.EnemyAppearPoints position)
		{
			float height = this._camera.orthographicSize;
			float width = this._camera.aspect * height;
			float offset = 2.5f;

			switch (position)
			{
				case EnemiesManager.EnemyAppearPoints.MIDDLE_LEFT:
					return new Vector3(-width - offset, 0f, 0f);
				case EnemiesManager.EnemyAppearPoints.MIDDLE_RIGHT:
					return new Vector3(width + offset, 0f, 0f);
				case EnemiesManager.EnemyAppearPoints.TOP_LEFT:
					return new Vector3(-width / 2f, height + offset, 0f);
				case EnemiesManager.EnemyAppearPoints.TOP_RIGHT:
					return new Vector3(width / 2f, height + offset, 0f);
				default:
					return Vector3.zero;
			}
		}

		#endregion ///////////////////////////////


		#region [SECTION] CHECKPOINT

		public void restartCameraToCheckPoint(Vector2 checkPointPosition, CameraData cameraData)
		{
			Log.Armando("restartCameraToCheckPoint");
			// The checkpoint position is raised by the move's height so the camera frames it the
			// way the scripted move would; the parameter is a copy, so the caller's value stays
			// the same. The camera keeps its depth.
			checkPointPosition.y += cameraData.height;
			this._camera.transform.position = new Vector3(checkPointPosition.x, checkPointPosition.y, this._camera.transform.position.z);
			this._camera.orthographicSize = cameraData.size;
		}

		#endregion ///////////////////////////////


		#region [SECTION] FADSCREEN EFFECTS

		public void startFadeInEffect(Color endColor, float fadeSpeed, Action onCompletedFade)
		{
			// Fade in goes from transparent to the given colour.
			Color startColor = Color.clear;
			this._onCompletedFade = onCompletedFade;
			this._cameraController.startFadeTransition(startColor, endColor, fadeSpeed, this.fadeEffectCompleted);
		}


		public void startFadeOutEffect(Color startColor, float fadeSpeed, Action onCompletedFade)
		{
			// Fade out goes from the given colour to transparent.
			Color endColor = Color.clear;
			this._onCompletedFade = onCompletedFade;
			this._cameraController.startFadeTransition(startColor, endColor, fadeSpeed, this.fadeEffectCompleted);
		}


		public void startFadeInOutEffect(Color fadeColor, float fadeInSpeed, float timeInColor, float fadeOutSpeed, Action onCompletedFade)
		{
			Color startColor = Color.clear;
			this._onCompletedFade = onCompletedFade;
			this._cameraController.startFadeInOutTransition(fadeColor, startColor, fadeInSpeed, timeInColor, fadeOutSpeed, this.fadeEffectCompleted);
		}

		
		/// <summary>
		/// Given to the controller as the completion action for all three fades; it relays to
		/// whatever callback is stored at that moment.
		/// </summary>
		private void fadeEffectCompleted()
		{
			Log.Armando("<color=purple>SE COMPLETO EL EFECTO DE FADE</color>");
			// The callback is cleared before it runs, so each fade calls its callback once at most
			// and a fade the callback starts keeps its own.
			if (this._onCompletedFade != null)
			{
				Action onCompletedFade = this._onCompletedFade;
				this._onCompletedFade = null;
				onCompletedFade.Invoke();
			}
		}


		#endregion ///////////////////////////////
	}
}
