/*
 * Plays the movie while Launch_Screen loads in the background with activation held back, and lets
 * the loaded scene activate once the movie has stopped playing.
 */
using UnityEngine;
using System.Collections;

public class FinalVideo : MonoBehaviour
{
    public MovieTexture movie;

	bool _init;
	AsyncOperation async;
	
	IEnumerator Start()
    {
		_init = true;
		movie.Play();
		async = Application.LoadLevelAsync("Launch_Screen");
		async.allowSceneActivation = false;
		yield return async;
		Debug.Log("Loading complete");
    }
	
	void Update(){
		if(!movie.isPlaying && _init){
			_init = false;
			async.allowSceneActivation = true;
		}
	}
}
