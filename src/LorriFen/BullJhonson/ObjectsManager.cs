/*
 * Coordinates the level's props and sound effects. Boxes are activated one after another half a
 * second apart through Invoke; the pillar plays and reveals the hole at frame 94; the pulley is
 * armed through Item with releasePlane as its callback, which frees the plane; and wall breaking
 * is gated through Wall.canDestroy. playSound maps string keys to clips. Awake takes the
 * AudioSource before any Start runs, so other objects can call playSound from their own Start.
 */
using GAF.Core;
using GAFInternal.Core;
using UnityEngine;

namespace LorriFen.BullJhonson
{
	public class ObjectsManager : MonoBehaviour
	{
		public const string SOUND_BOX = "box";
		public const string SOUND_WALL = "wall";
		public const string SOUND_HOLE = "hole";
		public const string SOUND_PILLAR = "pillar";
		public const string SOUND_DOOR = "door";
		public const string SOUND_BG = "background";
		public const string SOUND_EXPLOSION = "explosion";
		public const string SOUND_PLAYER_DEAD = "player_dead";
		public const string SOUND_ENEMY_DEAD = "enemy_dead";
		public const string SOUND_ENEMY_HEAD_DESTROY = "enemy_head_destroy";
		public const string SOUND_ENEMY_ATTACK = "enemy_attack";
		public const string SOUND_PLAYER_ATTACK_1 = "player_attack_1";
		public const string SOUND_PLAYER_ATTACK_2 = "player_attack_2";
		public const string SOUND_PLAYER_ATTACK_3 = "player_attack_3";
		public const string SOUND_PLAYER_ATTACK_4 = "player_attack_4";
		public const string SOUND_PLAYER_ATTACK_5 = "player_attack_5";
		public const string SOUND_FATALITY_1 = "fatality_1";
		public const string SOUND_FATALITY_2 = "fatality_2";
		public const string SOUND_FATALITY_3 = "fatality_3";

		public Item item;
		public GameObject wall;
		public GameObject plane;
		public GAFMovieClip pillar;
		public GameObject polleyGlow;
		public GameObject explotionMask;
		public GameObject boxesContainer;

		/// <summary>
		/// Starts at -1 so the first activeBox call moves it to box 0.
		/// </summary>
		private int _index = -1;
		private Player _player;
		private Box[] _listBoxes;
		private bool _init;

		private AudioSource _source;
		public AudioClip soundBg;
		public AudioClip soundExplosion;
		public AudioClip soundBreakWall;
		public AudioClip soundBreakPillar;
		public AudioClip soundBreakDoor;
		public AudioClip soundHole;
		public AudioClip soundBox;
		public AudioClip soundEnemyAttack;
		public AudioClip soundEnemyDead;
		public AudioClip soundPlayerDead;
		public AudioClip soundPlayerAttack1;
		public AudioClip soundPlayerAttack2;
		public AudioClip soundPlayerAttack3;
		public AudioClip soundPlayerAttack4;
		public AudioClip soundPlayerAttack5;
		public AudioClip soundFatality1;
		public AudioClip soundFatality2;
		public AudioClip soundFatality3;
		public AudioClip soundHeadDestroy;

		void Awake()
		{
			_source = this.GetComponent<AudioSource> (); 
		}

		void Start()
		{
			// Child order in the container sets the order in which boxes activate.
			_listBoxes = boxesContainer.GetComponentsInChildren<Box> ();
			_player = GameObject.Find("Bull").GetComponent<Player>();
		}

		public void activeBoxes()
		{
			_init = true;
			activeBox ();
		}

		public void activeBox()
		{
			Debug.Log ("activeBox");
			// With three boxes, calls at 0, 0.5 and 1.0 seconds activate boxes 0, 1 and 2; the
			// fourth call moves the index to 3 and ends the chain, which stays there until
			// resetBoxes.
			_index++;
			if (_index < _listBoxes.Length) {
				// Each box gets playSoundBox as its callback.
				_listBoxes [_index].active(playSoundBox);
				Invoke ("activeBox", 0.5f);
			}
		}

