/*
 * Checks how XmlLevelReader and LevelManager turn level XML into LevelData and SceneData. Load
 * registers an in-memory TextAsset under "Test/Level" and reads it back. That asset wraps the
 * given scene markup in a Level element with pool sizes '4:10,2:5'. The tests cover the shipped
 * Level_0, parsing under a culture whose decimal separator is a comma, pool defaults, how
 * animation names are derived, which platform's tip path is chosen, and the exceptions that bad
 * input raises.
 */
using System;
using System.Globalization;
using System.Linq;
using LorriFen.BullJhonson;
using LorriFen.BullJhonson.XMLReader;
using UnityEngine;
using Xunit;

public class LevelDataTests
{
	static LevelData Load(string scenes)
	{
		Program.Start("Main");
		// The poolSize '4:10,2:5' lists clones:deaths pairs for the first two enemy types;
		// PoolSizesFillTheMissingTypesWithNone relies on them.
		Scene.RegisterAsset("Test/Level", () => new TextAsset("<Level name='T' index='9' poolSize='4:10,2:5'>" + scenes + "</Level>"));
		return new XmlLevelReader().loadLevelData("Test/Level");
	}

	/// <summary>
	/// A base camera element of type PANNING started by TIMER; the tests change parts of it with
	/// Replace.
	/// </summary>
	const string Camera = "<camera type='PANNING' startCondition='TIMER' startParameter='1'><targetObjectName>Bull</targetObjectName><size>6</size><height>2</height><transitionSpeed>3</transitionSpeed><parameterList>1,2,3</parameterList></camera>";

	[Fact]
	public void TheShippedLevelIsReadWithEveryPartOfItsScenes()
	{
		Program.Start("Main");
		// Index 0 loads Level_0; index 7 gives null, as the last assert checks.
		LevelData level = LevelManager.getInstance().loadLevelData(0);

		Assert.Equal("Level_0", level.levelName);
		Assert.Equal(new[] { Level.SceneType.CINEMATIC, Level.SceneType.TUTORIAL, Level.SceneType.FIGHT, Level.SceneType.PUZZLE, Level.SceneType.INTERLUDE },
			level.listSceneData.Select(s => s.type));
		SceneData opening = level.listSceneData[0], tutorial = level.listSceneData[1], fight = level.listSceneData[2], puzzle = level.listSceneData[3];
		Assert.Equal(new[] { "sleep", "awake" }, opening.playerAnimationData.Select(a => a.animationName));
		Assert.Equal(Level.SceneStartCondition.TIMER, tutorial.startCondition);
		Assert.Equal("Prefabs/Tutorial/PC/Tip_move", tutorial.tutorialTipData[0].animationPath);
		Assert.Equal(new[] { EnemyWaveData.WaveStartCondition.KILLED_ALL, EnemyWaveData.WaveStartCondition.KILLED_ONE }, fight.enemyWavesData.Select(w => w.startCondition));
		Assert.Equal(EnemiesManager.EnemyAppearPoints.TOP_RIGHT, fight.enemyWavesData[1].enemiesAppearData[0].appearPoint);
		Assert.Equal(EffectsManager.Effect.HEARTQUAKE, fight.effectsData[0].type);
		Assert.Equal(CameraController.CameraMovement.PANNING, puzzle.cameraData[0].movementType);
		Assert.Equal(3, puzzle.ingameEventsData.Count);
		// Where skips the scenes that have no checkpoint; only scenes 0, 2 and 3 carry one.
		Assert.Equal(new[] { 0, 2, 3 }, level.listSceneData.Where(s => s.checkPointData != null).Select(s => s.checkPointData.sceneIndex));
		Assert.Equal(new Vector2(12, 0), fight.checkPointData.position);
		Assert.Equal("Final", level.listSceneData.Last().endOfLevelData.nextLevelName);
		Assert.Equal(Level.EndOfLevelStartCondition.PLAYER_POSITION, level.listSceneData.Last().endOfLevelData.startCondition);
		Assert.Null(LevelManager.getInstance().loadLevelData(7));
	}

