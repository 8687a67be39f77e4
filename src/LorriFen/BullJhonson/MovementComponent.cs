/*
 * Wraps the object's Rigidbody2D for movement code. It applies forces, continuous by default or as
 * an instant impulse, writes velocity directly and checks whether speed on one axis exceeds a
 * limit. Start must run before any call.
 */
using UnityEngine;

namespace LorriFen.BullJhonson
{
	public class MovementComponent : MonoBehaviour
    {
		private Rigidbody2D _rigi;

		// Use this for initialization
		void Start()
        {
			_rigi = GetComponent<Rigidbody2D>();
		}
		
		public void applyForce(float x, float y, bool isImpulsed = false)
        {
			Vector2 force = new Vector2(x, y);
			if (isImpulsed)
            {
				_rigi.AddForce(force, ForceMode2D.Impulse);
            }
			else
			{
				_rigi.AddForce(force);
			}
		}

		public void applyVelocity(float x, float y)
		{
			Vector2 velocity = new Vector2(x, y);
			_rigi.velocity = velocity;
		}

		public void cancelVelocity()
        {
			_rigi.velocity = Vector2.zero;
		}

		public bool isMaxVelocityX(float limit)
        {
			// Compares absolute speed, so -6 against a limit of 5 counts as over, and a speed
			// equal to the limit does not.
			if (Mathf.Abs(_rigi.velocity.x) > limit)
				return true;
			return false;
		}

		public bool isMaxVelocityY(float limit)
		{
			if (Mathf.Abs(_rigi.velocity.y) > limit)
				return true;
			return false;
		}
	}
}
