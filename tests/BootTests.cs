/*
 * Checks three things. A fresh boot makes the input and output folders, saves level 1 encrypted
 * and opens the menu. A later boot resumes the saved scene. A missing Documents folder or too many
 * input files lead to the error scene.
 */
using System.IO;
using Xunit;

public class BootTests
{
	[Fact]
	public void FirstStartMakesFoldersAndSaveAndShowsMenu()
	{
		WorldController ctrl = Game.NewGame();

		Assert.True(Directory.Exists(ctrl.inputDirectory));
		Assert.True(Directory.Exists(ctrl.outputDirectory));
		Assert.Equal(Scenes.level1, Scenes.CryptDecrypt(File.ReadAllLines(Game.SaveFile)[0]));
		Assert.True(ctrl.firstRun);
		Assert.Equal(Scenes.menu, Game.ActiveScene);

		Game.Save(Scenes.level2);
		UnityEngine.Host.Reset();
		ctrl = Game.Boot();
		Assert.False(ctrl.firstRun);
		Assert.Equal(Scenes.level2, ctrl.scene);
	}

	[Fact]
	public void NoDocumentsFolderOrOverTenInputFilesIsAnError()
	{
		Game.NewHome(documents: false);
		Assert.Equal(Scenes.error, Game.Boot().scene);

		WorldController first = Game.NewGame();
		// Eleven files, one more than ten.
		for (int i = 0; i < 11; i++) File.WriteAllText(Path.Combine(first.inputDirectory, i + ".mirror"), "x");
		UnityEngine.Host.Reset();
		Assert.Equal(Scenes.error, Game.Boot().scene);
	}
}
