// The start: does the host's part that Unity would. It builds both levels in code, with the objects and
// field values that their scenes hold, loads the main menu and turns typed words into button presses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	// The buttons of the loaded level: a typed word presses one while its object is on screen.
	public static readonly Dictionary<string, (GameObject button, Action press)> Buttons = new Dictionary<string, (GameObject, Action)>();

	public static void Main()
	{
		RegisterLevels();
		Application.LoadLevel("MainMenu");
		Console.WriteLine(Screen());
		for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";) Console.WriteLine(Command(line));
	}

	public static void RegisterLevels()
	{
		Engine.Levels["MainMenu"] = BuildMainMenu;
		Engine.Levels["MainGame"] = BuildMainGame;
	}

	// Carries out one typed command: a button's word, or "wait S". Answers with the screen, or one short line.
	public static string Command(string line)
	{
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) && seconds >= 0)
			Engine.Run(seconds);
		else if (words.Length != 1 || !Buttons.TryGetValue(words[0], out var button))
			return "Unknown command: " + line.Trim();
		else if (!button.button.activeInHierarchy)
			return "Not on screen: " + words[0];
		else
			button.press();
		return Screen();
	}

	// The text of each active Text, the buttons on screen, and in the round each crate and the camera's height.
	public static string Screen()
	{
		var live = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
		var lines = live.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled).Select(t => t.text).ToList();
		lines.Add("Buttons: " + string.Join(" ", Buttons.Where(b => b.Value.button.activeInHierarchy).Select(b => b.Key)));
		lines.AddRange(live.Where(o => o.GetComponent<CrateControl>() != null).Select(o => $"Crate at x {o.transform.position.x:0.00}, y {o.transform.position.y:0.00}"));
		var camera = UnityEngine.Object.FindObjectOfType<CameraControl>();
		if (camera != null) lines.Add($"Camera height: {camera.gameObject.transform.position.y:0.00}");
		return string.Join(Environment.NewLine, lines);
	}

	static void BuildMainMenu()
	{
		Buttons.Clear();
		var menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		menu.headerText = Label("Header", "Main Menu");
		menu.InfoPanel = new GameObject("InfoPanel");
		Label("HowToPlay", "Steer each falling crate onto the stack with left and right; a crate that reaches the box above the stack ends the round.", menu.InfoPanel);
		Button("play", menu.OnPlayNow);
		Button("howtoplay", menu.Tutorial);
		Button("rateus", menu.RateUs);
		Button("checkout", menu.CheckOut);
		Button("close", menu.CloseTutorial, menu.InfoPanel);
	}

	static void BuildMainGame()
	{
		Buttons.Clear();
		var camera = new GameObject("Main Camera").AddComponent<CameraControl>();
		camera.yOffset = 1;
		camera.gameObject.transform.position = new Vector3(0, 3, -10);
		var floor = Box("Floor", new Vector3(0, 0, 0), new Vector3(20, 1, 1));
		floor.AddComponent<Rigidbody>().isKinematic = true;
		Box("Killzone", new Vector3(0, 14.25f, 0), new Vector3(20, 1, 1)).GetComponent<Collider>().isTrigger = true;
		var crate = Box("Crate", new Vector3(0, 0, 0), new Vector3(1, 1, 1));
		crate.AddComponent<Rigidbody>();
		crate.AddComponent<Halo>();
		crate.AddComponent<CrateControl>();
		Engine.Objects.Remove(crate);	// The prefab: only its copies take part.

		var game = new GameObject("GameControl").AddComponent<GameControl>();
		game.Crate = crate;
		game.Floor = floor;
		game.lastCrateStacked = floor;
		game.lastCrateStackedPosition = floor.transform;
		game.cratesStackedText = Label("CratesStacked", "");
		game.startingCountdown = new GameObject("StartingCountdown");
		Label("CountdownText", "", game.startingCountdown);
		game.restartButton = Button("restart", game.Restart);
		game.menuButton = Button("menu", game.MainMenu);
		game.leftButton = Button("left", game.MoveLeft);
		game.rightButton = Button("right", game.MoveRight);
		Buttons["release"] = (game.leftButton, game.isntMoving);
	}

	static GameObject Box(string tag, Vector3 position, Vector3 size)
	{
		var box = new GameObject(tag) { tag = tag };
		box.transform.position = position;
		box.AddComponent<Collider>().size = size;
		return box;
	}

	static Text Label(string name, string text, GameObject parent = null)
	{
		var label = new GameObject(name).AddComponent<Text>();
		label.text = text;
		if (parent != null) label.gameObject.transform.SetParent(parent.transform);
		return label;
	}

	static GameObject Button(string word, Action press, GameObject parent = null)
	{
		var button = new GameObject(word);
		if (parent != null) button.transform.SetParent(parent.transform);
		Buttons[word] = (button, press);
		return button;
	}
}
