/*
 * Drives level one's puzzles on a fresh game through simulated clicks, key presses and frames,
 * using the Game and Host helpers to build objects and move time forward. Each test wires up only
 * the objects its puzzle needs and runs one Host.Frame so their start-up code runs. It then checks
 * audio clips, collider states, transforms and World flags after each interaction. The tests cover
 * a chest that opens only for a key carrying its own id, a keypad code that unlocks a door, a
 * phone started by a trigger volume, and a fax that holds the player still before a bucket is
 * taken into the hand.
 */
using UnityEngine;
using Xunit;

public class LevelOneTests
{
	[Fact]
	public void ChestShowsIdAndOpensWithItsOwnKeyOnly()
	{
		WorldController ctrl = Game.NewGame();
		PlayerInteract hand = Game.Player().GetComponent<PlayerInteract>();
		var level = Game.Level<LevelController1>();
		// The chest is stored on the level as well as kept here, and the lid is parented under it,
		// so the lid clicks further down act on this chest.
		Chest chest = level.chest = Game.Chest();
		chest.transform.position = new Vector3(0, 0.5f, 1.2f);
		Transform lid = Game.Box("Lid", new Vector3(0, 1.05f, 1.2f), 0.1f, 8, chest.transform).transform;
		AudioSource sound = chest.GetComponent<AudioSource>();
		// One frame runs start-up, after which the chest's number plate and id are expected to
		// follow this computer's id.
		Host.Frame();

		Assert.Same(level, World.level);
		// matNumbers is indexed by GetComputerId, so the plate shows the material for this
		// computer.
		Assert.Same(chest.matNumbers[ctrl.GetComputerId()], chest.number.GetComponent<Renderer>().sharedMaterial);
		Assert.Equal(ctrl.EnigmaGetMyId(), chest.id);
		// The key placed under level.spawnPoint carries the other computer's id, so it is the
		// wrong key for this chest.
		Key other = level.spawnPoint.GetComponentInChildren<Key>();
		Assert.Equal(ctrl.EnigmaGetOtherId(), other.id);

		// With an empty hand the chest plays clipLocked; holding the other key it plays clipStuck
		// and its collider stays on.
		Game.Click(chest.transform);
		Assert.Equal(chest.clipLocked, sound.clip);
		Game.Click(other.transform);
		Assert.Same(other, hand.inHand);
		Game.Click(chest.transform);
		Assert.Equal(chest.clipStuck, sound.clip);
		Assert.True(chest.GetComponent<BoxCollider>().enabled);

		// A second key is cloned from spawnObjects[0] and given the chest's id; holding it, a
		// chest click plays clipUnlock and turns the collider off.
		Key mine = Object.Instantiate(level.spawnObjects[0]).GetComponent<Key>();
		mine.id = chest.id;
		mine.transform.position = new Vector3(-0.5f, 1, 0.5f);
		Game.Click(mine.transform);
		Game.Click(chest.transform);
		Assert.Equal(chest.clipUnlock, sound.clip);
		Assert.False(chest.GetComponent<BoxCollider>().enabled);

		// A lid click straight after unlocking leaves the collider off; after ten frames a second
		// lid click turns it back on.
		Game.Click(lid);
		Assert.False(chest.GetComponent<BoxCollider>().enabled);
		Game.Frames(10);
		Game.Click(lid);
		Assert.True(chest.GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void KeypadCodeOfFiveDigitsUnlocksFirstDoor()
	{
		Game.NewGame();
		Game.Player();
		// The door is tagged "door", has keyId "firstDoor" and starts locked, so clicking it
		// before the code is entered leaves it shut.
		var door = Game.Box("Door", new Vector3(-0.6f, 1.6f, 0.6f)).AddComponent<DoorScript>();
		(door.tag, door.keyId, door.locked) = ("door", "firstDoor", true);
		Transform panel = Game.Point("Panel");
		var pad = Game.Box("Keypad", new Vector3(0, 1.6f, 1), 0.1f, 8, panel).AddComponent<Interact_Keypad>();
		// camPoint, redLight and greenLight are set by name through Game.Set rather than assigned
		// directly.
		Game.Set(pad, "camPoint", Game.Point("CamPoint"));
		TextMesh display = Game.Point("Display", default, panel).gameObject.AddComponent<TextMesh>();
		var ok = Game.Box("Ok", new Vector3(0.3f, 1.4f, 0.6f), 0.1f, 8, panel).AddComponent<Interact_Keypad_ok>();
		ok.sndWrong = Game.Clip();
		Renderer red = new GameObject().AddComponent<MeshRenderer>(), green = new GameObject().AddComponent<MeshRenderer>();
		Game.Set(ok, "redLight", red.gameObject);
		Game.Set(ok, "greenLight", green.gameObject);
		// Slot 0 stays null, so keys[i] holds the key whose number is i, for i from 1 to 5.
		var keys = new Transform[6];
		for (int i = 1; i < 6; i++)
		{
			keys[i] = Game.Box("Key", new Vector3(i * 0.1f - 0.3f, 1.5f, 0.6f), 0.05f, 8, panel).transform;
			Game.Set(keys[i].gameObject.AddComponent<Interact_Keypad_key>(), "number", i);
		}
		Host.Frame();

		Game.Click(door.transform);
		Assert.False(door.open);
		// Four frames after clicking the keypad the cursor is unlocked for pressing keys.
		Game.Click(pad.transform);
		Game.Frames(4);
		Assert.Equal(CursorLockMode.None, Cursor.lockState);
		// A one-digit entry is rejected: red light, sndWrong on the OK button's source, and the
		// display cleared.
		Game.Click(keys[1]);
		Game.Click(ok.transform);
		Assert.Equal(Color.red, red.material.color);
		Assert.Equal(ok.sndWrong, ok.GetComponent<AudioSource>().clip);
		Assert.Equal("", display.text);

		// Escape leaves the keypad and returns the red light to white.
		Host.Press(KeyCode.Escape);
		Game.Frames(4);
		Assert.False(World.playerController.Interacting());
		Assert.Equal(Color.white, red.material.color);

		Game.Click(pad.transform);
		Game.Frames(4);
		// Six presses (1 to 5, then 1 again) still show "12345", so the display holds five digits
		// and the sixth press is dropped.
		for (int i = 1; i < 6; i++) Game.Click(keys[i]);
		Game.Click(keys[1]);
		Assert.Equal("12345", display.text);
		Game.Click(ok.transform);
		// The right code lights green; the next key press clears the display, and the door now
		// opens to 90 degrees about y.
		Assert.Equal(Color.green, green.material.color);
		Game.Click(keys[2]);
		Assert.Equal("", display.text);
		Game.Click(door.transform);
		Assert.True(door.open);
		Assert.Equal(Quaternion.Euler(0, 90, 0), door.transform.rotation);
		// On the already open door, World.OpenDoor("firstDoor") leaves it closed.
		World.OpenDoor("firstDoor");
		Assert.False(door.open);
	}

	[Fact]
	public void PhoneRingsWhenPlayerEntersTriggerAndIsAnswered()
	{
		Game.NewGame();
		PlayerController player = Game.Player();
		GameObject phone = Game.Box("telephone", new Vector3(0, 1.6f, 1));
		AudioSource ring = phone.AddComponent<AudioSource>();
		ring.clip = Game.Clip(5);
		phone.AddComponent<Interact_Phone>().clipQuesto = Game.Clip(5);
		GameObject trigger = Game.Box("Trigger", new Vector3(0, 0, 2), 1, 0);
		trigger.GetComponent<BoxCollider>().isTrigger = true;
		trigger.AddComponent<triggerPhone1>();
		Host.Frame();
		// Index 1 skips the ring source added on the phone object itself and takes the other
		// AudioSource found under it.
		AudioSource answer = phone.GetComponentsInChildren<AudioSource>()[1];

		// Before ringing, a click on the phone plays nothing.
		Game.Click(phone.transform);
		Assert.False(answer.isPlaying);

		// At z 1.5 the player stands inside the trigger box centred at z 2; two frames later the
		// ring plays, phone_ring_0 is set and the trigger object is destroyed, which Unity's null
		// comparison reports.
		player.transform.position = new Vector3(0, 0, 1.5f);
		Game.Frames(2);
		Assert.True(ring.isPlaying && World.phone_ring_0);
		Assert.True(trigger == null);

		// Answering stops the ring and starts the answer source.
		Game.Click(phone.transform);
		Assert.False(ring.isPlaying);
		Assert.True(answer.isPlaying);
	}

	[Fact]
	public void FaxStopsPlayerUntilEscapeAndBucketGoesToHand()
	{
		Game.NewGame();
		PlayerController player = Game.Player();
		var fax = Game.Box("Fax", new Vector3(0.5f, 1.6f, 1)).AddComponent<Interact_Fax>();
		fax.sndClick = Game.Clip();
		var bucket = Game.Box("Bucket", new Vector3(-0.5f, 1.6f, 1)).AddComponent<Interact_Bucket>();
		Host.Frame();

		Game.Click(fax.transform);
		Assert.True(fax.GetComponent<AudioSource>().isPlaying);
		Assert.Equal("Fax", World.interactId);
		// While the fax is in use, forward input for 0.1 s leaves z at 0; after Escape the same
		// input moves the player forward and playerCanMove is back.
		Host.Axis("Vertical", 1);
		Host.Frame(0.1f);
		Assert.Equal(0, player.transform.position.z);
		Host.Press(KeyCode.Escape);
		Host.Axis("Vertical", 1);
		Host.Frame(0.1f);
		Assert.True(player.transform.position.z > 0 && World.playerCanMove);

		// The bucket becomes a child of player.hand; after 30 frames of 0.01 s it rests at local
		// (0, -2.4, 0) with its component disabled.
		Game.Click(bucket.transform);
		Assert.Same(player.hand, bucket.transform.parent);
		Game.Frames(30, 0.01f);
		Assert.Equal(new Vector3(0, -2.4f, 0), bucket.transform.localPosition);
		Assert.False(bucket.enabled);
	}
}
