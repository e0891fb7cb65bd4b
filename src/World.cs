/*
 * Static state shared across scenes: movement and pause flags, player references, the registered
 * computers and the single WorldController. The computer and door helpers search this state or the
 * scene's tagged objects. They reach components through SendMessage or DoorScript calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class World
{
    public static bool phone_ring_0;
    public static bool paused;
    public static bool playerCanMove = true;
    public static bool playerOnPc = false;
    public static LevelController level;

    public static string interactId = string.Empty;
    public static List<GameObject> computers = new List<GameObject>();

    private static WorldController _ctrl;

    /// <summary>
    /// Looks up the "Controller" object only while nothing is cached. Returns null if no such
    /// object or component exists.
    /// </summary>
    public static WorldController ctrl
    {
        get
        {
            if (_ctrl == null)
            {
                GameObject go = GameObject.Find("Controller");
                if (go != null)
                {
                    _ctrl = go.GetComponent<WorldController>();
                }
            }

            return _ctrl;
        }
    }

    public static GameObject player;
    public static Transform playerTransform;
    public static PlayerController playerController;
    public static GameObject sessionMenuPanel;

    /// <summary>
    /// The first controller registered is kept and any later one is destroyed at once, so reloading
    /// a scene that contains a controller still leaves one instance.
    /// </summary>
    internal static void SetController(WorldController worldController)
    {
        if (_ctrl != null)
        {
            Object.DestroyImmediate(worldController.gameObject);
        }
        else
        {
            _ctrl = worldController;
        }
    }

    /// <summary>
    /// Requires at least one registered computer and a set playerTransform, because the nearest
    /// computer is sent PlayNotification.
    /// </summary>
    public static void ActivateComputers()
    {
        foreach (var c in computers)
        {
            c.SendMessage("TurnOn");
        }

        var nearestPc = GetNearestPc();
        nearestPc.SendMessage("PlayNotification");
    }

    public static void ReceivedMessageSound()
    {
        var nearestPc = GetNearestPc();
        nearestPc.SendMessage("PlayMessage");
    }

    /// <summary>
    /// Linear scan by straight-line distance to the player. Returns null when computers is empty,
    /// and on equal distances keeps the earlier computer.
    /// </summary>
    public static GameObject GetNearestPc()
    {
        GameObject result = null;
        var min = float.PositiveInfinity;

        foreach (var pc in computers)
        {
            var distance = (pc.transform.position - playerTransform.position).magnitude;
            if (distance < min)
            {
                result = pc;
                min = distance;
            }
        }

        return result;
    }

    /// <summary>
    /// Only the first door whose keyId matches is unlocked and toggled. Other doors with the same
    /// id are left alone.
    /// </summary>
    public static void OpenDoor(string id)
    {
        var doors = GameObject.FindGameObjectsWithTag("door");
        foreach (var door in doors)
        {
            var ds = door.GetComponent<DoorScript>();
            if (ds.keyId == id)
            {
                ds.Unlock();
                ds.ToggleDoor();
                return;
            }
        }
    }

    public static void UnlockDoor(string id)
    {
        var doors = GameObject.FindGameObjectsWithTag("door");
        foreach (var door in doors)
        {
            var ds = door.GetComponent<DoorScript>();
            if (ds.keyId == id)
            {
                ds.Unlock();
                return;
            }
        }
    }
}
