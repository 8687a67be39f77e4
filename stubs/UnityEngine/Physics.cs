// Plain stand-in of the game engine (UnityEngine), written for this project: 2D physics kept plain,
// axis-aligned boxes, gravity, velocities, contacts and their messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class PhysicsMaterial2D : Object
	{
		public float friction = 0.4f;
		public PhysicsMaterial2D(string name) { this.name = name; }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float gravityScale = 1, angularVelocity;
		/// <summary>
		/// Bodies never rotate in this stub, so angularVelocity and fixedAngle change nothing,
		/// unlike Unity, where a body spins unless its rotation is frozen.
		/// </summary>
		public bool isKinematic, fixedAngle;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			// Mass is not modelled, so a force changes velocity as if every body weighed 1, and it
			// is scaled by the frame time; Unity divides by the body's mass and applies forces
			// over the fixed physics step.
			velocity += force * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;
		public Vector2 offset;

		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var body = t.GetComponent<Rigidbody2D>();
					if (body != null) return body;
				}
				return null;
			}
		}

		/// <summary>The local box this collider covers, before the transform's position and scale.</summary>
		internal virtual void LocalBox(out Vector2 min, out Vector2 max) { min = max = offset; }

		internal void WorldBox(out Vector2 min, out Vector2 max)
		{
			LocalBox(out Vector2 a, out Vector2 b);
			Vector3 s = transform.lossyScale, p = transform.position;
			Vector2 w1 = new Vector2(p.x + a.x * s.x, p.y + a.y * s.y), w2 = new Vector2(p.x + b.x * s.x, p.y + b.y * s.y);
			min = new Vector2(Math.Min(w1.x, w2.x), Math.Min(w1.y, w2.y));
			max = new Vector2(Math.Max(w1.x, w2.x), Math.Max(w1.y, w2.y));
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override void LocalBox(out Vector2 min, out Vector2 max) { min = offset - size / 2; max = offset + size / 2; }
	}

	public class EdgeCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
		/// <summary>
		/// The edge is treated as the filled bounding box of its points, while Unity collides along
		/// the line segments themselves.
		/// </summary>
		internal override void LocalBox(out Vector2 min, out Vector2 max)
		{
			min = new Vector2(points.Min(p => p.x), points.Min(p => p.y)) + offset;
			max = new Vector2(points.Max(p => p.x), points.Max(p => p.y)) + offset;
		}
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics2D
	{
		static readonly Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<(Collider2D, Collider2D, bool)> contacts = new HashSet<(Collider2D, Collider2D, bool)>();

		static readonly bool[,] ignored = new bool[32, 32];

		internal static void Clear() { contacts.Clear(); }
		internal static void ClearLayers() { Array.Clear(ignored, 0, ignored.Length); }

		/// <summary>The collision matrix of the project's settings: colliders on these two layers never meet.</summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { ignored[layer1, layer2] = ignored[layer2, layer1] = ignore; }

		static bool Live(Component c) { return !c.destroyed && !c.gameObject.destroyed && c.gameObject.activeInHierarchy; }

		/// <summary>Moves the bodies, finds the overlaps and sends their enter and exit messages.</summary>
		internal static void Step()
		{
			float dt = Time.deltaTime;
			foreach (Rigidbody2D body in Scene.objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody2D>()).Where(b => b != null).ToArray())
			{
				if (body.isKinematic) continue;
				body.velocity += gravity * body.gravityScale * dt;
				body.transform.position += (Vector3)(body.velocity * dt);
			}
			Collider2D[] colliders = Scene.objects.Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToArray();
			var now = new HashSet<(Collider2D, Collider2D, bool)>();
			for (int i = 0; i < colliders.Length; i++)
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D ba = a.attachedRigidbody, bb = b.attachedRigidbody;
					if (ba == null && bb == null || ba == bb || ignored[a.gameObject.layer, b.gameObject.layer]) continue;
					a.WorldBox(out Vector2 amin, out Vector2 amax);
					b.WorldBox(out Vector2 bmin, out Vector2 bmax);
					float dx = Math.Min(amax.x, bmax.x) - Math.Max(amin.x, bmin.x), dy = Math.Min(amax.y, bmax.y) - Math.Max(amin.y, bmin.y);
					if (dx < -1e-4f || dy < -1e-4f) continue;
					now.Add((a, b, a.isTrigger || b.isTrigger));
					if (!a.isTrigger && !b.isTrigger) Separate(ba, bb, dx, dy, (amin + amax) / 2 - (bmin + bmax) / 2, Friction(a) * Friction(b));
				}
			foreach (var pair in now.Where(p => !contacts.Contains(p)).ToArray()) Send(pair, "Enter");
			foreach (var pair in contacts.Where(p => !now.Contains(p)).ToArray())
				if (Live(pair.Item1) && Live(pair.Item2)) Send(pair, "Exit");
			contacts = now;
		}

		static float Friction(Collider2D c) { return c.sharedMaterial == null ? 0.4f : c.sharedMaterial.friction; }

		/// <summary>Pushes the moving body out along the shallower axis and stops it on that axis;
		/// a body resting on top slows down sideways by the friction of the two surfaces.</summary>
		static void Separate(Rigidbody2D ba, Rigidbody2D bb, float dx, float dy, Vector2 aFromB, float friction)
		{
			bool moveA = ba != null && !ba.isKinematic, moveB = bb != null && !bb.isKinematic;
			if (!moveA && !moveB || dx <= 0 || dy <= 0) return;
			float share = moveA && moveB ? 0.5f : 1;
			Vector2 push = dx < dy ? new Vector2(Mathf.Sign(aFromB.x) * dx, 0) : new Vector2(0, Mathf.Sign(aFromB.y) * dy);
			if (moveA) Push(ba, push * share, friction);
			if (moveB) Push(bb, -push * share, friction);
		}

		static void Push(Rigidbody2D body, Vector2 push, float friction)
		{
			body.transform.position += (Vector3)push;
			if (push.y > 0)
			{
				float slowdown = (float)Math.Sqrt(friction) * Math.Abs(gravity.y) * body.gravityScale * Time.deltaTime;
				body.velocity.x = Math.Abs(body.velocity.x) <= slowdown ? 0 : body.velocity.x - Math.Sign(body.velocity.x) * slowdown;
			}
			if (push.x != 0 && body.velocity.x * push.x < 0) body.velocity.x = 0;
			if (push.y != 0 && body.velocity.y * push.y < 0) body.velocity.y = 0;
		}

		static void Send((Collider2D, Collider2D, bool) pair, string phase)
		{
			Collider2D a = pair.Item1, b = pair.Item2;
			bool trigger = pair.Item3;
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
			Deliver(a, b, message, trigger);
			Deliver(b, a, message, trigger);
		}

		static void Deliver(Collider2D self, Collider2D other, string message, bool trigger)
		{
			object arg = trigger ? (object)other : new Collision2D { collider = other };
			var targets = new List<GameObject> { self.gameObject };
			Rigidbody2D body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
			foreach (GameObject g in targets)
				foreach (Component c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.enabled && Live(mb)) Messages.Call(c, message, arg);
		}
	}
}
