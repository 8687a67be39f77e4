/*
 * Schedules a scene's list of EffectData entries and hands each effect to the camera director or
 * the level once its start condition is met. setSceneEffects cancels pending waits, stores the new
 * list and starts one coroutine per entry, which waits on a timer or on the player's x position
 * and then calls startEffect. startEffect splits the comma-separated parameter string and parses
 * its fields by position. initialize must run first, since the position check and startEffect use
 * the stored player, level and camera director.
 */
using System;
using System.Collections.Generic;
using LorriFen.BullJhonson.XMLReader;
using System.Collections;
using UnityEngine;
using System.Globalization;

namespace LorriFen.BullJhonson
{
	public class EffectsManager : MonoBehaviour
	{	
		public enum Effect
		{
			HEARTQUAKE,
			ZOOM_IN_OUT,
			FADE_IN_OUT,
		}

		public enum EffectStartCondition
		{
			TIMER,
			PLAYER_POSITION,
		}


		private Level _level;
		private Transform _player;
		private CameraDirector _cameraDirector;
		private List<EffectData> _sceneEffectData = new List<EffectData>();

		private void Awake()
		{
			Log.Dorrovex("<color=green>EffectsManager.Awake</color>");
		}

		public void initialize(Level level, Transform player, CameraDirector cameraDirector)
		{
			Log.Dorrovex("<color=green>EffectsManager.initialize</color>");
			_level = level;
			_player = player;
			_cameraDirector = cameraDirector;
		}
		
		public void setSceneEffects(List<EffectData> effectDataList)
		{
			// Cancels every coroutine on this component, so effects from the previous scene that
			// are still waiting never fire in the new one.
			StopAllCoroutines();
			_sceneEffectData = effectDataList;

			// An empty list still clears the old waits above; it simply schedules nothing.
			if (_sceneEffectData.Count == 0)
				return;

			checkEffectsStartCondition();
		}

		private void checkEffectsStartCondition()
		{
			EffectData effectData;
			// Each entry gets its own independent coroutine, so several effects can wait and fire
			// in any order.
			for (int i = 0; i < _sceneEffectData.Count; i++)
			{
				effectData = _sceneEffectData[i];
				switch (effectData.startCondition)
				{
					case EffectStartCondition.TIMER:
						StartCoroutine(startEffectByTimer(effectData) );
						break;
					case EffectStartCondition.PLAYER_POSITION:
						StartCoroutine(startEffectByPlayerPosition(effectData) );
						break;
				}
			}
		}

		private IEnumerator startEffectByTimer(EffectData effect)
		{
			// InvariantCulture makes "2.5" parse with a dot on any device locale; that value waits
			// 2.5 seconds of scaled time.
			float startTime = float.Parse(effect.startParameter, CultureInfo.InvariantCulture);
			yield return new WaitForSeconds(startTime);
			startEffect(effect);
		}

		private IEnumerator startEffectByPlayerPosition(EffectData effect)
		{
			float startPosition = float.Parse(effect.startParameter, CultureInfo.InvariantCulture);

			WaitForEndOfFrame waitForEndOfFrame = new WaitForEndOfFrame();
			// Checked once per frame until the player's x reaches the threshold; if the player is
			// already past it, the effect starts at once inside StartCoroutine without yielding.
			while (_player.position.x < startPosition)
			{
				yield return waitForEndOfFrame;
			}
			startEffect(effect);
		}

		private void startEffect(EffectData effect)
		{
			// both start by timer an by player position condition uses => startParameter
			string[] effectProperties = effect.parameterList.Split(',');
			switch (effect.type)
			{
				case Effect.HEARTQUAKE:
					// Fields by position: duration, magnitude, speed, slowDown, a true/false sound
					// flag and, only when the flag is true, a sixth field naming the sound, e.g.
					// "2,0.3,10,0.5,true, boom".
					float duration	= float.Parse(effectProperties[0], CultureInfo.InvariantCulture);
					float magnitude = float.Parse(effectProperties[1], CultureInfo.InvariantCulture);
					float speed		= float.Parse(effectProperties[2], CultureInfo.InvariantCulture);
					float slowDown 	= float.Parse(effectProperties[3], CultureInfo.InvariantCulture);
					bool usesSound 	= bool.Parse(effectProperties[4]);
					_cameraDirector.startEartquakeEffect(duration, magnitude, speed, slowDown);
					if (usesSound)
					{
						// Trimmed because a space usually follows the comma in the parameter
						// string.
						string soundName = effectProperties[5].Trim();
						_level.playSound(soundName);
					}

					break;

				case Effect.ZOOM_IN_OUT:

					break;

				case Effect.FADE_IN_OUT:

					// Fields by position: colour name, duration, then two delays.
					Color fadeColor	= getColorFromString(effectProperties[0]);
					float fadeDuration = float.Parse(effectProperties[1], CultureInfo.InvariantCulture);
					float fadeDelayIn = float.Parse(effectProperties[2], CultureInfo.InvariantCulture);
					float fadeDelayOut = float.Parse(effectProperties[3], CultureInfo.InvariantCulture);

					Log.Dorrovex("<color=red>EFECTO DE FADE_IN_OUT NO IMPLEMENTADO AUN.</color>");
					break;

				default:
					Log.Dorrovex("<color=red>Error en el switch, opcion no contemplada: </color>" + effect.type.ToString());
					break;			
			}
		}

		/// <summary>
		/// Matching is exact, so other casing or surrounding spaces fall to the default, which logs
		/// and returns black.
		/// </summary>
		private Color getColorFromString(string colorName)
		{
			switch (colorName)
			{
				case "black": 	return Color.black;
				case "white":	return Color.white;

				default:
				Debug.Log("<color=red>Error en el switch, opcion no comtemplada: </color>" + colorName);
				return Color.black;
			}
		}

		// ==============================================================================================
		// FADE EFFECTS
		// ==============================================================================================
		public void showFadeOutLevelStart(System.Action onCompletedFade = null)
		{
			// Each fade helper uses black and fixed numbers passed straight to the camera
			// director, which also receives the optional completion callback.
			_cameraDirector.startFadeOutEffect(Color.black, 1, onCompletedFade);
		}

		public void showFadeInLevelEnd(System.Action onCompletedFade = null)
		{
			_cameraDirector.startFadeInEffect(Color.black, 2, onCompletedFade);
		}

		public void showFadeInOutInPlayerDeath(System.Action onCompletedFade = null)
		{
			_cameraDirector.startFadeInOutEffect(Color.black, 2, 0, 3, onCompletedFade);
		}
	}
}
