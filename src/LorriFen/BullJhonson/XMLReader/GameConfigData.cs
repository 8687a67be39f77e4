/*
 * Holds game-wide settings, namely the platform, parsed case-sensitively from its name; an unknown
 * name throws.
 */
using UnityEngine;

namespace LorriFen.BullJhonson.XMLReader
{
    public class GameConfigData
    {
        public Platform platform;

        public GameConfigData(string plat)
        {            
            platform = (Platform)System.Enum.Parse(typeof(Platform), plat, false);
        }
     
    }
}