		public void playSound(string type)
		{
			switch(type)
			{
				case SOUND_BG:
					// The background music gets its own looping AudioSource added to this object,
					// so each call adds another source; every other key plays once on the shared
					// source, and unknown keys do nothing.
					AudioSource clone = this.gameObject.AddComponent<AudioSource>();
					clone.clip = soundBg;
					clone.loop = true;
					clone.volume = 0.8f;
					clone.Play();
					break;
				case SOUND_EXPLOSION:
					_source.PlayOneShot (soundExplosion);
					break;
				case SOUND_WALL:
					_source.PlayOneShot (soundBreakWall);
					break;
				case SOUND_PILLAR:
					_source.PlayOneShot (soundBreakPillar);
					break;
				case SOUND_DOOR:
					_source.PlayOneShot (soundBreakDoor);
					break;
				case SOUND_HOLE:
					_source.PlayOneShot (soundHole);
					break;
				case SOUND_BOX:
					_source.PlayOneShot (soundBox);
					break;
				case SOUND_PLAYER_ATTACK_1:
					_source.PlayOneShot (soundPlayerAttack1);
					break;
				case SOUND_PLAYER_ATTACK_2:
					_source.PlayOneShot (soundPlayerAttack2);
					break;
				case SOUND_PLAYER_ATTACK_3:
					_source.PlayOneShot (soundPlayerAttack3);
					break;
				case SOUND_PLAYER_ATTACK_4:
					_source.PlayOneShot (soundPlayerAttack4);
					break;
				case SOUND_PLAYER_ATTACK_5:
					_source.PlayOneShot (soundPlayerAttack5);
					break;
				case SOUND_ENEMY_ATTACK:
					_source.PlayOneShot (soundEnemyAttack);
					break;

				case SOUND_ENEMY_DEAD:
					_source.PlayOneShot (soundEnemyDead);
					break;
				case SOUND_ENEMY_HEAD_DESTROY:
					_source.PlayOneShot (soundHeadDestroy);
					break;
				
				case SOUND_PLAYER_DEAD:
					_source.PlayOneShot (soundPlayerDead);
					break;
				case SOUND_FATALITY_1:
					_source.PlayOneShot (soundFatality1);
					break;
				case SOUND_FATALITY_2:
					_source.PlayOneShot (soundFatality2);
					break;
				case SOUND_FATALITY_3:
					_source.PlayOneShot (soundFatality3);
					break;
			}
		}

		private void playSoundBox()
		{
			playSound(SOUND_BOX);
		}

		public void activePillar()
		{
			pillar.play ();
			// showHole removes all triggers after firing, so calling activePillar again does not
			// stack handlers.
			pillar.addTrigger (showHole, 94);

			playSound (SOUND_PILLAR);
		}

		public void disabledDestroyWall()
		{
			// deshabilitamos la posibilidad del jugador de romper la wall... esto cambia cuando el jugador utiliza la polea
			wall.GetComponent<Wall>().canDestroy = false;
		}

		public void enableDestroyWall()
		{
			// habilitamos la posibilidad del jugador de romper la wall
			wall.GetComponent<Wall>().canDestroy = true;
		}

		private void showHole(IGAFMovieClip gaf)
		{
			Debug.Log ("showHole");
			playSound (SOUND_HOLE);
			explotionMask.SetActive (false);
			pillar.removeAllTriggers ();
		}
			
		public void resetPillar()
		{
			Debug.Log ("<color=red>SE RESETEAN LOS PILARES !!!</color>");
			// The mask returns and the clip stops; the frame-94 trigger is added again on the next
			// activePillar.
			explotionMask.SetActive (true);
			pillar.stop ();
		}

		public void resetBoxes()
		{
			// Pending calls are cancelled before the index resets; otherwise a queued activeBox
			// would resume the old chain from the new index.
			CancelInvoke ("activeBox");
			_index=-1;
			for (int i=0; i<_listBoxes.Length; i++) {
				_listBoxes [i].restart();
			}
		}

		public void startPolley()
		{
			Debug.Log ("startPolley");
			// The player's activation button is set up before the pulley collider is enabled.
			_player.settingObjectActivationButton ();
			item.enablePolley (releasePlane);
		}

		public void endPolley()
		{
			item.disablePolley ();
		}

		/// <summary>
		/// Runs when the pulley animation completes, through the callback given to Item.
		/// </summary>
		private void releasePlane()
		{
			plane.GetComponent<Plane>().activateMovement();
			polleyGlow.SetActive (false);
		}
	}
}
