/*
 * Checks the main menu's buttons by calling their click handlers and reading which scene is active
 * a frame later. Menu builds a MainMenu and runs one frame for its start-up; Pressed calls a
 * handler, runs a frame and returns Game.ActiveScene. On a new game Play and Help go to intro with
 * the cursor locked, a saved level3 makes Play load that scene, and Quit raises
 * Application.quitting.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	static MainMenu Menu()
	{
		var menu = new GameObject("Menu").AddComponent<MainMenu>();
		Host.Frame();
		return menu;
	}

	static string Pressed(System.Action press)
	{
		press();
		Host.Frame();
		return Game.ActiveScene;
	}

	[Fact]
	public void PlayOnFirstRunGoesThroughIntroAndLocksCursor()
	{
		Game.NewGame();
		MainMenu menu = Menu();
		Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));

		Assert.Equal(Scenes.intro, Pressed(menu.PlayButtonClick));
		Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
	}

	[Fact]
	public void PlayLoadsSavedScene()
	{
		Game.NewHome();
		// Saving level3 and booting again gives a controller that reads the saved scene.
		Game.Save(Scenes.level3);
		Game.Boot();

		Assert.Equal(Scenes.level3, Pressed(Menu().PlayButtonClick));
	}

	[Fact]
	public void HelpCreditsAndQuit()
	{
		Game.NewGame();
		bool quit = false;
		Application.quitting += () => quit = true;

		Assert.Equal(Scenes.intro, Pressed(Menu().HelpButtonClick));
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Assert.Equal(Scenes.credits, Pressed(Menu().CreditsButtonClick));
		Menu().QuitButtonClick();
		Assert.True(quit);
		quit = false;
		new GameObject().AddComponent<QuitGame>().Quit();
		Assert.True(quit);
	}
}
