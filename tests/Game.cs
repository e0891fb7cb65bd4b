using System;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

// Engine state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builders shared by the tests: a new home, the controller as the engine starts it, a player.</summary>
static class Game
{
    /// <summary>Destroys everything, clears World, and points HOME at a new folder, with Documents or without.</summary>
    public static string NewHome(bool documents = true)
    {
        Host.Reset();
        World.playerCanMove = true;
        World.playerOnPc = false;
        World.phone_ring_0 = false;
        World.interactId = string.Empty;
        World.level = null;
        World.player = null;
        World.playerTransform = null;
        World.playerController = null;
        string home = Path.Combine(Path.GetTempPath(), "mirror-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(documents ? Path.Combine(home, "Documents") : home);
        Environment.SetEnvironmentVariable("HOME", home);
        return home;
    }

    public static string SaveFile => Application.persistentDataPath + "\\MirrorLayers2.bin";

    /// <summary>Writes a save whose scene is the one given, as the game writes it.</summary>
    public static void Save(params string[] lines) =>
        File.WriteAllLines(SaveFile, Array.ConvertAll(lines, Scenes.CryptDecrypt));

    /// <summary>The "Controller" object with WorldController, and its first frame.</summary>
    public static WorldController Boot()
    {
        var ctrl = new GameObject("Controller").AddComponent<WorldController>();
        Host.Frame();
        return ctrl;
    }

    public static void Frames(int count, float deltaTime = 0.1f)
    {
        for (int i = 0; i < count; i++) Host.Frame(deltaTime);
    }

    public static string ActiveScene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>Sets a field the scene would set in the editor.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);

    /// <summary>The player looks at the target and clicks it, through the middle of the screen.</summary>
    public static void Click(Transform target, int button = 0)
    {
        Transform cam = World.playerController.cam;
        cam.rotation = Quaternion.LookRotation(target.position - cam.position);
        Host.Mouse(new Vector3(Screen.width / 2f, Screen.height / 2f));
        Host.Click(button);
        Host.Frame(0.1f);
    }

