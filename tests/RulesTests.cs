/*
 * Checks the input and enemy rules on their own. InputRulesTests covers direction bands, combo
 * names, InputManager, Teclado, Control and QuickTime. Except for the Directions, AnaloguePack and
 * ComboNames calls, each runs on a "Pad" scene that holds only the component under test and an
 * InputManager, fed by timed scripts. EnemyRulesTests plays Level_0 on stand.txt until the first
 * enemies have landed, then drives state machines, perception flags, pools and the grab controller
 * directly. Their private state is read through Play.Get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorriFen.BullJhonson;
using UnityEngine;
using Xunit;

/// <summary>The rules the player's and the enemies' jobs rest on.</summary>
public class InputRulesTests
{
	/// <summary>
	/// Builds a List&lt;string&gt; from its arguments.
	/// </summary>
	static List<string> L(params string[] d) { return d.ToList(); }
	static readonly string U = Directions.UP, D = Directions.DOWN, Le = Directions.LEFT, R = Directions.RIGHT, N = Directions.NEUTRO;
	static readonly List<string> Fatalities = L("fatality_1", "fatality_2", "fatality_3");

	/// <summary>A scene holding one object with the input manager and the given component, woken and started.</summary>
	static T Pad<T>() where T : MonoBehaviour
	{
		// Setup output is thrown away through Capture.
		Play.Capture(() =>
		{
			Program.Start("Main");
			Scene.RegisterScene("Pad", () => { var pad = new GameObject("Pad"); pad.AddComponent<InputManager>(); pad.AddComponent<T>(); });
			Scene.Load("Pad");
			Scene.Step();
		});
		return GameObject.Find("Pad").GetComponent<T>();
	}

	static string Stick(float from, float every, params string[] directions)
	{
		// Maps each direction to stick axes with y -1 as up, matching the reading that
		// DirectionsReadTheStick… checks.
		var axes = new Dictionary<string, Vector2> { { U, new Vector2(0, -1) }, { D, new Vector2(0, 1) }, { Le, new Vector2(-1, 0) }, { R, new Vector2(1, 0) }, { N, Vector2.zero } };
		// The i-th direction is played at from + i*every; Stick(0.1f, 0.1f, U, R) gives
		// HorizontalZ 0 and VerticalZ -1 at 0.1 s, then 1 and 0 at 0.2 s.
		return string.Join("\n", directions.Select((d, i) => { float t = from + i * every; return t + " axis HorizontalZ " + axes[d].x + "\n" + t + " axis VerticalZ " + axes[d].y; }));
	}

	[Fact]
	public void DirectionsReadTheStickByBandsWithNegativeYUp()
	{
		// Small tilts such as (0.4, -0.4) read as neutral, while (0.6, -0.6) already reads as up.
		Assert.Equal(N, Directions.getDirection(new Vector2(0.4f, -0.4f)));
		Assert.Equal(U, Directions.getDirection(new Vector2(0.6f, -0.6f)));
		Assert.Equal(D, Directions.getDirection(new Vector2(0, 1)));
		Assert.Equal(Le, Directions.getDirection(new Vector2(-1, 0.2f)));
		Assert.Equal(R, Directions.getDirection(new Vector2(0.9f, 0)));
		// A full diagonal such as (0.9, 0.9) reads as neutral rather than picking an axis.
		Assert.Equal(N, Directions.getDirection(new Vector2(0.9f, 0.9f)));
	}

	[Fact]
	public void ComboNamesMatchAnEnabledPackSkippingNoiseAndNeutral()
	{
		// The circular pack runs up, left, down, right; an unknown pack name gives null.
		Assert.Equal(L(U, Le, D, R), AnaloguePack.getPackName(AnaloguePack.CIRCULAR));
		Assert.Null(AnaloguePack.getPackName("spin"));
		Assert.Equal("fatality_1", ComboNames.getComboName(L(U, R, D, Le, U, D), Fatalities));
		// Leading directions before the pattern are skipped, and the match is still found.
		Assert.Equal("fatality_2", ComboNames.getComboName(L(Le, Le, U, R, D, U), Fatalities));
		Assert.Equal("fatality_3", ComboNames.getComboName(L(U, R, N, Le, R), Fatalities));
		// The extra up-right prefix is ignored, and the last six directions make fatality_1.
		Assert.Equal("fatality_1", ComboNames.getComboName(L(U, R, U, R, D, Le, U, D), Fatalities));
		Assert.Equal("none", ComboNames.getComboName(L(U, R, D), Fatalities));
		// Only the names in the enabled list can match; an unfinished pattern gives "none".
		Assert.Equal("none", ComboNames.getComboName(L(U, R, D, U), L("fatality_1", "break_wall")));
		Assert.Equal("break_wall", ComboNames.getComboName(L(Le, R), L("break_wall")));
	}

	[Fact]
	public void InputManagerRunsPressHoldAndReleaseActionsAndLocksToOneButton()
	{
		InputManager input = Pad<InputManager>();
		var calls = new List<string>();
		input.listPressAction.Add("Jump", () => calls.Add("press"));
		input.listPressAndHoldAction.Add("Jump", () => calls.Add("hold " + input.getTimePress("Jump").ToString("F1")));
		input.listReleaseAction.Add("Jump", () => calls.Add("release"));
		input.listReleaseAction.Add("Attack", () => calls.Add("attack"));
		Play.More("0.1 button Jump down\n0.15 button Jump up\n0.2 button Attack down\n0.25 button Attack up", 0.3f);
		// Distinct merges the repeated hold calls into one entry; the held time reads 0.0 to one
		// decimal.
		Assert.Equal(new[] { "press", "hold 0.0", "release", "attack" }, calls.Distinct());
		calls.Clear();
		// After locking to Attack, Jump's actions stop firing and its press time stays 0.
		input.activedOneButton("Attack");
		Play.More("0.4 button Jump down\n0.45 button Jump up\n0.5 button Attack down\n0.55 button Attack up", 0.6f);
		Assert.Equal(new[] { "attack" }, calls);
		Assert.Equal(0, input.getTimePress("Jump"));
	}

	[Fact]
	public void TecladoReadsTheFatalityKeysWithinItsTimeLimitAndCancelsAfter()
	{
		Teclado keys = Pad<Teclado>();
		var results = new List<string>();
		keys.setting(Fatalities, n => results.Add("execute " + n), n => results.Add("cancel " + n));
		// The reading allows 2 s. The second round starts at 1 s and has no input, so the cancel
		// has arrived by 3.2 s, 2.2 s later.
		keys.readAxis(2);
		keys.init(false);
		Play.More("0.5 button fatality_2 down\n0.55 button fatality_2 up", 1);
		Assert.Equal(new[] { "execute fatality_2" }, results);
		keys.setting(Fatalities, n => results.Add("execute " + n), n => results.Add("cancel " + n));
		keys.readAxis(2);
		keys.init(false);
		Play.More("", 3.2f);
		Assert.Equal("cancel fatality_1", results.Last());
		keys.addQuickTime(AnaloguePack.CIRCULAR, 1.5f, n => results.Add("finished " + n), n => results.Add("quick cancel " + n), n => results.Add("update"));
		Play.More("3.5 button circular down\n3.55 button circular up\n4.2 button circular down\n4.25 button circular up", 5);
		// Skip(2) drops the execute and the cancel from the fatality rounds; each circular press
		// gives an update, and the second finishes the quick time.
		Assert.Equal(new[] { "update", "update", "finished circular" }, results.Skip(2));
		keys.addQuickTime(AnaloguePack.CIRCULAR, 5, n => results.Add("finished " + n), n => results.Add("quick cancel " + n), n => results.Add("update"));
		Play.More("", 6.2f);
		// A quick time with no input ends with a cancel that carries the name "none".
		Assert.Equal("quick cancel none", results.Last());
	}

	[Fact]
	public void ControlExecutesAStickComboOnceItsCallbackMayStartTheNextReadingAndACancelStopsTheQuickTime()
	{
		Control stick = Pad<Control>();
		var results = new List<string>();
		stick.setting(Fatalities, n =>
		{
			results.Add("execute " + n);
			// The execute callback sets up and starts a new reading for break_wall, so one stick
			// script can complete both combos.
			stick.setting(L("break_wall"), m => results.Add("execute " + m), m => results.Add("cancel " + m));
			stick.readAxis(1);
			stick.init();
		}, n => results.Add("cancel " + n));
		stick.readAxis(2);
		stick.init();
		// The pattern runs from 0.1 s to 0.6 s, neutral from 0.7 s to 1.1 s, then left and right
		// at 1.2 s and 1.3 s.
		Play.More(Stick(0.1f, 0.1f, U, R, D, Le, U, D, N, N, N, N, N, Le, R, N), 2);
		Assert.Equal(new[] { "execute fatality_1", "execute break_wall" }, results);
		stick.addQuickTime(AnaloguePack.CIRCULAR, 5, n => results.Add("finished"), n => results.Add("quick cancel"), n => results.Add("update"));
		// Cancelled straight after being added, so the circle that follows must add nothing and
		// the count stays at 2.
		stick.cancelQuickTime();
		Play.More(Stick(2.1f, 0.2f, U, Le, D, R, U), 3.5f);
		Assert.Equal(2, results.Count);
	}

	[Fact]
	public void QuickTimeFollowsThePackInOrderFromAnyStepWrapsAndTimesOut()
	{
		QuickTime quick = Pad<QuickTime>();
		var results = new List<string>();
		quick.showQuickTime(AnaloguePack.getPackName(AnaloguePack.CIRCULAR), 1, n => results.Add(n), n => results.Add(n), n => results.Add(n));
		quick.init();
		// Starting from down and following the pack's cyclic order, right wraps round to up, then
		// left and down; five updates then Finished.
		Play.More(Stick(0.1f, 0.3f, D, R, U, Le, D), 1.5f);
		Assert.Equal(new[] { "Update", "Update", "Update", "Update", "Update", "Finished" }, results);
		results.Clear();
		quick.init();
		// Up straight to down skips left, breaking the order, so the quick time is cancelled after
		// one update.
		Play.More(Stick(1.6f, 0.3f, U, D), 2.2f);
		Assert.Equal(new[] { "Update", "Cancel" }, results);
		results.Clear();
		quick.init();
		// The steps are 1 s apart with a 1 s limit, so it times out after the first update.
		Play.More(Stick(2.3f, 1, Le, D), 3.5f);
		Assert.Equal(new[] { "Update", "Cancel" }, results);
	}
}

public class EnemyRulesTests
{
	/// <summary>Level_0 until the fight's first enemies have landed and face the player.</summary>
	static void Fight(float until)
	{
		// Plays stand.txt from a fresh start up to until.
		Play.Run("Level_0", Play.Data("stand.txt"), until);
	}
	static EnemyEntity Enemy(int n) { return GameObject.Find("Enemy" + n + " Container").GetComponentsInChildren<EnemyEntity>().First(); }
	/// <summary>
	/// The enemy's private states machine, read through reflection.
	/// </summary>
	static EnemyStatesMachine States(EnemyEntity e) { return Play.Get<EnemyStatesMachine>(e, "_statesController"); }
	static void Frame() { Play.More("", Time.time + 1 / 60f); }

	[Fact]
	public void PerceptionFlagsAreReadOnce()
	{
		// Setting the flags through the initializer goes through the same setters as plain
		// assignments.
		var perception = new EnemyPerception { receivingWeakDamage = true, raisedByHorn = true, shortFrontAttackTrigger = true };
		Assert.True(perception.receivingWeakDamage);
		// Reading receivingWeakDamage clears it, but shortFrontAttackTrigger still reads true a
		// second time.
		Assert.False(perception.receivingWeakDamage);
		Assert.True(perception.shortFrontAttackTrigger);
		Assert.True(perception.shortFrontAttackTrigger);
		perception.restartFlags();
		Assert.False(perception.raisedByHorn || perception.shortFrontAttackTrigger);
	}

	[Fact]
	public void StatesMachineAllowsRefusesAndConsumesTheCompletedClip()
	{
		Fight(7.6f);
		EnemyStatesMachine states = States(Enemy(2));
		Assert.Equal(EnemyAggresiveStates.CHASE, states.currentAggresiveState);
		states.changeAggresiveState(EnemyAggresiveStates.GET_UP_1);
		// GET_UP_1 is refused while chasing, so CHASE stays.
		Assert.Equal(EnemyAggresiveStates.CHASE, states.currentAggresiveState);
		states.changeAggresiveState(EnemyAggresiveStates.DODGE_BACK);
		states.changeAggresiveState(EnemyAggresiveStates.IDLE);
		// IDLE is refused while DODGE_BACK is playing.
		Assert.Equal(EnemyAggresiveStates.DODGE_BACK, states.currentAggresiveState);
		Play.More("", 8.1f);
		Assert.Equal(EnemyAggresiveStates.DODGE_BACK, states.currentAggresiveState);
		Play.More("", 8.4f);
		// The dodge is left by 8.4 s, once its clip has finished, but not yet at 8.1 s.
		Assert.NotEqual(EnemyAggresiveStates.DODGE_BACK, states.currentAggresiveState);
		states.changeAttitude(EnemyAttitude.NONE);
		Assert.Equal(EnemyAttitude.AGGRESIVE, states.currentAttitude);
		states.changeAggresiveState(EnemyAggresiveStates.LIGHT_HURT);
		states.changeAggresiveState(EnemyAggresiveStates.LIGHT_HURT);
		// From the 60 life it starts with, the two LIGHT_HURT requests leave the enemy at 50.
		Assert.Equal(50, Enemy(2).enemyData.currentLive);
	}

	[Fact]
	public void AIAnswersTheFlagsBeforeAnythingElse()
	{
		Fight(7.6f);
		EnemyEntity enemy = Enemy(2);
		EnemyPerception perception = enemy.GetComponent<EnemySensor>().enemyPerception;
		perception.raisedByHorn = true;
		perception.receivingWeakDamage = true;
		perception.grabByHorn = true;
		// With three flags set at once, the next frame answers the horn raise first.
		Frame();
		Assert.Equal(EnemyAggresiveStates.RAISED, States(enemy).currentAggresiveState);
		perception.isLanded = false;
		Frame();
		Assert.Equal(EnemyAggresiveStates.RAISED, States(enemy).currentAggresiveState);
		Frame();
		// The grab is answered one frame later, once RAISED has been taken.
		Assert.Equal(EnemyAggresiveStates.CAUGHT, States(enemy).currentAggresiveState);
		perception.escapeFromGrab = true;
		Frame();
		Assert.Equal(EnemyAggresiveStates.ESCAPE_FROM_GRAB, States(enemy).currentAggresiveState);
		// The weak-damage flag set along with the others took no life.
		Assert.Equal(60, enemy.enemyData.currentLive);
	}

	[Fact]
	public void AKilledOneWaveStartsOnceWhenMoreDieBeforeIt()
	{
		Fight(7.6f);
		Enemy(1).kill(EnemyDeathType.ROLLING_1);
		Enemy(2).kill(EnemyDeathType.ROLLING_1);
		string output = Play.More("", 10);
		// Killing two enemies before the KILLED_ONE wave starts must still make Enemy3 fall in
		// exactly once.
		Assert.Equal(1, output.Split('\n').Count(l => l == "clip Enemy3_falling plays"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void PoolsReuseInactiveEnemiesAndAnswerNullWhenEmpty()
	{
		Fight(7.6f);
		EnemiesPoolManager pool = GameObject.Find("Enemies Pool").GetComponent<EnemiesPoolManager>();
		GameObject third = pool.getEnemy(EnemyType.BULL_FIGHTER_3);
		Assert.NotNull(third);
		// The fighter-3 pool holds one clone, so a second request gives null until it is returned.
		Assert.Null(pool.getEnemy(EnemyType.BULL_FIGHTER_3));
		pool.returnEnemy(third, EnemyType.BULL_FIGHTER_3);
		Assert.Same(third, pool.getEnemy(EnemyType.BULL_FIGHTER_3));
		// The two landed enemies and the taken third clone make three active.
		Assert.Equal(3, pool.getActiveEnemies().Count);
		Assert.NotNull(pool.getEnemyDeath(EnemyType.BULL_FIGHTER_3));
		Assert.Null(pool.getEnemyDeath(EnemyType.BULL_FIGHTER_3));
	}

	[Fact]
	public void ThePlayerGrabsTheFirstGrabbableEnemyAndNamesItsFatality()
	{
		Fight(7.6f);
		// Built with null as its second argument and no enemies, it cannot catch and names "none".
		var controller = new EnemyPlayerController(GameObject.Find("Bull").GetComponent<Player>(), null);
		EnemySensor busy = Enemy(1).GetComponent<EnemySensor>(), grabbable = Enemy(2).GetComponent<EnemySensor>();
		Assert.False(controller.canCatchEnemy());
		Assert.Equal("none", controller.getNameEnemyGrapped("fatality_1"));
		// Enemy1 is put into a dodge so that it cannot be grabbed; the grabbable enemy is added
		// after it, yet it is the one caught.
		States(Enemy(1)).changeAggresiveState(EnemyAggresiveStates.DODGE_BACK);
		controller.addEnemy(busy);
		controller.addEnemy(grabbable);
		Assert.True(controller.canCatchEnemy());
		Assert.Same(grabbable, controller.catchEnemy());
		// Fatality names map onto the caught enemy's grab clips: fatality_3 on fighter 2 gives
		// "grab_fighter_2_attack_3", and an unknown name gives "none".
		Assert.Equal("grab_fighter_2_attack_3", controller.getNameEnemyGrapped("fatality_3"));
		Assert.Equal("none", controller.getNameEnemyGrapped("fatality_4"));
	}
}
