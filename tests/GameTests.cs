/*
 * Checks the menu and the round by driving them the way the start does: each test gets a fresh
 * PlayerPrefs file and the main menu already loaded, then types commands through Program.Command
 * and advances time in the engine's fixed 0.02 s frames. The static helpers look up the behaviours
 * and crates of whichever level is loaded at that moment. StartRound and DropNext chain typed
 * commands into a played round, and the tests then assert on object state, the screen texts and
 * the saved high score.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so no two tests run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test registers and loads the levels as the start does and types the start's commands.
public class GameTests : IDisposable
{
	public GameTests()
	{
		// GetTempFileName creates an empty file, which PlayerPrefs reads as holding no values, so
		// a high score saved in one test is never seen by another.
		PlayerPrefs.path = Path.GetTempFileName();
		Program.RegisterLevels();
		Application.LoadLevel("MainMenu");
	}

	public void Dispose() => File.Delete(PlayerPrefs.path);

	/// <summary>
	/// These return null while the other level is loaded, because FindObjectOfType only searches
	/// active objects of the loaded scene.
	/// </summary>
	static GameControl Game => UnityEngine.Object.FindObjectOfType<GameControl>();
	static MainMenu Menu => UnityEngine.Object.FindObjectOfType<MainMenu>();
	/// <summary>
	/// The crate prefab was taken out of Engine.Objects, so only its copies are counted; copies are
	/// appended as they are made, so Last is the newest.
	/// </summary>
	static GameObject[] Crates => Engine.Objects.Where(o => o.GetComponent<CrateControl>() != null).ToArray();
	static float CameraHeight => UnityEngine.Object.FindObjectOfType<CameraControl>().gameObject.transform.position.y;
	/// <summary>
	/// The panel itself has no Text, so this returns the CountdownText label built under it.
	/// </summary>
	static string Countdown => Game.startingCountdown.GetComponentInChildren<Text>().text;

	static void Type(string command)
	{
		var answer = Program.Command(command);
		// On success Command answers with the whole screen, so only its two error answers start
		// this way; the answer becomes the failure message.
		Assert.False(answer.StartsWith("Unknown command") || answer.StartsWith("Not on screen"), answer);
	}

	// Plays from the menu until the first crate has dropped.
	static GameObject StartRound()
	{
		Type("play");
		Type("wait 4");
		return Assert.Single(Crates);
	}

	// Lets the next crate drop and steers it over the newest one, as a player would, until it has landed
	// and before another drops; false once the round is lost.
	static bool DropNext()
	{
		var below = Crates.Last();
		int count = Crates.Length;
		while (Crates.Length == count) Type("wait 0.02");
		Type("wait 0.02");
		if (Game.isLost) return false;
		// Example: the older crate at x 2 and the new one at x 5 give a distance of -3, so "left"
		// is pressed for 3 / 5 - 0.02 = 0.58 s, at the 5 units per second the steering test
		// measures.
		float distance = below.transform.position.x - Crates.Last().transform.position.x;
		Type(distance < 0 ? "left" : "right");
		// A crate lands about 1.35 s after it drops, so steering longer is no use.
		Type(FormattableString.Invariant($"wait {Math.Clamp(Math.Abs(distance) / 5 - 0.02, 0, 1.4)}"));
		// "release" calls isntMoving but is tied to the left button, so it is accepted only while
		// that button is on screen.
		Type("release");
		Type("wait 1.5");
		return true;
	}

	[Fact]
	public void HowToPlayPanelIsHiddenUntilOpenedAndCloses()
	{
		var panel = Menu.InfoPanel;
		Assert.False(panel.activeSelf);
		Type("howtoplay");
		Assert.True(panel.activeSelf);
		Type("close");
		Assert.False(panel.activeSelf);
	}

	[Fact]
	public void RateUsAndCheckOutOpenTheStoreAndDeveloperPages()
	{
		// OpenURL writes to Console.Out, so output is captured here and the old writer is restored
		// in finally, even when Type fails.
		var console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Type("rateus");
			Type("checkout");
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", output.ToString());
		Assert.Contains("OpenURL: https://play.google.com/store/apps/dev?id=", output.ToString());
	}

	[Fact]
	public void PlayShowsLoadingAndLoadsTheRound()
	{
		var header = Menu.headerText;
		Type("play");
		// The kept Text still holds its value after LoadLevel has cleared the menu's objects from
		// the scene.
		Assert.Equal("Loading...", header.text);
		Assert.NotNull(Game);
		Assert.Null(Menu);
	}

	[Fact]
	public void RoundCountsDownThenShowsSteeringAndDropsTheFirstCrate()
	{
		Type("play");
		Assert.Equal(3, CameraHeight);
		Assert.Equal("Total Crates Stacked: 0", Game.cratesStackedText.text);
		Assert.All(new[] { Game.restartButton, Game.menuButton, Game.leftButton, Game.rightButton }, button => Assert.False(button.activeSelf));
		foreach (var text in new[] { "3", "2", "1", "GO!" })
		{
			Assert.Equal(text, Countdown);
			Assert.Empty(Crates);
			Type("wait 1");
		}
		Assert.False(Game.startingCountdown.activeSelf);
		Assert.True(Game.leftButton.activeSelf && Game.rightButton.activeSelf);
		var crate = Assert.Single(Crates).transform.position;
		Assert.Equal(10, crate.y);
		Assert.InRange(crate.x, -7, 6.75f);
	}

	[Fact]
	public void EveryFourAndAQuarterSecondsTheCameraRisesAndACrateDropsAboveTheLast()
	{
		var first = StartRound();
		// The second crate must drop within the following single frame, between 4.24 and 4.26 s
		// after the first.
		Type("wait 4.24");
		Assert.Single(Crates);
		Assert.Equal(3, CameraHeight);
		Type("wait 0.02");
		Assert.Equal(2, Crates.Length);
		Assert.Equal(4, CameraHeight);
		// The last argument compares to three decimal places.
		Assert.Equal(first.transform.position.y + 10, Crates[1].transform.position.y, 3);
	}

	[Fact]
	public void LeftAndRightSteerTheNewestCrateWhileHeld()
	{
		var crate = StartRound().transform;
		float x = crate.position.x;
		Type("left");
		Type("wait 0.4");
		Assert.Equal(x - 2, crate.position.x, 0.3);
		Type("release");
		x = crate.position.x;
		Type("wait 0.2");
		Assert.Equal(x, crate.position.x, 0.3);
		Type("right");
		Type("wait 0.4");
		Assert.Equal(x + 2, crate.position.x, 0.3);
	}

	[Fact]
	public void ACrateOnTheFloorIsFrozenAndOneOnAnOlderCrateFreesBoth()
	{
		var first = StartRound();
		Type("wait 2");
		// The floor's box spans y -0.5 to 0.5 and the crate is one unit tall, so pushing it out of
		// the floor leaves its centre at 1.
		Assert.Equal(1, first.transform.position.y, 3);
		Assert.True(first.GetComponent<Rigidbody>().isKinematic);
		Assert.False(first.GetComponent<Halo>().enabled);
		Assert.Equal("Total Crates Stacked: 1", Game.cratesStackedText.text);

		// A crate that misses the one below lands on the floor and is frozen too, so play on until one
		// lands on an older crate: that one and the crate it met are the only ones free to move.
		while (Crates.All(c => c.GetComponent<Rigidbody>().isKinematic)) DropNext();
		var free = Crates.Where(c => !c.GetComponent<Rigidbody>().isKinematic).ToArray();
		Assert.Equal(2, free.Length);
		Assert.Contains(Crates.Last(), free);
		Assert.False(Crates.Last().GetComponent<Halo>().enabled);
		Assert.Equal("Total Crates Stacked: " + Crates.Length, Game.cratesStackedText.text);
	}

	[Fact]
	public void ACrateInTheKillzoneEndsTheRoundAndSavesTheNewHighScore()
	{
		StartRound();
		Type("wait 2");
		// At most 100 crates; the loop ends as soon as DropNext reports the round lost.
		for (int crate = 0; crate < 100 && DropNext(); crate++) { }

		Assert.True(Game.isLost);
		Assert.Equal(3, CameraHeight);
		Assert.True(Game.restartButton.activeSelf && Game.menuButton.activeSelf);
		Assert.False(Game.leftButton.activeSelf || Game.rightButton.activeSelf);
		Assert.Equal("You lost. Your high score is now " + Game.totalCratesStacked, Countdown);
		Assert.Equal(Game.totalCratesStacked, PlayerPrefs.GetInt("Highscore"));
		int crates = Crates.Length;
		// Ten seconds spans more than two 4.25 s drop intervals, so no new crate appearing shows
		// that dropping has stopped.
		Type("wait 10");
		Assert.Equal(crates, Crates.Length);
	}

	[Fact]
	public void AScoreThatDoesNotBeatTheHighScoreLeavesItSaved()
	{
		PlayerPrefs.SetInt("Highscore", 5);
		StartRound();
		// A score equal to the saved one, not higher, reaches GameOver directly without playing.
		Game.totalCratesStacked = 5;
		Game.GameOver();
		Assert.Equal("You lost. Your score was 5", Countdown);
		Assert.Equal(5, PlayerPrefs.GetInt("Highscore"));
	}

	[Fact]
	public void AtOneThousandCratesTheScoreTextMovesLeftOnce()
	{
		Type("play");
		var text = Game.cratesStackedText.gameObject.transform;
		Game.totalCratesStacked = 999;
		Game.setCrateText();
		Assert.Equal(0, text.position.x);
		Game.totalCratesStacked = 1000;
		Game.setCrateText();
		Assert.Equal(-15, text.position.x);
		// Staying at -15 for 1001 shows the shift is applied only once, not again on each later
		// refresh.
		Game.totalCratesStacked = 1001;
		Game.setCrateText();
		Assert.Equal(-15, text.position.x);
	}

	[Fact]
	public void RestartAfterGameOverStartsAFreshRound()
	{
		StartRound();
		Type("wait 2");
		Game.GameOver();
		Type("restart");
		// Time.timeScale is static and shared by every test, so a round restarted here must have
		// set it back to 1.
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("Total Crates Stacked: 0", Game.cratesStackedText.text);
		Assert.Empty(Crates);
		Type("wait 4");
		Assert.Single(Crates);
	}

	[Fact]
	public void MenuAfterGameOverReturnsToTheMainMenu()
	{
		StartRound();
		Game.GameOver();
		Type("menu");
		Assert.NotNull(Menu);
		Assert.Null(Game);
	}
}
