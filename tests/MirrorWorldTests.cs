/*
 * Exercises the mirror world: teleporting through mirrors, the monster that roams it, and its
 * first appearance in level one. Each test builds a new game with Game.Player, Game.Monster and
 * Game.Mirrors and drives it with clicks and frames. Many loops run frames of 0.1 s until a flag
 * changes, with an upper bound on the count. The teleport test also checks that the way back
 * imports .mirror files from the input directory. The monster tests place lights, doors and walls
 * to watch how the monster affects lighting, opens doors, kills the player and is blocked from
 * seeing.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class MirrorWorldTests
{
	static FlickLight Light(Vector3 position) => Game.Point("Light", position).gameObject.AddComponent<FlickLight>();

	[Fact]
	public void MirrorTeleportsAfterGlitchAndTheWayBackCoolsDownThenImports()
	{
		WorldController ctrl = Game.NewGame();
		PlayerController player = Game.Player();
		AIMonster monster = Game.Monster();
		MirrorManager mirrors = Game.Mirrors();
		World.level = Game.Level<LevelController>();
		GlitchEffect glitch = player.cam.GetComponent<GlitchEffect>();
		Host.Frame();

		// Teleporting turns the camera glitch on and switches the ambient clip; after 26 frames
		// the player is at (0, 0, 20) in the mirror world with house hidden and houseMirror shown.
		Game.Click(mirrors.mirror.transform);
		mirrors.TeleportTo(mirrors.mirrorOtherWorld.pivotTpTo, false, mirrors.mirrorOtherWorld);
		Assert.True(glitch.enabled);
		Assert.Equal(mirrors.ambientMirror, mirrors.ambientSource.clip);
		Game.Frames(26);
		Assert.Equal(new Vector3(0, 0, 20), player.transform.position);
		Assert.True(player.inMirrorWorld);
		Assert.False(mirrors.house.activeSelf);
		Assert.True(mirrors.houseMirror.activeSelf);
		Assert.False(glitch.enabled);

		// Straight after arriving, a click on the other world's mirror does not teleport, and
		// within 10 frames its dirt intensity rises above 0.1; after 140 more a click starts
		// teleporting, which StopRoutine cancels.
		Game.Click(mirrors.mirrorOtherWorld.transform);
		Assert.False(mirrors.IsTeleporting());
		Game.Frames(10);
		Assert.True(mirrors.mirrorOtherWorld.mirrorPlane.material.GetFloat("_DirtIntensity") > 0.1f);
		Game.Frames(140);
		Game.Click(mirrors.mirrorOtherWorld.transform);
		Assert.True(mirrors.IsTeleporting());
		mirrors.StopRoutine();
		Game.Frames(30);
		Assert.True(player.inMirrorWorld);
		Assert.False(glitch.enabled);

		// An a.mirror file holding generic id 0 makes the return import exactly one key at the
		// level's spawn point; the monster body is hidden on the return.
		File.WriteAllText(Path.Combine(ctrl.inputDirectory, "a.mirror"), ctrl.EnigmaGetGenericId(0));
		monster.monsterBody.SetActive(true);
		Game.Click(mirrors.mirrorOtherWorld.transform);
		Game.Frames(26);
		Assert.False(player.inMirrorWorld || monster.monsterBody.activeSelf);
		Assert.True(mirrors.house.activeSelf);
		Assert.Single(World.level.spawnPoint.GetComponentsInChildren<Key>());
	}

	[Fact]
	public void MonsterComesOutChasesOpensDoorsAndKills()
	{
		Game.NewGame().monsterFirstSpawn = false;
		PlayerController player = Game.Player();
		player.inMirrorWorld = true;
		AIMonster monster = Game.Monster();
		// With monsterFirstSpawn off and a negative timeSpawn, the monster shows within two frames
		// at the first child of spawners[0], not yet spawned.
		monster.timeSpawn = -20;
		FlickLight near = Light(new Vector3(0, 1, 8)), further = Light(new Vector3(0, 1, 11.5f)), far = Light(new Vector3(20, 0, 0));
		var door = Game.Box("Door", new Vector3(0, 0.5f, 4), 1).AddComponent<DoorScript>();
		Game.Frames(2);

		Assert.Equal(monster.spawners[0].GetChild(0).position, monster.transform.position);
		Assert.True(monster.monsterBody.activeSelf);
		Assert.False(monster.spawned);
		// After 11 more frames it is spawned and alerted: the light at z 8 is off, the one at z
		// 11.5 flickers and the one at x 20 keeps intensity 1.
		Game.Frames(11);
		Assert.True(monster.spawned && monster.alerted);
		Assert.Equal((0f, true, 1f), (near.myLight.intensity, further.flickEnable, far.myLight.intensity));

		// Frames run until the player can no longer move; the door at z 4 on the way has been
		// opened and the kill plays the camera animation, then the glitch, then the menu 35 frames
		// later.
		for (int i = 0; i < 200 && World.playerCanMove; i++) Host.Frame(0.1f);
		Assert.True(door.open);
		Assert.True(monster.hasKilledPlayer);
		Assert.True(player.cam.GetComponent<Animation>().isPlaying);
		Game.Frames(10);
		Assert.True(player.cam.GetComponent<GlitchEffect>().intensity > 0);
		Game.Frames(35);
		Assert.Equal(Scenes.menu, Game.ActiveScene);
	}

	[Fact]
	public void UnseenMonsterCalmsSeesThePlayerNearUnlessWalledAndGoesBackIn()
	{
		Game.NewGame().monsterFirstSpawn = false;
		PlayerController player = Game.Player(new Vector3(0, 0, 4));
		player.inMirrorWorld = true;
		AIMonster monster = Game.Monster();
		// The nav target at z 5 sits next to the player at z 4, and trackTime 0 with timeSearch 4
		// keep the chase short.
		monster.navTargets[0].position = new Vector3(0, 0, 5);
		monster.timeSpawn = -20;
		monster.trackTime = 0;
		monster.timeSearch = 4;
		Game.Frames(12);
		player.transform.position = new Vector3(30, 0, 0);

		// With the player moved far away, frames run until the monster calms; it ends within 0.7
		// of the player's old spot.
		for (int i = 0; i < 300 && monster.alerted; i++) Host.Frame(0.1f);
		Assert.True(Vector3.Distance(new Vector3(0, 0, 4), monster.transform.position) < 0.7f);
		// With the player 2.5 behind and a wall 1.2 away between them, the monster stays calm;
		// once the wall is gone it is alerted within two frames.
		player.transform.position = monster.transform.position + new Vector3(0, 0, -2.5f);
		GameObject wall = Game.Box("Wall", monster.transform.position + new Vector3(0, 0, -1.2f), 2, 12);
		Game.Frames(5);
		Assert.False(monster.alerted);
		Object.Destroy(wall);
		Game.Frames(2);
		Assert.True(monster.alerted);

		player.transform.position = new Vector3(30, 0, 0);
		// Left alone, it goes back in at the second child of spawners[0], spawns again 12 frames
		// later, and on the next frame after the player leaves the mirror world it is gone.
		for (int i = 0; i < 600 && monster.monsterBody.activeSelf; i++) Host.Frame(0.1f);
		Assert.Equal(monster.spawners[0].GetChild(1).position, monster.transform.position);
		Assert.False(monster.spawned);
		Game.Frames(12);
		Assert.True(monster.spawned);
		player.inMirrorWorld = false;
		Host.Frame();
		Assert.False(monster.spawned || monster.monsterBody.activeSelf);
	}

	[Fact]
	public void FirstAppearanceInLevel1WhenThePlayerWithTheKeyLooksBack()
	{
		WorldController ctrl = Game.NewGame();
		PlayerController player = Game.Player(new Vector3(2, 0, 0));
		// Facing 180 degrees the player looks toward -z, where the key at (2, 1.6, -1) lies.
		player.transform.rotation = Quaternion.Euler(0, 180, 0);
		player.inMirrorWorld = true;
		AIMonster monster = Game.Monster();
		// The timed spawn would be due at once, were it not for the crossing.
		monster.timeSpawn = -16;
		monster.firstSpawnAudioSource = monster.gameObject.AddComponent<AudioSource>();
		(monster.firstSpawnAudioSource.clip, monster.firstSpawnJumpScare) = (Game.Clip(10), Game.Clip(10));
		monster.mirrorFirstSpawn = Game.Point("Mirror", new Vector3(0, 0, 5));
		Game.Point("Exit", monster.mirrorFirstSpawn.position, monster.mirrorFirstSpawn);
		monster.firstSpawnTrigger = Game.Point("Trigger", new Vector3(1, 0, 2));
		Game.Point("Watch", default, monster.firstSpawnTrigger).rotation = Quaternion.LookRotation(new Vector3(-2, 0, 2.7f));
		Game.Frames(2);
		Assert.False(monster.firstSpawnAudioSource.isPlaying);

		Key key = Object.Instantiate(Game.Prefab<Key>("Key")).GetComponent<Key>();
		key.transform.position = new Vector3(2, 1.6f, -1);
		// Taking the key starts the first-spawn audio with the body still hidden; stepping to (2,
		// 0, 2.3) stops movement, the body appears at the mirror's (0, 0, 5), the first spawn is
		// saved and movement returns.
		Game.Click(key.transform);
		Game.Frames(2);
		Assert.True(monster.firstSpawnAudioSource.isPlaying);
		Assert.False(monster.monsterBody.activeSelf);
		player.transform.position = new Vector3(2, 0, 2.3f);
		Host.Frame(0.1f);
		Assert.False(World.playerCanMove);
		for (int i = 0; i < 40 && !monster.monsterBody.activeSelf; i++) Host.Frame(0.1f);
		Host.Frame(0.1f);

		Assert.Equal(new Vector3(0, 0, 5), monster.transform.position);
		Assert.True(monster.firstSpawnAudioSource.time > 0.3f);
		Assert.False(ctrl.isFirstTimeSpawnMonster());
		Assert.True(World.playerCanMove);
	}
}
