/*
 * Covers items crossing between game and disk in both directions. A red statue whose box holds an
 * item destroys it, writes its id to a .mirror file in the output folder and shows the export text
 * for a short while. Focusing the window turns known ids in the input folder's .mirror files into
 * prefabs at the level's spawn point and empties that folder.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExchangeTests
{
	/// <summary>The red statue with an item in its box, and a level that shows the export text.</summary>
	static Key StatueWith(WorldController ctrl, string id)
	{
		ctrl.text = new GameObject("ExportText").AddComponent<Text>();
		ctrl.text.enabled = false;
		World.level = new GameObject("Level").AddComponent<LevelController>();
		// The statue's box is a 1-unit cube on layer 0 at the origin, where the instantiated item
		// also sits, so the two overlap on the next frame.
		Game.Box("Box", Vector3.zero, 1, 0, new GameObject("Statue").AddComponent<RedStatue>().transform);
		var item = Object.Instantiate(Game.Prefab<Key>("Item")).GetComponent<Key>();
		item.id = id;
		return item;
	}

	/// <summary>
	/// Where a backslash is not a path separator, a file written as outputDirectory + "\\" + name
	/// lies in the output folder's parent with that prefix in its name. The search therefore looks
	/// there.
	/// </summary>
	static string[] Exported(WorldController ctrl) =>
		Directory.GetFiles(Path.GetDirectoryName(ctrl.outputDirectory)).Where(f => f.StartsWith(ctrl.outputDirectory + "\\")).ToArray();

	[Fact]
	public void StatueExportsItemToItsNamedFileAndShowsText()
	{
		WorldController ctrl = Game.NewGame();
		string id = ctrl.EnigmaGetGenericId(1);
		Key item = StatueWith(ctrl, id);

		Host.Frame();

		Assert.True(item == null);
		Assert.Equal(id, File.ReadAllText(ctrl.outputDirectory + "\\" + ctrl.filenames[0][1] + ".mirror"));
		Assert.True(ctrl.text.enabled);
		// 2.1 s later the export text is hidden again.
		Game.Frames(21);
		Assert.False(ctrl.text.enabled);

		item = Object.Instantiate(Game.Prefab<Key>("Item")).GetComponent<Key>();
		(item.id, item.exportable) = ("no such id", false);
		Host.Frame();
		Assert.True(item != null);
		item.exportable = true;
		Host.Frame();
		string file = Assert.Single(Exported(ctrl), f => !f.EndsWith(ctrl.filenames[0][1] + ".mirror"));
		Assert.Equal("no such id", File.ReadAllText(file));
		Assert.Matches("^[a-z0-9]{10}\\.mirror$", file.Substring(ctrl.outputDirectory.Length + 1));

		var statue = Object.FindObjectsOfType<RedStatue>()[0];
		(statue.pivot, statue.pivotEject) = (Game.Point("In"), Game.Point("Out", Vector3.one));
		var ejected = new GameObject("Item");
		statue.Eject(ejected);
		Assert.Equal(Vector3.one, ejected.transform.position);
	}

	[Fact]
	public void FocusSpawnsKnownIdsAtSpawnPointAndMissingFolderLogsError()
	{
		WorldController ctrl = Game.NewGame();
		LevelController1 level = Game.Level<LevelController1>();
		string id = ctrl.EnigmaGetGenericId(2);
		File.WriteAllText(Path.Combine(ctrl.inputDirectory, "a.mirror"), id);
		File.WriteAllText(Path.Combine(ctrl.inputDirectory, "b.mirror"), "no such id");

		// Id 2 gives the third of the level's four prefabs, Prefab2. The unknown id spawns
		// nothing, but its file is removed as well.
		Host.Focus(true);

		Key key = Assert.Single(level.spawnPoint.GetComponentsInChildren<Key>());
		Assert.Equal((id, "Prefab2(Clone)"), (key.id, key.name));
		Assert.Equal(level.spawnPoint.position, key.transform.position);
		Assert.Empty(Directory.GetFiles(ctrl.inputDirectory));

		// Without the input folder, the focus logs an error and spawns nothing more.
		Directory.Delete(ctrl.inputDirectory);
		bool error = false;
		Application.logMessageReceived += (message, trace, type) => error |= type == LogType.Error;
		Host.Focus(true);
		Assert.True(error);
		Assert.Single(level.spawnPoint.GetComponentsInChildren<Key>());
	}
}
