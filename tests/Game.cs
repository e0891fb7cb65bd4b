/*
 * Builds the world by hand for the tests. NewHome resets the engine and World's statics and makes
 * a fresh home folder, and Boot adds the controller and runs one frame. The other helpers assemble
 * players, items, levels, mirrors and monsters from bare GameObjects, with colliders sized and
 * layered for the game's queries. Tests call NewHome or NewGame first, since the rest add to
 * whatever scene is live, and Level3 needs World.ctrl already set.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// Engine state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Scenes are not written: the tests build what they need with these.
static class Game
{
	// Destroys everything, clears World, and points HOME at a new folder.
	public static void NewHome(bool documents = true)
	{
		Host.Reset();
		World.playerCanMove = true;
		World.playerOnPc = World.phone_ring_0 = false;
		World.interactId = string.Empty;
		World.level = null;
		World.player = null;
		World.playerController = null;
		// A GUID-named temp folder gives each test a home that no earlier test has written into.
		string home = Path.Combine(Path.GetTempPath(), "mirror-" + Guid.NewGuid().ToString("N"));
		// With documents false only the home itself exists, which BootTests expects to end in the
		// error scene.
		Directory.CreateDirectory(documents ? Path.Combine(home, "Documents") : home);
		Environment.SetEnvironmentVariable("HOME", home);
	}

	// Named as the controller's Start names it, from its private fields.
	public static string SaveFile => Application.persistentDataPath + "\\" + Field("gameName") + Field("saveVersionNumber") + ".bin";

	static object Field(string name) =>
		typeof(WorldController).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(new WorldController());

	/// <summary>
	/// CryptDecrypt works in both directions: BootTests decodes the file with the same call.
	/// </summary>
	public static void Save(params string[] lines) => File.WriteAllLines(SaveFile, Array.ConvertAll(lines, Scenes.CryptDecrypt));

	// The "Controller" object that the engine starts, and its first frame.
	public static WorldController Boot()
	{
		var ctrl = new GameObject("Controller").AddComponent<WorldController>();
		Host.Frame();
		return ctrl;
	}

	public static WorldController NewGame()
	{
		NewHome();
		return Boot();
	}

	public static void Frames(int count, float deltaTime = 0.1f)
	{
		for (int i = 0; i < count; i++) Host.Frame(deltaTime);
	}

	public static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

	// A private field, as the editor sets it.
	public static void Set(object target, string field, object value) =>
		target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);

	// The player looks at the target and clicks, through the middle of the screen.
	public static void Click(Transform target, int button = 0)
	{
		Transform cam = World.playerController.cam;
		// Aiming the camera, not moving the mouse, picks the target; the mouse stays at the
		// screen's centre.
		cam.rotation = Quaternion.LookRotation(target.position - cam.position);
		Host.Mouse(new Vector3(Screen.width / 2f, Screen.height / 2f));
		Host.Click(button);
		Host.Frame(0.1f);
	}

	/// <summary>
	/// The clip has seconds × 1000 samples at 1000 Hz, so it lasts the given seconds: 0.05 gives 50
	/// samples.
	/// </summary>
	public static AudioClip Clip(float seconds = 1) => AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false);

	public static Transform Point(string name, Vector3 position = default, Transform parent = null)
	{
		var point = new GameObject(name).transform;
		// The point is parented without keeping its world position and then placed in world space,
		// so the position is world even under a parent. A Point made under the anchor with the
		// default position still sits at the origin.
		point.SetParent(parent, false);
		point.position = position;
		return point;
	}

	// Layer 8 is the one the player's ray hits.
	public static GameObject Box(string name, Vector3 position, float size = 0.2f, int layer = 8, Transform parent = null)
	{
		GameObject box = Point(name, position, parent).gameObject;
		box.layer = layer;
		// size is the full edge length, so 1 gives a cube reaching 0.5 on each side of the
		// position.
		box.AddComponent<BoxCollider>().size = Vector3.one * size;
		return box;
	}

	public static PlayerController Player(Vector3 position = default)
	{
		// A 1-unit box on layer 0 with a kinematic body, so the physics step never moves it, yet
		// it still counts for contacts. The camera sits 1.6 above the player's position.
		GameObject player = Box("Player", position, 1, 0);
		player.tag = "Player";
		player.AddComponent<Rigidbody>().isKinematic = true;
		GameObject cam = Point("Camera", position + new Vector3(0, 1.6f, 0), player.transform).gameObject;
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<Animation>();
		cam.AddComponent<AudioSource>();
		cam.AddComponent<GlitchEffect>().enabled = false;
		var controller = player.AddComponent<PlayerController>();
		controller.cam = cam.transform;
		controller.hand = Point("Hand", cam.transform.position + new Vector3(0.3f, -0.3f, 0.5f), cam.transform);
		controller.hand.gameObject.AddComponent<PlayerHand>();
		player.AddComponent<PlayerInteract>();
		return controller;
	}

	// Kept inactive, as an asset outside the scene.
	public static GameObject Prefab<T>(string name) where T : FileObject
	{
		GameObject prefab = Box(name, Vector3.zero, 0.2f, 0);
		// While inactive it is skipped by the physics queries, which walk only active objects.
		prefab.SetActive(false);
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<T>();
		return prefab;
	}

	public static T Level<T>() where T : LevelController
	{
		var level = new GameObject("Level").AddComponent<T>();
		level.spawnPoint = Point("Spawn", new Vector3(0.5f, 1, 0.5f));
		// Four Key prefabs, Prefab0 to Prefab3, so the id from EnigmaGetGenericId(2) spawns a
		// clone named Prefab2(Clone) in ExchangeTests.
		level.spawnObjects = new GameObject[4];
		for (int i = 0; i < 4; i++) level.spawnObjects[i] = Prefab<Key>("Prefab" + i);
		return level;
	}

	// It comes out of child 0 of its spawner and goes back in at child 1.
	public static AIMonster Monster()
	{
		var monster = new GameObject("Monster");
		monster.AddComponent<NavMeshAgent>();
		monster.AddComponent<Animator>();
		monster.AddComponent<AudioSource>();
		var ai = monster.AddComponent<AIMonster>();
		ai.monsterBody = Point("Body", default, monster.transform).gameObject;
		// The spawner stands 8 units along z, with its Exit there and its Entry one unit farther;
		// the single nav target is at the origin.
		Transform spawner = Point("Spawner", new Vector3(0, 0, 8));
		Point("Exit", spawner.position, spawner);
		Point("Entry", new Vector3(0, 0, 9), spawner);
		ai.spawners = new[] { spawner };
		ai.navTargets = new[] { Point("Target") };
		return ai;
	}

	public static MirrorManager Mirrors()
	{
		var manager = new GameObject("Mirrors").AddComponent<MirrorManager>();
		manager.source = manager.gameObject.AddComponent<AudioSource>();
		manager.ambientSource = manager.gameObject.AddComponent<AudioSource>();
		// One 10-second clip serves as both ambient sounds.
		manager.ambientNormal = manager.ambientMirror = Clip(10);
		manager.house = new GameObject("House");
		manager.houseMirror = new GameObject("HouseMirror");
		manager.houseMirror.SetActive(false);
		// The entry mirror at z -1.5 has its pivot at z 20, beside the other-world mirror at z 21,
		// whose pivot is back at the origin.
		manager.mirror = Mirror(manager, true, new Vector3(0, 1.6f, -1.5f), new Vector3(0, 0, 20));
		manager.mirrorOtherWorld = Mirror(manager, false, new Vector3(0, 1.6f, 21), Vector3.zero);
		return manager;
	}

	static MirrorTP Mirror(MirrorManager manager, bool toMirrorWorld, Vector3 position, Vector3 pivot)
	{
		// Layer 8, so the player's ray can hit the mirror.
		var tp = Box("Mirror", position, 1, 8, manager.transform).AddComponent<MirrorTP>();
		tp.goToMirrorWorld = toMirrorWorld;
		tp.mirrorPlane = tp.gameObject.AddComponent<MeshRenderer>();
		tp.pivotTpTo = Point("Pivot", pivot);
		return tp;
	}

	public static Chest Chest()
	{
		GameObject go = Box("Chest", Vector3.zero, 1, 0);
		go.AddComponent<Animation>();
		go.AddComponent<AudioSource>();
		var chest = go.AddComponent<Chest>();
		chest.clipUnlock = Clip();
		chest.clipStuck = Clip();
		chest.clipLocked = Clip();
		chest.number = new GameObject("Number").AddComponent<MeshRenderer>().transform;
		chest.matNumbers = new[] { new Material(), new Material(), new Material(), new Material() };
		return chest;
	}

	public static LevelController3 Level3()
	{
		// World.ctrl must already be set, as after NewGame, or this line throws.
		World.ctrl.scene = Scenes.level3;
		var level = new GameObject("Level3").AddComponent<LevelController3>();
		level.chest = Chest();
		level.spawnPoint = Point("Spawn", new Vector3(0.5f, 1, 0.5f));
		level.laser = new GameObject("Laser").AddComponent<Laser>();
		level.laser.gameObject.AddComponent<LineRenderer>();
		for (int i = 0; i < 4; i++)
		{
			// The coordinates and bookSpawnPoints arrays are not created here, so LevelController3
			// must supply at least four slots in each. Book spawns fall at x -0.6, -0.2, 0.2 and
			// 0.6.
			level.coordinates[i] = Point("Coordinate", new Vector3(i, 2, 5));
			level.bookSpawnPoints[i] = Point("BookSpawn", new Vector3(i * 0.4f - 0.6f, 1, -0.8f));
		}
		level.spawnObjects = new GameObject[7];
		for (int i = 0; i < 7; i++)
		{
			GameObject book = level.spawnObjects[i] = Prefab<Book>("Book" + i);
			// Each of the seven Book prefabs gets two Text children.
			for (int t = 0; t < 2; t++) Point("Text", default, book.transform).gameObject.AddComponent<UnityEngine.UI.Text>();
		}
		return level;
	}
}
