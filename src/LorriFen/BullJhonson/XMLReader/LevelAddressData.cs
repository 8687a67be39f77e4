/*
 * One entry of the level directory: the level's name, its index, and the path of its XML file.
 */
using UnityEngine;

namespace LorriFen.BullJhonson.XMLReader
{
    public class LevelAddressData
    {
        public string levelName;
        public int index;
        public string xmlPath;

        public LevelAddressData(string name, int ind, string path)
        {
            levelName = name;
            index = ind;
            xmlPath = path;
        }
    }
}
