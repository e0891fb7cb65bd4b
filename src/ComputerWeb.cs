/*
 * A text terminal on an in-game computer. Interacting moves the camera to its pivot and resets the
 * screen. Update then types queued lines one character at a time with a beep, and between lines
 * reads typed keys while blinking a caret. Enter passes the typed text to ProcessCommand, which
 * may queue replies, load scenes, open pages or play sounds. The screen keeps at most 13 lines,
 * and Escape or exit commands shut it down. Nothing runs unless the player is interacting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

[RequireComponent(typeof(AudioSource))]
public class ComputerWeb : Interactable
{

	Transform camPivot;

	public float speedLetter = 1.0f;
	int pointer;

	Text text;
	float timerLetter;
	float timerNewline;
	float timerCaret;

	AudioSource source;
	public AudioClip sfxWow;
	public AudioClip sfxBeep;

	string inputCharacters;

	int linesCount;

	void Start()
	{
		// The queue is created before Reset, which clears it.
		lines = new Queue<TextLine>();
		source = GetComponent<AudioSource>();
		text = GetComponentInChildren<Text>();
		
		InitInteractable();
		camPivot = transform.FindChild("cam_pivot");
		// Reset makes the version line the current line, so it is typed first.
		Reset();
	}

	bool caretVisible;

	void ProcessCommand(string inputText)
	{
		// Removes every character other than letters, digits, dots and underscores, so "ls -a"
		// becomes "lsa".
		inputText = Regex.Replace(inputText, @"[^\w\._]", string.Empty);
		// In level 3 a code recognised by ConvertCode plays that index's morse clip and stops;
		// otherwise an error is logged and normal matching goes on.
		if (World.ctrl.scene == Scenes.level3)
		{
		int id = LevelController3.instance.ConvertCode(inputText);
		if (id != -1) { PlayMorse(id); return; } else  Debug.LogError("can't play audio");
		}

		if (inputText.Length == 1)
		{
			// A single character is answered with the character 13 code points later; for example
			// "a" gives "n".
			AddLine(new TextLine("" + (char)(inputText[0]+13), 0.5f));
		}
		else if (inputText == "id" || inputText == "whoami")
		{
			AddLine(new TextLine(""+World.ctrl.GetComputerId(), 0.5f));
		}
		else if (inputText == "error")
		{
			ShutDown();
			SceneManager.LoadScene(Scenes.error);
		}
		else if (inputText == "caesar")
		{
			AddLine(new TextLine(".mirror files are fragments", 0.5f));
		}
        else if (inputText == "books" || inputText == "book" || inputText == "dracula" || inputText == "frankenstein" || inputText == "thering" || inputText == "chtulu" || inputText == "sherlock" || inputText == "exorcist" || inputText == "sherlockholmes" || inputText == "it") {
        	AddLine(new TextLine("Insert the code", 0.5f));
        }
		else if (inputText == "maps" || inputText == "map")
		{
			Application.OpenURL("https://www.google.it/maps/");
		}
		else if (inputText == "ls" || inputText == "open" || inputText == "statue" || inputText == "document" || inputText == "documents" || inputText == "opendocuments" || inputText == "dir")
		{
			// Opens the system file explorer at the game's path.
			Process.Start("explorer.exe", World.ctrl.gamePath);
		}
		else if (inputText == "wow")
		{
			source.clip = sfxWow;
			source.Play();
		}
		else if (inputText == "dayumdayumdayumlevel")
		{
			World.ctrl.GotoNextLevel();
		}
		else if (inputText == "help" || inputText == "aiuto" || inputText == "info" || inputText == "facebook" || inputText == "url" || inputText == "website" || inputText == "mirrorlayers")
		{
			Application.OpenURL("https://community.example/groups/mirror");
		}
		else if (inputText == "voice" || inputText == "discord")
		{
			Application.OpenURL("https://chat.example/invite/mirror");
		}
		else if (inputText == "exit" || inputText == "quit" || inputText == "end" || inputText == "shutdown")
		{
			ShutDown();
		}
		else if (inputText == "credits")
		{
			AddLine(new TextLine("Programmers", 0.5f));
			AddLine(new TextLine(" -Luca Bianchi", 0.5f));
			AddLine(new TextLine(" -Paolo Verdi", 0.5f));
			AddLine(new TextLine("3D Artists", 0.5f));
			AddLine(new TextLine(" -Sara Neri", 0.5f));
			AddLine(new TextLine(" -Giulia Conti", 0.5f));
			AddLine(new TextLine(" -Marta Galli", 0.5f));
		}
		else
		{
			// Unknown commands are written straight to the screen instead of through the typing
			// queue.
			text.text += "invalid command.";
			PrintNewline();
			source.clip = sfxBeep;
			source.Play();
		}
	}

	void PlayMorse(int i)
	{
		text.text += "book position";
		PrintNewline();
		source.clip = morseSound[i];
		source.Play();
	}

	TextLine currentLine;
	public AudioClip[] morseSound;
	Queue<TextLine> lines;

	void AddLine(TextLine line)
	{
		lines.Enqueue(line);
		// HandleText dequeues the line once this 0.1 s delay runs out.
		timerNewline = 0.1f;
	}

	void LateUpdate()
	{
		if (World.playerController.Interacting() == false) return;
		if (Input.GetKey(KeyCode.Escape))
		{
			ShutDown();
		}
	}


	void Update()
	{
		if (World.playerController.Interacting() == false) return;
		HandleText();
	}

	void HandleInput()
	{
		if (timerCaret > 0f)
		{
			timerCaret -= Time.deltaTime;
		}
		else
		{

			if (caretVisible)
			{
				// A visible caret is always the last character "|", so it is cut off before the
				// text changes.
				text.text = text.text.Substring(0, text.text.Length - 1);
			}
			else
			{
				text.text = text.text + "|";
			}
			caretVisible = !caretVisible;
			timerCaret = 0.5f;
		}

		string input = Input.inputString;
		if (input != string.Empty)
		{
			if (caretVisible)
			{
				text.text = text.text.Substring(0, text.text.Length - 1);
				caretVisible = false;
			}

			inputCharacters += input;
			text.text += input;

			// A backspace arrives as a character in inputString, so the erased character and the
			// backspace character are both removed.
			if (Input.GetKey(KeyCode.Backspace) && inputCharacters.Length > 1)
			{
				inputCharacters = inputCharacters.Substring(0, inputCharacters.Length - 2);
				text.text = text.text.Substring(0, text.text.Length - 2);
			}

			// The typed newline is stripped later by the regex in ProcessCommand.
			if (Input.GetKey(KeyCode.Return) && inputCharacters.Trim().Length > 0)
			{

				PrintNewline();

				ProcessCommand(inputCharacters);
				inputCharacters = string.Empty;

				// If nothing was queued the prompt shows at once; otherwise HandleText adds it
				// after the last line.
				if (lines.Count == 0)
					text.text += '>';
			}
		}
	}

	void HandleText()
	{
		// While this timer runs nothing types. When it reaches zero, the next line starts, or the
		// prompt appears if none is left.
		if (timerNewline > 0f)
		{
			timerNewline -= Time.deltaTime;
			if (timerNewline <= 0f)
			{
				if (lines.Count > 0)
				{
					currentLine = lines.Dequeue();
				}
				else
				{
					text.text += '>';
					currentLine = null;
				}
			}
			return;
		}

		if (currentLine == null)
		{
			HandleInput();
			return;
		}

		if (timerLetter > 0f)
		{
			// The timer starts at 1 and drops by speedLetter × 30 per second, so at speed 1 each
			// letter takes about 1/30 s.
			timerLetter -= speedLetter * 30f * Time.deltaTime;
			return;
		}


		// After the last character, the line's timeout, usually 0.5 s, passes before the next line
		// or the prompt.
		if (pointer >= currentLine.text.Length)
		{
			timerNewline = currentLine.timeout;
			PrintNewline();
			pointer = 0;
			return;
		}

		text.text += currentLine.text[pointer++];

		timerLetter = 1;

		source.clip = sfxBeep;
		source.Play();
	}

	void PrintNewline()
	{
		text.text += '\n';
		linesCount++;

		// Drops the oldest lines by cutting up to the first newline until 13 remain.
		while (linesCount > 13)
		{
			linesCount--;
			int lineIndex = text.text.IndexOf('\n');
			if (lineIndex != -1)
			{
				text.text = text.text.Substring(lineIndex + 1);
			}
		}
	}

	void ShutDown()
	{
		World.playerController.ViewTargetReturn(0.3f);
		Reset();
		World.playerOnPc = false;
	}

	void Reset()
	{
		lines.Clear();
		if (World.ctrl != null)
		{
			// The version line is queued only when the game controller exists.
			currentLine = new TextLine("MirrorOS v" + World.ctrl.version, 0.5f);
		}
		timerCaret = 0;
		caretVisible = false;
		timerNewline = 0;
		timerLetter = 0;
		pointer = 0;
		linesCount = 0;
		text.text = string.Empty;
		inputCharacters = string.Empty;
	}

	public override void OnInteract()
	{
		Reset();

		World.playerOnPc = true;
		World.playerController.ViewTarget(camPivot, 0.3f, true, false, false);
	}

	delegate TextLine ProgramFunction(string input);

	/// <summary>
	/// One reply line, with the pause that follows it once it is typed.
	/// </summary>
	class TextLine
	{
		public string text;
		public float timeout;
		public TextLine(string text, float timeout = 0.5f)
		{
			this.text = text;
			this.timeout = timeout;
		}
	}
}
