/*
 * Maps an enemy's type to a grab name: each of the three bull fighter types gets its own string,
 * and any other type gives "none".
 */
using UnityEngine;


namespace LorriFen.BullJhonson
{
    public class Utils
    {
        public Utils()
        {
        }
		
		public static string getNameGrab(EnemySensor currentEnemyGrab){
			if(currentEnemyGrab.enemyType == EnemyType.BULL_FIGHTER_1)
				return "grab_fighter_1";			
			else if(currentEnemyGrab.enemyType == EnemyType.BULL_FIGHTER_2)
				return "grab_fighter_2";
			else if(currentEnemyGrab.enemyType == EnemyType.BULL_FIGHTER_3)
				return "grab_fighter_3";
			else
				return "none";
		}

    }
}
