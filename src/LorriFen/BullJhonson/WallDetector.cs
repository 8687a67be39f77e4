using UnityEngine;

namespace LorriFen.BullJhonson
{
	public class WallDetector : MonoBehaviour
	{
		private BullFightersPlacingExplosives _bullFigthers;

		private void Start()
		{
			// Needs a scene object with this exact name carrying BullFightersPlacingExplosives.
			_bullFigthers = GameObject.Find ("bull fighters placing explosives").GetComponent<BullFightersPlacingExplosives> ();
		}

		private void OnCollisionEnter2D(Collision2D col)
		{
			Player player = transform.parent.GetComponent<Player>();
			Debug.Log ("WallDetector.OnCollisionStay2D playerflip: " + player.flip);
			// Only a walking or running player bumps into a locked wall.
			if(col.gameObject.tag == "Wall" && (player.isWalk || player.isRun))
			{
				Debug.Log ("WallDetector.OnCollisionStay2D canDestroy: " + col.gameObject.GetComponent<Wall>().canDestroy);
				// no puede destruir la walla, hasta que no reemplace los bull fighters
				if (!col.gameObject.GetComponent<Wall>().canDestroy)
				{
					// A locked wall pushes the player back and makes the bull fighters start
					// placing the explosives again.
					transform.parent.GetComponent<Player>().hitWithWall();
					// le indicamos a los bull_fighters de trabajar en reemplazar las bombas
					_bullFigthers.revealBullFightersPlacingTheExplosives();
				}
			}
		}

		private void OnTriggerEnter2D(Collider2D col)
		{
			Debug.Log ("EnemyDetector.OnTriggerEnter2D: " + col.gameObject.name);

			// Entering the wall's trigger breaks it and removes the bull fighters' activator.
			if(col.gameObject.tag == "Wall")
			{
				// animacion quebrar la pared
				col.gameObject.GetComponent<Wall>().showAnimationDestroy();
				_bullFigthers.killBullFightersActivator();
			}
		}
	}
}
