using System.Collections;
using UnityEngine;

/// <summary>
/// Base of a level's controller: spawns the file objects that come from the other computer.
/// </summary>
public class LevelController : MonoBehaviour
{
    public Transform spawnPoint;
    // Indexed as WorldController.EnigmaGetObjectIndex gives.
    public GameObject[] spawnObjects;

    protected void Initialize()
    {
        World.level = this;
    }

    /// <summary>
    /// Spawns at spawnPoint every object imported from the .mirror files.
    /// </summary>
    public void SpawnFileObjects()
    {
        string[] ids = World.ctrl.ImportObjectsFromFile();
        if (ids == null) return;

        foreach (string id in ids)
        {
            InstantiateFileObject(id, spawnPoint);
        }
    }

    /// <summary>
    /// Returns null for an id of no object of this level.
    /// </summary>
    protected virtual GameObject InstantiateFileObject(string id, Transform pivot)
    {
        int index = World.ctrl.EnigmaGetObjectIndex(id);
        if (index == -1) return null;

        GameObject o = Instantiate(spawnObjects[index]);
        o.GetComponent<FileObject>().id = id;
        o.transform.position = pivot.position;
        o.transform.parent = pivot;
        return o;
    }

    public void ShowExportText()
    {
        StartCoroutine(RoutineExportText());
    }

    IEnumerator RoutineExportText()
    {
        World.ctrl.text.enabled = true;
        yield return new WaitForSeconds(2);
        World.ctrl.text.enabled = false;
    }
}
