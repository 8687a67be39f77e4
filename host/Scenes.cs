// The scenes and prefabs the engine's editor would hold, written as the plainest code that makes
// the objects, components, names, tags, child order and field values the scripts look up. Clips,
// sounds and movies are blank placeholders: frame counts and lengths, no art.
using GAF.Core;
using GAFInternal.Core;
using LorriFen.BullJhonson;
using UnityEngine;

public static partial class Scenes
{
	public const string Demo = "GAF_Demo";

	public static void Register()
	{
		Scene.RegisterScene(SceneName.LAUNCH_SCREEN, LaunchScreen);
		Scene.RegisterScene(SceneName.INTRO, () => new GameObject("Intro").AddComponent<Intro>().movie = new MovieTexture("intro", 3));
		Scene.RegisterScene(SceneName.FINAL, () => new GameObject("Final").AddComponent<FinalVideo>().movie = new MovieTexture("final", 3));
		RegisterLevel();
		Scene.RegisterScene("Main", () => new GameObject("DemoButton").AddComponent<GAFSceneController>());
		Scene.RegisterScene(Demo, DemoScene);
	}

	/// <summary>A child object holding a blank clip; AnimationManager names it by what follows the first underscore.</summary>
	public static GAFMovieClip Clip(GameObject parent, string name, uint frames, GAFWrapMode wrap)
	{
		var child = new GameObject(name);
		if (parent != null) child.transform.SetParent(parent.transform, false);
		return ClipOn(child, frames, wrap);
	}

	/// <summary>A blank clip on the object itself.</summary>
	static GAFMovieClip ClipOn(GameObject g, uint frames, GAFWrapMode wrap)
	{
		var clip = g.AddComponent<GAFMovieClip>();
		clip.framesCount = frames;
		clip.wrapMode = wrap;
		return clip;
	}

	static void LaunchScreen()
	{
		var launch = new GameObject("Launch");
		launch.AddComponent<BoxCollider2D>().size = new Vector2(16, 9);
		var screen = launch.AddComponent<global::LaunchScreen>();
		screen.audioPress = new AudioClip("press");
		screen.audioFondo = new AudioClip("background");
		launch.AddComponent<AnimationManager>();
		Clip(launch, "Launch_idle", 40, GAFWrapMode.Loop);
		Clip(launch, "Launch_out", 30, GAFWrapMode.Once);
	}

	static void DemoScene()
	{
		new GameObject("Controller").AddComponent<GAFSceneController>();
		GAFMovieClip clip = Clip(null, "MovieClip", 24, GAFWrapMode.Loop);
		clip.playAutomatically = true;
		var baked = new GameObject("BakedMovieClip").AddComponent<GAFBakedMovieClip>();
		baked.framesCount = 24;
		baked.playAutomatically = true;
	}
}
