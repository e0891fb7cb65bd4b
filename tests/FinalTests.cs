/*
 * Plays three endings by hand through Game's helpers and the player's clicks. Placing the limb
 * whose id matches the anchor moves on to level 2, while a wrong limb is refused with a glitch. A
 * thrown radio reaching the trigger box breaks the mirror and leads to level 5, which the save
 * keeps. The final canvas shows its texts in turn before movement returns. Durations are frame
 * counts at 0.1 s each.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FinalTests
{
	/// <summary>
	/// A loose item: a box on layer 0 with a non-kinematic Rigidbody, so the physics step moves it
	/// and reports its contacts.
	/// </summary>
	static T Item<T>(string name, Vector3 position, float size = 0.2f) where T : Component
	{
		GameObject item = Game.Box(name, position, size, 0);
		item.AddComponent<Rigidbody>();
		return item.AddComponent<T>();
	}

	[Fact]
	public void LimbOfItsIdOnTheAnchorGoesToNextLevelOthersAreRefused()
	{
		Game.NewGame();
		PlayerController player = Game.Player();
		Game.Mirrors();
		// The anchor's 0.5 box spans y 1.35 to 1.85 and z 0.65 to 1.15. The slot overlaps it, and
		// so does the leg once placed at (0.2, 1.8, 1.1).
		var anchor = Item<LimbAnchor>("Anchor", new Vector3(0, 1.6f, 0.9f), 0.5f);
		anchor.limbId = "arm";
		// Point sets a world position, so this pivot is a child of the anchor yet sits at the
		// world origin.
		Game.Point("Pivot", default, anchor.transform);
		anchor.body = new GameObject("Body").AddComponent<Rigidbody>().transform;
		Transform slot = Game.Box("Slot", new Vector3(0, 1.6f, 0.8f), 1, 14).transform;
		Limb leg = Item<Limb>("Leg", new Vector3(-0.5f, 1.2f, 0.8f)), arm = Item<Limb>("Arm", new Vector3(0.5f, 1.2f, 0.8f));
		leg.id = "leg";
		arm.id = "arm";
		Host.Frame();

		Game.Click(leg.transform);
		Assert.Same(leg, player.playerInteract.inHand);
		// Button 1 drops what is held: the item is unparented and no longer kinematic.
		Host.Click(1);
		Host.Frame();
		Assert.True(player.playerInteract.inHand == null && leg.transform.parent == null && !leg.rb.isKinematic);
		// Dropping the wrong limb onto the anchor brings the refusal: the camera animation, the
		// glitch effect and a spin on the anchor's body.
		leg.transform.position = new Vector3(0.2f, 1.8f, 1.1f);
		Host.Frame();
		GlitchEffect glitch = player.cam.GetComponent<GlitchEffect>();
		Assert.True(player.cam.GetComponent<Animation>().isPlaying);
		Assert.True(glitch.enabled);
		Assert.NotEqual(Vector3.zero, anchor.body.GetComponent<Rigidbody>().angularVelocity);
		// 1.1 s later the glitch is off and movement is back.
		Game.Frames(11);
		Assert.False(glitch.enabled);
		Assert.True(World.playerCanMove);

		Game.Click(arm.transform);
		// With the right limb in hand, clicking the slot locks movement, parents the limb to the
		// anchor's pivot and starts the glitch. 3.5 s later level 2 is active.
		Game.Click(slot);
		Host.Frame();
		Assert.Null(player.playerInteract.inHand);
		Assert.False(World.playerCanMove);
		Assert.Same(anchor.transform.GetChild(0), arm.transform.parent);
		Assert.True(glitch.enabled);
		Game.Frames(35);
		Assert.Equal(Scenes.level2, Game.ActiveScene);
	}

	[Fact]
	public void ThrownRadioBreaksTheMirrorAndEndsInLevel5()
	{
		Game.NewGame();
		PlayerController player = Game.Player();
		var radio = Item<RadioFinal>("Radio", new Vector3(0, 1.6f, 1.2f));
		radio.tag = "item";
		var check = Item<TriggCheckFinal>("Trigger", new Vector3(0, 1.6f, 1.5f), 1);
		check.GetComponent<BoxCollider>().isTrigger = true;
		check.radio = radio;
		check.monster = new GameObject("Monster");
		check.cam = player.cam.gameObject;
		check.mirror = new GameObject("Mirror").AddComponent<MeshRenderer>();
		check.matBroken = new Material();
		Host.Frame();
		Assert.True(check.monster != null);

		Game.Click(radio.transform);
		// Items in hand are kinematic.
		Assert.True(radio.rb.isKinematic);
		player.cam.rotation = Quaternion.LookRotation(Vector3.up);
		// Looking straight up, button 1 throws the radio; picking it up again clears throwed.
		Host.Click(1);
		Host.Frame();
		Assert.True(radio.throwed);
		Game.Click(radio.transform);
		Assert.False(radio.throwed);
		// A click aimed at the trigger with the radio in hand sends it off again. Within three
		// frames it has destroyed the monster and swapped in the broken mirror material.
		Game.Click(check.transform);
		Game.Frames(3);

		Assert.True(radio.throwed);
		Assert.True(check.monster == null);
		Assert.Same(check.matBroken, check.mirror.sharedMaterial);
		Game.Frames(45);
		Assert.Equal(Scenes.level5, Game.ActiveScene);
		Host.Reset();
		// The level 5 ending is saved, so a fresh boot resumes there.
		Assert.Equal(Scenes.level5, Game.Boot().scene);
	}

	[Fact]
	public void FinalTextsShowInTurnThenMovementComesBack()
	{
		// Only a home folder and no controller: the canvas and monster run on their own.
		Game.NewHome();
		var canvas = new GameObject("Canvas").AddComponent<CanvasRoutineFinal>();
		canvas.background = new GameObject().AddComponent<Image>();
		canvas.fader = new GameObject().AddComponent<Image>();
		canvas.text = new[] { new GameObject().AddComponent<Text>(), new GameObject().AddComponent<Text>() };
		canvas.times = new[] { 1f, 1f };
		foreach (Text t in canvas.text) t.enabled = false;
		Animator monster = new GameObject("Monster").AddComponent<Animator>();
		monster.gameObject.AddComponent<MonsterFinalCtrl>();

		// After 2 s the first text is up and movement is locked. 3.5 s more shows the second text,
		// and 2.5 s more hides everything and frees movement.
		Game.Frames(20);
		Assert.False(World.playerCanMove);
		Assert.True(canvas.text[0].enabled && !canvas.text[1].enabled);
		Assert.True(monster.GetAnimatorTransitionInfo(0).IsUserName("end_stay"));
		Game.Frames(35);
		Assert.True(canvas.text[1].enabled && !canvas.text[0].enabled);
		Game.Frames(25);
		Assert.True(World.playerCanMove);
		Assert.False(canvas.fader.enabled || canvas.background.enabled || canvas.text[1].enabled);
	}
}
