/*
 * Bundles the parsed game configuration with the level directory, which maps each level's index
 * attribute to its name and XML path.
 */
using UnityEngine;
using System.Collections.Generic;


namespace LorriFen.BullJhonson.XMLReader
{
    public class GameData
    {
        public GameConfigData configData;
        public Dictionary<int, LevelAddressData> levelDirectory;        

        public GameData(GameConfigData cd, Dictionary<int, LevelAddressData> ld)
        {
            configData = cd;
            levelDirectory = ld; 
        }      
    }
}
