/*
 * Checks level progression and saved flags across restarts. GotoNextLevel is called with movement
 * off and a frame run; Host.Reset followed by Game.Boot then builds a new controller from what was
 * saved, showing which scene and flags lasted.
 */
using UnityEngine;
using Xunit;

public class ProgressTests
{
	[Fact]
	public void NextLevelGoesOnSavesAndGivesMovementBack()
	{
		WorldController ctrl = Game.NewGame();

		// From a new game the levels go to 2, 3 and 4 in turn, each giving movement back; after a
		// reboot the scene is level4, and from intro the next level is level1.
		foreach (string level in new[] { Scenes.level2, Scenes.level3, Scenes.level4 })
		{
			World.playerCanMove = false;
			ctrl.GotoNextLevel();
			Host.Frame();
			Assert.Equal(level, Game.ActiveScene);
			Assert.True(World.playerCanMove);
		}
		Host.Reset();
		ctrl = Game.Boot();
		Assert.Equal(Scenes.level4, ctrl.scene);

		ctrl.scene = Scenes.intro;
		ctrl.GotoNextLevel();
		Host.Frame();
		Assert.Equal(Scenes.level1, Game.ActiveScene);
	}

	[Fact]
	public void SavedFlagsSurviveNextLevelAndNewStart()
	{
		WorldController ctrl = Game.NewGame();
		Assert.True(ctrl.isFirstTimeSpawnMonster());

		// After saving, isFirstTimeSpawnMonster turns false; both flags outlast the level change
		// and the reboot.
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
		Assert.True(ctrl.isLaserChestOpen());
	}
}
