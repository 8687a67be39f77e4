using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LorriFen.BullJhonson.XMLReader;
using System.Globalization;
namespace LorriFen.BullJhonson
{
 
    public class TutorialManager : MonoBehaviour
    {
        /// <summary>
        /// Only scenes that have at least one tip get a key. Every lookup below checks ContainsKey
        /// before indexing.
        /// </summary>
        private Dictionary<int, List<TutorialTipData>> _tutorialDictionary; //Key es el index de escena y el Value es la lista de tutoriales correspondiente a esa escena


        public enum StartCondition { IMMEDIATE, TIMER, PLAYER_POSITION, ENEMY_KILL, EVENT_TRIGGER }

        private AnimationManager _animationManager;
        private Transform _player;

        private int _sceneIndex; //Index de la escena actual
        private int _enemyKilledCounter; //Cantidad de enemigos que han sido eliminados en la escena actual
        private int _playCounter;
        private int _playLimit;
        void Awake()
        {

            _tutorialDictionary = new Dictionary<int, List<TutorialTipData>>();

        }


        //PUBLIC METHODS ******************************************************************************

        public void initialize(List<SceneData> sceneList, Transform player)
        {
        	//Guardando info. relevante
        	_player = player;

        	//Buscamos el container del Tutorial
        	GameObject container = GameObject.Find("Tutorial Tip Container");

        	// The dictionary key is the scene's position in sceneList, not its index attribute
        	// from the XML.
        	for (int i = 0; i < sceneList.Count; i++)
            {
            	if (sceneList[i].tutorialTipData.Count == 0)
            		continue;
            	else
            		loadTutorialTipAnimations(i, sceneList[i].tutorialTipData, container.transform);		//Agregando tutoriales al diccionario para su uso posterior         		
            }

            //Inicializando el animation manager
            _animationManager = container.AddComponent<AnimationManager>();
            // stopAll is called right after the component is added, so no tip plays before its
            // start condition is met.
            _animationManager.stopAll();
            _animationManager.eventCompleted = tutorialAnimationCompleted;  
            
            //Agregando listeners
            EnemiesManager.getInstance().enemyDeathEvent += enemyKilled;   

            //Inicializando
            _enemyKilledCounter = 0;
        }

        public void finalize()
        {
            //Removiendo los listeners
            EnemiesManager.getInstance().enemyDeathEvent -= enemyKilled;     
        }

        /// <summary>
        /// Each tip prefab is instantiated under the container and left inactive. It must have a
        /// RectTransform, or SetParent throws. A scene index that is already present makes Add
        /// throw.
        /// </summary>
        private void loadTutorialTipAnimations(int sceneIndex, List<TutorialTipData> tutorialTipList, Transform container)
        {

            GameObject go = null;

            //Agregando el par de tutorial al diccionario
            _tutorialDictionary.Add(sceneIndex, tutorialTipList);

            for (int i = 0; i < tutorialTipList.Count; i++)
            {
            	Debug.Log(tutorialTipList[i].animationPath);
				go = Instantiate(Resources.Load(tutorialTipList[i].animationPath)) as GameObject;
				go.GetComponent<RectTransform>().SetParent(container, false);
				go.transform.localPosition = getTutorialTipPosition();
				// The fixed scale of 50 is applied to every tip the same way.
				go.GetComponent<RectTransform>().localScale = new Vector3(50, 50, 1);
				go.name = "tutorial_" + tutorialTipList[i].animationName;
				go.SetActive(false);
            }   
        }

        private Vector3 getTutorialTipPosition()
        {
        	//Esta posición es la misma para todos los tutoriales
			return Vector3.zero;
        }

        /// <summary>
        /// This makes the new scene current and resets its kill counter, even when it has no tips.
        /// In playable scenes the player's input is locked only by a tip that starts with the scene
        /// and unlocks it later.
        /// </summary>
        public void checkTutorialStartConditionInScene(Level.SceneType sceneType, int sceneIndex)        
        {         	
            _sceneIndex = sceneIndex;                    
            _enemyKilledCounter = 0;

        	//Si la escena no contiene tutorial tips, no se realizan las verificaciones
        	if (!_tutorialDictionary.ContainsKey(sceneIndex))
        		return;    

            List<TutorialTipData> tutorialTipList = _tutorialDictionary[sceneIndex];
                        
            foreach (TutorialTipData tutorial in tutorialTipList)
            {
                switch (tutorial.startCondition)
                {
                    case StartCondition.IMMEDIATE:                        
                        startTutorialTip(tutorial);
                        break;
                    case StartCondition.TIMER:
                        // startParameter is the delay in seconds. Non-numeric text throws
                        // FormatException.
                        float startTime = float.Parse(tutorial.startParameter, CultureInfo.InvariantCulture);
                        StartCoroutine(startTutorialTipByTimer(tutorial, startTime));              
                        break;
                    // PLAYER_POSITION, ENEMY_KILL and EVENT_TRIGGER tips are not started here.
                    // ENEMY_KILL tips start from enemyKilled, and EVENT_TRIGGER tips from
                    // startTutorialTipByEvent.
                    case StartCondition.PLAYER_POSITION:  //Aqui es necesario escuchar el avance del jugador                                     
                        break;
                    case StartCondition.ENEMY_KILL:   //Aqui es necesario escuchar las muertes de enemigos                                         
                        break;
                    case StartCondition.EVENT_TRIGGER:     //Aqui es necesario escuchar los eventos ingame                                                                 
                        break;
                }
            }           

        	//Bloquear el input al personaje si el tutorial cae al principio de alguna escena jugable
        	// (only while a tip that started with the scene holds the lock, so its unlock lifts it)
        	if (sceneType != Level.SceneType.CINEMATIC && IsInvoking("unlockPlayerMovements"))
        		_player.GetComponent<Player>().enableInputs(false);        	
        }
        
