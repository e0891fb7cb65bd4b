/*
 * Game-wide controller that persists across scenes. At startup it builds a game folder with input
 * and output subfolders under the user's Documents, creates or reads an XOR-encoded save file and
 * picks the level to resume. The save holds the scene name on its first line, and the mere
 * presence of a second and third line marks the monster's first spawn and the opened laser chest.
 * Per-level puzzle ids are chosen from the level's position in Scenes.list and a number derived
 * from the OS user name. Objects move between game and disk as .mirror files in the two folders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class WorldController : MonoBehaviour
{
    internal string version = "0.1.2";

    public bool firstRun;
    public bool monsterFirstSpawn = true;
    public bool chestLaserOpen;
    public Text text;
    public string gamePath = String.Empty;
    public string inputDirectory = String.Empty;
    public string outputDirectory = String.Empty;

    /// <summary>
    /// Part of the save file name, so a different value makes the game start from a fresh save.
    /// </summary>
    private string saveVersionNumber = "2";

    private string gameName = "MirrorLayers";

    private string saveFilename = String.Empty;

    public string scene = String.Empty;

    /// <summary>
    /// Cached result of GetComputerId. -1 means it has not been computed yet.
    /// </summary>
    private int _pc_id = -1;

    /// <summary>
    /// Parallel to stringIds: the entry at the same row and column is the file name used when that
    /// id is exported.
    /// </summary>
    public string[][] filenames = {
        new[] {"pain", "loneliness", "suffer", "torment"},
        new[] {"abandonment", "agony", "loss", "sadness"},
        new[] {"mother", "anguish", "suffering", "persecution", "death", "lies", "father"}
    };

    /// <summary>
    /// One row per level, selected by the level's index in Scenes.list.
    /// </summary>
    public string[][] stringIds = {
        new[] {"Cyrnfr, yrg", "zr yvir arne", "lbhe jbeyq", "v bayl jnag gb"},
        new[] {"gbhpu lbhe jnez", "obql orpnhfr", "zvar vf pbyq", "naq funggrerq"}, new[] {
            "N obl, uvf zbgure naq uvf sngure sbhaq n yvggyr erq obk",
            "Gurl jrer unccl jura ur'q engure Punatr rirelguvat nzbpx",
            "Unccvarff snqrq nf gur sngure Punatrq gurve yvirf jvgu gur obk",
            "Cbjre ur unq, juvyr gur zbgure qvrq naq gur fba jbhyq qrfcner va fubpx",
            "Gur yvggyr erq obk jbhyq tenag rirel jvfu Ohg bayl gur bar lbh gehyl qrfver",
            "Cbjre, evpurf naq snzr gur sngure jnagrq Ohg qvqa'g guvax nobhg gur gehr yvne",
            "Gur fba tbg byqre naq gung znqr uvz fgebatre Ohg abg rabhtu gb svavfu bss uvf sngure"
        }
    };

    /// <summary>
    /// One row per level. Entry k gives the column in stringIds that holds the other computer's id
    /// when GetComputerId returns k. Each row is a permutation of 0 to 3.
    /// </summary>
    private int[][] enigmaAssoc = {
        new[] {3, 2, 0, 1},
        new[] {3, 1, 0, 2}
    };
    

    public HashSet<string> importedObjects = new HashSet<string>();
    private List<string> found = new List<string>();

    public void GotoNextLevel()
    {
        World.playerCanMove = true;

        // level1 to level3 advance by one. level4 and any other scene go to level1.
        switch (scene)
        {
            case Scenes.level1:
                scene = Scenes.level2;
                break;
            case Scenes.level2:
                scene = Scenes.level3;
                break;
            case Scenes.level3:
                scene = Scenes.level4;
                break;
            default:
                scene = Scenes.level1;
                break;
        }

        // Saved before loading, so the save file names the new level.
        Save(scene);
        SceneManager.LoadScene(scene);
    }

    internal void GotoLevel(string levelName)
    {
        World.playerCanMove = true;
        scene = levelName;
        Save(scene);
        SceneManager.LoadScene(scene);
    }

    public int EnigmaGetObjectIndex(string obj)
    {
        int i = Scenes.Index(scene);
        if (i == -1)
        {
            Debug.Log("Can't find scene!");
            return -1;
        }

        // Returns -1 when obj is not among the level's ids.
        return Array.IndexOf(stringIds[i], obj);
    }

    public string EnigmaGetGenericId(int index)
    {
        int i = Scenes.Index(scene);
        if (i == -1)
        {
            return null;
        }

        return stringIds[i][index];
    }

    public string EnigmaGetMyId()
    {
        int i = Scenes.Index(scene);
        if (i == -1)
        {
            return null;
        }

        var myIndex = GetComputerId();
        return stringIds[i][myIndex];
    }

    public string EnigmaGetOtherId()
    {
        int i = Scenes.Index(scene);
        if (i == -1)
        {
            return null;
        }

        // Example: in level1 with computer index 0, assoc[0] is 3, so the id returned is
        // stringIds[0][3].
        var assoc = enigmaAssoc[i];

        var myIndex = GetComputerId();
        int positionId = assoc[myIndex];


        return stringIds[i][positionId];
    }

    public static string RandomString(int length)
    {
        string characters = "abcdefghijklmnopqrstuvwxyz0123456789";
        char[] s = new char[length];


        for (int i = 0; i < s.Length; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so every index from 0 to
            // 35 can be picked.
            s[i] = characters[Random.Range(0, characters.Length)];
        }

        return new string(s);
    }

    public void ExportObject(FileObject obj)
    {
        var id = obj.id;
        // The object leaves the scene before its file is written. Every earlier .mirror file in
        // the output folder is removed, so the folder normally holds only the latest export.
        Destroy(obj.gameObject);

        try
        {
            string[] files = Directory.GetFiles(outputDirectory);

            foreach (var file in files)
            {
                if (file.EndsWith(".mirror"))
                {
                    File.Delete(file);
                }
            }
        }
        catch (IOException e)
        {
            Debug.LogError("impossible to delete previous files" + e);
        }

        if (Directory.Exists(outputDirectory))
        {
            // The file name comes from FindNameFromId and the content is the id itself, which
            // ImportObjectsFromFile later returns unchanged.
            string filename = outputDirectory + "\\" + FindNameFromId(id) + ".mirror";

            using (StreamWriter writer = new StreamWriter(filename))
            {
                writer.Write(id);
            }
        }

        Debug.Log("Exported");
    }

    private void Save(string scene)
    {
        // Both flags are read before the writer opens the file. Opening it truncates the file, and
        // the flags would then read as reset.
        var monsterFirst = isFirstTimeSpawnMonster();
        var chestOpen = isLaserChestOpen();

        // The line count carries the flags: one line means nothing has happened yet, a second line
        // means the monster has spawned and a third means the chest is open.
        using (StreamWriter writer = new StreamWriter(saveFilename))
        {
            writer.WriteLine(Scenes.CryptDecrypt(scene));

            if (!monsterFirst)
            {
                writer.WriteLine(Scenes.CryptDecrypt("!#$p@wn€D"));
            }

            if (chestOpen)
            {
                writer.WriteLine(Scenes.CryptDecrypt("ÜFì"));
            }
        }
    }

    public void SaveFirstSpawnMonster()
    {
        using (StreamWriter writer = new StreamWriter(saveFilename))
        {
            writer.WriteLine(Scenes.CryptDecrypt(scene));
            writer.WriteLine(Scenes.CryptDecrypt("!#$p@wn€D"));
        }

        monsterFirstSpawn = false;
    }

    public void SaveLaserChestOpen()
    {
        // Writes the monster line too, so the file reaches the three lines that isLaserChestOpen
        // requires.
        using (StreamWriter writer = new StreamWriter(saveFilename))
        {
            writer.WriteLine(Scenes.CryptDecrypt(scene));
            writer.WriteLine(Scenes.CryptDecrypt("!#$p@wn€D"));
            writer.WriteLine(Scenes.CryptDecrypt("ÜFì"));
        }

        chestLaserOpen = true;
    }

    /// <summary>
    /// Only the number of lines is checked, not their content.
    /// </summary>
    public bool isFirstTimeSpawnMonster()
    {
        if (File.Exists(saveFilename))
        {
            var status = File.ReadAllLines(saveFilename);
            if (status is not null && status.Length > 1)
            {
                return false;
            }
        }

        return true;
    }

    public bool isLaserChestOpen()
    {
        if (File.Exists(saveFilename))
        {
            var status = File.ReadAllLines(saveFilename);
            if (status is not null && status.Length > 2)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Looks the id up in stringIds and returns the filenames entry at the same position; for
    /// example, the id at stringIds[1][2] gives "loss". Unknown ids get a random ten-character
    /// name.
    /// </summary>
    string FindNameFromId(string id)
    {
        for (int i = 0; i < stringIds.Length; i++)
        {
            var ids = stringIds[i];
            for (int k = 0; k < ids.Length; k++)
            {
                if (ids[k] == id)
                {
                    return filenames[i][k];
                }
            }
        }

        return RandomString(10);
    }

    /// <summary>
    /// Returns null when the input folder can't be listed. Otherwise returns the contents of each
    /// new, non-empty .mirror file.
    /// </summary>
    public string[] ImportObjectsFromFile()
    {
        found.Clear();
        string[] filePaths;
        try
        {
            filePaths = Directory.GetFiles(inputDirectory);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return null;
        }

        string contents = string.Empty;

        foreach (string filePath in filePaths)
        {
            if (Path.GetExtension(filePath) == ".mirror")
            {
                // Paths are remembered for the controller's lifetime, so a file placed again under
                // an already imported path is skipped.
                if (!importedObjects.Contains(filePath))
                {
                    try
                    {
                        contents = File.ReadAllText(filePath);
                        // Empty files are marked as imported but are neither deleted nor returned.
                        importedObjects.Add(filePath);

                        if (contents != String.Empty)
                        {
                            found.Add(contents);
                            File.Delete(filePath);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }
                else
                {
                    Debug.Log("already contains this object");
                }
            }
        }

        return found.ToArray();
    }

    private void Awake()
    {
        // Locks and hides the cursor, registers with World, survives scene loads and sends the
        // game to the menu.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;

        World.SetController(this);
        DontDestroyOnLoad(this);
        SceneManager.LoadScene(Scenes.menu);
    }

    private void Start()
    {
        // Must be set before InitializeGame, which may write the first save.
        saveFilename = Application.persistentDataPath + "\\" + gameName + saveVersionNumber + ".bin";

        if (InitializeGame())
        {
            CheckGameStatus();
        }
    }

    private void CheckGameStatus()
    {
        if (File.Exists(saveFilename))
        {
            // The first line is decoded and kept only if it names a level in Scenes.list. Anything
            // else falls back to level1, which is then saved over it.
            var status = File.ReadAllLines(saveFilename);
            if (status is not null)
            {
                if (status[0].Length > 0)
                {
                    var myscene = Scenes.CryptDecrypt(status[0]);
                    if (Scenes.Index(myscene) != -1)
                    {
                        scene = myscene;
                    }
                    else
                    {
                        if (myscene.Length == 0)
                        {
                            Debug.LogError("The loaded scene string is empty");
                        }
                        else
                        {
                            Debug.LogError("The scene does not exists, loaded level 1: " + myscene);
                        }

                        scene = Scenes.level1;
                        Save(scene);
                    }
                }

                // A second line with any content means the monster's first spawn has happened.
                if (status.Length > 1)
                {
                    monsterFirstSpawn = false;
                }
            }
        }

        var files = System.IO.Directory.GetFiles(inputDirectory);
        // More than ten files of any kind in the input folder switch the chosen scene to the error
        // scene.
        if (files.Length > 10)
        {
            scene = Scenes.error;
        }
    }


    private bool InitializeGame()
    {
        var documentsPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
        Debug.Log(documentsPath);

        if (documentsPath == null || documentsPath.Length == 0)
        {
            scene = Scenes.error;
            return false;
        }


        // Paths are joined with backslash separators, like the save path.
        gamePath = documentsPath + "\\" + gameName;
        inputDirectory = gamePath + "\\statue_input";
        outputDirectory = gamePath + "\\statue_output";

        try
        {
            // These are deleted only if they exist as plain files. Failures are logged and setup
            // continues.
            if (System.IO.File.Exists(gamePath + "\\redbox_input"))
            {
                System.IO.File.Delete(gamePath + "\\redbox_input");
            }

            if (System.IO.File.Exists(gamePath + "\\redbox_output"))
            {
                System.IO.File.Delete(gamePath + "\\redbox_output");
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }


        try
        {
            if (!System.IO.Directory.Exists(gamePath))
            {
                System.IO.Directory.CreateDirectory(gamePath);
            }

            if (!System.IO.Directory.Exists(inputDirectory))
            {
                System.IO.Directory.CreateDirectory(inputDirectory);
            }

            if (!System.IO.Directory.Exists(outputDirectory))
            {
                System.IO.Directory.CreateDirectory(outputDirectory);
            }
        }
        catch (Exception e)
        {
            // If the folders can't be created, the error scene is loaded at once and the save is
            // not touched.
            Debug.Log(e.Message);
            scene = Scenes.error;
            SceneManager.LoadScene(scene);
            return false;
        }

        // The first launch writes a save pointing at level1 for CheckGameStatus to read.
        if (!File.Exists(saveFilename))
        {
            firstRun = true;
            Save(Scenes.level1);
        }

        return true;
    }

    /// <summary>
    /// Sums the character codes of the OS user name and keeps the remainder after dividing by 4, so
    /// the result is 0 to 3. For example, "ab" gives 97 + 98 = 195, and 195 % 4 is 3. The value is
    /// cached after the first computation, but an empty name returns 0 without caching.
    /// </summary>
    public int GetComputerId()
    {
        var myName = System.Environment.UserName;

        if (_pc_id != -1)
        {
            return _pc_id;
        }

        if (myName == String.Empty)
        {
            return 0;
        }

        int number = 0;
        for (int i = 0; i < myName.Length; i++)
        {
            number += myName[i];
        }

        _pc_id = number % 4;

        return _pc_id;
    }
}
