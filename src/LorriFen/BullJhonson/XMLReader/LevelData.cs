/*
 * Holds a parsed level: name, index, XML path and scenes, plus enemy pool sizes that the
 * constructor decodes from a comma-separated string.
 */
using UnityEngine;
using System.Collections.Generic;



namespace LorriFen.BullJhonson.XMLReader
{
    /// <summary>
    /// This is the parsed level. enemyPoolSize has one entry per EnemyType, and entry i belongs to
    /// (EnemyType)i.
    /// </summary>
    public class LevelData
    {
        /// <summary>
        /// numClones and numDeaths come from one clones:deaths pair of the pool string.
        /// </summary>
        public struct PoolSize
        {
            public EnemyType enemyType;
            public int numClones;
            public int numDeaths;
        }
        
        public string levelName;
        public int index;        
        public string xmlPath;
        public PoolSize[] enemyPoolSize;
        public List<SceneData> listSceneData;

        private List<SceneData> _listScenes;
		
        public LevelData(string name, int id, string path, string poolConfig, List<SceneData> lsd)
        {
            levelName = name;
            index = id;            
            xmlPath = path;
            enemyPoolSize = new PoolSize[(int)EnemyType.Length];
            listSceneData = lsd;

            // For "3:1,2:0", type 0 gets 3 clones and 1 death, and type 1 gets 2 and 0. An empty
            // string still splits into one empty entry, so int.Parse throws for type 0.
            string[] poolConfigArray = poolConfig.Split(',');
             
            for (int i = 0; i < (int)EnemyType.Length; i++)
            {
                // Types past the listed pairs get zero clones and zero deaths, and pairs past
                // EnemyType.Length are ignored.
                if (i < poolConfigArray.Length)
                {     
                    string enemyPoolInfo = poolConfigArray[i];               
                    enemyPoolSize[i].enemyType = (EnemyType)i;  
                    // An entry without a colon makes the [1] index throw IndexOutOfRangeException.
                    enemyPoolSize[i].numClones = int.Parse(enemyPoolInfo.Split(':')[0]);
                    enemyPoolSize[i].numDeaths = int.Parse(enemyPoolInfo.Split(':')[1]);
                }
                else
                {
                    enemyPoolSize[i].enemyType = (EnemyType)i;
                    enemyPoolSize[i].numClones = 0;
                    enemyPoolSize[i].numDeaths = 0;
                }      
            }
        }
    }
}
