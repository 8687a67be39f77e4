/*
 * Holds one player animation cue read from level XML. Its start condition is parsed from a name,
 * and its animation name is derived from its path.
 */
using UnityEngine;

namespace LorriFen.BullJhonson.XMLReader
{    
    public class PlayerAnimationData
    {
        public int index;
        public Level.PlayerAnimationStartCondition startCondition;
        public string animationPath;
        public string animationName;
        public string startParameter;   

        public PlayerAnimationData(int i, string sc, string sp, string ap)
        {
            index = i;                                   
            startCondition = (Level.PlayerAnimationStartCondition)System.Enum.Parse(typeof(Level.PlayerAnimationStartCondition), sc, false);
            startParameter = sp;
            animationPath = ap;

            //Obteniendo el nombre de la animación a partir del path
            string[] animationPathArray = animationPath.Split('/');
            string animationFilePath = animationPathArray[animationPathArray.Length - 1];            
            int underscoreIndex = animationFilePath.IndexOf('_');
            // The name is the text after the first underscore of the last path segment:
            // "Anims/pl_run" gives "run". A segment with no underscore is kept whole, because
            // IndexOf returns -1 and Substring(0) returns the entire segment.
            animationName = animationFilePath.Substring(underscoreIndex + 1);
        }

    }
}
