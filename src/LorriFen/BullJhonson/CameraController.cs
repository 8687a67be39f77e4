/*
 * Drives an orthographic camera in 2D. It either follows a target anywhere (travelling) or follows
 * it inside a horizontal window fixed when following starts (panning), and it also provides shake
 * and screen-fade effects. changeMovementType stops any running movement coroutine. When a
 * transition speed is set, it first eases zoom and position toward the new target, then starts
 * following. initialize must run before any movement, because it fetches the Camera and the
 * CameraDirector used for bound resets and the fade material.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace LorriFen.BullJhonson
{
/// <summary>
/// Settings for one camera mode; the constructor sets the three panning fields to zero, so panning
/// needs them assigned afterwards.
/// </summary>
public struct CameraMovementInfo
{
	public CameraController.CameraMovement type;//Travelling or Panning 
	public Transform targetObject;				//Player or CaMerar
	public float size;							//For camera 
	public float height;						//Height of the camera in reference to the player
	public float transitionSpeed;				//Speed of transition between camera movements
	
	/// <summary>
	/// X that the transition aims at in panning mode; leftPanning and rightPanning are distances
	/// from the camera's x when panning begins.
	/// </summary>
	public float panningCenterPosition;			
	public float leftPanning;
	public float rightPanning;

	public CameraMovementInfo(CameraController.CameraMovement mt, Transform to, float cs, float ch, float ts)
	{
		type = mt;
		targetObject = to;
		size = cs;
		height = ch;
		transitionSpeed = ts;
		
		panningCenterPosition = 0;
		leftPanning = 0;
		rightPanning = 0;
	}
}

public class CameraController : MonoBehaviour
{
	public enum CameraMovement{NONE, TRAVELLING, PANNING}
	
	public float globalUpBound;
	public float globalDownBound;
	public float globalLeftBound;
	public float globalRightBound;
	
	private Camera _camera;
	private CameraDirector _director;
	private CameraMovementInfo _movementInfo;
	private Transform _targetObject;
	
	/// <summary>
	/// Half the view size in world units, refreshed from orthographicSize and aspect before each
	/// global clamp.
	/// </summary>
	private float _cameraHalfWidth;
	private float _cameraHalfHeight;

	
	private float _cameraAltitude;
	/// <summary>
	/// Below this distance the follow coroutines leave the camera where it is for that frame.
	/// </summary>
	private float _deltaPosition = 0.05f;
	
	
	void Awake()
	{
		Log.Dorrovex("<color=green>CameraController.Awake()</color>");
	}
	
	public void initialize()
	{
		Log.Dorrovex("<color=green>CameraController.initialize()</color>");

		_camera = GetComponent<Camera>();
		_director = GetComponent<CameraDirector>();
	}
	
	/// <summary>
	/// A transitionSpeed of zero switches mode at once; otherwise the transition coroutine starts
	/// the follow mode itself when it finishes. StopCoroutine with a name only stops coroutines
	/// started with that name string, so every coroutine here is started by name.
	/// </summary>
	public void changeMovementType(CameraMovementInfo movementInfo)
	{
		Log.Dorrovex("<color=red>changeMovementType: </color>" + movementInfo.type.ToString());
		
		_movementInfo = movementInfo;
		_targetObject = movementInfo.targetObject;
		
		_cameraAltitude = movementInfo.height;
		
		StopCoroutine("transitionMovement");
		StopCoroutine("travellingMovement");
		StopCoroutine("panningMovement");
		
		if(_movementInfo.transitionSpeed == 0.0f)
			activateCameraMovement();
		else
			StartCoroutine("transitionMovement");
	}
	
	/// <summary>
	/// Lerp with factor speed times deltaTime closes a fixed share of the remaining gap each frame
	/// and never lands exactly, so the 0.2 thresholds snap to the target. Example: size 5 moving
	/// toward 3 at speed 2 and 60 fps closes about 3.3% of the gap per frame until within 0.2, then
	/// becomes exactly 3.
	/// </summary>
	private IEnumerator transitionMovement()
	{
		float targetSize = _movementInfo.size;
		float transitionSpeed = _movementInfo.transitionSpeed;
		WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
		
		bool zoomTransitionCompleted = false;
		bool positionTransitionCompleted = false;
		
		Vector3 targetPosition = getTransitionTargePosition();

		while(!zoomTransitionCompleted || !positionTransitionCompleted)
		{
			//Causes a Zoom effect for camera (increases or decreases the size of determined object)
			if(!zoomTransitionCompleted)
			{
				if(Mathf.Abs(_camera.orthographicSize - targetSize) > 0.2f)	//Validation for zoom
					_camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, targetSize, transitionSpeed * Time.deltaTime);
				else
				{
					_camera.orthographicSize = targetSize;
					zoomTransitionCompleted = true;
				}
			}
			
			if(!positionTransitionCompleted)
			{
				// The target is refetched without height after each step, so the height is added
				// again on every pass. It is kept within the global bounds, so a target near or
				// beyond them is still reached.
				targetPosition.y += _cameraAltitude;
				targetPosition.z = transform.position.z;
				targetPosition = rectifyGlobalCameraBounds(targetPosition);
				
				if(Vector3.Distance(transform.position, targetPosition) > 0.2f)
				{
					targetPosition = Vector3.Lerp(transform.position, targetPosition, transitionSpeed * Time.deltaTime);
					transform.position = rectifyGlobalCameraBounds(targetPosition);
					targetPosition = getTransitionTargePosition();
				}
				else
				{
					transform.position = targetPosition;
					positionTransitionCompleted = true;
				}
			}
			
			Log.Dorrovex("En transicion...");
			// Called on every transition frame, after the position has changed.
			_director.resetCameraBoundPosition();
			yield return waitForEndOfFrame;
		}
		
		activateCameraMovement();
	}
	
	/// <summary>
	/// Travelling aims at the target itself; panning aims at the configured center x at the
	/// target's height. Any other type logs and returns the origin.
	/// </summary>
	private Vector3 getTransitionTargePosition()
	{
		switch(_movementInfo.type)
		{
			case CameraMovement.TRAVELLING:
				return _targetObject.position;
			
			case CameraMovement.PANNING:
				return new Vector3(_movementInfo.panningCenterPosition, _targetObject.position.y, transform.position.z);
		}
		
		Log.Dorrovex("<color=red>Error en el switch, opcion no contemplada.</color>");
		return Vector3.zero;
	}
	
	/// <summary>
	/// Panning first resets the director's enemy appearance point and camera bound; NONE only logs.
	/// </summary>
	private void activateCameraMovement()
	{
		Log.Dorrovex("activateCameraMovement");
		switch(_movementInfo.type)
		{
			case CameraMovement.TRAVELLING:
				StartCoroutine("travellingMovement");
				break;
				
			case CameraMovement.PANNING:
				_director.resetEnemiesAppearPointPosition();
				_director.resetCameraBoundPosition();
				StartCoroutine("panningMovement");
				break;
			
			default:
				Log.Dorrovex("<color=red>Error en el switch, opcion no contemplada.</color>");
				break;
		}
	}
	
	/// <summary>
	/// Runs until changeMovementType stops it. Each frame closes 5 times deltaTime of the gap to
	/// the target raised by the altitude, about 8% at 60 fps, clamped to the global bounds. The
	/// target is read after the move, so the camera trails it by a frame.
	/// </summary>
	private IEnumerator travellingMovement()
	{
		
		Vector3 targetPosition = _targetObject.position;
		targetPosition.y += _cameraAltitude;
	 	targetPosition.z = transform.position.z;

		WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
		
		while(true)
		{
			if(Vector3.Distance(transform.position, targetPosition) > _deltaPosition)
			{
				Vector3 newPosition = Vector3.Lerp (transform.position,targetPosition,5*Time.deltaTime);
				newPosition = rectifyGlobalCameraBounds(newPosition);
				transform.position = newPosition;
			}
			
			targetPosition = _targetObject.position;
			targetPosition.y += _cameraAltitude;
			targetPosition.z = transform.position.z;
			yield return waitForEndOfFrame;
		}
	}
	
	/// <summary>
	/// The window is fixed once from the camera's x at start: x 10 with leftPanning 3 and
	/// rightPanning 4 keeps the camera center between 7 and 14. Vertical clamping reuses the half
	/// height cached by the last global clamp.
	/// </summary>
	private IEnumerator panningMovement()
	{
		Vector3 targetPosition = _targetObject.position;
		targetPosition.y += _cameraAltitude;
		targetPosition.z = transform.position.z;
		
		float localLeftBound = transform.position.x - _movementInfo.leftPanning;
		float localRightBound = transform.position.x + _movementInfo.rightPanning;
		
		WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
		
		while(true)
		{
			if(Vector3.Distance(transform.position, targetPosition) > _deltaPosition)
			{
				Vector3 newPosition = Vector3.Lerp (transform.position,targetPosition,5*Time.deltaTime);
				newPosition = rectifyLocalCameraBounds(newPosition, localLeftBound, localRightBound);
				transform.position = newPosition;
			}
			
			targetPosition = _targetObject.position;
			targetPosition.y += _cameraAltitude;
			targetPosition.z = transform.position.z;
			yield return waitForEndOfFrame;
		}
	}


	public void startEartquakeEffect(float horizontalMagnitude, float verticalMagnitude, float duration, float frecuency)
	{
		StartCoroutine(earthquakeMovement(horizontalMagnitude, verticalMagnitude, duration, frecuency));
	}
	
	/// <summary>
	/// The vertical offset flips sign every half period; the horizontal offset flips at most once
	/// per full period and starts on the first step. Example: period 0.2 waits 0.1 s per step, so y
	/// alternates each step and x every other step. At the end the start position is written back,
	/// replacing any follow movement made during the shake.
	/// </summary>
	private IEnumerator earthquakeMovement(float horizontalMagnitude, float verticalMagnitude, float duration, float shakePeriod)
	{
		WaitForSeconds waitForSeconds = new WaitForSeconds(shakePeriod/2);
		
		Vector3 initialPosition = transform.position;
		float endTime = Time.time + duration;

		int directionX = 1;
		int directionY = 1;
		Vector3 translation = initialPosition;

		float nextHorizontalShakeTime = 0;
		while(Time.time < endTime)
		{
			translation.y = initialPosition.y + verticalMagnitude * directionY;
			directionY *= -1;
			
			if(Time.time > nextHorizontalShakeTime)
			{
				nextHorizontalShakeTime = Time.time + shakePeriod;
				translation.x = initialPosition.x + horizontalMagnitude * directionX;
				directionX *= -1;
			}
			
			transform.position = translation;
			
			yield return waitForSeconds;
		}

		transform.position = initialPosition;
	}



	/// <summary>
	/// Fades the alpha of the director's fadeScreen material from the start colour to the end
	/// colour.
	/// </summary>
	public void startFadeTransition(Color startColor, Color endColor, float fadeSpeed, Action fadeCompletedHandler = null)
	{
		StartCoroutine(fadeTransition(startColor, endColor, fadeSpeed, fadeCompletedHandler));
	}
	
	public void startFadeInOutTransition(Color fadeColor, Color clearColor, float fadeInSpeed, float timeInColor, float fadeOutSpeed, Action fadeCompletedHandler = null)
	{
		StartCoroutine(fadeInOutTransition(fadeColor, clearColor, fadeInSpeed, timeInColor, fadeOutSpeed, fadeCompletedHandler));
	}
	
	/// <summary>
	/// Fades in from clearColor to fadeColor, holds for timeInColor seconds, then fades back out;
	/// only the final fade calls the handler.
	/// </summary>
	private IEnumerator fadeInOutTransition(Color fadeColor, Color clearColor, float fadeInSpeed, float timeInColor, float fadeOutSpeed, Action fadeCompletedHandler)
	{
		WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
		yield return StartCoroutine(fadeTransition(clearColor, fadeColor, fadeInSpeed));
		
		yield return new WaitForSeconds(timeInColor);
		
		yield return StartCoroutine(fadeTransition(fadeColor, clearColor, fadeOutSpeed, fadeCompletedHandler));
	}
	
	/// <summary>
	/// Only alpha is interpolated; RGB stays at startColor until the final assignment sets the
	/// whole endColor. Example: speed 3 at 60 fps closes 5% of the remaining alpha gap per frame
	/// until within 0.01. With fadeSpeed 0 the alpha never moves and the loop does not end.
	/// </summary>
	private IEnumerator fadeTransition(Color startColor, Color endColor, float fadeSpeed, Action fadeCompletedHandler = null)
	{
		Vector4 actualVector = startColor;
		Vector4 endVector = endColor;
		
		Material fadeScreen = _director.fadeScreen;
		fadeScreen.color = startColor;
		
		WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
		while(Mathf.Abs(fadeScreen.color.a - endColor.a) > 0.01f)
		{
			actualVector.w = Mathf.Lerp(fadeScreen.color.a, endColor.a, fadeSpeed * Time.deltaTime);
			fadeScreen.color = actualVector;
			yield return waitForEndOfFrame;
		}
		
		fadeScreen.color = endColor;
		
		if(fadeCompletedHandler != null)
			fadeCompletedHandler();
	}


	/// <summary>
	/// Keeps the view edges, not the center, inside the bounds: with left bound 0 and half width 8,
	/// any x below 8 becomes 8.
	/// </summary>
	private Vector3 rectifyGlobalCameraBounds(Vector3 newPosition)
	{
		updateCameraDimentions();
		
		//Validacion de los limites horizontales (globales)
		if(newPosition.x - _cameraHalfWidth < globalLeftBound)
			newPosition.x = globalLeftBound + _cameraHalfWidth;
		else if(newPosition.x + _cameraHalfWidth > globalRightBound)
			newPosition.x = globalRightBound - _cameraHalfWidth;
			
		newPosition = rectifyVerticalCameraBounds(newPosition);							
			
		return newPosition;
	}
	
	/// <summary>
	/// Unlike the global clamp, this limits the camera center rather than its edges, and it does
	/// not refresh the view size.
	/// </summary>
	private Vector3 rectifyLocalCameraBounds(Vector3 newPosition, float localLeftBound, float localRightBound)
	{
		//Validacion de los limites horizontales (locales)
		if(newPosition.x < localLeftBound)
			newPosition.x = localLeftBound;
		else if(newPosition.x > localRightBound)
			newPosition.x = localRightBound;
		
		newPosition = rectifyVerticalCameraBounds(newPosition);	
			
		return newPosition;
	}
	
	/// <summary>
	/// Uses whatever half height was last cached by updateCameraDimentions.
	/// </summary>
	private Vector3 rectifyVerticalCameraBounds(Vector3 newPosition)
	{
		if(newPosition.y - _cameraHalfHeight < globalDownBound)
			newPosition.y = globalDownBound + _cameraHalfHeight;
		else if(newPosition.y + _cameraHalfHeight > globalUpBound)
			newPosition.y = globalUpBound - _cameraHalfHeight;
			
		return newPosition;
	}
	
	/// <summary>
	/// For an orthographic camera, orthographicSize is half the view height, and the half width
	/// follows from the aspect: size 5 at 16:9 gives about 8.9.
	/// </summary>
	private void updateCameraDimentions()
	{
		_cameraHalfHeight = _camera.orthographicSize;
		_cameraHalfWidth = _cameraHalfHeight * _camera.aspect;
	}
}
}
