using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExchangeTests
{
    /// <summary>The red statue, with the item placed in its box, and a level that shows the export text.</summary>
    static Key StatueWith(WorldController ctrl, string id)
    {
        ctrl.text = new GameObject("ExportText").AddComponent<Text>();
        ctrl.text.enabled = false;
        World.level = new GameObject("Level").AddComponent<LevelController>();
        var statue = new GameObject("Statue").AddComponent<RedStatue>();
        var box = new GameObject("Box");
        box.transform.SetParent(statue.transform, false);
        box.AddComponent<BoxCollider>().isTrigger = true;
        var item = Object.Instantiate(Game.Prefab<Key>("Item")).GetComponent<Key>();
        item.id = id;
        return item;
    }

    static string[] Exported(WorldController ctrl) =>
        Directory.GetFiles(Path.GetDirectoryName(ctrl.outputDirectory)).Where(f => f.StartsWith(ctrl.outputDirectory + "\\")).ToArray();

    [Fact]
    public void StatueExportsItemToItsNamedFileAndShowsText()
    {
        Game.NewHome();
        WorldController ctrl = Game.Boot();
        string id = ctrl.EnigmaGetGenericId(1);
        Key item = StatueWith(ctrl, id);

        Host.Frame();

        Assert.True(item == null);
        Assert.Equal(id, File.ReadAllText(ctrl.outputDirectory + "\\" + ctrl.filenames[0][1] + ".mirror"));
        Assert.True(ctrl.text.enabled);
        Game.Frames(21);
        Assert.False(ctrl.text.enabled);
    }

    [Fact]
    public void UnknownIdGetsRandomNameAndUnexportableStays()
    {
        Game.NewHome();
        WorldController ctrl = Game.Boot();
        Key item = StatueWith(ctrl, "no such id");
        item.exportable = false;

        Host.Frame();
        Assert.True(item != null);
        Assert.Empty(Exported(ctrl));

        item.exportable = true;
        Host.Frame();
        string file = Assert.Single(Exported(ctrl));
        Assert.Equal("no such id", File.ReadAllText(file));
        Assert.Matches("^[a-z0-9]{10}\\.mirror$", file.Substring(ctrl.outputDirectory.Length + 1));
    }

    [Fact]
    public void FocusSpawnsKnownIdsAtSpawnPointAndDeletesFiles()
    {
        Game.NewHome();
        WorldController ctrl = Game.Boot();
        LevelController1 level = Game.Level<LevelController1>();
        string id = ctrl.EnigmaGetGenericId(2);
        File.WriteAllText(Path.Combine(ctrl.inputDirectory, "a.mirror"), id);
        File.WriteAllText(Path.Combine(ctrl.inputDirectory, "b.mirror"), "no such id");

        Host.Focus(true);

        Key key = Assert.Single(level.spawnPoint.GetComponentsInChildren<Key>());
        Assert.Equal(id, key.id);
        Assert.Equal("Prefab2(Clone)", key.name);
        Assert.Equal(level.spawnPoint.position, key.transform.position);
        Assert.Empty(Directory.GetFiles(ctrl.inputDirectory));
    }

    [Fact]
    public void MissingStatueInputLogsErrorAndSpawnsNothing()
    {
        Game.NewHome();
        WorldController ctrl = Game.Boot();
        LevelController1 level = Game.Level<LevelController1>();
        Directory.Delete(ctrl.inputDirectory);
        bool error = false;
        Application.logMessageReceived += (message, trace, type) => error |= type == LogType.Error;

        Host.Focus(true);

        Assert.True(error);
        Assert.Empty(level.spawnPoint.GetComponentsInChildren<Key>());
    }

    [Fact]
    public void ReturnFromMirrorWorldImports()
    {
        Game.NewHome();
        WorldController ctrl = Game.Boot();
        PlayerController player = Game.Player();
        Game.Monster();
        MirrorManager mirrors = Game.Mirrors();
        LevelController level = Game.Level<LevelController>();
        World.level = level;
        player.inMirrorWorld = true;
        Host.Frame();
        File.WriteAllText(Path.Combine(ctrl.inputDirectory, "a.mirror"), ctrl.EnigmaGetGenericId(0));

        mirrors.TeleportTo(mirrors.mirrorOtherWorld.pivotTpTo, false, mirrors.mirrorOtherWorld);
        Game.Frames(30);

        Assert.False(player.inMirrorWorld);
        Assert.Single(level.spawnPoint.GetComponentsInChildren<Key>());
    }
}
