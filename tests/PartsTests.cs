/*
 * Tests smaller components: sprite-drawn characters, the aquarium, lights, the sound pool, the
 * rope, font filtering and a texture loaded from disk. Frames and Npc build characters from one 4
 * by 4 sprite. Npc keeps the object inactive while its fields are set, so the component's start-up
 * only runs once it is activated. The aquarium test gives all eight letters the same ten points
 * and checks that the creatures stay inside and move toward those points once a tape plays. The
 * last test checks several components after two frames.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests
{
	/// <summary>
	/// Both frames share one sprite, so changing frames swaps meshes while the texture stays the
	/// same.
	/// </summary>
	static Frame3D[] Frames(Sprite sprite) => new[] { new Frame3D { sprite = sprite }, new Frame3D { sprite = sprite } };

	static T Npc<T>(System.Action<T, Sprite> set) where T : AnimatedSprite
	{
		GameObject go = Game.Point("Npc").gameObject;
		go.SetActive(false);
		Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
		go.AddComponent<SpriteRenderer>().sprite = sprite;
		go.AddComponent<AudioSource>().clip = Game.Clip();
		T npc = go.AddComponent<T>();
		set(npc, sprite);
		go.SetActive(true);
		return npc;
	}

	[Fact]
	public void SpriteCharactersBuildMeshesFaceTheCameraAndReplay()
	{
		Game.NewHome();
		Transform cam = Game.Point("Camera", new Vector3(0, 0, -2));
		cam.gameObject.AddComponent<Camera>().tag = "MainCamera";
		var doctor = Npc<NpcDoctor>((n, s) => (n.sprLeft, n.sprRight, n.sprFront, n.sprBack) = (Frames(s), Frames(s), Frames(s), Frames(s)));
		var cough = Npc<NpcCoughMan>((n, s) => (n.sprSide, n.flip) = (Frames(s), true));
		MeshFilter shown = doctor.GetComponent<MeshFilter>();
		Sprite sprite = doctor.sprFront[0].sprite;

		// The SpriteRenderer is replaced by a MeshRenderer using the sprite's texture; each frame
		// gets a four-vertex mesh with the sprite's uv, and its triangles are reversed for the
		// doctor but kept for the flipped cough man.
		Assert.Null(doctor.GetComponent<SpriteRenderer>());
		Assert.Same(sprite.texture, doctor.GetComponent<MeshRenderer>().material.mainTexture);
		Mesh mesh = doctor.sprFront[0].mesh;
		Assert.Equal(4, mesh.vertices.Length);
		Assert.Equal(sprite.uv, mesh.uv);
		Assert.Equal(sprite.triangles.Reverse().Select(t => (int)t), mesh.triangles);
		Assert.Equal(sprite.triangles.Select(t => (int)t), cough.sprSide[0].mesh.triangles);

		// After 0.1 s frame 0 is shown, at 0.25 s frame 1, and at 0.45 s frame 0 again.
		Host.Frame(0.1f);
		Assert.Same(doctor.sprFront[0].mesh, shown.mesh);
		Host.Frame(0.15f);
		Assert.Same(doctor.sprFront[1].mesh, shown.mesh);
		Host.Frame(0.2f);
		Assert.Same(doctor.sprFront[0].mesh, shown.mesh);
		// A camera behind at z 2 shows the back frames; at x -2 it shows the right frames and
		// quadrant 2, SetFrame(2) shows the second right frame, and LookAtCamera turns to 270
		// degrees.
		cam.position = new Vector3(0, 0, 2);
		Host.Frame(0.1f);
		Assert.Same(doctor.sprBack[0].mesh, shown.mesh);
		cam.position = new Vector3(-2, 0, 0);
		Host.Frame(0.1f);
		Assert.Same(doctor.sprRight[0].mesh, shown.mesh);
		Assert.Equal(2, doctor.GetQuadrant());
		doctor.SetFrame(2);
		Assert.Same(doctor.sprRight[1].mesh, shown.mesh);
		doctor.LookAtCamera();
		Assert.Equal(Quaternion.Euler(0, 270, 0), doctor.transform.rotation);

		// Seeding Random with 0 fixes the cough timing: after 0.5 s the cough plays, and four
		// frames later imageSpeed is 0.
		Random.InitState(0);
		Host.Frame(0.5f);
		Assert.True(cough.GetComponent<AudioSource>().isPlaying);
		Game.Frames(4);
		Assert.Equal(0, cough.imageSpeed);
	}

	[Fact]
	public void AquariumCreaturesStayInsideAndSwimToTheLetterOfTheTapePlaying()
	{
		Game.NewGame();
		Transform tank = Game.Point("Tank");
		tank.localScale = new Vector3(2, 2, 2);
		tank.gameObject.AddComponent<MeshRenderer>();
		var aquarium = Game.Point("Aquarium", default, tank).gameObject.AddComponent<Acquarium>();
		aquarium.spawn = true;
		aquarium.creaturePrefab = Game.Point("Creature").gameObject;
		aquarium.creaturePrefab.SetActive(false);
		aquarium.creaturePrefab.AddComponent<MeshRenderer>();
		aquarium.creaturePrefab.AddComponent<AudioSource>();
		aquarium.creaturePrefab.AddComponent<AcquariumCreature>();
		Vector3[] points = Enumerable.Range(0, 10).Select(i => new Vector3(0.08f * i - 0.4f, 0.5f, 0)).ToArray();
		// Enumerable.Repeat puts the same Letter instance in all eight slots.
		aquarium.letters = Enumerable.Repeat(new Letter { points = points }, 8).ToArray();
		aquarium.radio = Game.Point("Radio").gameObject.AddComponent<Radio>();
		aquarium.radio.levelController = LevelTwoTests.Level();
		aquarium.radio.tapes = new[] { new Tape { clip = Game.Clip(100) } };
		Game.Frames(2);
		AcquariumCreature[] fish = Object.FindObjectsOfType<AcquariumCreature>();
		// The tank is scaled by 2, and these bounds around the origin are where every creature
		// must stay.
		var inside = new Bounds(Vector3.zero, new Vector3(1.8f, 1.4f, 1.8f));

		Assert.Equal(10, fish.Length);
		Assert.Equal(Color.white, fish[9].GetComponent<Renderer>().material.color);
		// GetTape is null until the radio is interacted with.
		Assert.Null(aquarium.radio.GetTape());
		aquarium.radio.OnInteract();
		Assert.Same(aquarium.radio.tapes[0], aquarium.radio.GetTape());
		// The summed distance from creature i to point i must fall below half its start value
		// after 1000 frames.
		float before = fish.Select((f, i) => Vector3.Distance(f.transform.position, points[i])).Sum();
		Game.Frames(1000);
		Assert.True(fish.All(f => inside.Contains(f.transform.position)));
		Assert.True(fish.Select((f, i) => Vector3.Distance(f.transform.position, points[i])).Sum() < before / 2);
	}

	[Fact]
	public void LightsSoundPoolRopeFontsAndExternalTexture()
	{
		Game.NewHome();
		var light = Game.Point("Light").gameObject.AddComponent<FlickLight>();
		// The probe's refresh mode is expected to be ViaScripting; TurnOff gives intensity 0,
		// Flick enables flicker with some light, and TurnOn gives 1.
		light.probe = light.gameObject.AddComponent<ReflectionProbe>();
		var sfx = new GameObject("Sfx").AddComponent<SfxManager>();
		var rope = new GameObject("Rope").AddComponent<Rope>();
		rope.line = rope.gameObject.AddComponent<LineRenderer>();
		(rope.pivot1, rope.pivot2) = (Game.Point("A", Vector3.one), Game.Point("B", Vector3.up));
		var fonts = new GameObject("Fonts").AddComponent<SetFontPixelated>();
		fonts.fonts = new[] { new Font { material = new Material { mainTexture = new Texture2D(8, 8) } } };
		// Application.dataPath is pointed at HOME, and the file written there is read by
		// LoadExternalTexture; the test expects a 3 by 2 texture on the renderer.
		Application.dataPath = System.Environment.GetEnvironmentVariable("HOME");
		File.WriteAllBytes(Path.Combine(Application.dataPath, "tex_texture.png"), new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 3, 0, 0, 0, 2 });
		var external = new GameObject("Wall").AddComponent<LoadExternalTexture>();
		external.gameObject.AddComponent<MeshRenderer>();
		external.texture = new Texture2D(1, 1);
		Game.Frames(2);

		Assert.Equal(UnityEngine.Rendering.ReflectionProbeRefreshMode.ViaScripting, light.probe.refreshMode);
		light.TurnOff();
		Assert.Equal(0, light.myLight.intensity);
		light.Flick();
		Assert.True(light.flickEnable && light.myLight.intensity > 0);
		light.TurnOn();
		Assert.Equal(1, light.myLight.intensity);

		AudioClip clip = Game.Clip();
		// While the first source still plays, another Play returns a different source and leaves
		// the first where it was; returned sources are in sfx.sources, and a null clip gives null.
		AudioSource first = SfxManager.Play(clip, Vector3.one);
		Assert.True(first.isPlaying && first.clip == clip);
		Assert.NotSame(first, SfxManager.Play(clip, Vector3.up));
		Assert.Equal(Vector3.one, first.transform.position);
		Assert.Contains(SfxManager.Play(clip, Vector3.up), sfx.sources);
		Assert.Null(SfxManager.Play(null, Vector3.up));

		// The line runs from pivot1 to pivot2 pulled back 0.05 in z, so (0, 1, 0) becomes (0, 1,
		// -0.05).
		Assert.Equal((Vector3.one, new Vector3(0, 1, -0.05f)), (rope.line.GetPosition(0), rope.line.GetPosition(1)));
		Assert.Equal(FilterMode.Point, fonts.fonts[0].material.mainTexture.filterMode);
		Assert.Same(external.texture, external.GetComponent<Renderer>().material.mainTexture);
		Assert.Equal((3, 2), (external.texture.width, external.texture.height));
	}
}
