/*
 * Tests level two's clocks, radio and code panel. Clock builds a bare clock with point transforms
 * for its hands and pendulum, and Level gives a LevelController2 four of them; PartsTests uses
 * Level as well. The panel test reads each clock's hour and the letter of each tape the radio
 * plays, then finds the button for each pair. It checks that a wrong press resets the entry and
 * that the right four presses move the mirror. The last test checks a running clock's pendulum and
 * tick and a clock that shows real time.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTwoTests
{
	static Clock Clock()
	{
		var clock = new GameObject("Clock").AddComponent<Clock>();
		clock.handHours = Game.Point("Hours");
		clock.handMinutes = Game.Point("Minutes");
		clock.pendulum = Game.Point("Pendulum");
		return clock;
	}

	internal static LevelController2 Level()
	{
		var level = Game.Level<LevelController2>();
		level.clocks = new[] { Clock(), Clock(), Clock(), Clock() };
		return level;
	}

	[Fact]
	public void ClockHoursAndLettersMakeThePanelCodeThatMovesTheMirror()
	{
		Game.NewGame().scene = Scenes.level2;
		Game.Player();
		// Two levels are built so their clock hours can be compared; both must give the same
		// hours.
		LevelController2 level = Level(), again = Level();
		var panel = new GameObject("Panel").AddComponent<PanelManager>();
		panel.levelController = level;
		panel.sfxWrong = Game.Clip();
		panel.audioSourceMove = panel.gameObject.AddComponent<AudioSource>();
		panel.audioSourceMove.clip = Game.Clip(5);
		panel.mirror = Game.Point("Mirror");
		// Eight rows of letters, nine numbers each, so that every letter drawn has its row.
		for (int i = 0; i < 72; i++)
		{
			// Button i sits in column i % 9 and row i / 9, so i = 71 is column 8, row 7; the
			// asserted pairs (0, 7) and (8, 0) fit number = column and letter = 7 minus row.
			GameObject button = Game.Box("Button", new Vector3(i % 9 * 0.06f - 0.24f, 1.4f + i / 9 * 0.06f, 1), 0.05f, 8, panel.transform);
			button.AddComponent<MeshRenderer>().sharedMaterial = new Material();
			button.AddComponent<PanelButton>();
		}
		var radio = Game.Box("Radio", new Vector3(0.6f, 1.6f, 1)).AddComponent<Radio>();
		radio.levelController = level;
		radio.tapes = Enumerable.Range(0, 4).Select(i => new Tape { clip = Game.Clip() }).ToArray();
		Host.Frame();
		PanelButton[] buttons = panel.GetComponentsInChildren<PanelButton>();

		// Minutes are fixed at 45, 0, 12 and 33, while the four hours are all different and within
		// 0 to 7.
		Assert.Equal(new float[] { 45, 0, 12, 33 }, level.clocks.Select(c => c.minutes));
		Assert.Equal(4, level.clocks.Select(c => c.hours).Where(h => h >= 0 && h < 8).Distinct().Count());
		Assert.Equal(level.clocks.Select(c => c.hours), again.clocks.Select(c => c.hours));
		// Each tape the radio plays is a clock's letter.
		int[] letters = Enumerable.Range(0, 4).Select(j => { Game.Click(radio.transform); return radio.GetCurrentTape(); }).ToArray();
		Assert.Equal(4, letters.Where(l => l >= 0 && l < 8).Distinct().Count());
		Assert.Equal((0, 7), (buttons[0].number, buttons[0].letter));
		Assert.Equal((8, 0), (buttons[71].number, buttons[71].letter));
		// For clock j the code button has letters[j] and that clock's hour; Single also asserts
		// that exactly one button matches.
		PanelButton[] code = Enumerable.Range(0, 4)
			.Select(j => buttons.Single(b => b.letter == letters[j] && b.number == level.clocks[j].hours)).ToArray();
		PanelButton wrong = buttons.First(b => !code.Contains(b));

		// After presses on code[0], code[0], code[1] and code[2], code[1] is lit yellow; a wrong
		// button then plays sfxWrong, turns it white again and starts no move.
		foreach (PanelButton b in new[] { code[0], code[0], code[1], code[2] }) Game.Click(b.transform);
		Assert.Equal(Color.yellow, code[1].GetComponent<Renderer>().material.color);
		Game.Click(wrong.transform);
		Assert.Equal(panel.sfxWrong, panel.GetComponent<AudioSource>().clip);
		Assert.Equal(Color.white, code[1].GetComponent<Renderer>().material.color);
		Assert.False(panel.audioSourceMove.isPlaying);

		// The full code starts the move sound, and after 60 frames the mirror's x is -1 to three
		// decimals.
		foreach (PanelButton b in code) Game.Click(b.transform);
		Assert.True(panel.audioSourceMove.isPlaying);
		Game.Frames(60);
		Assert.Equal(-1, panel.mirror.position.x, 3);
	}

	[Fact]
	public void RunningClockSwingsAndTicksAndRealTimeShowsNow()
	{
		Game.NewHome();
		Clock clock = Clock();
		// The running clock swings its pendulum and ticks; the real-time clock shows the current
		// hour, with the minute hand at minute * 6 - 90 degrees, so 15 minutes gives 0.
		clock.running = true;
		clock.gameObject.AddComponent<AudioSource>().clip = Game.Clip(0.5f);
		Clock real = Clock();
		real.realTime = true;
		Game.Frames(2);

		Assert.NotEqual(Quaternion.identity, clock.pendulum.localRotation);
		Assert.True(clock.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(DateTime.Now.Hour, real.hours);
		Assert.Equal(Quaternion.Euler(0, 0, DateTime.Now.Minute * 6 - 90), real.handMinutes.localRotation);
	}
}