        private IEnumerator startTutorialTipByTimer(TutorialTipData tutorial, float startTime)
        {
            yield return new WaitForSeconds(startTime);
            startTutorialTip(tutorial); 
        }

        /// <summary>
        /// This counts kills in the current scene. The first ENEMY_KILL tip whose startParameter
        /// equals the new count starts, and only one tip starts per kill.
        /// </summary>
        private void enemyKilled(EnemySensor sensor = null)
        {            
            //Si la escena no contiene tutorial tips, no se realizan las verificaciones
            if (!_tutorialDictionary.ContainsKey(_sceneIndex))
                return;

            _enemyKilledCounter++;

            List<TutorialTipData> tutorialTipList = _tutorialDictionary[_sceneIndex];

            for (int i = 0; i < tutorialTipList.Count; i++)
            {
                if (tutorialTipList[i].startCondition != StartCondition.ENEMY_KILL)
                    continue;

                TutorialTipData tutorial = tutorialTipList[i];
                int enemiesKilledLimit = int.Parse(tutorial.startParameter);
                // The test is exact equality, so each threshold fires once per scene and never
                // fires again as the count grows.
                if (_enemyKilledCounter == enemiesKilledLimit)
                {
                    startTutorialTip(tutorial);
                    break;
                }
            }          
         }
		
        /// <summary>
        /// tutorialIndex is a position in the scene's list. An index out of range throws.
        /// </summary>
        public void startTutorialTipByEvent(int sceneIndex, int tutorialIndex)        
        {
        	Debug.Log("<color=red>startTutorialTipByEvent</color> sceneIndex: " + sceneIndex + " - tutorialIndex: " + tutorialIndex);
        	//Si la escena no contiene tutorial tips, no se realizan las verificaciones
        	if (!_tutorialDictionary.ContainsKey(sceneIndex))
        		return;                  
        	
        	_sceneIndex = sceneIndex;
        	startTutorialTip(_tutorialDictionary[sceneIndex][tutorialIndex]);
        }

        /// <summary>
        /// parameterList must hold three comma-separated parts: "lockInputs,playLimit,duration".
        /// For example, "true,3,2.5" locks input for 2.5 s and plays the tip 3 times. Fewer parts
        /// throw IndexOutOfRangeException.
        /// </summary>
        private void startTutorialTip(TutorialTipData tutorial)
        {                      
            //Separando los paramétros de la lista de parámetros
            string[] arrayPar = tutorial.parameterList.Split(',');
            bool isInputsLocked = bool.Parse(arrayPar[0]);
            _playLimit = int.Parse(arrayPar[1]);
            float tiempoDuracion = float.Parse(arrayPar[2], CultureInfo.InvariantCulture);

            if (isInputsLocked)
            	_player.GetComponent<Player>().enableInputs(false);                

            // The first play counts as play 1. tutorialAnimationCompleted replays the tip until
            // the count reaches _playLimit.
            _playCounter = 1;
            _animationManager.play(tutorial.animationName, true);

            // The unlock is scheduled only when this tip locked input. A lock made by
            // checkTutorialStartConditionInScene is not undone here.
            if (isInputsLocked)
            	Invoke("unlockPlayerMovements", tiempoDuracion);
        }

        /// <summary>
        /// Each completion stops everything and replays while plays remain. With _playLimit 1 or
        /// less, the tip stops after its first play.
        /// </summary>
        private void tutorialAnimationCompleted(string animationName)
        {
        	
            _animationManager.stopAll();
            if (_playCounter < _playLimit)
            {   
                _animationManager.playRepeat(animationName);
                _playCounter++;
            }               
        }

        private void unlockPlayerMovements()
        {
        	_player.GetComponent<Player>().enableInputs(true);                
        }

    }
}
