/*
 * Drives the Level_0 scene with timed input scripts and checks how the player and the enemies
 * behave. It looks at the player, the enemies, the camera and the output lines the run prints,
 * such as "clip X plays" and "audio ...". Play.Run starts the scene fresh on the keyboard and
 * plays it up to a game time. Each later Play.More carries on the same run, so every assert reads
 * the state at the time the last call stopped. Scripts are lines of the form "time kind name
 * value", and Play.Upto cuts one at a time so a test can add its own lines. Every helper looks
 * objects up by name on each access, so after a new Play.Run they find the new scene's objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorriFen.BullJhonson;
using UnityEngine;
using Xunit;

/// <summary>The player's and the enemies' jobs, through the host's Level_0 scene and input scripts.</summary>
public class FightTests
{
	/// <summary>
	/// Read once, when the class loads; several tests cut it with Play.Upto instead of playing all
	/// of it.
	/// </summary>
	static readonly string Walk = Play.Data("walkthrough.txt");
	static Player Bull { get { return GameObject.Find("Bull").GetComponent<Player>(); } }
	static Rigidbody2D BullBody { get { return Bull.GetComponent<Rigidbody2D>(); } }
	/// <summary>
	/// The name the player's AnimationManager reports, without the "Bull_" prefix that the printed
	/// clip lines carry, e.g. "walk" against "clip Bull_walk plays".
	/// </summary>
	static string Clip { get { return Bull.GetComponent<AnimationManager>().getCurrentAnimationName(); } }
	/// <summary>
	/// First throws if no clone named "Enemy&lt;n&gt;(Clone)" is found in the containers or under
	/// Bull.
	/// </summary>
	static EnemyEntity Enemy(int n) { return Enemies().First(e => e.name == "Enemy" + n + "(Clone)"); }
	/// <summary>
	/// Searches the three pool containers and also the player's own children, so an enemy parented
	/// to Bull is counted too.
	/// </summary>
	static IEnumerable<EnemyEntity> Enemies() { return new[] { 1, 2, 3 }.SelectMany(n => GameObject.Find("Enemy" + n + " Container").GetComponentsInChildren<EnemyEntity>()).Concat(GameObject.Find("Bull").GetComponentsInChildren<EnemyEntity>()); }

	[Fact]
	public void PlayerWalksRunsSprintsTurnsJumpsWithTheHeldBoostAndLands()
	{
		string moves = Play.Data("moves.txt");
		Play.Run("Level_0", moves, 5.7f);
		// Facing is read from the sign of the x scale; -1 goes with the leftward velocity checked
		// below.
		Assert.Equal(-1, Bull.transform.localScale.x);
		Assert.Equal("walk", Clip);
		// A precision of 1 compares both values rounded to one decimal, so -5.04 passes and -5.1
		// fails.
		Assert.Equal(-5, BullBody.velocity.x, 1);
		Play.More(moves, 5.9f);
		Assert.Equal("run", Clip);
		Play.More(moves, 6.7f);
		Assert.Equal(-17, BullBody.velocity.x, 1);
		Play.More(moves, 7.1f);
		Assert.Equal("idle", Clip);
		// Steps the run one 1/60 s frame at a time until the game time reaches until, keeping the
		// highest y the player reached.
		float Peak(float until)
		{
			float peak = 0;
			while (Time.time < until) { Play.More(moves, Time.time + 1 / 60f); peak = Math.Max(peak, Bull.transform.position.y); }
			return peak;
		}
		// The order matters, because each Peak carries on from where the last stopped: the tapped
		// jump is measured up to 8.9 s and the held jump from 8.9 s to 11 s.
		float tapped = Peak(8.9f), held = Peak(11);
		Assert.True(held > tapped + 0.2f);
		// By 11 s the player must be back on the ground at y 0, to two decimals.
		Assert.Equal(0, Bull.transform.position.y, 2);
		Assert.Equal("idle", Clip);
	}

	[Fact]
	public void ComboChainsByPressesHurtsTheEnemyInReachAndTheFifthHitShakesTheCamera()
	{
		string combo = Play.Data("combo.txt");
		Play.Run("Level_0", combo, 16.9f);
		// The reference is taken before the combo lands, so the life readings below are from the
		// same clone.
		EnemyEntity enemy = Enemy(3);
		string output = Play.More(combo, 20.8f);
		Assert.Contains("clip Bull_combo_attack_5 plays", output);
		Assert.Contains("audio Level soundPlayerAttack5", output);
		// Enemy 3 starts at 60 life, and the first four hits take 5 each, leaving 40 at 20.8 s.
		Assert.Equal(60 - 4 * 5, enemy.enemyData.currentLive);
		float camera = GameObject.Find("Camera").transform.position.y;
		Play.More(combo, 20.9f);
		// The fifth hit takes 10 more, leaving 30 by 20.9 s.
		Assert.Equal(60 - 4 * 5 - 10, enemy.enemyData.currentLive);
		// The shake is measured against the y taken before the fifth hit, and z must stay at -10,
		// so only the view's plane moves.
		Assert.InRange(Math.Abs(GameObject.Find("Camera").transform.position.y - camera), 0.1f, 0.3f);
		Assert.Equal(-10, GameObject.Find("Camera").transform.position.z, 3);
		// Pressing again after the chain starts over at attack 1, and within this stretch it must
		// not reach attack 2.
		output = Play.More(combo, 23.4f);
		Assert.Contains("clip Bull_combo_attack_1 plays", output);
		Assert.DoesNotContain("clip Bull_combo_attack_2 plays", output);
	}

	[Fact]
	public void PlayingTheRunningHitAgainKeepsItsChainToTheNext()
	{
		// The walkthrough up to 5.8 s, then two quick Attack presses at 6.6 s and 6.7 s, played to
		// 6.8 s.
		Play.Run("Level_0", Play.Upto(Walk, 5.8f) + "\n6.6 button Attack down\n6.65 button Attack up\n6.7 button Attack down\n6.75 button Attack up", 6.8f);
		Assert.Equal("combo_attack_1", Clip);
		// Restarts the running hit's clip by hand while it is already playing; the chain to attack
		// 2 must still follow within a second.
		Bull.GetComponent<AnimationManager>().play("combo_attack_1", true);
		string output = Play.More("", 7.8f);
		Assert.Contains("clip Bull_combo_attack_2 plays", output);
	}

	[Fact]
	public void ADashHurtsEachEnemyInReachOnce()
	{
		Play.Run("Level_0", Play.Upto(Walk, 11.9f), 12.3f);
		EnemyEntity enemy = Enemy(1);
		int live = enemy.enemyData.currentLive;
		// A Dash axis of -1 dashes left, with the button pressed and released 0.05 s apart.
		string output = Play.More("12.4 axis Dash -1\n12.4 button Dash down\n12.45 button Dash up", 13.5f);
		Assert.Contains("clip Bull_dash_start plays", output);
		Assert.Equal(live - 10, enemy.enemyData.currentLive);
		// Counts whole output lines that match either strong-damage clip; exactly one shows the
		// enemy was hurt once during the dash.
		Assert.Equal(1, output.Split('\n').Count(l => l == "clip Enemy1_damage_strong1 plays" || l == "clip Enemy1_damage_strong2 plays"));
	}

	[Fact]
	public void GrabAndFatalityByKeysLeaveTheFatalityCorpse()
	{
		string output = Play.Run("Level_0", Walk, 11);
		Assert.Contains("clip Bull_grab_fighter_2 plays", output);
		Assert.Contains("clip Bull_grab_fighter_2_attack_1 plays", output);
		// Enemies() also looks under Bull, so a grabbed Enemy2 still parented there would count as
		// active.
		Assert.DoesNotContain(Enemies(), e => e.name == "Enemy2(Clone)" && e.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("Enemy2_dead_fatality_1"));
	}

	[Fact]
	public void GrabAndFatalityByTheStickOnThePad()
	{
		// Play.Run sets isKeyBoard back to true, so after switching to the pad the scene is
		// restarted by calling Program.Start and Program.Run directly.
		Play.Run("Level_0", "", 0);
		GameController.Instance.isKeyBoard = false;
		// Seven stick positions at 0.1 s steps from 9.7 s. Each pair is split into HorizontalZ and
		// VerticalZ; for i = 2 that gives "9.9 axis HorizontalZ 0" and "9.9 axis VerticalZ 1".
		// With y -1 as up, the order is up, right, down, left, up, down, neutral.
		string stick = string.Join("\n", new[] { "0 -1", "1 0", "0 1", "-1 0", "0 -1", "0 1", "0 0" }.Select((d, i) =>
			(9.7f + i * 0.1f) + " axis HorizontalZ " + d.Split(' ')[0] + "\n" + (9.7f + i * 0.1f) + " axis VerticalZ " + d.Split(' ')[1]));
		string output = Play.Capture(() => { Program.Start("Level_0"); Program.Run(InputAction.Parse((Play.Upto(Walk, 9.5f) + "\n" + stick).Split('\n')), 11); });
		Assert.NotNull(Bull.GetComponent<Control>());
		Assert.Contains("Player.executeCombo: fatality_1", output);
		Assert.Contains("clip Bull_grab_fighter_2_attack_1 plays", output);
	}

	[Fact]
	public void AFailedReadReleasesTheEnemyWhichHitsThePlayer()
	{
		// Cut at 9.5 s, the walkthrough leaves out its later lines, so the grabbed enemy is
		// released instead of finished off.
		string output = Play.Run("Level_0", Play.Upto(Walk, 9.5f), 13);
		Assert.Contains("clip Enemy2_grab_release plays", output);
		int release = output.IndexOf("clip Enemy2_grab_release plays");
		// The damage clip is searched only in the output after the release line, so it must come
		// after the release.
		Assert.Contains("clip Bull_damage_1 plays", output.Substring(release));
		Assert.True(Enemy(2).gameObject.activeSelf);
	}

	[Fact]
	public void TheWallListensTheQuickTimeWalksBackAndTheRunBreaksTheWall()
	{
		string output = Play.Run("Level_0", Walk, 27.5f);
		Assert.Contains("clip Bull_hear_wall_start plays", output);
		Assert.Contains("Teclado.addQuickTime", output);
		output = Play.More(Walk, 34);
		Assert.Contains("clip Bull_walk_back plays", output);
		// The walk back leaves the player left of x 50.
		Assert.True(Bull.transform.position.x < 50);
		output = Play.More(Walk, 38);
		Assert.Contains("clip Bull_run_wall_start plays", output);
		Assert.Contains("Player.executeCombo: break_wall", output);
		Assert.Contains("showAnimationDestroy", output);
		Assert.Contains("clip Bull_roll ends", output);
		Assert.False(GameObject.Find("Wall").GetComponent<BoxCollider2D>().enabled);
		Assert.True(Bull.transform.position.x > 65);
	}

	[Fact]
	public void ATrapDeathDuringTheQuickTimeRespawnsThePlayerStandingAtTheCheckpoint()
	{
		// The walkthrough up to 33.6 s plus a line that stops horizontal movement at 29.4 s; the
		// run stops at 29.5 s, during the quick time.
		string circling = Play.Upto(Walk, 33.6f) + "\n29.4 axis Horizontal 0";
		Play.Run("Level_0", circling, 29.5f);
		Bull.hitPlayerWithTrap();
		Play.More(circling, 35);
		// Respawns at x 30, to one decimal, standing idle.
		Assert.Equal(30, Bull.transform.position.x, 1);
		Assert.Equal("idle", Clip);
	}

	[Fact]
	public void AFailedQuickTimeLeavesTheWallStanding()
	{
		// Cut at 29 s, the script leaves out the quick-time input, so the reading is cancelled by
		// 33 s.
		string output = Play.Run("Level_0", Play.Upto(Walk, 29), 33);
		Assert.Contains("Teclado.cancelReading", output);
		Assert.Contains("cancelQuickTime", output);
		Assert.DoesNotContain("clip Bull_run_wall_start plays", output);
		Assert.True(GameObject.Find("Wall").GetComponent<BoxCollider2D>().enabled);
		Assert.False(GameObject.Find("Wall").GetComponent<Wall>().canDestroy);
	}

	[Fact]
	public void WavesSpawnFromThePoolsAtTheAppearPointsAndTheLastEnemyOpensTheNextScene()
	{
		// Up to 6.75 s no enemy has started falling; by 7 s both Enemy1 and Enemy2 have.
		string output = Play.Run("Level_0", Walk, 6.75f);
		Assert.DoesNotContain("clip Enemy1_falling plays", output);
		output = Play.More(Walk, 7);
		Assert.Contains("clip Enemy1_falling plays", output);
		Assert.Contains("clip Enemy2_falling plays", output);
		Assert.Equal(2, Enemies().Count(e => e.gameObject.activeSelf));
		// Enemy1 appears on the player's left and Enemy2 on the right.
		Assert.True(Enemy(1).transform.position.x < Bull.transform.position.x && Enemy(2).transform.position.x > Bull.transform.position.x);
		output = Play.More(Walk, 12.8f);
		Assert.Contains("clip Enemy3_falling plays", output);
		// By 12.8 s Enemy3 falls in while two enemies are still active.
		Assert.Equal(2, Enemies().Count(e => e.gameObject.activeSelf));
		output = Play.More(Walk, 19);
		Assert.Contains("startPolley", output);
	}

	[Fact]
	public void EnemiesFallLandChaseTurnAttackAndCelebrateThePlayersDeath()
	{
		string stand = Play.Data("stand.txt");
		string output = Play.Run("Level_0", stand, 9);
		Assert.Contains("clip Enemy1_falling plays", output);
		Assert.Contains("clip Enemy1_landing plays", output);
		Assert.Contains("clip Enemy1_run plays", output);
		Assert.Contains("clip Enemy1_attack_short plays", output);
		Assert.Contains("clip Enemy2_idle_front plays", output);
		output = Play.More(stand, 40);
		Assert.Equal(0, Bull.health);
		// Has no " plays" suffix, so any Enemy1 clip line starting this way matches.
		Assert.Contains("clip Enemy1_joke", output);
		Assert.Contains("clip Enemy1_idle_back plays", output);
		Assert.Equal(EnemyPassiveStates.VICTORY, Enemy(1).GetComponent<EnemyAI>()._currentPassiveState);
	}

	[Fact]
	public void EnemiesDodgeADashGetUpTurnDefyAndAttackFromMediumAndLongRange()
	{
		Play.Run("Level_0", Play.Upto(Walk, 11.9f), 12.3f);
		string output = Play.More("12.4 axis Dash -1\n12.4 button Dash down\n12.45 button Dash up", 14);
		Assert.Contains("clip Enemy3_dodge_front plays", output);
		Assert.Contains("clip Enemy1_get_up2 plays", output);
		// Eight back-and-forth cycles 1.6 s long: right at 14+1.6i s and left at 14.8+1.6i s, so i
		// = 0 gives 14 and 14.8, and the last left is at 26 s.
		string backAndForth = string.Join("\n", Enumerable.Range(0, 8).Select(i => (14 + i * 1.6f) + " axis Horizontal 1\n" + (14.8f + i * 1.6f) + " axis Horizontal -1"));
		output = Play.More(backAndForth, 28);
		// Checked only as suffixes with " plays", so a clip from any enemy number passes.
		foreach (string clip in new[] { "flip_idle_front", "defy", "attack_medium", "attack_long", "dodge_back1" })
			Assert.Contains(clip + " plays", output);
	}

	[Fact]
	public void DeathsByHitsLeaveARollingOrHeadlessCorpseThatDarkensAndReachTheTutorial()
	{
		string output = Play.Run("Level_0", Play.Data("combo.txt"), 30);
		Assert.Contains("PlaySound type: enemy_", output);
		// Single throws unless exactly one of the two corpse objects exists.
		string corpse = new[] { "dead_rolling_1", "dead_headless_1" }.Single(c => GameObject.Find("Enemy3_" + c) != null);
		// Substring(5) drops "dead_", so "dead_rolling_1" expects "clip Enemy3_dying_rolling_1
		// ends".
		Assert.Contains("clip Enemy3_dying_" + corpse.Substring(5) + " ends", output);
		// A red channel below 0.5 counts as darkened.
		Assert.True(GameObject.Find("Enemy3_" + corpse).GetComponent<Renderer>().material.color.r < 0.5f);
		Assert.DoesNotContain(Enemies(), e => e.gameObject.activeSelf && e.name == "Enemy3(Clone)");
		// The Level's private controller is read through reflection; its enemy list must be empty
		// once Enemy3 is dead.
		var controller = Play.Get<EnemyPlayerController>(GameObject.Find("Level").GetComponent<Level>(), "_controller");
		Assert.Empty(Play.Get<List<EnemySensor>>(controller, "_listEnemies"));
		Assert.Contains("startPolley", output);
	}
}
