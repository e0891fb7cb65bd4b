/*
 * Sets up a book-code puzzle and a laser target that depend on the computer id. Start keeps only
 * this computer's coordinate marker, seeds the random generator, gives each of seven slots a
 * unique four-character code, shuffles a slot order and spawns the books in this computer's
 * bookList row. The overridden spawn gives each book its code, its bookNumber entry and its
 * shuffled slot, and ConvertCode maps a typed code back to that slot.
 */
using UnityEngine;

public class LevelController3 : LevelController
{
    public Chest chest;

    public Laser laser;
    public static LevelController3 instance;

    private int[] order = new int[7];
    public int[][] bookList = new int[][]
    {  
        new int[]{0,1,2,5},
        new int[]{6,1,2,3},
        new int[]{4,3,6,1},
        new int[]{4,5,0,1}
    };

    public int[][] bookNumber = new int[][]{
        new int[]{ 5,0,6,1,1,2,1},
        new int[]{5,7,1,0,-9,7,2},
        new int[]{3,9,5,5,-9,7,1},
        new int[]{6,1,1,0,9,9,4}
    };

    private string[] bookCodes = new string[7];
    public Transform[] coordinates = new Transform[4];

    public Transform[] bookSpawnPoints = new Transform[4];

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            SpawnFileObjects();
        }
    }
    void ShuffleArray(int[] array)
    {
        for (int i = 0; i < array.Length; i++)
        {
            int rand = UnityEngine.Random.Range(0, array.Length);
            int temp = array[i];
            array[i] = array[rand];
            array[rand] = temp;
        }
    }

    void Start()
    {
        instance = this;
        // The computer id picks which coordinate marker stays active as the laser target; every
        // other marker is hidden.
        for (int i = 0; i < coordinates.Length; i++)
        {
            if (i == World.ctrl.GetComputerId())
            {
                laser.targetLaser = coordinates[i];
            }
            else
            {
                coordinates[i].gameObject.SetActive(false);    
            }   
        }

        UnityEngine.Random.InitState(World.ctrl.GetComputerId());

        for (int i = 0; i < order.Length; i++)
        {
            string value = WorldController.RandomString(4);
            // bookCodes starts as nulls, so this check only rejects repeats of codes already
            // drawn.
            while (System.Array.IndexOf(bookCodes, value) != -1)
                value = WorldController.RandomString(4);
            bookCodes[i] = value;
            order[i] = i;
        }
        // order stays a permutation of 0..6, because it starts as the identity and is only
        // swapped.
        ShuffleArray(order);
        int[] myBookList = bookList[World.ctrl.GetComputerId()];

        for (int i = 0; i < myBookList.Length; i++)
        {
            int databaseIndex = myBookList[i];
            string myOtherId = World.ctrl.EnigmaGetGenericId(databaseIndex);
            if(myOtherId != null)
            {
                InstantiateFileObject(myOtherId,bookSpawnPoints[i]);
            }
        }

        if (World.ctrl.isLaserChestOpen())
        {
            chest.Unlock(false);
            chest.Open();
        }

        Initialize();
    }

    protected override GameObject InstantiateFileObject(string id, Transform pivot)
    {
        int index = World.ctrl.EnigmaGetObjectIndex(id);
        if(index != -1)
        {
            GameObject o = Instantiate(spawnObjects[index]);
            Book b = o.GetComponent<Book>();
            b.id = id;
            // One index selects both the code and the shuffled slot, so it must stay below seven.
            // Example: with order[2] == 5, the book gets bookCodes[2] and bookNumber[id][5].
            int slot = order[index];
            b.SetCode(bookCodes[index], bookNumber[World.ctrl.GetComputerId()][slot], slot);
            o.transform.position = pivot.position;
            o.transform.parent = pivot;
            return o;
        }
        return null;
    }



    internal int ConvertCode(string inputText)
    {
        int index = System.Array.IndexOf(bookCodes, inputText);
        return index == -1 ? -1 : order[index] ;
    }
}
