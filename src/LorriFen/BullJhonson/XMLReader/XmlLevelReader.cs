/*
 * Reads the game and level XML text assets from Resources and turns them into the XMLReader data
 * objects. loadGameData builds the configuration and the level directory from the fixed GameData
 * asset. loadLevelData reads one level file, and loadSceneData walks its scene elements, passing
 * each scene's node lists to one loader per kind and collecting the results into a SceneData. The
 * class holds no state; only the tutorial path loader also reads the current platform, taken from
 * LevelManager's gameConfig at parse time. Missing required elements or attributes surface as
 * exceptions, not defaults.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Globalization;

namespace LorriFen.BullJhonson.XMLReader
{
    public class XmlLevelReader 
    {
        /// <summary>
        /// This is a Resources path without a file extension, as Resources.Load expects.
        /// </summary>
        private const string GAME_DATA_PATH = "XMLData/GameData";

        public GameData loadGameData()
        {
            // Resources.Load returns null for a missing asset, and the as-cast gives null for an
            // asset that is not text; either case throws when xmlFile.text is read.
            TextAsset xmlFile = Resources.Load(GAME_DATA_PATH) as TextAsset;                                  
            XmlDocument xmlDoc_GameData = new XmlDocument();
            // With a null resolver, LoadXml does not fetch external resources, such as DTDs, that
            // the text refers to.
            xmlDoc_GameData.XmlResolver = null;
            xmlDoc_GameData.LoadXml(xmlFile.text);

            //Info. del Config
            XmlElement configElement = (XmlElement)xmlDoc_GameData.GetElementsByTagName("Config")[0];                      
			// GetElementsByTagName searches the whole document; if there is no Config element, the
			// indexer returns null and loadConfigData throws on it.
			GameConfigData configData = loadConfigData(configElement);

            //Info. del LevelDirectory 
            XmlNodeList levelAddressNodes = xmlDoc_GameData.GetElementsByTagName("LevelDirectory")[0].SelectNodes("level");
            Dictionary<int, LevelAddressData> levelDirectory = loadLevelsDirectory(levelAddressNodes);


            return new GameData(configData, levelDirectory);
        }

        private GameConfigData loadConfigData(XmlElement configElement)
        {
			// The text of the first platform element must exactly match a Platform member name, or
			// GameConfigData's Enum.Parse throws.
			string platformString = configElement.GetElementsByTagName("platform")[0].InnerText;			
			return new GameConfigData(platformString);    
        }

        /// <summary>
        /// Keys are the index attributes, not list positions: a level element with index 2, name A
        /// and text Levels/A becomes entry 2 with that name and path.
        /// </summary>
        private Dictionary<int, LevelAddressData> loadLevelsDirectory(XmlNodeList levelsList)
        {
            Dictionary<int, LevelAddressData> levelDictionary = new Dictionary<int, LevelAddressData>();

            int index;
            string name;
            string xmlPath;

            for (int i = 0; i < levelsList.Count; i++)
            {
                XmlElement levelElement = (XmlElement)levelsList[i];

                // A missing index attribute reads as an empty string, which int.Parse rejects with
                // FormatException.
                index = int.Parse(levelElement.GetAttribute("index"));
                name = levelElement.GetAttribute("name");
                // InnerText joins all the text inside the element, so the path must be the
                // element's only content.
                xmlPath = levelElement.InnerText;

                // Add throws ArgumentException when two level elements share an index.
                levelDictionary.Add(index, new LevelAddressData(name, index, xmlPath));
            }

            return levelDictionary;
        }

        /// <summary>
        /// levelPath is used to load the asset and is also stored as the returned level's xmlPath.
        /// </summary>
        public LevelData loadLevelData(string levelPath)
        { 
            TextAsset xmlFile = Resources.Load(levelPath) as TextAsset;
            XmlDocument xmlDoc_LevelData = new XmlDocument();
            xmlDoc_LevelData.XmlResolver = null;
            xmlDoc_LevelData.LoadXml(xmlFile.text);

            //Info. del Level principal
            XmlElement levelElement = (XmlElement)xmlDoc_LevelData.GetElementsByTagName("Level")[0];

            // Only the first Level element is read; if there is none, levelElement is null and
            // GetAttribute throws here.
            string name = levelElement.GetAttribute("name");
            int index = int.Parse(levelElement.GetAttribute("index"));
            // Passed to LevelData unparsed, and LevelData splits it per enemy type; a missing
            // attribute becomes an empty string.
            string poolSize = levelElement.GetAttribute("poolSize");


            //Info. del SCENE 
            XmlNodeList sceneNodes = levelElement.GetElementsByTagName("scene");
            // Scenes keep document order, so a scene's position in this list follows its order in
            // the file.
            List<SceneData> sceneDataList = loadSceneData(sceneNodes);    

            return new LevelData(name, index, levelPath, poolSize, sceneDataList);

        }
        private List<SceneData> loadSceneData(XmlNodeList sceneNodes)
        {
            List<SceneData> sceneDataList = new List<SceneData>();

            int index;
            string type, startCondition, startParameter;
            XmlElement sceneElement = null;

            for (int i = 0; i < sceneNodes.Count; i++)
            {
                sceneElement = (XmlElement)sceneNodes[i];

                // The index attribute goes to SceneData, while the checkpoint below receives the
                // loop position i: with attributes 1, 2, 3, the first scene's checkpoint gets
                // sceneIndex 0.
                index = int.Parse(sceneElement.GetAttribute("index"));
                type = sceneElement.GetAttribute("type");
                startCondition = sceneElement.GetAttribute("startCondition");
                startParameter = sceneElement.GetAttribute("startParameter");


                //Info. del CAMERA 
                XmlNodeList cameraNodes = sceneElement.GetElementsByTagName("camera");
                // Each lookup searches all descendants of the scene, so an element with the same
                // tag nested deeper inside another element is collected too.
                List<CameraData> cameraDataList = loadCameraData(cameraNodes);

                //Info. del WAVE 
                XmlNodeList waveNodes = sceneElement.GetElementsByTagName("wave");
                // Each wave carries its own enemy list, built from the enemy elements inside it.
                List<EnemyWaveData> wavesDataList = loadWavesData(waveNodes);

                //Info. del EFFECT (FOG)                 
                XmlNodeList effectNodes = sceneElement.GetElementsByTagName("effect");
                List<EffectData> effectDataList = loadEffectsData(effectNodes);

                //Info. del IngameEvent (BULL_HEAD)                 
                XmlNodeList ingameEventNodes = sceneElement.GetElementsByTagName("event");
                List<IngameEventData> ingameEventDataList = loadIngameEventsData(ingameEventNodes);

                //Info. del PLAYER ANIMATION
                XmlNodeList playerAnimationNodes = sceneElement.GetElementsByTagName("playerAnimation");
                List<PlayerAnimationData> playerAnimationDataList = loadPlayerAnimatioNData(playerAnimationNodes);

                //Info. del TimeCheckPoint
                XmlNodeList checkPointNodes = sceneElement.GetElementsByTagName("checkPoint");
                // Returns null when the scene has no checkpoint, so consumers must allow a null
                // checkPointData.
                CheckPointData checkPointData = loadCheckPointData(checkPointNodes, i);

                //Info. del TutorialTip
                XmlNodeList tutorialTipNodes = sceneElement.GetElementsByTagName("tutorialTip");
                List<TutorialTipData> tutorialTipDataList = loadTutorialTipData(tutorialTipNodes);

                //Info. del EndOfLevel
                XmlElement endOfLevelElement = (XmlElement)sceneElement.GetElementsByTagName("endOfLevel")[0];
                // If the scene has no endOfLevel, the indexer gave null, and the loader returns
                // null instead of throwing.
                EndOfLevelData endOfLevelData = loadEndOfLevelData(endOfLevelElement);
     

                // Arguments follow SceneData's constructor order; there, type and startCondition
                // are parsed into enums and throw on unknown names.
                sceneDataList.Add(new SceneData(index, type, startCondition, startParameter, cameraDataList,
                    wavesDataList, effectDataList, ingameEventDataList, playerAnimationDataList, checkPointData, tutorialTipDataList, endOfLevelData));   
            }
     

            return sceneDataList;
        }      

        private List<CameraData> loadCameraData(XmlNodeList cameraNodes)
        {
            
            List<CameraData> cameraDataList = new List<CameraData>();

            XmlElement cameraElement = null;            

            for (int i = 0; i < cameraNodes.Count; i++)
            {
                cameraElement = (XmlElement)cameraNodes[i];

                // Missing attributes read as empty strings, which CameraData's Enum.Parse rejects
                // for type and startCondition.
                string type = cameraElement.GetAttribute("type");
                string startCondition = cameraElement.GetAttribute("startCondition");
                string startParameter = cameraElement.GetAttribute("startParameter");
                // Each of these child elements is required: a missing one makes the [0] lookup
                // null, and reading InnerText then throws.
                string targetObjectName = cameraElement.GetElementsByTagName("targetObjectName")[0].InnerText;
                // Numbers are parsed with the invariant culture, so "1.5" reads as one and a half
                // whatever the device locale is.
                float size = float.Parse(cameraElement.GetElementsByTagName("size")[0].InnerText, CultureInfo.InvariantCulture);
                float height = float.Parse(cameraElement.GetElementsByTagName("height")[0].InnerText, CultureInfo.InvariantCulture);
                float transitionSpeed = float.Parse(cameraElement.GetElementsByTagName("transitionSpeed")[0].InnerText, CultureInfo.InvariantCulture);
                string parameterList = cameraElement.GetElementsByTagName("parameterList")[0].InnerText;


                cameraDataList.Add(new CameraData(type, startCondition, startParameter, targetObjectName, size, height, transitionSpeed, parameterList));
                
            }

            return cameraDataList;          
        } 

        private List<EnemyWaveData> loadWavesData(XmlNodeList waveList)
        {
            List<EnemyWaveData> wavesDataList = new List<EnemyWaveData>();

            int index;
            string startCondition, startParameter;
            XmlElement waveElement;
            for (int i = 0; i < waveList.Count; i++)
            {
                waveElement = (XmlElement)waveList[i];

                // The constructor parses startCondition into WaveStartCondition, so the attribute
                // must hold one of that enum's names.
                index = int.Parse(waveElement.GetAttribute("index"));
                startCondition = waveElement.GetAttribute("startCondition");
                startParameter = waveElement.GetAttribute("startParameter");


                // Only enemy elements inside this wave are read, so no wave picks up another
                // wave's enemies.
                XmlNodeList enemiesAppearNodes = waveElement.GetElementsByTagName("enemy");                
                List<EnemyAppearData> enemiesAppearDataList = loadEnemiesAppearData(enemiesAppearNodes);
                                
                wavesDataList.Add(new EnemyWaveData(index, startCondition, startParameter, enemiesAppearDataList));                            
                 
            }
 
            return wavesDataList;
        }

        private List<EnemyAppearData> loadEnemiesAppearData(XmlNodeList enemiesAppearNodes)
        {            
            XmlElement enemyAppearElement = null;
            int index;
            string enemyType, appearPoint, parameterList;

            List<EnemyAppearData> enemiesAppearDataList = new List<EnemyAppearData>();

            for (int i = 0; i < enemiesAppearNodes.Count; i++)
            {
                enemyAppearElement = (XmlElement)enemiesAppearNodes[i];

                // The enemy index is an attribute, while the type, appear point and parameter list
                // are required child elements.
                index = int.Parse(enemyAppearElement.GetAttribute("index"));
                enemyType = enemyAppearElement.GetElementsByTagName("enemyType")[0].InnerText;
                appearPoint = enemyAppearElement.GetElementsByTagName("appearPoint")[0].InnerText;
                parameterList = enemyAppearElement.GetElementsByTagName("parameterList")[0].InnerText;


                enemiesAppearDataList.Add(new EnemyAppearData(index, enemyType, appearPoint, parameterList));
            }

            return enemiesAppearDataList;
        }

        private List<EffectData> loadEffectsData(XmlNodeList effectNodes)
        {
            XmlElement effectElement = null;
            List<EffectData> effectDataList = new List<EffectData>();
            int index;
            string type, startCondition, startParameter, parameterList;

            for (int i = 0; i < effectNodes.Count; i++)
            {
                effectElement = (XmlElement)effectNodes[i];

                // The type, start condition and start parameter are attributes; parameterList is
                // the only child element, and it is required.
                index = int.Parse(effectElement.GetAttribute("index"));
                type = effectElement.GetAttribute("type");
                startCondition = effectElement.GetAttribute("startCondition");
                startParameter = effectElement.GetAttribute("startParameter");
                parameterList = effectElement.GetElementsByTagName("parameterList")[0].InnerText;


                effectDataList.Add(new EffectData(index, type, startCondition, startParameter, parameterList));
            }

            return effectDataList;
        }

        private List<IngameEventData> loadIngameEventsData(XmlNodeList ingameEventNodes)
        {
            XmlElement ingameEventElement = null;
            List<IngameEventData> ingameEventDataList = new List<IngameEventData>();
            int index;
            string startCondition, startParameter, parameterList;

            for (int i = 0; i < ingameEventNodes.Count; i++)
            {
                ingameEventElement = (XmlElement)ingameEventNodes[i];

                index = int.Parse(ingameEventElement.GetAttribute("index"));
                startCondition = ingameEventElement.GetAttribute("startCondition");
                startParameter = ingameEventElement.GetAttribute("startParameter");
                // An event without a parameterList child throws here, because InnerText is read on
                // a null node.
                parameterList = ingameEventElement.GetElementsByTagName("parameterList")[0].InnerText;


                ingameEventDataList.Add(new IngameEventData(index, startCondition, startParameter, parameterList));
            }

            return ingameEventDataList;
        }

        private List<PlayerAnimationData> loadPlayerAnimatioNData(XmlNodeList playerAnimationNodes)
        {
            XmlElement playerAnimationElement;
            int index;
            string startCondition, startParameter, animationPath;

            List<PlayerAnimationData> playerAnimationDataList = new List<PlayerAnimationData>();

            for (int i = 0; i < playerAnimationNodes.Count; i++)
            {
                playerAnimationElement = (XmlElement)playerAnimationNodes[i];

                index = int.Parse(playerAnimationElement.GetAttribute("index"));
                startCondition = playerAnimationElement.GetAttribute("startCondition");
                startParameter = playerAnimationElement.GetAttribute("startParameter");
                // The path is kept as is; PlayerAnimationData derives the animation name from its
                // last segment.
                animationPath = playerAnimationElement.GetElementsByTagName("animationPath")[0].InnerText;


                playerAnimationDataList.Add(new PlayerAnimationData(index, startCondition, startParameter, animationPath));
            }

            return playerAnimationDataList;
        }

        private CheckPointData loadCheckPointData(XmlNodeList checkPointNodes, int sceneIndex)
        {            
            // More than one checkpoint only logs a warning, and the first is then used; with none,
            // the method returns null before reading any node.
            if (checkPointNodes.Count > 1)
            {
                Debug.Log("<color=red>Advertencia: Una escena no puede tener mas de 1 check point, revise el XML del nivel.</color>");

            }else if (checkPointNodes.Count == 0)
            {
                return null;
            }            
            
            XmlElement checkPointElement = (XmlElement)checkPointNodes[0];
            int index = int.Parse(checkPointElement.GetAttribute("index"));

            // The position text is "x,y": "12.5,-3" gives (12.5, -3), and text without a comma
            // throws when index 1 is read.
            string[] positionStringArray = checkPointElement.GetElementsByTagName("position")[0].InnerText.Split(',');
            Vector2 position = new Vector2(float.Parse(positionStringArray[0], CultureInfo.InvariantCulture), float.Parse(positionStringArray[1], CultureInfo.InvariantCulture)); 


            return new CheckPointData(index, position, sceneIndex);
        }

        private List<TutorialTipData> loadTutorialTipData(XmlNodeList tutorialTipNodes)
        {
            XmlElement tutorialTipElement;
            int index;
            string startCondition, startParameter, listParameters, animationPath;
            XmlNodeList animationPathNodes;
            List<TutorialTipData> tutorialTipDataList = new List<TutorialTipData>();

            for (int i = 0; i < tutorialTipNodes.Count; i++)
            {
                tutorialTipElement = (XmlElement)tutorialTipNodes[i];

                index = int.Parse(tutorialTipElement.GetAttribute("index"));
                startCondition = tutorialTipElement.GetAttribute("startCondition");
                startParameter = tutorialTipElement.GetAttribute("startParameter");

                // A tip may list one animationPath per platform; the one that matches the current
                // platform is chosen.
                animationPathNodes = tutorialTipElement.GetElementsByTagName("animationPath");
                animationPath = loadTutorialTipAnimationPath(animationPathNodes);

                // The first parameterList child is required and is kept raw for TutorialManager to
                // split.
                listParameters = tutorialTipElement.GetElementsByTagName("parameterList")[0].InnerText;


                tutorialTipDataList.Add(new TutorialTipData(index, startCondition, startParameter, animationPath, listParameters));
            }

            return tutorialTipDataList;
        }

        private string loadTutorialTipAnimationPath(XmlNodeList animationPathNodes)
        {
            // The platform is read from LevelManager's gameConfig each time a tip is parsed, so
            // the chosen path depends on that configuration at parse time.
            Platform platform = LevelManager.getInstance().gameConfig.platform;
            string currentPlatformNode;
            XmlElement animationPathElement;

            for (int i = 0; i < animationPathNodes.Count; i++)
            {
                animationPathElement = (XmlElement)animationPathNodes[i];
                currentPlatformNode = animationPathElement.GetAttribute("platform");

                // The comparison with the enum name is exact and case-sensitive, and the first
                // matching element wins.
                if (platform.ToString() == currentPlatformNode)
                {                                                           
                    return animationPathElement.InnerText;
                }
            }

            // With no match, the tip keeps an empty path, which TutorialTipData turns into an
            // empty animation name.
            Debug.Log("<color=red>Error en la funcion loadTutorialTipAnimationPath(), no se encontro un tutorial tip para la Plataforma especificada: </color>" + platform.ToString());
            return string.Empty;
        }

        private EndOfLevelData loadEndOfLevelData(XmlElement endOfLevelElement)
        {
            // A scene without endOfLevel arrives here as null and gets a null EndOfLevelData.
            if (endOfLevelElement == null)
                return null;

            string startCondition = endOfLevelElement.GetAttribute("startCondition");
            string startParameter = endOfLevelElement.GetAttribute("startParameter");
            // nextLevelName is required; a missing startCondition attribute becomes an empty
            // string, which EndOfLevelData's Enum.Parse rejects.
            string nextLevelName = endOfLevelElement.GetElementsByTagName("nextLevelName")[0].InnerText;

            return new EndOfLevelData(startCondition, startParameter, nextLevelName);
        }
    }
}
