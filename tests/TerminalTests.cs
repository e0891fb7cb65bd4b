/*
 * Drives the in-game terminal by typing characters and pressing keys frame by frame. Seated builds
 * a computer with a screen Text and a camera pivot, adds ComputerWeb, runs one frame and calls
 * OnInteract. Raw reads the screen; Screen strips carriage returns and any trailing caret. Enter
 * types one character per Step frame, presses Return and by default settles. The tests check the
 * banner, the command answers, leaving the terminal, and the morse codes of level three.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TerminalTests
{
	/// <summary>
	/// Each frame is 0.03 s, so Settle's 400 frames give 12 s for output to finish typing.
	/// </summary>
	const float Step = 0.03f;

	/// <summary>The player seated at a terminal, through its OnInteract.</summary>
	static ComputerWeb Seated()
	{
		Game.NewGame();
		Game.Player();
		Transform pc = Game.Point("Computer");
		Game.Point("Screen", default, pc).gameObject.AddComponent<Text>();
		Game.Point("cam_pivot", default, pc);
		var terminal = pc.gameObject.AddComponent<ComputerWeb>();
		terminal.sfxWow = Game.Clip();
		terminal.sfxBeep = Game.Clip(0.05f);
		terminal.morseSound = new AudioClip[7];
		for (int i = 0; i < 7; i++) terminal.morseSound[i] = Game.Clip(3);
		Host.Frame(Step);
		terminal.OnInteract();
		return terminal;
	}

	static string Raw(ComputerWeb t) => t.GetComponentInChildren<Text>().text;
	/// <summary>
	/// Trimming the '|' caret keeps assertions independent of the blink phase.
	/// </summary>
	static string Screen(ComputerWeb t) => Raw(t).Replace("\r", "").TrimEnd('|');
	static AudioSource Source(ComputerWeb t) => t.GetComponent<AudioSource>();

	static void Settle() => Game.Frames(400, Step);

	/// <summary>A character a frame, then Return.</summary>
	static void Enter(string line, bool settle = true)
	{
		foreach (char c in line)
		{
			Host.Type(c.ToString());
			Host.Frame(Step);
		}
		Host.Press(KeyCode.Return);
		Host.Frame(Step);
		if (settle) Settle();
	}

	[Fact]
	public void BannerTypesLetterByLetterThenPromptAndCaret()
	{
		ComputerWeb t = Seated();
		Host.Frame(Step);
		// One frame after seating only "M" has been typed.
		Assert.Equal("M", Raw(t));

		Settle();
		Assert.Equal("MirrorOS v" + World.ctrl.version + "\n>", Screen(t));
		bool caretOn = Raw(t).EndsWith("|");
		// After 20 more frames (0.6 s) the caret has changed state.
		Game.Frames(20, Step);
		Assert.NotEqual(caretOn, Raw(t).EndsWith("|"));
		// A timer that steps exactly onto 0 ends too.
		t = Seated();
		// 0.0625 is 1/16, which a float holds exactly.
		Game.Frames(200, 0.0625f);
		Assert.EndsWith(">", Screen(t));
	}

	[Fact]
	public void CommandsAnswer()
	{
		ComputerWeb t = Seated();
		var urls = new List<string>();
		bool error = false;
		// OpenURL messages are collected, and any message that is not a plain Log sets error.
		Application.logMessageReceived += (message, trace, type) => { if (message.StartsWith("OpenURL")) urls.Add(message); error |= type != LogType.Log; };
		// ls opens the game folder in the explorer, whose stand-in is in stubs/.
		string stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs"));
		// Prepending the stubs folder puts its programs first on PATH.
		Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
		Settle();

		// An unknown one-letter command answers "n", whoami prints the computer id, and the other
		// commands print their fixed last lines.
		Enter("a");
		Assert.EndsWith(">a\nn\n>", Screen(t));
		Enter("whoami");
		Assert.EndsWith("\n" + World.ctrl.GetComputerId() + "\n>", Screen(t));
		Enter("caesar");
		Assert.EndsWith(".mirror files are fragments\n>", Screen(t));
		Enter("dracula");
		Assert.EndsWith("Insert the code\n>", Screen(t));
		Enter("zz", settle: false);
		// Right after Return, zz has played sfxBeep and printed the invalid-command line.
		Assert.Equal(t.sfxBeep, Source(t).clip);
		Assert.EndsWith("invalid command.\n>", Screen(t));
		Enter("wow", settle: false);
		Assert.True(Source(t).clip == t.sfxWow && Source(t).isPlaying);
		Enter("maps");
		Enter("help");
		Enter("voice");
		// maps, help and voice each log one OpenURL.
		Assert.Equal(3, urls.Count);
		Enter("ls");
		Assert.EndsWith(">ls\n>", Screen(t));
		Assert.False(error);

		string before = Screen(t);
		// Return on two spaces adds no new line; x then Backspace leaves the screen as before plus
		// the two spaces.
		Enter("  ");
		Host.Type("x");
		Host.Frame(Step);
		Host.Press(KeyCode.Backspace);
		Settle();
		Assert.Equal(before + "  ", Screen(t));

		Enter("credits");
		// credits clears the earlier output, with no banner left, and leaves 13 newlines in total.
		Assert.EndsWith("credits\nProgrammers\n -Luca Bianchi\n -Paolo Verdi\n3D Artists\n -Sara Neri\n -Giulia Conti\n -Marta Galli\n>", Screen(t));
		Assert.DoesNotContain("MirrorOS", Screen(t));
		Assert.Equal(13, Screen(t).Split('\n').Length - 1);
	}

	[Fact]
	public void ExitAndEscapeShutDownErrorAndNextLevelLoad()
	{
		ComputerWeb t = Seated();
		Settle();
		// exit leaves the terminal; so does Escape, which is pressed only once the caret is
		// showing.
		Enter("exit");
		Assert.False(World.playerController.Interacting() || World.playerOnPc);

		t.OnInteract();
		Settle();
		while (!Raw(t).EndsWith("|")) Host.Frame(Step);
		Assert.True(World.playerOnPc);
		Host.Press(KeyCode.Escape);
		Host.Frame(Step);
		Assert.False(World.playerController.Interacting() || World.playerOnPc);

		// Sitting again, after Escape with the caret showing, keeps the prompt.
		t.OnInteract();
		Settle();
		Assert.EndsWith(">", Screen(t));
		// The error command loads the error scene, and the long command loads level2 from a new
		// game.
		Enter("error", settle: false);
		Assert.Equal(Scenes.error, Game.ActiveScene);

		t = Seated();
		Settle();
		Enter("dayumdayumdayumlevel", settle: false);
		Assert.Equal(Scenes.level2, Game.ActiveScene);
	}

	[Fact]
	public void InLevel3BookCodePlaysMorseElseRunsCommand()
	{
		ComputerWeb t = Seated();
		LevelController3 level = Game.Level3();
		Host.Frame(Step);
		Book book = level.bookSpawnPoints[0].GetComponentInChildren<Book>();
		bool error = false;
		// error is set only by the "can't play audio" log message.
		Application.logMessageReceived += (message, trace, type) => error |= message == "can't play audio";
		Settle();

		// Entering the book's first Text, its code, plays morseSound[bookOrder] and then prints
		// the book-position line.
		Enter(book.GetComponentInChildren<Text>().text, settle: false);
		Assert.True(Source(t).clip == t.morseSound[book.bookOrder] && Source(t).isPlaying);
		Settle();
		Assert.EndsWith("book position\n>", Screen(t));
		Assert.False(error);

		// In level three "a" logs the audio message and still answers "n".
		Enter("a");
		Assert.True(error);
		Assert.EndsWith(">a\nn\n>", Screen(t));
	}
}
