/*
 * Plays Level_0 with the walkthrough and other scripts, and checks how the level runs. It covers
 * the order of scenes and their start times, the buttons each scene allows, checkpoints, the
 * camera's zoom, panning, window and appear points, fades, tips, heartquakes, the puzzle's pulley
 * and boxes, and the respawn after death. The helpers read private state through Play.Get, such as
 * the current scene, the input flag and the last checkpoint. They also list the direct children of
 * named objects, and each helper looks its objects up again on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorriFen.BullJhonson;
using LorriFen.BullJhonson.XMLReader;
using UnityEngine;
using Xunit;

/// <summary>The level's jobs, through the host's Level_0 scene and input scripts.</summary>
public class LevelTests
{
	static readonly string Walk = Play.Data("walkthrough.txt");
	static Level Level { get { return GameObject.Find("Level").GetComponent<Level>(); } }
	/// <summary>
	/// The index of the Level's private _currentScene, read through reflection on each access.
	/// </summary>
	static int CurrentScene { get { return Play.Get<SceneData>(Level, "_currentScene").index; } }
	static Player Bull { get { return GameObject.Find("Bull").GetComponent<Player>(); } }
	static Transform CameraTransform { get { return GameObject.Find("Camera").transform; } }
	static float FadeAlpha { get { return GameObject.Find("Fade Screen").GetComponent<Renderer>().material.color.a; } }
	static bool InputEnabled { get { return Play.Get<bool>(Bull, "_enableInput"); } }
	static List<string> ActiveButtons { get { return Bull.GetComponent<InputManager>().listActiveButtons; } }
	/// <summary>
	/// Counts only whole lines equal to line, so a longer line that contains it does not count.
	/// </summary>
	static int Count(string output, string line) { return output.Split('\n').Count(l => l == line); }
	/// <summary>
	/// Enumerating a Transform gives its direct children only, not grandchildren.
	/// </summary>
	static IEnumerable<Transform> Under(Transform t) { return t.Cast<Transform>(); }
	static string[] Children(string name) { return Under(GameObject.Find(name).transform).Select(t => t.name).ToArray(); }
	static Transform Child(Transform parent, string name) { return Under(parent).First(t => t.name == name); }
	/// <summary>
	/// Adds up the active direct children of the three enemy containers.
	/// </summary>
	static int ActiveEnemies() { return new[] { 1, 2, 3 }.Sum(n => Under(GameObject.Find("Enemy" + n + " Container").transform).Count(t => t.gameObject.activeSelf)); }

	[Fact]
	public void LevelInitializeSetsUpPlayerCameraPoolsTutorialHudAndTheOpeningFade()
	{
		string output = Play.Run("Level_0", "", 0.5f);
		Assert.Contains("audio Level soundBg", output);
		Assert.Contains("Fade Screen", Children("Camera"));
		Assert.Contains("Left Bound", Children("Camera"));
		Assert.Equal(4, Children("Camera").Count(n => n.StartsWith("EnemyRespawn")));
		// The pools hold 3, 2 and 1 clones for Enemy1, Enemy2 and Enemy3.
		Assert.Equal(new[] { 3, 2, 1 }, new[] { 1, 2, 3 }.Select(n => Children("Enemy" + n + " Container").Length));
		Assert.Equal(3, Children("Enemy1_Death Container").Length);
		Assert.Contains("tutorial_grab", Children("Tutorial Tip Container"));
		Assert.NotNull(GameObject.Find("Effects Manager"));
		// At full health the bar's x scale is 2; EnemyHitsLowerHealth… shows it is health*2/100.
		Assert.Equal(2, GameObject.Find("Player Energy").transform.GetChild(1).localScale.x, 3);
		// At 0.5 s the opening fade is partway, and by 6 s it is fully clear.
		Assert.InRange(FadeAlpha, 0.01f, 0.99f);
		Play.More("", 6);
		Assert.Equal(0, FadeAlpha);
		bool chained = false;
		CameraDirector director = GameObject.Find("Camera").GetComponent<CameraDirector>();
		// The fade-out is started from the fade-in's callback, so chained turns true only after
		// both callbacks have run, by 9 s.
		director.startFadeInEffect(Color.black, 5, () => director.startFadeOutEffect(Color.black, 5, () => chained = true));
		Play.More("", 9);
		Assert.True(chained);
	}

	[Fact]
	public void ScenesStartInTurnWithTheirModesAndCheckpointsAndTheLevelEndsInFinal()
	{
		Play.Run("Level_0", Walk, 2.9f);
		Assert.Equal(0, CurrentScene);
		Assert.False(InputEnabled);
		Play.More(Walk, 3.1f);
		Assert.Equal(1, CurrentScene);
		// The tutorial scene allows only SpeedUp and Jump; later scenes widen or narrow this list.
		Assert.Equal(new[] { "SpeedUp", "Jump" }, ActiveButtons);
		Play.More(Walk, 6);
		Assert.Equal(2, CurrentScene);
		Assert.Contains("Grab", ActiveButtons);
		// Entering the fight at scene 2 records its checkpoint.
		Assert.Equal(2, Play.Get<CheckPointData>(Level, "_lastCheckPoint").sceneIndex);
		Play.More(Walk, 20);
		Assert.Equal(3, CurrentScene);
		Assert.Equal(new[] { "Activator" }, ActiveButtons);
		Play.More(Walk, 38);
		Assert.Equal(4, CurrentScene);
		Assert.Equal(3, Play.Get<CheckPointData>(Level, "_lastCheckPoint").sceneIndex);
		string output = Play.More(Walk, 41);
		Assert.Contains("scene Final", output);
	}

	[Fact]
	public void CameraTravelsZoomsPansWithinItsWindowAndPlacesTheAppearPoints()
	{
		Play.Run("Level_0", Walk, 3);
		Camera camera = CameraTransform.GetComponent<Camera>();
		Assert.Equal(5, camera.orthographicSize);
		Assert.Equal(2, CameraTransform.position.y, 1);
		Play.More(Walk, 5);
		Assert.Equal(6, camera.orthographicSize);
		Play.More(Walk, 5.8f);
		// The camera has moved right of x 5 but stays at or behind the player.
		Assert.InRange(CameraTransform.position.x, 5, Bull.transform.position.x);
		// Half the view width at orthographic size 5 in 16:9 is 5*16/9 ≈ 8.89; the appear point
		// sits 2.5 beyond that, at ≈ 11.39.
		Assert.Equal(5 * 16f / 9 + 2.5f, Child(CameraTransform, "EnemyRespawn middle_right").localPosition.x, 2);
		Play.More(Walk, 20);
		Transform left = Child(CameraTransform, "Left Bound");
		Assert.True(left.gameObject.activeSelf);
		// At size 6 the half width is ≈ 10.67, so the left bound is at ≈ -10.67 and the left
		// appear point at ≈ -13.17.
		Assert.Equal(-6 * 16f / 9, left.localPosition.x, 2);
		Assert.Equal(-6 * 16f / 9 - 2.5f, Child(CameraTransform, "EnemyRespawn middle_left").localPosition.x, 2);
		// The camera may follow the player left by at most 4 units from where it is at 20 s.
		float windowLeft = CameraTransform.position.x - 4;
		// Adds a walk left from 20.1 s to the walkthrough.
		Play.More(Walk + "\n20.1 axis Horizontal -1", 23);
		Assert.Equal(windowLeft, CameraTransform.position.x, 1);
		// The player is held 1 to 2 units right of the left bound.
		Assert.InRange(Bull.transform.position.x - left.position.x, 1, 2);
	}

	[Fact]
	public void APanningCentreBeyondTheLevelsEdgeIsReachedAndPanningBegins()
	{
		Play.Run("Level_0", Walk, 7);
		// A panning centre of -40 lies left of the level's edge at -30. The camera settles at -30
		// + 6*16/9 + 20 ≈ 0.67, its left edge at the level's edge plus the right panning.
		var panning = new CameraMovementInfo(CameraController.CameraMovement.PANNING, Bull.transform, 6, 2, 3) { panningCenterPosition = -40, rightPanning = 20 };
		CameraTransform.GetComponent<CameraController>().changeMovementType(panning);
		Play.More(Walk, 11);
		Assert.Equal(-30 + 6 * 16f / 9 + 20, CameraTransform.position.x, 1);
	}

	[Fact]
	public void ADeathBeforeAnyCheckpointHoldsTheTimedSceneBackAndRestartsTheLevel()
	{
		Play.Capture(() =>
		{
			Program.Start("Main");
			// Removes the scene-0 checkpoint from the shipped XML and registers the edited text
			// under the same path before the scene loads.
			string level = ((TextAsset)Resources.Load("XMLData/Level_0")).text.Replace("<checkPoint index=\"0\"><position>0,0</position></checkPoint>", "");
			Scene.RegisterAsset("XMLData/Level_0", () => new TextAsset(level));
			Scene.Load("Level_0");
		});
		string output = Play.More("", 1);
		// The trap kills the player at 1 s; the timed scene 0 is still current at 3.5 s and moves
		// to scene 1 by 7.2 s with full health.
		Bull.hitPlayerWithTrap();
		output += Play.More("", 3.5f);
		Assert.Equal(0, CurrentScene);
		output += Play.More("", 7.2f);
		Assert.Equal(1, CurrentScene);
		Assert.Equal(100, Bull.health);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void HeartquakeShakesTheCameraByTimerWithItsSoundAndByPlayerPositionWithout()
	{
		string output = Play.Run("Level_0", Walk, 6.7f);
		Assert.DoesNotContain("audio Level soundExplosion", output);
		float resting = CameraTransform.position.y;
		output = Play.More(Walk, 6.9f);
		Assert.Contains("audio Level soundExplosion", output);
		// The timed heartquake moves the camera's y by 0.3, to one decimal, along with the
		// explosion sound.
		Assert.Equal(0.3f, Math.Abs(CameraTransform.position.y - resting), 1);
		output = Play.More(Walk, 22);
		float[] heights = new float[12];
		// Samples y twelve times, 0.05 s apart, from 22.05 s to 22.6 s; a spread above 0.3 shows
		// the position-started shake.
		for (int i = 0; i < heights.Length; i++) { Play.More(Walk, 22 + (i + 1) * 0.05f); heights[i] = CameraTransform.position.y; }
		Assert.True(heights.Max() - heights.Min() > 0.3f);
		Assert.DoesNotContain("audio Level soundExplosion", output);
	}

	[Fact]
	public void PuzzleEventsStartImmediatelyByTimerAndByPositionAndRestartOnRespawn()
	{
		Play.Run("Level_0", Walk, 19);
		Assert.True(GameObject.Find("Polley").GetComponent<BoxCollider2D>().enabled);
		Assert.True(GameObject.Find("Box0").GetComponent<Rigidbody2D>().isKinematic);
		string output = Play.More(Walk, 21);
		Assert.Contains("clip Pillar plays", output);
		// Movement stops at 21.8 s; the first output line that mentions Box must be exactly
		// "activeBox", and the player dies.
		output = Play.More(Walk + "\n21.8 axis Horizontal 0", 25);
		Assert.Equal("activeBox", output.Split('\n').First(l => l.Contains("Box")));
		Assert.Equal(0, Bull.health);
		// After the respawn the box is back at (38, 8, 0) and kinematic, and the pulley is active
		// again.
		Play.More("", 26.2f);
		Assert.Equal(new Vector3(38, 8, 0), GameObject.Find("Box0").transform.position);
		Assert.True(GameObject.Find("Box0").GetComponent<Rigidbody2D>().isKinematic);
		Assert.NotNull(GameObject.Find("explotion_mask"));
		Assert.True(GameObject.Find("Polley").GetComponent<BoxCollider2D>().enabled);
	}

	[Fact]
	public void ThePulleyDropsThePlaneOnTheExplosionThatSwapsTheDoor()
	{
		Play.Run("Level_0", Walk, 22.9f);
		Assert.NotNull(GameObject.Find("maskdoor"));
		Assert.Null(GameObject.Find("door_destroyed"));
		string output = Play.More(Walk, 27);
		// Each expected block is consecutive output lines, so both their order and adjacency are
		// checked.
		Assert.Contains("btnActivatorRelease\nclip Bull_combo_attack_2 plays\nclip Polley plays", output);
		Assert.Contains("Explosion.OnTriggerEnter2D: Plane\nclip Explosion plays", output);
		Assert.Contains("audio Level soundBreakDoor", output);
		Assert.Null(GameObject.Find("maskdoor"));
		Assert.NotNull(GameObject.Find("door_destroyed"));
		Assert.Null(GameObject.Find("polley_glow"));
		Assert.Null(GameObject.Find("rope"));
	}

	[Fact]
	public void TheDeathTriggerKillsThePlayerAndTheCameraStopsAtTheLevelsLeftEdge()
	{
		// Walks left from 5 s into the death trigger; the camera stops at -30 + 6*16/9 ≈ -19.33.
		string output = Play.Run("Level_0", Play.Upto(Walk, 4.9f) + "\n5 axis Horizontal -1", 8);
		Assert.Equal(0, Bull.health);
		Assert.Contains("clip Bull_dead_3 plays", output);
		Assert.Equal(-30 + 6 * 16f / 9, CameraTransform.position.x, 1);
	}

	[Fact]
	public void EnemyHitsLowerHealthAndBarUntilDeathThenThePlayerRespawnsAtTheCheckpoint()
	{
		string output = Play.Run("Level_0", Play.Data("stand.txt"), 12);
		int health = Bull.health;
		Assert.InRange(health, 1, 99);
		// The bar's x scale is health*2/100, e.g. 40 health gives 0.8.
		Assert.Equal(health * 2 / 100f, GameObject.Find("Player Energy").transform.GetChild(1).localScale.x, 3);
		float deathTime = 0;
		// Polls every 0.5 s until health reaches 0, so deathTime can be up to 0.5 s after the
		// actual death.
		while (Bull.health > 0) { Play.More("", Time.time + 0.5f); deathTime = Time.time; }
		Assert.True(deathTime < 40);
		// Almost 3 s after the death the screen is mostly faded; by 3.2 s the player has
		// respawned.
		Play.More("", deathTime + 2.9f);
		Assert.True(FadeAlpha > 0.5f);
		output = Play.More("", deathTime + 3.2f);
		// This particular line must not be printed during the fight's respawn.
		Assert.DoesNotContain("SE RESETEAN LOS PILARES", output);
		Assert.Equal(100, Bull.health);
		Assert.Equal(2, GameObject.Find("Player Energy").transform.GetChild(1).localScale.x, 3);
		// The fight's checkpoint is at (12, 0), as the shipped XML gives it.
		Assert.Equal(new Vector3(12, 0, 0), Bull.transform.position);
		Assert.Equal(-10, CameraTransform.position.z);
		Assert.Equal(2, CurrentScene);
		Assert.Equal(0, ActiveEnemies());
		Play.More("", deathTime + 5);
		Assert.True(InputEnabled);
	}

	[Fact]
	public void TipsPlayTheirCountAndLockInputByEachStartCondition()
	{
		string output = Play.Run("Level_0", Walk, 4.4f);
		// The move tip plays twice by 4.4 s, and input stays locked until 4.6 s.
		Assert.Equal(2, Count(output, "clip tutorial_move plays"));
		Assert.False(InputEnabled);
		Play.More(Walk, 4.6f);
		Assert.True(InputEnabled);
		output = Play.More(Walk, 6.1f);
		Assert.Contains("clip tutorial_jump plays", output);
		Assert.Equal(2, CurrentScene);
		Assert.True(InputEnabled);
		output = Play.More(Walk, 20);
		Assert.Equal(1, Count(output, "clip tutorial_grab plays"));
		output = Play.More(Walk, 27);
		// The expected text includes the literal "</color>" tag from the printed line.
		Assert.Contains("startTutorialTipByEvent</color> sceneIndex: 3 - tutorialIndex: 0", output);
		Assert.Equal(2, Count(output, "clip tutorial_listen plays"));
	}

	[Fact]
	public void ParallaxLayersFollowTheCamera()
	{
		Play.Run("Level_0", Walk, 7);
		Vector3 camera = CameraTransform.position;
		Transform parallax = GameObject.Find("Parallax").transform;
		// Layer 0 moves by -0.3 of the camera's x and -0.06 of its y, layer 2 follows its x fully
		// and 0.2 of its y, and layer 1 stays at the origin.
		Assert.Equal(-0.3f * camera.x, parallax.GetChild(0).position.x, 1);
		Assert.Equal(-0.06f * camera.y, parallax.GetChild(0).position.y, 1);
		Assert.Equal(camera.x, parallax.GetChild(2).position.x, 1);
		Assert.Equal(0.2f * camera.y, parallax.GetChild(2).position.y, 1);
		Assert.Equal(Vector3.zero, parallax.GetChild(1).position);
	}
}
