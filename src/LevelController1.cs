/*
 * Spawns file objects whenever the application regains focus; on start it keys the chest to this
 * computer's id and spawns the object for the returned other id, if any.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelController1 : LevelController
{
    public Chest chest;

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            SpawnFileObjects();
        }
    }

    void Start()
    {
        Initialize();

        chest.SetKey(World.ctrl.GetComputerId()); 

        string myOtherId = World.ctrl.EnigmaGetOtherId();
        if (myOtherId != null)
        {
            InstantiateFileObject(myOtherId,spawnPoint);
        }
    }

}
