/*
 * Lazily created singleton that reads the game data once through XmlLevelReader and hands out
 * per-level data. getInstance builds and initializes it on the first call. loadLevelData looks up
 * the level's XML path in the level directory and parses that file again on every call. It returns
 * null, with a log, when the directory is null or lacks the index.
 */
using LorriFen.BullJhonson.XMLReader;
using UnityEngine;

namespace LorriFen.BullJhonson
{
	public class LevelManager
	{
		#region VARIABLES PRIVADAS
		private static LevelManager _instance;
		private XmlLevelReader _xmlLevelReader;
		private GameData _gameData;
		#endregion

		#region VARIABLES PUBLICAS
		#endregion

		#region CONSTRUCTOR
		private LevelManager() {
			_xmlLevelReader = new XmlLevelReader();
		}

		public static LevelManager getInstance()
		{
			if (_instance == null) {
				_instance = new LevelManager();
				_instance.initialize();
			}
			return _instance;
		}
		#endregion

		#region GETTERS & SETTERS
		public GameConfigData gameConfig {
			get { 
				return _gameData.configData;	
			}
		}
		#endregion

		#region FUNCIONES PRIVADAS
		#endregion

		#region FUNCIONES PUBLICAS
		public void initialize()
		{
			_gameData = _xmlLevelReader.loadGameData();
		}

		public LevelData loadLevelData(int levelIndex)
		{
			if(_gameData.levelDirectory == null || !_gameData.levelDirectory.ContainsKey(levelIndex)) {
				Debug.Log("<color=red>Error en LevelManager, el directorio de diccionarios es nulo o no contiene un level con index: </color>"+levelIndex);
				return null;
			}
			
			return _xmlLevelReader.loadLevelData(_gameData.levelDirectory[levelIndex].xmlPath);
		}
		#endregion
	}
}
