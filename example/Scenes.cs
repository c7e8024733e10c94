/*
 * Builds levels from code: Build sends level 0 to Menu and any other number to Game. Game creates
 * its objects in a set order, which matters because new components are queued in that order for
 * their Awake and Start on the next engine step. Box, Spot, Prefab and Clips are helpers that make
 * collider boxes, tagged markers, out-of-scene pickup templates and named empty clips.
 */
using UnityEngine;

/// <summary>
/// The game's two levels built in code, as the editor's scenes would hold them: 0 the menu, 1 the
/// game. Build is what the host hands the engine to load a level.
/// </summary>
public static class Scenes {
	/// <summary>
	/// These are layer numbers, and masks take one bit per layer, so the wall mask 1 &lt;&lt; 9 is
	/// 512.
	/// </summary>
	public const int Ground = 8, Wall = 9, Player = 10;

	public static void Build(int level) {
		System.Console.WriteLine("level " + level + " loaded");
		if (level == 0) Menu();
		else Game();
	}

	public static menu Menu() {
		var screen = new GameObject("menu");
		var m = screen.AddComponent<menu>();
		m.collect = screen.AddComponent<GUI_Joystick>();
		m.swich = new[] { new GameObject("title"), new GameObject("loading") };
		m.swich[1].SetActive(false);
		return m;
	}

	public static void Game() {
		// First, as its Start runs game.Init for the others.
		var sound = new GameObject("sound");
		var s = sound.AddComponent<soundlogics>();
		s.ambient = sound.AddComponent<AudioSource>();
		s.ambient2 = sound.AddComponent<AudioSource>();
		s.FX = sound.AddComponent<AudioSource>();
		s.FX2 = sound.AddComponent<AudioSource>();
		s.atmosphere = new[] { sound.AddComponent<AudioSource>(), sound.AddComponent<AudioSource>() };
		s.atmosphere[1].volume = 0.5f;
		s.clips = Clips(9);
		var spawner = sound.AddComponent<spwner>();
		spawner.egg = Prefab("egg", 1);
		spawner.battery = Prefab("battery", 0);
		spawner.egg_counter = new GameObject("counter").AddComponent<TextMesh>();

		Box("ground", new Vector3(0, -0.5f, 0), new Vector3(60, 1, 60), Ground);
		// Its top is at 0.01, just above the ground's top at 0, so a downward ray over x -5..5, z
		// 0..10 meets the rocks first.
		Box("rocks", new Vector3(0, -0.49f, 5), new Vector3(10, 1, 10), Ground).tag = "rock";
		// The wall spans x -8..8 and z -0.25..0.25, which puts it between the player at z -20 and
		// the creature at z 5.
		Box("wall", new Vector3(0, 1.5f, 0), new Vector3(16, 3, 0.5f), Wall);
		Spot("waypoint", 10, 1, 12); Spot("waypoint", -10, 1, 12); Spot("waypoint", 0, 1, 22);
		Spot("eggspawn", 6, 0.5f, -12); Spot("eggspawn", -6, 0.5f, -12);
		Spot("batteriespawn", 6, 0.5f, -24); Spot("batteriespawn", -6, 0.5f, -24);

		var you = Box("player", new Vector3(0, 1, -20), new Vector3(1, 2, 1), Player);
		you.tag = "Player";
		you.AddComponent<player>().mask = 1 << Wall;
		you.AddComponent<MouseLook>();

		// The creature faces the wall; its head looks along -right.
		var mob = Box("lizard", new Vector3(0, 0.1f, 5), new Vector3(2, 2, 2), 0, true);
		mob.transform.rotation = Quaternion.Euler(0, 180, 0);
		var ai = mob.AddComponent<lizard_AI>();
		mob.AddComponent<Rigidbody>();
		ai.animator = mob.AddComponent<Animator>();
		ai.audo = mob.AddComponent<AudioSource>();
		ai.audo2 = mob.AddComponent<AudioSource>();
		ai.clips = Clips(7);
		ai.hooy = mob.AddComponent<HeadLookController>();
		ai.masque = 1 << Wall;
		ai.mask = 1 << Ground;
		ai.head = new GameObject("head").transform;
		// The head is placed before it is parented, and the parent setter keeps the world pose, so
		// the head stays 0.9 above and 0.8 in front of the creature's origin and turns with it.
		ai.head.position = new Vector3(0, 1, 4.2f);
		ai.head.rotation = Quaternion.Euler(0, 270, 0);
		ai.head.parent = mob.transform;
	}

	static GameObject Box(string name, Vector3 position, Vector3 size, int layer, bool trigger = false) {
		var g = new GameObject(name) { layer = layer };
		g.transform.position = position;
		var c = g.AddComponent<Collider>();
		c.size = size;
		c.isTrigger = trigger;
		return g;
	}

	static void Spot(string tag, float x, float y, float z) {
		new GameObject(tag) { tag = tag }.transform.position = new Vector3(x, y, z);
	}

	static GameObject Prefab(string name, int type) {
		var g = Box(name, Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), 0, true);
		g.tag = name;
		g.AddComponent<pickup>().type = type;
		// The template is taken out of the scene, so tag searches find only the spawned clones.
		return Engine.Prefab(g);
	}

	static AudioClip[] Clips(int count) {
		var clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = "clip " + i };
		return clips;
	}
}
