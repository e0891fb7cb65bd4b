using UnityEngine;
using Xunit;

public class LevelOneTests
{
    static GameObject Thing(string name, Vector3 position, Transform parent = null)
    {
        var go = new GameObject(name) { layer = 8 };
        go.transform.SetParent(parent, false);
        go.transform.position = position;
        go.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.1f);
        return go;
    }

    [Fact]
    public void ChestShowsIdAndOpensWithItsOwnKeyOnly()
    {
        Game.NewHome();
        WorldController ctrl = Game.Boot();
        Game.Player();
        var level = Game.Level<LevelController1>();
        Chest chest = level.chest = Game.Chest();
        chest.transform.position = new Vector3(0, 0.5f, 1.2f);
        Thing("Lid", new Vector3(0, 1.05f, 1.2f), chest.transform);
        AudioSource sound = chest.GetComponent<AudioSource>();
        Host.Frame();

        Assert.Same(level, World.level);
        Assert.Same(chest.matNumbers[ctrl.GetComputerId()], chest.number.GetComponent<Renderer>().sharedMaterial);
        Assert.Equal(ctrl.EnigmaGetMyId(), chest.id);
        Key other = level.spawnPoint.GetComponentInChildren<Key>();
        Assert.Equal(ctrl.EnigmaGetOtherId(), other.id);

        Game.Click(chest.transform);
        Assert.Equal(chest.clipLocked, sound.clip);
        Game.Click(other.transform);
        Assert.Same(other, World.player.GetComponent<PlayerInteract>().inHand);
        Game.Click(chest.transform);
        Assert.Equal(chest.clipStuck, sound.clip);
        Assert.True(chest.GetComponent<BoxCollider>().enabled);

        Key mine = Object.Instantiate(level.spawnObjects[0]).GetComponent<Key>();
        mine.id = chest.id;
        mine.transform.position = new Vector3(-0.5f, 1, 0.5f);
        Game.Click(mine.transform);
        Game.Click(chest.transform);
        Assert.Equal(chest.clipUnlock, sound.clip);
        Assert.False(chest.GetComponent<BoxCollider>().enabled);

        Game.Click(chest.transform.GetChild(0));
        Assert.False(chest.GetComponent<BoxCollider>().enabled);
        Game.Frames(10);
        Game.Click(chest.transform.GetChild(0));
        Assert.True(chest.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void KeypadCodeOfFiveDigitsUnlocksFirstDoor()
    {
        Game.NewHome();
        Game.Boot();
        Game.Player();
        var door = new GameObject("Door") { tag = "door" }.AddComponent<DoorScript>();
        door.keyId = "firstDoor";
        door.locked = true;
        var panel = new GameObject("Panel").transform;
        var pad = Thing("Keypad", new Vector3(0, 1.6f, 1), panel).AddComponent<Interact_Keypad>();
        Game.Set(pad, "camPoint", new GameObject("CamPoint").transform);
        TextMesh display = new GameObject("Display").AddComponent<TextMesh>();
        display.transform.SetParent(panel);
        var ok = Thing("Ok", new Vector3(0.3f, 1.4f, 0.6f), panel).AddComponent<Interact_Keypad_ok>();
        ok.sndWrong = Game.Clip();
        Renderer red = new GameObject("Red").AddComponent<MeshRenderer>(), green = new GameObject("Green").AddComponent<MeshRenderer>();
        Game.Set(ok, "redLight", red.gameObject);
        Game.Set(ok, "greenLight", green.gameObject);
        var keys = new Transform[6];
        for (int i = 1; i < 6; i++)
            Game.Set((keys[i] = Thing("Key" + i, new Vector3(i * 0.1f - 0.3f, 1.5f, 0.6f), panel).transform).gameObject.AddComponent<Interact_Keypad_key>(), "number", i);
        Host.Frame();

        Game.Click(pad.transform);
        Game.Frames(4);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(World.playerController.Interacting());
        Game.Click(keys[1]);
        Game.Click(ok.transform);
        Assert.Equal(Color.red, red.material.color);
        Assert.Equal(ok.sndWrong, ok.GetComponent<AudioSource>().clip);
        Assert.Equal("", display.text);

        Host.Press(KeyCode.Escape);
        Game.Frames(4);
        Assert.False(World.playerController.Interacting());
        Assert.True(pad.GetComponent<Collider>().enabled);
        Assert.Equal(Color.white, red.material.color);

        Game.Click(pad.transform);
        Game.Frames(4);
        for (int i = 1; i < 6; i++) Game.Click(keys[i]);
        Game.Click(keys[1]);
        Assert.Equal("12345", display.text);
        Game.Click(ok.transform);
        Assert.Equal(Color.green, green.material.color);
        Assert.False(door.locked);
        Assert.Equal("", display.text);
        Game.Click(keys[2]);
        Assert.Equal("", display.text);
    }

    [Fact]
    public void PhoneRingsWhenPlayerEntersTriggerAndIsAnswered()
    {
        Game.NewHome();
        Game.Boot();
        PlayerController player = Game.Player();
        GameObject phone = Thing("telephone", new Vector3(0, 1.6f, 1), null);
        AudioSource ring = phone.AddComponent<AudioSource>();
        ring.clip = Game.Clip(5);
        var answer = phone.AddComponent<Interact_Phone>();
        answer.clipQuesto = Game.Clip(5);
        GameObject trigger = Thing("Trigger", new Vector3(0, 0, 5), null);
        trigger.AddComponent<BoxCollider>().isTrigger = true;
        trigger.AddComponent<triggerPhone1>();
        Host.Frame();

        Game.Click(phone.transform);
        Assert.False(phone.GetComponentsInChildren<AudioSource>()[1].isPlaying);

        player.transform.position = new Vector3(0, 0, 4.8f);
        Game.Frames(2);
        Assert.True(ring.isPlaying);
        Assert.True(World.phone_ring_0);
        Assert.True(trigger == null);

        player.transform.position = Vector3.zero;
        Game.Click(phone.transform);
        Assert.False(ring.isPlaying);
        Assert.True(phone.GetComponentsInChildren<AudioSource>()[1].isPlaying);
    }

    [Fact]
    public void FaxStopsPlayerAndBucketGoesToHand()
    {
        Game.NewHome();
        Game.Boot();
        PlayerController player = Game.Player();
        var fax = Thing("Fax", new Vector3(0.5f, 1.6f, 1), null).AddComponent<Interact_Fax>();
        fax.sndClick = Game.Clip();
        var bucket = Thing("Bucket", new Vector3(-0.5f, 1.6f, 1), null).AddComponent<Interact_Bucket>();
        Host.Frame();

        Game.Click(fax.transform);
        Assert.True(fax.GetComponent<AudioSource>().isPlaying);
        Assert.False(World.playerCanMove);
        Assert.Equal("Fax", World.interactId);

        Game.Click(bucket.transform);
        Assert.Same(player.hand, bucket.transform.parent);
        Game.Frames(30, 0.01f);
        Assert.True(Vector3.Distance(new Vector3(0, -2.4f, 0), bucket.transform.localPosition) < 0.2f);
        Assert.False(bucket.enabled);
    }
}
