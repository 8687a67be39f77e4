/*
 * Holds one tutorial tip read from level XML; the animation name is derived from the last segment
 * of the tip's path.
 */
using UnityEngine;

namespace LorriFen.BullJhonson.XMLReader
{
    public class TutorialTipData
    {
        public int index;
        public TutorialManager.StartCondition startCondition;
        /// <summary>
        /// TutorialManager reads this as a delay in seconds for TIMER tips and as a kill count for
        /// ENEMY_KILL tips.
        /// </summary>
        public string startParameter;
        public string animationPath;
        public string animationName;   
        /// <summary>
        /// TutorialManager splits this into an input-lock flag, a play limit and a lock duration in
        /// seconds, for example "true,2,1.5".
        /// </summary>
        public string parameterList;

        public TutorialTipData(int i, string sc, string sp, string ap, string pl)
        {
            index = i;                       
            startCondition = (TutorialManager.StartCondition)System.Enum.Parse(typeof(TutorialManager.StartCondition), sc, false);
            startParameter = sp;
            animationPath = ap;
            parameterList = pl;

            //Obteniendo el nombre de la animación a partir del path
            string[] animationPathArray = animationPath.Split('/');
            string animationFilePath = animationPathArray[animationPathArray.Length - 1];            
            int underscoreIndex = animationFilePath.IndexOf('_');
            // An empty path, which the reader returns when no platform matches, leaves an empty
            // animation name.
            animationName = animationFilePath.Substring(underscoreIndex + 1);
        }
    }
}
