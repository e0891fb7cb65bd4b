using System;
using System.IO;
using UnityEngine;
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
}
