using UnityEngine;
using Xunit;

public class ProgressTests
{
    [Fact]
    public void NextLevelGoesOnSavesAndGivesMovementBack()
    {
        Game.NewHome();
        WorldController ctrl = Game.Boot();

        foreach (string level in new[] { Scenes.level2, Scenes.level3, Scenes.level4 })
        {
            World.playerCanMove = false;
            ctrl.GotoNextLevel();
            Host.Frame();
            Assert.Equal(level, Game.ActiveScene);
            Assert.True(World.playerCanMove);
        }

        Host.Reset();
        Assert.Equal(Scenes.level4, Game.Boot().scene);
    }

    [Fact]
    public void NextLevelFromAnyOtherSceneIsLevel1()
    {
        Game.NewHome();
        WorldController ctrl = Game.Boot();
        ctrl.scene = Scenes.intro;

        ctrl.GotoNextLevel();
        Host.Frame();

        Assert.Equal(Scenes.level1, Game.ActiveScene);
    }

    [Fact]
    public void GotoLevelLoadsAndSavesNamedLevel()
    {
        Game.NewHome();
        Game.Boot().GotoLevel(Scenes.level5);
        Host.Frame();
        Assert.Equal(Scenes.level5, Game.ActiveScene);

        Host.Reset();
        Assert.Equal(Scenes.level5, Game.Boot().scene);
    }

    [Fact]
    public void SavedFlagsSurviveNextLevelAndNewStart()
    {
        Game.NewHome();
        WorldController ctrl = Game.Boot();
        Assert.True(ctrl.isFirstTimeSpawnMonster());
        Assert.False(ctrl.isLaserChestOpen());

        ctrl.SaveFirstSpawnMonster();
        Assert.False(ctrl.isFirstTimeSpawnMonster());
        Assert.False(ctrl.isLaserChestOpen());
        ctrl.SaveLaserChestOpen();
        ctrl.GotoNextLevel();
        Host.Frame();

        Host.Reset();
        ctrl = Game.Boot();
        Assert.Equal(Scenes.level2, ctrl.scene);
        Assert.False(ctrl.monsterFirstSpawn);
        Assert.False(ctrl.isFirstTimeSpawnMonster());
        Assert.True(ctrl.isLaserChestOpen());
    }
}
