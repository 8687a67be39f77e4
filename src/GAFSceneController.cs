using UnityEngine;
using System;

/// <summary>
/// Class responsible of changing between the demo scenes
/// </summary>
public class GAFSceneController : MonoBehaviour {

	public void RunDemoScene(String _SceneName) {
		Application.LoadLevel(_SceneName);
	}

	/// <summary>
	/// A left-button release in any scene but Main loads Main again.
	/// </summary>
	void Update() {		
		if (Input.GetMouseButtonUp(0) && Application.loadedLevelName != "Main")
			Application.LoadLevel("Main");
	}
}
