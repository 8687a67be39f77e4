/*
 * Plays the intro movie while Level_0 loads with activation held back, then lets the level
 * activate once the movie stops; _init makes that release happen only once.
 */
using UnityEngine;
using System.Collections;

namespace LorriFen.BullJhonson
{
	public class Intro : MonoBehaviour
	{
		public MovieTexture movie;

		bool _init;
		AsyncOperation async;
		
		IEnumerator Start()
		{
			_init = true;
			movie.Play();
			async = Application.LoadLevelAsync("Level_0");
			async.allowSceneActivation = false;
			yield return async;
			Debug.Log("Loading complete");
		}
		
		void Update()
		{
			if(!movie.isPlaying && _init){
				_init = false;
				async.allowSceneActivation = true;
			}
		}
	}
}
