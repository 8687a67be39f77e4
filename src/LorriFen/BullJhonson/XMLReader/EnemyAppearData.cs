/*
 * Describes one enemy in a wave: its index, plus an enemy type and an appear point parsed
 * case-sensitively from names (unknown names throw), and its raw parameter list.
 */
using UnityEngine;

namespace LorriFen.BullJhonson.XMLReader
{ 
    public class EnemyAppearData
    {
        public int index;
        public EnemyType enemyType;
        public EnemiesManager.EnemyAppearPoints appearPoint;
        public string parameterList;    
    
        public EnemyAppearData(int id, string et, string sp, string pl)
        {
            index = id;           
            enemyType = (EnemyType)System.Enum.Parse(typeof(EnemyType), et, false);                        
            // The sp argument carries the appear point name.
            appearPoint = (EnemiesManager.EnemyAppearPoints)System.Enum.Parse(typeof(EnemiesManager.EnemyAppearPoints), sp, false);
            parameterList = pl;
        }

    }
}
