/*
 * Holds one camera instruction read from level XML. The constructor parses the movement and
 * start-condition names into enum values and stores the other values as given.
 */
using UnityEngine;

namespace LorriFen.BullJhonson.XMLReader
{
    public class CameraData
    {        
        public CameraController.CameraMovement movementType;
        public CameraDirector.CameraStartCondition startCondition;
        public string startParameter;
        public string targetObjectName;
        public float size;
        public float height;
        public float transitionSpeed; 
        public string parameterList;

        public CameraData(string mt, string sc, string sp, string ton, float cz, float ch, float ts, string pl)
        {               
            // Passing false makes Enum.Parse case-sensitive, so a name that matches no member, or
            // differs from one only in letter case, throws ArgumentException.
            movementType = (CameraController.CameraMovement)System.Enum.Parse(typeof(CameraController.CameraMovement), mt, false);
            startCondition = (CameraDirector.CameraStartCondition)System.Enum.Parse(typeof(CameraDirector.CameraStartCondition), sc, false);
            startParameter = sp;
            targetObjectName = ton;
            size = cz;
            height = ch;
            transitionSpeed = ts;
            parameterList = pl;
        }
    }
}
