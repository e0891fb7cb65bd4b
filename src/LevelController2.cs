/*
 * Builds a clock puzzle that depends on the computer id. Start seeds the random generator with
 * that id, so each slot j gets a reproducible distinct hour numbers[j], shown on clocks[j] with a
 * fixed minute, plus a distinct letter index letters[j]. GetLetter and CheckLetterNumber read
 * these pairings.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelController2 : LevelController
{
    public Chest chest;
    public Clock[] clocks;
    public PanelManager panelManager;

    private int[] numbers = new int[4];
    private int[] letters = new int[4];

    private int[] minutes = new int[] { 45, 0, 12, 33 };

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

        UnityEngine.Random.InitState(World.ctrl.GetComputerId());

        for (int j = 0; j < numbers.Length; j++)
        {
            // Filling with -1 first keeps the default zeros from counting as already taken in the
            // IndexOf duplicate checks below.
            numbers[j] = -1;
            letters[j] = -1;
        }

        for (int j = 0; j < numbers.Length; j++)
        {
            int value = UnityEngine.Random.Range(0, 8);
            while (System.Array.IndexOf(numbers, value) != -1)
                value = UnityEngine.Random.Range(0, 8);
            numbers[j] = value;
            clocks[j].SetTime(numbers[j], minutes[j]);

            value = UnityEngine.Random.Range(0, 8);
            while (System.Array.IndexOf(letters, value) != -1)
                value = UnityEngine.Random.Range(0, 8);
            letters[j] = value;
        }

        string myOtherId = World.ctrl.EnigmaGetOtherId();
        if (myOtherId != null)
        {
            InstantiateFileObject(myOtherId,spawnPoint);
        }
    }

    internal int GetLetter(int v)
    {
        return letters[v];
    }

    internal bool CheckLetterNumber(int letter,int number)
    {
        // Example: with letters {5,2,7,0} and numbers {3,6,1,4}, letter 7 is in slot 2, so only
        // number 1 passes; an unknown letter returns false.
        int j = System.Array.IndexOf(letters, letter);
        if(j!=-1)
            return numbers[j] == number;
        return false;
    }
}