    public static AudioClip Clip(float seconds = 1) => AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false);

    /// <summary>The player as a level has it: a camera with its glitch, a hand, a body the triggers see.</summary>
    public static PlayerController Player(Vector3 position = default)
    {
        var player = new GameObject("Player") { tag = "Player" };
        player.transform.position = position;
        player.AddComponent<BoxCollider>().center = new Vector3(0, 0.9f, 0);
        player.AddComponent<Rigidbody>().isKinematic = true;
        var cam = new GameObject("Camera") { tag = "MainCamera" };
        cam.transform.SetParent(player.transform, false);
        cam.transform.localPosition = new Vector3(0, 1.6f, 0);
        cam.AddComponent<Camera>();
        cam.AddComponent<Animation>();
        cam.AddComponent<AudioSource>();
        cam.AddComponent<GlitchEffect>().enabled = false;
        var hand = new GameObject("Hand");
        hand.transform.SetParent(cam.transform, false);
        hand.transform.localPosition = new Vector3(0.3f, -0.3f, 0.5f);
        hand.AddComponent<PlayerHand>();
        var controller = player.AddComponent<PlayerController>();
        controller.cam = cam.transform;
        controller.hand = hand.transform;
        player.AddComponent<PlayerInteract>();
        return controller;
    }

    /// <summary>A prefab (kept inactive) of a file object, with a collider and a body.</summary>
    public static GameObject Prefab<T>(string name) where T : FileObject
    {
        var prefab = new GameObject(name);
        prefab.SetActive(false);
        prefab.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        prefab.AddComponent<Rigidbody>();
        prefab.AddComponent<T>();
        return prefab;
    }

    /// <summary>A level with a spawn point and a key prefab for each of the level's four ids.</summary>
    public static T Level<T>() where T : LevelController
    {
        var level = new GameObject("Level").AddComponent<T>();
        level.spawnPoint = new GameObject("Spawn").transform;
        level.spawnPoint.position = new Vector3(0.5f, 1, 0.5f);
        level.spawnObjects = new GameObject[4];
        for (int i = 0; i < 4; i++) level.spawnObjects[i] = Prefab<Key>("Prefab" + i);
        return level;
    }

    /// <summary>The monster, waiting: it comes out of child 0 of its spawner and goes back in at child 1.</summary>
    public static AIMonster Monster()
    {
        var monster = new GameObject("Monster");
        monster.AddComponent<NavMeshAgent>();
        monster.AddComponent<Animator>();
        monster.AddComponent<AudioSource>();
        var ai = monster.AddComponent<AIMonster>();
        ai.monsterBody = new GameObject("Body");
        ai.monsterBody.transform.SetParent(monster.transform, false);
        var spawner = new GameObject("Spawner").transform;
        spawner.position = new Vector3(0, 0, 8);
        new GameObject("Exit").transform.SetParent(spawner, false);
        new GameObject("Entry").transform.SetParent(spawner, false);
        spawner.GetChild(1).localPosition = new Vector3(0, 0, 1);
        ai.spawners = new[] { spawner };
        ai.navTargets = new[] { new GameObject("Target").transform };
        return ai;
    }

    /// <summary>The two houses and their mirrors: mirror leads into the mirror world, mirrorOtherWorld back.</summary>
    public static MirrorManager Mirrors()
    {
        var manager = new GameObject("Mirrors").AddComponent<MirrorManager>();
        manager.source = manager.gameObject.AddComponent<AudioSource>();
        manager.ambientSource = manager.gameObject.AddComponent<AudioSource>();
        manager.ambientNormal = Clip(10);
        manager.ambientMirror = Clip(10);
        manager.house = new GameObject("House");
        manager.houseMirror = new GameObject("HouseMirror");
        manager.houseMirror.SetActive(false);
        manager.mirror = Mirror(manager, true, new Vector3(0, 0, 20));
        manager.mirrorOtherWorld = Mirror(manager, false, new Vector3(0, 0, -2));
        return manager;
    }

    static MirrorTP Mirror(MirrorManager manager, bool toMirrorWorld, Vector3 pivot)
    {
        var mirror = new GameObject("Mirror") { layer = 8 };
        mirror.transform.SetParent(manager.transform, false);
        mirror.AddComponent<BoxCollider>();
        var tp = mirror.AddComponent<MirrorTP>();
        tp.goToMirrorWorld = toMirrorWorld;
        tp.mirrorPlane = mirror.AddComponent<MeshRenderer>();
        tp.pivotTpTo = new GameObject("Pivot").transform;
        tp.pivotTpTo.position = pivot;
        return tp;
    }

    /// <summary>A locked chest that opens with the key of its id, showing a number material.</summary>
    public static Chest Chest()
    {
        var go = new GameObject("Chest");
        go.AddComponent<BoxCollider>();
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

    /// <summary>Level 3: four laser targets, four book spawn points, a prefab for each of the seven books.</summary>
    public static LevelController3 Level3()
    {
        World.ctrl.scene = Scenes.level3;
        var level = new GameObject("Level3").AddComponent<LevelController3>();
        level.chest = Chest();
        level.spawnPoint = new GameObject("Spawn").transform;
        level.spawnPoint.position = new Vector3(0.5f, 1, 0.5f);
        level.laser = new GameObject("Laser").AddComponent<Laser>();
        level.laser.gameObject.AddComponent<LineRenderer>();
        for (int i = 0; i < 4; i++)
        {
            level.coordinates[i] = new GameObject("Coordinate" + i).transform;
            level.coordinates[i].position = new Vector3(i, 2, 5);
            level.bookSpawnPoints[i] = new GameObject("BookSpawn" + i).transform;
            level.bookSpawnPoints[i].position = new Vector3(i * 0.4f - 0.6f, 1, -0.8f);
        }
        level.spawnObjects = new GameObject[7];
        for (int i = 0; i < 7; i++)
        {
            GameObject book = level.spawnObjects[i] = new GameObject("Book" + i);
            book.SetActive(false);
            book.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.3f, 0.1f);
            book.AddComponent<Rigidbody>();
            for (int t = 0; t < 2; t++) new GameObject("Text").AddComponent<UnityEngine.UI.Text>().transform.SetParent(book.transform, false);
            book.AddComponent<Book>();
        }
        return level;
    }
}
