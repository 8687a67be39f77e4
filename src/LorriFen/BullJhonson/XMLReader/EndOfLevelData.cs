/*
 * Describes how a level ends: a start condition parsed case-sensitively from its name (unknown
 * names throw), its raw start parameter, and the name of the next level.
 */
using UnityEngine;

namespace LorriFen.BullJhonson.XMLReader
{
    public class EndOfLevelData
    {
        public Level.EndOfLevelStartCondition startCondition;
        public string startParameter;
        public string nextLevelName;

        public EndOfLevelData(string sc, string sp, string nln)
        {                      
            startCondition = (Level.EndOfLevelStartCondition)System.Enum.Parse(typeof(Level.EndOfLevelStartCondition), sc, false);
            startParameter = sp;
            nextLevelName = nln;
        }
    }
}