	[Fact]
	public void DecimalsWithADotReadTheSameOnADeviceWithADecimalComma()
	{
		// A copy of the invariant culture with ',' as the decimal separator and '.' as the group
		// separator. A culture-sensitive float.Parse of "2.5" would give 25 here, so the 2.5
		// asserts show the reader does not depend on the current culture.
		CultureInfo culture = CultureInfo.CurrentCulture, comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		// The culture is restored in finally, so the tests that follow see the original one.
		CultureInfo.CurrentCulture = comma;
		try
		{
			// In "12.5,0" the comma separates x from y, and the dot is the decimal point.
			SceneData scene = Load("<scene index='0' type='FIGHT' startCondition='LEVEL_START' startParameter=''>" + Camera.Replace("<height>2</height>", "<height>2.5</height>") + "<checkPoint index='0'><position>12.5,0</position></checkPoint></scene>").listSceneData[0];
			Assert.Equal(2.5f, scene.cameraData[0].height);
			Assert.Equal(new Vector2(12.5f, 0), scene.checkPointData.position);
			// Also plays Level_0 to 4.6 s under the comma culture; player input must be on by
			// then.
			Play.Run("Level_0", "", 4.6f);
			Assert.True(Play.Get<bool>(GameObject.Find("Bull").GetComponent<Player>(), "_enableInput"));
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void PoolSizesFillTheMissingTypesWithNone()
	{
		LevelData level = Load("");
		// '4:10,2:5' gives clones 4 and 2 and deaths 10 and 5; the third type, absent from the
		// string, gets 0 and 0.
		Assert.Equal(new[] { 4, 2, 0 }, level.enemyPoolSize.Select(p => p.numClones));
		Assert.Equal(new[] { 10, 5, 0 }, level.enemyPoolSize.Select(p => p.numDeaths));
		Assert.Equal(EnemyType.BULL_FIGHTER_3, level.enemyPoolSize[2].enemyType);
		// "4" has no colon, so reading its deaths part throws IndexOutOfRangeException.
		Assert.Throws<IndexOutOfRangeException>(() => new LevelData("T", 0, "", "4", null));
	}

	[Fact]
	public void AnimationNamesAreWhatFollowsTheFirstUnderscoreOfTheFileName()
	{
		// Only the file name counts: in "Anim/Bull_x/Bull_hear_wall" the underscore in the folder
		// is ignored and "Bull_hear_wall" gives "hear_wall". "Tips/plain" has no underscore and
		// gives the whole name.
		Assert.Equal("hear_wall", new PlayerAnimationData(0, "TIMER", "1", "Anim/Bull_x/Bull_hear_wall").animationName);
		Assert.Equal("plain", new TutorialTipData(0, "IMMEDIATE", "", "Tips/plain", "true,1,1").animationName);
	}

	[Fact]
	public void TheTipPathIsTheOneForTheConfiguredPlatform()
	{
		// A scene with one tutorialTip holding the given animationPath elements.
		string tip(string paths) => "<scene index='0' type='FIGHT' startCondition='LEVEL_START' startParameter=''><tutorialTip index='0' startCondition='TIMER' startParameter='1'>" + paths + "<parameterList>true,1,1</parameterList></tutorialTip></scene>";
		LevelData level = Load(tip("<animationPath platform='PlayStation'>Tips/PS_a</animationPath><animationPath platform='PC'>Tips/PC_a</animationPath>"));
		Assert.Equal("Tips/PC_a", level.listSceneData[0].tutorialTipData[0].animationPath);
		level = Load(tip("<animationPath platform='PlayStation'>Tips/PS_a</animationPath>"));
		// With no path for the configured platform, the tip's path is the empty string.
		Assert.Equal("", level.listSceneData[0].tutorialTipData[0].animationPath);
	}

	[Fact]
	public void UnknownNamesAndMissingElementsFailAsTheCodeSays()
	{
		string scene(string type, string body) => "<scene index='0' type='" + type + "' startCondition='LEVEL_START' startParameter=''>" + body + "</scene>";
		Assert.Equal(CameraDirector.CameraStartCondition.TIMER, Load(scene("FIGHT", Camera)).listSceneData[0].cameraData[0].startCondition);
		// Enum names are case-sensitive: an unknown scene type like "BOSS" and a lower-case
		// "panning" both throw ArgumentException.
		Assert.Throws<ArgumentException>(() => Load(scene("BOSS", "")));
		Assert.Throws<ArgumentException>(() => Load(scene("FIGHT", Camera.Replace("PANNING", "panning"))));
		// A camera without its size element fails with NullReferenceException rather than a parse
		// error.
		Assert.Throws<NullReferenceException>(() => Load(scene("FIGHT", Camera.Replace("<size>6</size>", ""))));
		Assert.Throws<ArgumentException>(() => new GameConfigData("Xbox"));
	}
}
