/*
 * Xunit tests that drive scenes through Play. Play.Run starts a scene, feeds it a script of timed
 * input events up to a given time and returns a text log of clips, audio, movies and scene loads.
 * Play.More continues the same run to a later time. StartTests follow the flow between the launch,
 * intro, final and demo scenes by matching log lines and reading scene state.
 * AnimationManagerTests build a scene of three clips on one AnimationManager and record each
 * completed clip name through eventCompleted.
 */
using System;
using System.Collections.Generic;
using GAF.Core;
using GAF.Objects;
using GAFInternal.Core;
using LorriFen.BullJhonson;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LaunchScreenPlaysOutWithThePressSoundAndLoadsIntro()
	{
		// Cleared first so that the Return key press below must be what sets isKeyBoard to true.
		GameController.Instance.isKeyBoard = false;
		string output = Play.Run("Launch_Screen", "0.5 key Return down\n0.6 key Return up", 1);
		Assert.Contains("clip Launch_idle plays", output);
		Assert.Contains("audio Launch background", output);
		// The newline in the expected text checks order: the press sound is logged just before
		// Launch_out starts.
		Assert.Contains("audio Launch press\nclip Launch_out plays", output);
		Assert.True(GameController.Instance.isKeyBoard);
		// At one second the scene is still the launch screen, because Intro loads only after
		// Launch_out ends; the next call runs on to time two to reach that.
		Assert.Equal("Launch_Screen", Application.loadedLevelName);
		output = Play.More("", 2);
		Assert.Contains("clip Launch_out ends\nscene Intro", output);

		// A gamepad Start press clears isKeyBoard; the mouse click sent next sets it again and
		// also leads to Intro.
		Play.Run("Launch_Screen", "0.5 button Start down\n0.6 button Start up", 1);
		Assert.False(GameController.Instance.isKeyBoard);
		output = Play.Run("Launch_Screen", "0.5 send Launch OnMouseDown", 2);
		Assert.True(GameController.Instance.isKeyBoard);
		Assert.Contains("scene Intro", output);
	}

	[Fact]
	public void IntroSwitchesToTheLevelWhenTheMovieEnds()
	{
		string output = Play.Run("Intro", "", 2.9f);
		Assert.Contains("movie intro plays", output);
		Assert.Equal("Intro", Application.loadedLevelName);
		// The intro movie is still playing at 2.9 seconds and has ended by 3.2, when Level_0
		// loads.
		output = Play.More("", 3.2f);
		Assert.Contains("movie intro ends\nscene Level_0", output);
	}

	[Fact]
	public void FinalGoesBackToTheLaunchScreen()
	{
		string output = Play.Run("Final", "", 3.2f);
		Assert.Contains("movie final plays\nmovie final ends\nscene Launch_Screen", output);
	}

	[Fact]
	public void DemoScenePlaysBothClipsAndAClickReturnsToMain()
	{
		Play.Run("Main", "0.5 send DemoButton RunDemoScene " + Scenes.Demo, 1);
		Assert.Equal(Scenes.Demo, Application.loadedLevelName);
		GAFMovieClip clip = GameObject.Find("MovieClip").GetComponent<GAFMovieClip>();
		GAFBakedMovieClip baked = GameObject.Find("BakedMovieClip").GetComponent<GAFBakedMovieClip>();
		Renderer renderer = clip.GetComponent<Renderer>();
		Assert.False(renderer.useLightProbes || renderer.receiveShadows);
		Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.Off, baked.GetComponent<Renderer>().shadowCastingMode);
		Assert.False(clip.GetComponentInChildren<GAFObject>().GetComponent<Renderer>().useLightProbes);
		GAFBakedObjectController controller = baked.GetComponentInChildren<GAFBakedObjectController>();
		// Frame 1 would mean the baked clip never advanced; the collider mesh is expected to carry
		// the current frame's name.
		Assert.NotEqual(1u, baked.currentFrameNumber);
		Assert.Equal("frame " + baked.currentFrameNumber, controller.GetComponent<MeshCollider>().sharedMesh.name);

		Play.More("1.5 mouse 0 down\n1.6 mouse 0 up", 2);
		Assert.Equal("Main", Application.loadedLevelName);
		// Unity's overloaded == reports a destroyed object as null, so this shows the demo objects
		// were removed on leaving the scene.
		Assert.True(controller == null);
	}
}

public class AnimationManagerTests
{
	AnimationManager manager;
	readonly List<string> completed = new List<string>();

	void Build()
	{
		Play.Capture(() =>
		{
			Program.Start("Main");
			Scene.RegisterScene("Clips", () =>
			{
				var holder = new GameObject("Holder");
				holder.AddComponent<AnimationManager>();
				Scenes.Clip(holder, "A_loop", 10, GAFWrapMode.Loop);
				Scenes.Clip(holder, "A_once", 10, GAFWrapMode.Once);
				Scenes.Clip(holder, "A_other", 10, GAFWrapMode.Loop);
			});
			Scene.Load("Clips");
		});
		manager = GameObject.Find("Holder").GetComponent<AnimationManager>();
		manager.eventCompleted = completed.Add;
	}

	/// <summary>
	/// Adding Time.time turns a relative wait into the absolute end time that Play.More takes.
	/// </summary>
	void Frames(float seconds) { Play.More("", Time.time + seconds); }

	[Fact]
	public void PlayIsIgnoredWhileAClipThatCannotBeCutRunsUntilItCompletes()
	{
		Build();
		// Passing false makes "once" uncuttable, so the loop request on the next line is ignored
		// until "once" completes within half a second.
		manager.play("once", false);
		manager.play("loop");
		Assert.Equal("once", manager.getCurrentAnimationName());
		Frames(0.5f);
		Assert.Equal(new[] { "once" }, completed);
		manager.play("loop");
		Assert.Equal("loop", manager.getCurrentAnimationName());
		// Once its clip has completed, no object named A_once can be found.
		Assert.False(GameObject.Find("A_once") != null);
	}

	[Fact]
	public void PlayRepeatRestartsTheRunningClip()
	{
		Build();
		manager.play("loop");
		Frames(0.2f);
		uint before = manager.currentAnimationFrame;
		manager.play("loop");
		// A plain play on the running clip keeps its frame; playRepeat restarts it at frame 1.
		Assert.Equal(before, manager.currentAnimationFrame);
		manager.playRepeat("loop");
		Assert.Equal(1u, manager.currentAnimationFrame);
	}

	[Fact]
	public void ATransitionFiresOnceAtItsFrame()
	{
		Build();
		var fired = new List<string>();
		manager.setTransition(new Transition("loop", "other", 5, (current, next) => fired.Add(current + ">" + next + "@" + manager.currentAnimationFrame)));
		manager.play("loop");
		Frames(0.1f);
		Assert.Empty(fired);
		Frames(0.5f);
		Assert.Equal(new[] { "loop>other@5" }, fired);
		// A second transition starting from "loop" is rejected with ArgumentException.
		Assert.Throws<ArgumentException>(() => manager.setTransition(new Transition("loop", "once", 2, null)));
	}
}
