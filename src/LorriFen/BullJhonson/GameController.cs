/*
 * Lazily creates one shared GameController on the first Instance read; the private constructor
 * leaves Instance as the only way to get one, and isKeyBoard starts true.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using UnityEngine;

namespace LorriFen.BullJhonson
{
	public class GameController
	{	
		private GameController(){}
		private static volatile GameController _singleton = null;
		public bool isKeyBoard = true;
		
		public static GameController Instance
		{
			get 
			{
				if(_singleton == null)
				{
					Debug.Log("Gamecontroller.Instance");
					_singleton = new GameController();
					_singleton.init();
				}
				return _singleton; 
			}
		}
		
		private void init(){
		}
	}
}
