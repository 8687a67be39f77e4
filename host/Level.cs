// The Level_0 scene and the prefabs its scripts load, as the plainest code that makes what they
// look up: names, tags, child order, components and field values. Clips, sounds and sprites are
// blank placeholders.
using GAF.Core;
using GAFInternal.Core;
using LorriFen.BullJhonson;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Short names for the two wrap modes, used by Clips when it reads an entry and by the ClipOn
	/// calls below.
	/// </summary>
	const GAFWrapMode Once = GAFWrapMode.Once, Loop = GAFWrapMode.Loop;
	// The collision matrix: corpses meet only the ground, enemies pass each other, and the camera
	// bounds hold back the player alone.
	const int PlayerLayer = 8, DeathLayer = 9, EnemyLayer = 10, BoundsLayer = 15;

	/// <summary>
	/// Sets the layer on the root and then, through recursion, on every descendant. Triggers and
	/// colliders on children such as FrontBelow therefore fall under the same collision rules as
	/// their root. It returns the root so that Enemy and EnemyDeaths can end with it.
	/// </summary>
	static GameObject OnLayer(GameObject root, int layer)
	{
		foreach (Transform child in root.transform) OnLayer(child.gameObject, layer);
		root.layer = layer;
		return root;
	}

	/// <summary>
	/// Each entry has the form Clips reads. For example, "idle:20:L" becomes a child named
	/// Bull_idle with 20 frames that loops, and "awake:30" becomes Bull_awake with 30 frames that
	/// plays once.
	/// </summary>
	static readonly string[] PlayerClips =
	{
		"idle:20:L", "walk:20:L", "run:20:L", "sleep:30:L", "awake:30", "shake:20",
		"jump_idle_start:10", "jump_run_start:10", "jump_idle_end:8", "jump_run_end:10",
		"flip_idle_start:6", "flip_idle_end:6", "crouch_start:6", "crouch_idle:10:L", "crouch_end:6", "crouch_flip_start:6", "crouch_flip_end:6",
		"combo_attack_1:15", "combo_attack_2:18", "combo_attack_3:24", "combo_attack_4:30", "combo_attack_5:30",
		"grab_fighter_1:10", "grab_fighter_2:10", "grab_fighter_3:10", "grab_idle:20:L",
		"grab_fighter_1_attack_1:30", "grab_fighter_1_attack_2:30", "grab_fighter_1_attack_3:30",
		"grab_fighter_2_attack_1:30", "grab_fighter_2_attack_2:30", "grab_fighter_2_attack_3:30",
		"grab_fighter_3_attack_1:30", "grab_fighter_3_attack_2:30", "grab_fighter_3_attack_3:30",
		"damage_1:12", "dead_1:30", "dead_3:30", "dash_start:12:L", "dash_end:10",
		"hear_wall_start:10", "hear_wall_idle:20:L", "hear_wall_end:10", "walk_back:20:L",
		"run_wall_start:10", "run_wall_idle:20:L", "run_wall_end:15", "roll:20",
	};

	/// <summary>
	/// The same entry form. Each enemy type adds its own prefix, so "run:16:L" becomes Enemy2_run,
	/// a looping clip of 16 frames, on the type 2 enemy.
	/// </summary>
	static readonly string[] EnemyClips =
	{
		"idle_front:20:L", "idle_back:20:L", "idle_front_to_back:10", "run_start:8", "run:16:L", "flip_idle_front:8",
		"dodge_front:20", "dodge_back1:20", "grab_idle:20:L", "grab_release:40",
		"damage1:12", "damage2:12", "damage_strong1:20", "damage_strong2:20", "get_up1:15", "get_up2:15",
		"attack_short:45", "attack_medium:70", "attack_long:75", "falling:10:L", "landing:8",
		"defy:20", "joke1:20", "joke2:20",
	};

	/// <summary>Clip children from "name:frames[:L]" entries (L: looping), named PREFIX_name.</summary>
	static void Clips(GameObject parent, string prefix, params string[] entries)
	{
		foreach (string entry in entries)
		{
			string[] parts = entry.Split(':');
			// Any third field makes a clip loop, not only "L". An entry with no frame count makes
			// parts[1] throw, and a frame count that is not a number makes uint.Parse throw.
			Clip(parent, prefix + "_" + parts[0], uint.Parse(parts[1]), parts.Length > 2 ? Loop : Once);
		}
	}

	/// <summary>
	/// The object is parented before its localPosition is set, so x and y are relative to the
	/// parent. z is always 0, which is why the camera sets its position again after this call.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged")
	{
		var g = new GameObject(name) { tag = tag };
		if (parent != null) g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	/// <summary>
	/// The collider is returned so that callers can keep it, as the player's colliderDefense does,
	/// or disable it, as the pulley does.
	/// </summary>
	static BoxCollider2D Box(GameObject g, float w, float h, float ox = 0, float oy = 0, bool trigger = false)
	{
		var box = g.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.offset = new Vector2(ox, oy);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// Gravity defaults to 1. The enemies use 3 and the player 10, while the boxes and the plane
	/// are kinematic.
	/// </summary>
	static Rigidbody2D Body(GameObject g, bool kinematic = false, float gravity = 1)
	{
		var body = g.AddComponent<Rigidbody2D>();
		body.isKinematic = kinematic;
		body.gravityScale = gravity;
		return body;
	}

	static void RegisterLevel()
	{
		Scene.RegisterScene(SceneName.LEVEL_0, Level0);
		// Death is set to ignore Player, Enemy and Death itself. Corpses still meet the Floor,
		// which never gets a layer set here.
		foreach (int layer in new[] { PlayerLayer, DeathLayer, EnemyLayer }) Physics2D.IgnoreLayerCollision(DeathLayer, layer);
		Physics2D.IgnoreLayerCollision(EnemyLayer, EnemyLayer);
		// Bounds is set to ignore layer 0, Death and Enemy, so of the layers set up here only
		// Player still collides with the bounds.
		foreach (int layer in new[] { 0, DeathLayer, EnemyLayer }) Physics2D.IgnoreLayerCollision(layer, BoundsLayer);
		Scene.RegisterAsset("Prefabs/Camera/fade_screen", () =>
		{
			var fade = new GameObject("fade_screen");
			fade.AddComponent<Renderer>().sharedMaterial = new Material("fade") { color = Color.clear };
			return fade;
		});
		Scene.RegisterAsset("Materials/FrictionlessMaterial", () => new PhysicsMaterial2D("FrictionlessMaterial") { friction = 0 });
		// This registers five tips on two platforms, ten paths in all, such as
		// Prefabs/Tutorial/PC/Tip_jump. Each foreach pass has its own tip variable, so each
		// factory keeps its own name.
		foreach (string tip in new[] { "move", "jump", "grab", "listen", "break" })
			foreach (string platform in new[] { "PC", "PlayStation" })
				Scene.RegisterAsset("Prefabs/Tutorial/" + platform + "/Tip_" + tip, () =>
				{
					var g = new GameObject("Tip_" + tip, typeof(RectTransform));
					ClipOn(g, 30, Once);
					return g;
				});
		for (int n = 1; n <= 3; n++)
		{
			int type = n;
			// The lambdas capture type, not n. A for loop shares one n across all its passes, and
			// n is 4 once the loop ends, so capturing n would make every factory build Enemy4.
			Scene.RegisterAsset("Prefabs/Enemies/Enemy_" + n + "/Enemy" + n, () => Enemy(type));
			Scene.RegisterAsset("Prefabs/Enemies/Enemy_" + n + "/Enemy" + n + "_Deaths", () => EnemyDeaths(type));
		}
	}

	/// <summary>
	/// The enemy's children come in this order: Animations, Body, Triggers, Shadow, Effects. Under
	/// Triggers the order is FrontBelow, then ShortAttack, LongAttack and BelowAttack, in the order
	/// the attack calls below run. The components are added last, once every child exists.
	/// </summary>
	static GameObject Enemy(int type)
	{
		var enemy = new GameObject("Enemy" + type) { tag = "Enemy" };
		Body(enemy, false, 3);
		// A height of 2 with an offset of 1 puts the bottom of the box at the object's origin: 1 -
		// 2/2 = 0. The defense box below likewise spans y 0.4 to 2.0.
		Box(enemy, 1.2f, 2, 0, 1);
		var animations = Make("Animations", enemy.transform);
		animations.AddComponent<AnimationManager>();
		Clips(animations, "Enemy" + type, EnemyClips);
		var body = Make("Body", enemy.transform);
		var defense = Make("DefenseCollider", body.transform, tag: "Enemy");
		Box(defense, 1, 1.6f, 0, 1.2f);
		defense.AddComponent<EnemyDefenseCollider>();
		var triggers = Make("Triggers", enemy.transform);
		var front = Make("FrontBelow", triggers.transform, -0.9f, -0.2f);
		Box(front, 0.2f, 0.4f, 0, 0, true);
		front.AddComponent<EnemyPhysicTrigger>().triggerPosition = EnemyPhysicTrigger.PhysicsTriggerPosition.FRONT_BELOW;
		// Makes one trigger child under Triggers, with a trigger box of w by h centred on the
		// child, and sets the trigger's position kind.
		GameObject attack(string name, float x, float w, float y, float h, EnemyAttackTrigger.AttackTriggerPosition position)
		{
			var g = Make(name, triggers.transform, x, y);
			Box(g, w, h, 0, 0, true);
			g.AddComponent<EnemyAttackTrigger>().triggerPosition = position;
			return g;
		}
		var sensor = enemy.AddComponent<EnemySensor>();
		sensor.frontBelowTrigger = front;
		sensor.shortAttackTrigger = attack("ShortAttack", -1.5f, 2, 1, 2, EnemyAttackTrigger.AttackTriggerPosition.SHORT_FRONT);
		// ShortAttack spans x -2.5 to -0.5 (-1.5 ± 1). LongAttack spans -9.5 to -2.5 (-6 ± 3.5),
		// so the two meet at -2.5. BelowAttack spans x -1.5 to 1.5 and y 0 to 1.
		sensor.longAttackTrigger = attack("LongAttack", -6, 7, 1, 2, EnemyAttackTrigger.AttackTriggerPosition.LONG_FRONT);
		sensor.belowAttackTrigger = attack("BelowAttack", 0, 3, 0.5f, 1, EnemyAttackTrigger.AttackTriggerPosition.BELOW);
		sensor.defenseTrigger = defense;
		Make("Shadow", enemy.transform);
		var effects = Make("Effects", enemy.transform);
		effects.AddComponent<AnimationManager>();
		Clips(effects, "Effects", "blood_splash2:12");
		enemy.AddComponent<EnemyEntity>();
		enemy.AddComponent<EnemyAI>();
		enemy.AddComponent<EnemyMovementController>();
		enemy.AddComponent<EnemyAnimationController>();
		enemy.AddComponent<EnemySoundController>();
		// The layer is set last so that every child made above gets EnemyLayer.
		return OnLayer(enemy, EnemyLayer);
	}

	static GameObject EnemyDeaths(int type)
	{
		var death = new GameObject("Enemy" + type + "_Deaths");
		// fixedAngle locks the body's rotation. The box spans y 0 to 0.5, so it rests on its
		// bottom edge.
		Body(death, false, 3).fixedAngle = true;
		Box(death, 1.5f, 0.5f, 0, 0.25f);
		death.AddComponent<AnimationManager>();
		Clips(death, "Enemy" + type, "dying_rolling_1:30", "dying_headless_1:30");
		// Four inactive corpse children are made for each type, named like Enemy2_dead_headless_1,
		// each with a Renderer and an EnemyDeadShader.
		foreach (string corpse in new[] { "dead_rolling_1", "dead_headless_1", "dead_fatality_1", "dead_fatality_3" })
		{
			var g = Make("Enemy" + type + "_" + corpse, death.transform);
			g.AddComponent<Renderer>();
			g.AddComponent<EnemyDeadShader>();
			g.SetActive(false);
		}
		death.AddComponent<EnemyDeathController>();
		return OnLayer(death, DeathLayer);
	}

	static void Level0()
	{
		var level = new GameObject("Level");
		level.AddComponent<AudioSource>();
		var objects = level.AddComponent<ObjectsManager>();
		level.AddComponent<Level>();
		// GetFields with no flags returns the public fields. Each one of type AudioClip gets a
		// blank clip named after the field.
		foreach (System.Reflection.FieldInfo f in typeof(ObjectsManager).GetFields())
			if (f.FieldType == typeof(AudioClip)) f.SetValue(objects, new AudioClip(f.Name));

		// The floor is centred at x 50 and is 170 wide, so it spans x -35 to 135 and holds the
		// camera bounds of -30 to 130. Its top is at y 0.
		Box(Make("Floor", null, 50, -0.5f, "Floor"), 170, 1);

		var camera = Make("Camera");
		camera.transform.localPosition = new Vector3(0, 2, -10);
		camera.AddComponent<Camera>();
		var controller = camera.AddComponent<CameraController>();
		controller.globalLeftBound = -30;
		controller.globalRightBound = 130;
		controller.globalDownBound = -5;
		controller.globalUpBound = 30;
		camera.AddComponent<CameraDirector>();

		Player();

		var energy = Make("Player Energy");
		energy.AddComponent<PlayerEnergyHUD>();
		Make("frame", energy.transform);
		Make("bar", energy.transform).transform.localScale = new Vector3(2, 1, 1);

		var parallax = Make("Parallax");
		parallax.AddComponent<ParallaxController>();
		foreach (string layer in new[] { "front", "middle", "back" }) Make(layer, parallax.transform);

		Make("Tutorial Tip Container", null, 0, 0);
		var pool = Make("Enemies Pool");
		pool.AddComponent<EnemiesPoolManager>();
		// The containers are interleaved: Enemy1 Container, Enemy1_Death Container, then the same
		// pair for 2 and then for 3.
		for (int n = 1; n <= 3; n++)
		{
			Make("Enemy" + n + " Container", pool.transform);
			Make("Enemy" + n + "_Death Container", pool.transform);
		}

		// The puzzle: boxes that fall at x 38-40, the pillar, the pulley that drops the plane on
		// the explosion that opens the door, and the wall the player breaks through.
		var boxes = Make("Boxes", null, 0, 0);
		for (int i = 0; i < 3; i++)
		{
			// The boxes sit at x 38, 39 and 40, at height 8. Each one is kinematic and has a
			// trigger child the same size as the box.
			var box = Make("Box" + i, boxes.transform, 38 + i, 8);
			Body(box, true);
			Box(box, 0.8f, 0.8f);
			box.AddComponent<AnimationManager>();
			Clips(box, "Box", "box_falling:10:L", "box_destroying:15");
			var trigger = Make("PlayerTrigger", box.transform);
			Box(trigger, 0.8f, 0.8f, 0, 0, true);
			trigger.AddComponent<BoxPlayerTrigger>();
			box.AddComponent<Box>();
		}
		objects.boxesContainer = boxes;

		objects.pillar = Clip(null, "Pillar", 100, Once);
		objects.explotionMask = Make("explotion_mask", null, 44, 0);
		var polley = Make("Polley", null, 52, 0);
		// The pulley's trigger spans y 0 to 3 and starts disabled.
		Box(polley, 2, 3, 0, 1.5f, true).enabled = false;
		objects.item = polley.AddComponent<Item>();
		ClipOn(polley, 40, Once);
		objects.polleyGlow = Make("polley_glow", null, 52, 0);
		// The plane is at x 56, y 10, directly above the Explosion at x 56, y 1. Its rope child is
		// 2 units higher.
		var plane = Make("Plane", null, 56, 10, "Plane");
		Body(plane, true);
		Box(plane, 2, 1, 0, 0, true);
		plane.AddComponent<LorriFen.BullJhonson.Plane>();
		Make("rope", plane.transform, 0, 2);
		objects.plane = plane;
		var explosion = Make("Explosion", null, 56, 1);
		Box(explosion, 3, 2, 0, 0, true);
		ClipOn(explosion, 30, Once);
		explosion.AddComponent<Explosion>();
		Make("maskdoor", null, 58, 0);
		Make("door_destroyed", null, 58, 0);

		var wall = Make("Wall", null, 64, 0, "Wall");
		// The wall is at x 64 and stands from y 0 to 6. The fighters are 2 units beyond it.
		Box(wall, 1, 6, 0, 3);
		ClipOn(wall, 20, Once);
		wall.AddComponent<Wall>();
		objects.wall = wall;
		var fighters = Make("bull fighters placing explosives", null, 66, 0);
		var fightersClips = Make("Fighters", fighters.transform);
		fightersClips.AddComponent<AnimationManager>();
		Clips(fightersClips, "Fighters", "placing_explosives:40:L");
		Make("curtain", fighters.transform).AddComponent<Renderer>().sharedMaterial = new Material("curtain") { color = Color.black };
		fighters.AddComponent<BullFightersPlacingExplosives>();

		var trap = Make("Death Trap", null, -20, 0);
		// The trap's trigger spans x -22 to -18 and y 0 to 2.
		Box(trap, 4, 2, 0, 1, true);
		trap.AddComponent<TrapDeathTrigger>();
	}

	/// <summary>
	/// All the player's clips sit directly under Bull. The Collider is tagged Player and spans y 0
	/// to 2. The Defense box is tagged PlayerAttack and spans x -0.6 to 1.0 and y 0.2 to 2.0. The
	/// EnemyDetector covers x 0 to 3, the wall detector is a vertical edge at x 1.1 running from y
	/// 0.5 to 1.8, and the layer is set on the whole tree last.
	/// </summary>
	static void Player()
	{
		var bull = Make("Bull");
		Body(bull, false, 10);
		var player = bull.AddComponent<Player>();
		player.speed = 10;
		player.JUMP_POWER = 30;
		player.MOD_POWER = 10;
		bull.AddComponent<AnimationManager>();
		Clips(bull, "Bull", PlayerClips);
		var effects = Make("Effects", bull.transform);
		effects.AddComponent<AnimationManager>();
		Clips(effects, "Effects", "blood_splash1:12");
		Box(Make("Collider", bull.transform, tag: "Player"), 1.2f, 2, 0, 1);
		var defense = Make("Defense", bull.transform, tag: "PlayerAttack");
		player.colliderDefense = Box(defense, 1.6f, 1.8f, 0.2f, 1.1f);
		var enemyDetector = Make("EnemyDetector", bull.transform);
		Box(enemyDetector, 3, 2, 1.5f, 1, true);
		enemyDetector.AddComponent<EnemyDetector>();
		var wallDetector = Make("WallDetector", bull.transform);
		var edge = wallDetector.AddComponent<EdgeCollider2D>();
		edge.points = new[] { new Vector2(1.1f, 0.5f), new Vector2(1.1f, 1.8f) };
		player.wallDetector = edge;
		wallDetector.AddComponent<WallDetector>();
		Box(Make("raycast_object", bull.transform), 0.5f, 1, 0.5f, 1, true);
		player.targetPoint = Make("target_point", bull.transform, 1, 1.5f).transform;
		OnLayer(bull, PlayerLayer);
	}
}
