// The start: does the engine host's part and no more. It makes the "Controller" object that the
// engine starts, runs frames, builds on each scene load what typed play needs (scenes are not
// written), and plays the game in text, a line of input at a time.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// Set by the Application.quitting handler; it ends the input loop and cuts Settle short.
    /// </summary>
    static bool quit;
    /// <summary>
    /// Name of the scene last built, empty until the first load; Main and Screen branch on it.
    /// </summary>
    static string scene = "";
    /// <summary>
    /// Build sets menu only in the menu scene and terminal only in a level scene; both are null
    /// elsewhere, and Main and Screen read that as the kind of scene.
    /// </summary>
    static MainMenu menu;
    static ComputerWeb terminal;
    /// <summary>
    /// The text last printed, so that Settle prints a screen only when it differs from this.
    /// </summary>
    static string shown;

    static void Main()
    {
        Application.quitting += () => quit = true;
        // LoadScene takes effect at the end of a frame, so Build runs inside that frame, before
        // Settle reads the screen.
        SceneManager.sceneLoaded += (s, mode) => Build(s.name);
        new GameObject("Controller").AddComponent<WorldController>();
        // The first frames run the new component's Start, and the first screen is printed once it
        // settles.
        Settle();

        string line;
        // Stops on quit or at the end of input, where ReadLine gives null.
        while (!quit && (line = Console.ReadLine()) != null)
        {
            // On the menu a word picks a button; in the intro any line goes on, but only while the
            // controller also reports the intro; a scene without a terminal goes back to the menu;
            // seated, the line is typed; standing, any line sits down.
            if (scene == Scenes.menu) Choose(line.Trim());
            else if (scene == Scenes.intro && World.ctrl.scene == Scenes.intro) World.ctrl.GotoNextLevel();
            else if (terminal == null) SceneManager.LoadScene(Scenes.menu);
            else if (World.playerOnPc) Key(line);
            else terminal.OnInteract();
            Settle();
        }
    }

    static void Choose(string line)
    {
        // Any other word does nothing.
        if (line == "play") menu.PlayButtonClick();
        else if (line == "help") menu.HelpButtonClick();
        else if (line == "credits") menu.CreditsButtonClick();
        else if (line == "quit") menu.QuitButtonClick();
    }

    /// <summary>A character a frame, then Return.</summary>
    static void Key(string line)
    {
        // One character per frame, since Type only queues text for the next frame's
        // Input.inputString: for "ab" the two frames see "a" and then "b".
        foreach (char c in line)
        {
            Host.Type(c.ToString());
            Host.Frame(1 / 30f);
        }
        // Return is queued with its "\r" and arrives in the first frame that Settle runs.
        Host.Press(KeyCode.Return);
    }

    static void Build(string name)
    {
        // Cleared first, so that a scene which builds neither keeps no menu or terminal from the
        // last one.
        scene = name;
        menu = null;
        terminal = null;
        if (name == Scenes.menu)
        {
            menu = new GameObject("Menu").AddComponent<MainMenu>();
        }
        else if (Scenes.Index(name) != -1)
        {
            // The tags let Camera.main and tag lookups find these objects.
            var player = new GameObject("Player") { tag = "Player" };
            var cam = new GameObject("Camera") { tag = "MainCamera" };
            cam.transform.SetParent(player.transform, false);
            // The camera sits 1.6 above the player's origin and turns with the player.
            cam.transform.localPosition = new Vector3(0, 1.6f, 0);
            cam.AddComponent<Camera>();
            var hand = new GameObject("Hand");
            hand.transform.SetParent(cam.transform, false);
            // cam and hand are set right after AddComponent; Update, which reads cam, runs only
            // after Start, in a later frame.
            var controller = player.AddComponent<PlayerController>();
            controller.cam = cam.transform;
            controller.hand = hand.transform;
            player.AddComponent<PlayerInteract>();
            hand.AddComponent<PlayerHand>();

            var pc = new GameObject("Computer");
            pc.transform.position = new Vector3(0, 1, 1);
            // Screen reads the first Text under the computer through GetComponentInChildren, which
            // is this one.
            new GameObject("Screen").AddComponent<Text>().transform.SetParent(pc.transform, false);
            new GameObject("cam_pivot").transform.SetParent(pc.transform, false);
            terminal = pc.AddComponent<ComputerWeb>();
            terminal.morseSound = new AudioClip[7];
            // Level 3's objects are added before the frame below, so they start in the same frame
            // as the terminal.
            if (name == Scenes.level3) Level3();
            // Seated once the terminal has started.
            Host.Frame(1 / 30f);
            terminal.OnInteract();
        }
    }

    /// <summary>The terminal of level 3 asks its level for the codes of the books, which the level spawns.</summary>
    static void Level3()
    {
        var level = new GameObject("Level").AddComponent<LevelController3>();
        // Laser's Start fetches the LineRenderer, so it is added before any frame runs.
        level.laser = new GameObject("Laser").AddComponent<Laser>();
        level.laser.gameObject.AddComponent<LineRenderer>();
        var chest = new GameObject("Chest");
        chest.AddComponent<BoxCollider>();
        chest.AddComponent<Animation>();
        level.chest = chest.AddComponent<Chest>();
        var book = new GameObject("Book");
        // The book is a template: it is inactive, and all seven spawnObjects entries refer to it,
        // so every object index spawns a book.
        book.SetActive(false);
        book.AddComponent<Rigidbody>();
        for (int i = 0; i < 2; i++) new GameObject("Text").AddComponent<Text>().transform.SetParent(book.transform, false);
        book.AddComponent<Book>();
        level.spawnObjects = new[] { book, book, book, book, book, book, book };
        // Relies on coordinates and bookSpawnPoints already holding at least four slots; index 3
        // of a shorter array throws.
        for (int i = 0; i < 4; i++)
        {
            level.coordinates[i] = new GameObject("Target").transform;
            level.bookSpawnPoints[i] = new GameObject("Shelf").transform;
        }
    }

    /// <summary>Runs frames until what is shown stays the same for a second, then prints it if it changed.</summary>
    static void Settle()
    {
        // null never equals a screen string, so the first frame starts the count at zero.
        string last = null;
        // still counts frames in a row with an unchanged screen, and 30 frames of 1/30 s make one
        // second; the cap of 3000 frames, 100 seconds, ends the wait on a screen that never
        // settles.
        for (int still = 0, i = 0; still < 30 && i < 3000 && !quit; i++)
        {
            Host.Frame(1 / 30f);
            string now = Screen();
            // With screens A, A, B, B the count goes 0, 1, 0, 1.
            still = now == last ? still + 1 : 0;
            last = now;
        }
        // A repeated screen is not printed again, and nothing is printed after quitting.
        if (last != shown && !quit) Console.WriteLine(last);
        shown = last;
    }

    static string Screen()
    {
        if (scene == Scenes.menu) return "== " + scene + ": play, help, credits, quit";
        if (terminal == null) return "== " + scene + ": Enter goes on";
        if (!World.playerOnPc) return "== " + scene + ": away from the terminal, Enter sits down";
        // Carriage returns and any trailing '|' characters are removed before printing.
        string text = terminal.GetComponentInChildren<Text>().text.Replace("\r", "").TrimEnd('|');
        return "== " + scene + "\n" + text;
    }
}
