/*
 * Tracks the enemies in the player's reach and applies the player's hits to all of them. Level
 * forwards the add and remove calls, and EnemiesManager's death event drops killed enemies.
 * catchEnemy makes the first grabbable enemy the current grab. Releasing or killing that enemy
 * removes it from the list, but it stays the current grab until resetEnemy or the next successful
 * catch.
 */
using UnityEngine;
using System.Collections.Generic;
using LorriFen.BullJhonson.XMLReader;

namespace LorriFen.BullJhonson
{
	public class EnemyPlayerController {

		private Player _player;

		private List<EnemySensor> _listEnemies;

		private EnemySensor _currentEnemyGrab;
		private EnemySensor _previousEnemyGrab;

		#region Solo di enemigo recibe dash del player una sola vez 
		/// <summary>
		/// Enemies already damaged in the current dash; enemyDashByPlayer skips them, so each enemy
		/// takes dash damage at most once per dash.
		/// </summary>
		private List<EnemySensor> _enemiesHitByDash;
		#endregion

		public EnemyPlayerController(Player player, EnemiesManager enemiesManager){
			_player = player;
			_listEnemies = new List<EnemySensor>();
			_enemiesHitByDash = new List<EnemySensor>();

			// Killed enemies leave the reach list, so later hits and grabs skip them.
			EnemiesManager.getInstance().enemyDeathEvent += enemyWasKilled;
		}

		public void addEnemy(EnemySensor enemyTemp)
		{
			_listEnemies.Add(enemyTemp);
		}

		public void resetEnemy()
		{
			_currentEnemyGrab = null;
			_listEnemies.Clear();
		}

		/// <summary>
		/// A null argument means the current grab. List.Remove drops only the first match and does
		/// nothing when the enemy is absent.
		/// </summary>
		public void removeEnemy(EnemySensor enemyTemp)
		{
			if(enemyTemp == null){
				_listEnemies.Remove(_currentEnemyGrab);
			}else{
				_listEnemies.Remove(enemyTemp);
			}
			
		}

		public void enemyHitByPlayer(){
			Log.traceE("Entrada Recibiendo daño");

			foreach (EnemySensor enemy in _listEnemies)
			{
				Log.traceE("Recibiendo daño 5");
				enemy.receiveWeakDamage();
			}
		}
		public void enemyHitStrongByPlayer(){
			foreach (EnemySensor enemy in _listEnemies)
			{
				Log.traceE("Recibiendo daño 10");
				enemy.receiveStrongDamage();
			}
		}

		public void enemyDashByPlayer(){
			foreach (EnemySensor enemy in _listEnemies)
			{
				if(!_enemiesHitByDash.Contains(enemy))
				{	
					_enemiesHitByDash.Add(enemy);
					Log.traceE("Recibiendo daño 8");
					enemy.receiveDashDamage();
				}
			}
		}

		/// <summary>
		/// Removing back to front empties the list, so the next dash can hit everyone again.
		/// </summary>
		public void dashFinalized()
		{
			for (int i = _enemiesHitByDash.Count - 1; i >= 0 ; i--)
			{
				_enemiesHitByDash.RemoveAt(i);
			}
		}

		private void enemyWasKilled(EnemySensor enemy) {
			_listEnemies.Remove(enemy);
		}

		public void setDamageToPlayer(){

		}

		/// <summary>
		/// Takes the first enemy in list order that can be grabbed, raises it and stores it as the
		/// current grab. Returns null when none qualifies, leaving the current grab unchanged.
		/// </summary>
		public EnemySensor catchEnemy(){
			for (int i = 0; i < _listEnemies.Count; i++)
			{
				if(_listEnemies[i].canBeGrabbed()){
					_listEnemies[i].raiseByHorn();
					_currentEnemyGrab = _listEnemies[i];
					return _currentEnemyGrab;
				}
			}
			return null;
		}

		public bool canCatchEnemy(){
			
			if(_listEnemies.Count == 0) {
				return false;
			}
			for (int i = 0; i < _listEnemies.Count; i++)
			{
				if(_listEnemies[i].canBeGrabbed()){
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Needs a current grab from catchEnemy; after resetEnemy it is null.
		/// </summary>
		public void idleEnemyGrab(Transform newParent){
			
			_currentEnemyGrab.grabByHorn(newParent);
		}

		/// <summary>
		/// The released enemy leaves the reach list but stays the current grab.
		/// </summary>
		public void releaseFromGrab(){
			_previousEnemyGrab = _currentEnemyGrab;
			_currentEnemyGrab.releaseFromGrab();
			Debug.Log("Enemy: "+_currentEnemyGrab);
			removeEnemy(_currentEnemyGrab);
		}

		public void killEnemyByGrappling()
		{
			if(_currentEnemyGrab != null)
			{
				_currentEnemyGrab.killEnemyByGrappling();
				removeEnemy(_currentEnemyGrab);
				_previousEnemyGrab = _currentEnemyGrab;
			}
		}

		public void playerHitByEnemy(int dmg){
			_player.hitToPlayer(dmg);
		}

		/// <summary>
		/// Maps enemy type and fatality type to an animation name, so BULL_FIGHTER_2 with
		/// fatality_3 gives grab_fighter_2_attack_3. No current grab, or any other pair, gives
		/// none.
		/// </summary>
		public string getNameEnemyGrapped(string fatalityType){
			if(_currentEnemyGrab == null){
				return "none";
			}
			if (_currentEnemyGrab.enemyType == EnemyType.BULL_FIGHTER_1 && fatalityType == "fatality_1")
			{
				return "grab_fighter_1_attack_1";
			}
			else if (_currentEnemyGrab.enemyType == EnemyType.BULL_FIGHTER_1 && fatalityType == "fatality_2")
			{
				return "grab_fighter_1_attack_2";
			}
			else if (_currentEnemyGrab.enemyType == EnemyType.BULL_FIGHTER_1 && fatalityType == "fatality_3")
			{
				return "grab_fighter_1_attack_3";
			}

			else if (_currentEnemyGrab.enemyType == EnemyType.BULL_FIGHTER_2 && fatalityType == "fatality_1")
			{
				return "grab_fighter_2_attack_1";
			}
			else if (_currentEnemyGrab.enemyType == EnemyType.BULL_FIGHTER_2 && fatalityType == "fatality_2")
			{
				return "grab_fighter_2_attack_2";
			}
			else if (_currentEnemyGrab.enemyType == EnemyType.BULL_FIGHTER_2 && fatalityType == "fatality_3")
			{
				return "grab_fighter_2_attack_3";
			}

			else if (_currentEnemyGrab.enemyType == EnemyType.BULL_FIGHTER_3 && fatalityType == "fatality_1")
			{
				return "grab_fighter_3_attack_1";
			}
			else if (_currentEnemyGrab.enemyType == EnemyType.BULL_FIGHTER_3 && fatalityType == "fatality_2")
			{
				return "grab_fighter_3_attack_2";
			}
			else if (_currentEnemyGrab.enemyType == EnemyType.BULL_FIGHTER_3 && fatalityType == "fatality_3")
			{
				return "grab_fighter_3_attack_3";
			}
			else{
				return "none";
			}
		}

		public EnemySensor getCurrentEnemyGrapped() {
			return _currentEnemyGrab;
		}
	}
}
