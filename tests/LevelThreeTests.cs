/*
 * Checks level three's start-up, its book shelf puzzle and the laser chest. Game.Level3 builds the
 * level, and after a frame or two the tests compare what it placed against the level's tables and
 * the ids from WorldController. The placed things are the active coordinate marker, the laser
 * line's ends, and the books' ids and texts. The shelf test brings the other computer's books in
 * as .mirror files in the input directory and looks for them after a focus event. It then shelves
 * all seven books and checks that only the right order opens the chest. The last test saves the
 * chest as open before the level starts.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelThreeTests
{
	[Fact]
	public void StartAimsLaserAndSpawnsCodedBooks()
	{
		WorldController ctrl = Game.NewGame();
		LevelController3 level = Game.Level3();
		Game.Frames(2);
		int id = ctrl.GetComputerId();

		Assert.Same(level, World.level);
		// Of the four coordinate markers only the one at this computer's id is active; the laser
		// targets it and its line runs from the laser to that marker.
		Assert.Equal(new[] { id }, Enumerable.Range(0, 4).Where(i => level.coordinates[i].gameObject.activeSelf));
		Assert.Same(level.coordinates[id], level.laser.targetLaser);
		LineRenderer line = level.laser.GetComponent<LineRenderer>();
		Assert.Equal(level.laser.transform.position, line.GetPosition(0));
		Assert.Equal(level.coordinates[id].position, line.GetPosition(1));
		for (int i = 0; i < 4; i++)
		{
			// Each of the four spawned books has the generic id for bookList[id][i]; texts[1]
			// shows bookNumber for its order and texts[0] is a code that ConvertCode turns back
			// into bookOrder, while an unknown code gives -1.
			Book book = level.bookSpawnPoints[i].GetComponentInChildren<Book>();
			Text[] texts = book.GetComponentsInChildren<Text>();
			Assert.Equal(ctrl.EnigmaGetGenericId(level.bookList[id][i]), book.id);
			Assert.Equal(level.bookNumber[id][book.bookOrder].ToString(), texts[1].text);
			Assert.Equal(book.bookOrder, level.ConvertCode(texts[0].text));
		}
		Assert.Equal(-1, level.ConvertCode("zzzz"));
		Assert.False(ctrl.isLaserChestOpen());
	}

	[Fact]
	public void BooksShelvedInOrderOpenTheLaserChestOnlyThen()
	{
		WorldController ctrl = Game.NewGame();
		PlayerController player = Game.Player();
		MirrorManager mirrors = Game.Mirrors();
		LevelController3 level = Game.Level3();
		Transform holes = Game.Point("book_holes");
		for (int i = 0; i < 7; i++)
			Game.Box("Hole", new Vector3(0, 1.6f, 0) + Quaternion.Euler(0, (i - 3) * 25, 0) * new Vector3(0, 0, 1.2f), 0.1f, 13, holes);
		Host.Frame();
		// The three other books come from the other computer.
		foreach (string other in ctrl.stringIds[2].Where((_, i) => !level.bookList[ctrl.GetComputerId()].Contains(i)))
			File.WriteAllText(Path.Combine(ctrl.inputDirectory, other + ".mirror"), other);
		Host.Focus(true);
		// All seven books, sorted by bookOrder, must have orders 0 to 6; they are then lined up in
		// a row at z -0.8.
		Book[] books = Object.FindObjectsOfType<Book>().OrderBy(b => b.bookOrder).ToArray();
		Assert.Equal(Enumerable.Range(0, 7), books.Select(b => b.bookOrder));
		for (int i = 0; i < 7; i++) books[i].transform.position = new Vector3((i - 3) * 0.25f, 1, -0.8f);

		// A book click puts the book in the hand, and a hole click makes the book a child of that
		// hole.
		void Shelve(Book book, int hole)
		{
			Game.Click(book.transform);
			Assert.Same(book, player.playerInteract.inHand);
			Game.Click(holes.GetChild(hole));
			Assert.Same(holes.GetChild(hole), book.transform.parent);
		}
		// Books 0 to 4 go in holes 0 to 4, but 5 and 6 are swapped, so the chest stays shut and
		// silent.
		for (int i = 0; i < 5; i++) Shelve(books[i], i);
		Shelve(books[6], 5);
		Shelve(books[5], 6);
		Assert.False(ctrl.isLaserChestOpen());
		Assert.False(level.chest.GetComponent<AudioSource>().isPlaying);

		// Taken back out and dropped with no hole in view: it flies into the house of this side.
		Game.Click(books[6].transform);
		// Looking straight up leaves no hole in view; the button-1 click empties the hand, the
		// book moves under the house with upward velocity, and it is reset so it can be picked up
		// again.
		player.cam.rotation = Quaternion.LookRotation(Vector3.up);
		Host.Click(1);
		Host.Frame(0.1f);
		Assert.Null(player.playerInteract.inHand);
		Assert.Same(mirrors.house.transform, books[6].transform.parent);
		Assert.True(books[6].rb.velocity.y > 0);
		books[6].rb.velocity = Vector3.zero;
		books[6].transform.position = new Vector3(0, 1, -0.8f);

		// With 5 and 6 now in their own holes the order is complete and the chest plays
		// clipUnlock.
		Shelve(books[5], 5);
		Shelve(books[6], 6);
		Assert.True(ctrl.isLaserChestOpen());
		Assert.Equal(level.chest.clipUnlock, level.chest.GetComponent<AudioSource>().clip);
	}

	[Fact]
	public void SavedOpenChestIsOpenAtStartAndLaserBoxToggles()
	{
		WorldController ctrl = Game.NewGame();
		// With the scene set to level3 and the open flag saved, the chest's collider starts
		// disabled.
		ctrl.scene = Scenes.level3;
		ctrl.SaveLaserChestOpen();
		LevelController3 level = Game.Level3();
		var box = new GameObject("Box");
		box.AddComponent<Animation>();
		var laserBox = box.AddComponent<BoxLaser>();
		laserBox.pivot = Game.Point("Pivot", new Vector3(1, 2, 3));
		Host.Frame();

		Assert.False(level.chest.GetComponent<BoxCollider>().enabled);
		// A second OnInteract straight after the first leaves the box open; after 11 frames a
		// third closes it.
		laserBox.OnInteract();
		laserBox.OnInteract();
		Assert.True(laserBox.open);
		Game.Frames(11);
		laserBox.OnInteract();
		Assert.False(laserBox.open);
		// Insert moves the given object to the pivot's position.
		laserBox.Insert(level.gameObject);
		Assert.Equal(laserBox.pivot.position, level.transform.position);
	}
}
