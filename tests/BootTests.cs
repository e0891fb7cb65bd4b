using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void FirstStartMakesFoldersAndSaveAndShowsMenu()
    {
        Game.NewHome();
        WorldController ctrl = Game.Boot();

        Assert.True(Directory.Exists(ctrl.inputDirectory));
        Assert.True(Directory.Exists(ctrl.outputDirectory));
        Assert.Equal(Scenes.level1, Scenes.CryptDecrypt(File.ReadAllLines(Game.SaveFile)[0]));
        Assert.True(ctrl.firstRun);
        Assert.Equal(Scenes.level1, ctrl.scene);
        Assert.Equal(Scenes.menu, Game.ActiveScene);
    }

    [Fact]
    public void SavedSceneIsRestored()
    {
        Game.NewHome();
        Game.Save(Scenes.level2);

        WorldController ctrl = Game.Boot();

        Assert.False(ctrl.firstRun);
        Assert.Equal(Scenes.level2, ctrl.scene);
        Assert.True(ctrl.monsterFirstSpawn);
    }

    [Fact]
    public void UnknownSavedSceneFallsBackToLevel1()
    {
        Game.NewHome();
        Game.Save("SceneNowhere");

        Assert.Equal(Scenes.level1, Game.Boot().scene);
        Assert.Equal(Scenes.level1, Scenes.CryptDecrypt(File.ReadAllLines(Game.SaveFile)[0]));
    }

    [Fact]
    public void NoDocumentsFolderIsAnError()
    {
        Game.NewHome(documents: false);

        Assert.Equal(Scenes.error, Game.Boot().scene);
    }

    [Fact]
    public void MoreThanTenFilesInStatueInputIsAnError()
    {
        Game.NewHome();
        WorldController first = Game.Boot();
        for (int i = 0; i < 11; i++) File.WriteAllText(Path.Combine(first.inputDirectory, i + ".mirror"), "x");
        Host.Reset();

        Assert.Equal(Scenes.error, Game.Boot().scene);
    }
}
