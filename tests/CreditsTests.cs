/*
 * Drives the Credits component frame by frame in the credits scene and watches its text. It stays
 * blank at first even with Escape pressed, then types out with rich-text tags kept whole while the
 * clip plays. Old lines scroll off, it ends on the thanks and returns to the menu, and a later run
 * is left early with Escape.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CreditsTests
{
	/// <summary>
	/// Loads the scene and runs a frame before building the component. Its fields, including a
	/// 0.05-second clip, are set before the next frame.
	/// </summary>
	static Credits Credits(string text)
	{
		SceneManager.LoadScene(Scenes.credits);
		Host.Frame();
		var credits = new GameObject("Credits").AddComponent<Credits>();
		credits.source = credits.gameObject.AddComponent<AudioSource>();
		credits.clip = Game.Clip(0.05f);
		credits.creditsText = credits.gameObject.AddComponent<Text>();
		credits.creditsText.text = text;
		Host.Frame();
		return credits;
	}

	[Fact]
	public void CreditsTypeKeepingTagsScrollThankAndGoBackToMenu()
	{
		Game.NewGame();
		Credits credits = Credits("<color=red><size=27>Team</size></color>\n" + string.Join("\n", Enumerable.Range(1, 17).Select(i => "line" + i)));
		Text text = credits.creditsText;
		Assert.Equal("", text.text);
		Host.Press(KeyCode.Escape);
		// 39 frames of 0.1 s make 3.9 s in which Escape has no effect and nothing is typed yet.
		Game.Frames(39);
		Assert.Equal(("", Scenes.credits), (text.text, Game.ActiveScene));

		bool tagsWhole = false, cut = false, cls = false, thanks = false;
		for (int i = 0; i < 2000 && Game.ActiveScene == Scenes.credits; i++)
		{
			Host.Frame(0.1f);
			string t = text.text;
			tagsWhole |= t == "<color=red><size=27>Te</size></color>" && credits.source.isPlaying;
			cut |= t.Contains("line17") && !t.Contains("Team");
			cls |= t.EndsWith("/cls");
			thanks |= t == "\n \n \n \n \n \n \n \nThanks for Playing";
		}
		Assert.True(tagsWhole && cut && cls && thanks);
		Assert.Equal(Scenes.menu, Game.ActiveScene);

		Credits("a");
		// After 5.1 s, by contrast, Escape takes the game back to the menu.
		Game.Frames(51);
		Host.Press(KeyCode.Escape);
		Host.Frame();
		Assert.Equal(Scenes.menu, Game.ActiveScene);
	}
}
