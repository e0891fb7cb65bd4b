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

    static bool Quits(System.Action press)
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        press();
        return quit;
    }

    [Fact]
    public void PlayOnFirstRunGoesThroughIntroAndLocksCursor()
    {
        Game.NewHome();
        Game.Boot();
        MainMenu menu = Menu();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);

        menu.PlayButtonClick();
        Host.Frame();

        Assert.Equal(Scenes.intro, Game.ActiveScene);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void PlayLoadsSavedScene()
    {
        Game.NewHome();
        Game.Save(Scenes.level3);
        Game.Boot();

        Menu().PlayButtonClick();
        Host.Frame();

        Assert.Equal(Scenes.level3, Game.ActiveScene);
    }

    [Fact]
    public void HelpCreditsAndQuit()
    {
        Game.NewHome();
        Game.Boot();

        Menu().HelpButtonClick();
        Host.Frame();
        Assert.Equal(Scenes.intro, Game.ActiveScene);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Menu().CreditsButtonClick();
        Host.Frame();
        Assert.Equal(Scenes.credits, Game.ActiveScene);

        Assert.True(Quits(Menu().QuitButtonClick));
        Assert.True(Quits(new GameObject().AddComponent<QuitGame>().Quit));
    }
}
