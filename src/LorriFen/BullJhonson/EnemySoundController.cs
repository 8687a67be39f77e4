/*
 * Forwards sound requests by name to the level taken from EnemiesManager; initialize must run
 * before playSound.
 */
using UnityEngine;
using System.Xml.Serialization;

namespace LorriFen.BullJhonson
{
	public class EnemySoundController : MonoBehaviour {

		private Level _level;


		public EnemySoundController()
		{
			
		}


		private void Awake ()
		{

		}


		public void initialize()
		{
			this._level = EnemiesManager.getInstance().level;
		}

		public void playSound(string soundName)
		{
			this._level.playSound(soundName);
		}
	}
}
