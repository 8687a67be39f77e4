/*
 * Holds one in-game event read from level XML: its index, a start condition parsed
 * case-sensitively from its name (unknown names throw), and its raw start parameter and parameter
 * list.
 */
using UnityEngine;

namespace LorriFen.BullJhonson.XMLReader
{
    public class IngameEventData
    {        
        public int index;
        public Level.EventStartCondition startCondition;
        public string startParameter;
        public string parameterList; 

        public IngameEventData(int i, string sc, string sp, string pl)
        {
            index = i;                                   
            startCondition = (Level.EventStartCondition)System.Enum.Parse(typeof(Level.EventStartCondition), sc);
            startParameter = sp;
            parameterList = pl;
        }
    }
}
