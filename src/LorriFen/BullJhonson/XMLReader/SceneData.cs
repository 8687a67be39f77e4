/*
 * Gathers one parsed scene: its index, a type and start condition parsed case-sensitively from
 * names (unknown names throw), its raw start parameter, and the data built for cameras, waves,
 * effects, events, player animations, checkpoint, tutorial tips and end of level.
 */
using UnityEngine;
using System.Collections.Generic;



namespace LorriFen.BullJhonson.XMLReader
{      
    public class SceneData
    {
        public int index;
        public Level.SceneType type;
        public Level.SceneStartCondition startCondition;
        public string startParameter;

        public List<CameraData> cameraData;
        public List<EnemyWaveData> enemyWavesData;        
        public List<EffectData> effectsData;
        public List<IngameEventData> ingameEventsData;
        public List<PlayerAnimationData> playerAnimationData;
        public CheckPointData checkPointData;
        public List<TutorialTipData> tutorialTipData;
        public EndOfLevelData endOfLevelData;

        public SceneData(int id, string typ, string strCond, string strPar, List<CameraData> cd, List<EnemyWaveData> ewd,
                            List<EffectData> ed, List<IngameEventData> ied, List<PlayerAnimationData> pad, CheckPointData cpd, List<TutorialTipData> ttd,
                                EndOfLevelData eold)
        {
            index = id;
            type = (Level.SceneType)System.Enum.Parse(typeof(Level.SceneType), typ);
            startCondition = (Level.SceneStartCondition)System.Enum.Parse(typeof(Level.SceneStartCondition), strCond);
            startParameter = strPar;
            cameraData = cd;
            enemyWavesData = ewd;
            effectsData = ed;
            ingameEventsData = ied;
            playerAnimationData = pad;
            // Null when the scene has no checkPoint element; when there are several, the reader
            // uses the first.
            checkPointData = cpd;
            // TutorialManager keys these tips by the scene's position in the list and skips any
            // scene whose tip list is empty.
            tutorialTipData = ttd;
            // Null when the scene has no endOfLevel element.
            endOfLevelData = eold;
        }       
        
    }
}
