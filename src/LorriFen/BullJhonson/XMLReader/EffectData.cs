/*
 * Holds one effect entry read from level XML. The type and start condition are parsed from their
 * names into enums, and startParameter and parameterList stay raw strings.
 */
using UnityEngine;

namespace LorriFen.BullJhonson.XMLReader
{
    public class EffectData
    {        
        public int index;
        public EffectsManager.Effect type;
        public EffectsManager.EffectStartCondition startCondition;
        public string startParameter;
        public string parameterList; 

        public EffectData(int i, string t, string sc, string sp, string pl)
        {
            index = i;
            // This two-argument Enum.Parse overload is case-sensitive and throws ArgumentException
            // for unknown or empty names.
            type = (EffectsManager.Effect)System.Enum.Parse(typeof(EffectsManager.Effect), t);
            startCondition = (EffectsManager.EffectStartCondition)System.Enum.Parse(typeof(EffectsManager.EffectStartCondition), sc);
            startParameter = sp;
            parameterList = pl;
        }
    }
}
