/*
 * Stores one checkpoint: its index, its 2D position, and the index of the scene it belongs to.
 */
using UnityEngine;

namespace LorriFen.BullJhonson.XMLReader
{
    public class CheckPointData
    {
        public int index;
        public Vector2 position;        
        public int sceneIndex;           

        public CheckPointData(int i, Vector2 p, int si)
        {
            index = i;
            position = p;
            sceneIndex = si;
        }
    }
}
