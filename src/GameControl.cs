using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Owns the round: countdown, timed crate spawning, left/right steering of the newest crate, score
/// text and the saved "Highscore" value.
/// </summary>
public class GameControl : MonoBehaviour 
{
	// The UI text that displays how many crates have been stacked in game.
	public Text cratesStackedText;															

	// The amount of crates stacked in game, which is displayed by the UI text according to what this variable is.
	public int totalCratesStacked;															

	// The crate prefab that is spawned.
	public GameObject Crate;																

	// This is the START text container. It is used to tell the playe that the next crate will be the starting crate.
	public GameObject startingCountdown;													

	// Buttons that are used at Game Over.
	public GameObject restartButton, menuButton, leftButton, rightButton;					

	// This is the floor, it stops the first crate in the stack by getting the position of it.
	public GameObject Floor;																

	// These three "is" booleans are used for getting input according to what is going on. One button is pressed that moves the crate left and one button that moves the crate right. When there is no input (“isntMoving” function) all three of these booleans are false. When one a left/right button is pressed, the other (if it is also classed as “true”) will be set to false (example: pressing the left button sets isRight to false and pressing the right button sets isLeft to false).
	public bool isLeft, isRight, isLost;													

	// This is the script that I use to refer to CameraControl. This is so I can get information from that component/script directly instead of having to put the MainCamera into the editor again (you have to put something into every component when using Unity.Editor, not pretty).
	private CameraControl cameraMaster;														

	// The variable that will hold the object for whatever crate was most recently created.
	public GameObject lastCrateStacked;														

	// This is to check where the last crate was (or just the floor at the very start of the game) so that the next crate called, using the createCrates function, will in view in the camera at all times.
	public Transform lastCrateStackedPosition;												

	// This checks to see if there isn't input being given. If there is no input, it sets the isLeft and isRight bools to false.
	public bool isNotMoving = true;														

	//The function that gets the camera for center of the script.
	void Awake () 
	{
		// This must run before setGameNew on the next line, because setGameNew calls ResetCamera
		// through this reference.
		cameraMaster = Object.FindObjectOfType<CameraControl> ();	// Finds the script for CameraControl. Makes it so that I don't have to manually have to put in my MainCamera it through the editor (I am lazy).
		// Runs in Awake, so a restart that reloads the scene starts over from here with the score
		// at zero.
		setGameNew();												// Calls setGameNew.
	}


	// This function is used to reset everything so it can be re-used when the game restars (I made it so that instead of reasigning the value of the four variables in the individual functions, I could just call this function).
	void setGameNew () 
	{
		// GameOver sets timeScale to 0, and the countdown's WaitForSeconds would never finish
		// unless it is set back to 1 first.
		Time.timeScale = 1.0f;					// Sets the timeScale back to normal in case it was changed by Game Over.
		isLost = false;							// Resets isLost back to false again. This lets the script know that the game is in play again.
		cameraMaster.ResetCamera ();			// Resets the camera to its starting position.
		// The first crate spawns 10 units above this transform's y, so the floor acts as the base
		// before any crate exists.
		lastCrateStackedPosition = Floor.transform;	// Sets the lastCrateStackedPosition variable to the position of the Floor. This is so that a new crate can be created on top of the newly set floor.
		totalCratesStacked = 0;					// Resets the total crates stacked to 0.
		setCrateText ();						// Uses the reset variable for totalCratesStacked (which is now 0) and displays it as UI text.
		// Started by name as a string, so renaming Countdown would break this call without any
		// compile error.
		StartCoroutine ("Countdown");			// Initializes the Countdown coroutine at the beginning of the game (or when the game is restarted).
	}
	 
	// The following logic is called every frame that is looped, used for physics.
	void Update () 
	{
		// isRight (which equals true or false) is updated according to the MoveRight function.
		if (isRight == true) 
		{
			// A constant velocity is set in the positive x direction until isRight is set as false.
			lastCrateStacked.GetComponent<Rigidbody>().velocity = new Vector3 (5f, lastCrateStacked.GetComponent<Rigidbody>().velocity.y, 0f);
		}

		// isLeft (which equals true or false) is updated according to the MoveLeft function.
		if (isLeft == true)
		{
			// A constant velocity is set in the negative x direction until isLeft is set as false.
			lastCrateStacked.GetComponent<Rigidbody>().velocity = new Vector3 (-5f, lastCrateStacked.GetComponent<Rigidbody>().velocity.y, 0f);
		}

		// If the MoveRight and MoveLeft functions are not being triggered.
		if (isNotMoving == true) 
		{
			// No force is added to the x direction (as seen in the equation, where x is equal to 0 and y stays the same as before when called upon).
			lastCrateStacked.GetComponent<Rigidbody>().velocity = new Vector3 (0f, lastCrateStacked.GetComponent<Rigidbody>().velocity.y, 0f);
		}
	}

	// Is called by certain events to update the UI text to show the amount of crates stacked (based on ToString).
	public void setCrateText ()
	{
		// Sets the cratesStackedText to display the totalCratesStacked, which uses ToString to turn it into a string (making it usable for UI text).
		cratesStackedText.text = "Total Crates Stacked: " + totalCratesStacked.ToString();
			
		// This makes sure that when the amount of totalCratesStacked reaches four digits, the text will change its position so that it is not drawn off screen.
		if (totalCratesStacked == 1000)
		{			
			// Changes the cratesStackedText to position x - 15, keeping its y and z position the same.
			cratesStackedText.gameObject.transform.position = new Vector3 (cratesStackedText.gameObject.transform.position.x - 15, cratesStackedText.gameObject.transform.position.y, cratesStackedText.gameObject.transform.position.z);
		}
	}

	// This function is for creating crates.
	void createCrates ()
	{
		// If the game is not lost.
		if (isLost == false) 
		{		
			// Spawning stops only through isLost; the RestockCrates loop ends when a call reaches
			// here after a loss.
			Debug.Log ("Creating crates");

			// Creates a new crate based on the Crate prefab, spawning it at a random point on the x-axis picked from -28 to 28 multiplied by 0.25 (roughly -7 to 7). 
			// The spawn point will also add 10 to the y-axis of the last crate's position every time a new crate is stacked.
			// The z-axis will always stay at 0 (as there cannot be any z-axis movement by the player).
			// Quaternion.identity refers to "flat" rotation, in effect this means that whatever is spawned will not be intentionally tilted, keeping it very flat on screen (and is needed for the creation of an instantiated gameObject event).
			Instantiate (Crate, new Vector3(Random.Range (-28, 28) * 0.25f, lastCrateStackedPosition.position.y + 10, 0), Quaternion.identity);
			// Triggers the RestockCrates function which tells the script how long to wait before creating a new crate, and how far up the camera should move.
			StartCoroutine ("RestockCrates");
		}
	}

	// Coroutines in Unity are functions that can pause and return where they left off, without pausing the Time.timeScale.
	// This "coroutine" is for the initial countdown at the very beginning game.
	public IEnumerator Countdown ()
	{
		// Turns on the text for the countdown and turns off the buttons for use at the end of the game.
		startingCountdown.SetActive(true);
		// The game-over buttons are hidden during the countdown so Restart and Menu can't be
		// pressed before play begins.
		restartButton.SetActive(false);
		menuButton.SetActive(false);
		// Steering is hidden until the first crate exists; Update still writes to lastCrateStacked
		// each frame, so it must be assigned before play.
		leftButton.SetActive(false);
		rightButton.SetActive(false);
		// Sets the text to 3.
		startingCountdown.GetComponentInChildren<Text> ().text = "3";
		// Waits one second before executing the next line.
		yield return new WaitForSeconds (1);
		// Sets the text to 2.
		startingCountdown.GetComponentInChildren<Text> ().text = "2";
		// Waits one second before executing the next line.
		yield return new WaitForSeconds (1);
		// Sets the text to 1.
		startingCountdown.GetComponentInChildren<Text> ().text = "1";
		// Waits one second before executing the next line.
		yield return new WaitForSeconds (1);
		// Sets the text to GO!
		startingCountdown.GetComponentInChildren<Text> ().text = "GO!";
		// Waits one second before executing the next line.
		yield return new WaitForSeconds (1);
		// Turns off the startingCountdown text.
		startingCountdown.SetActive(false);
		// Turns the left and right buttons back on.
		leftButton.SetActive(true);
		// The buttons come back only after the four one-second waits, so steering becomes possible
		// about 4 seconds after start.
		rightButton.SetActive(true);
		// Activates the createCrates function.
		createCrates ();
	}

	// "Coroutine" (routine in Unity) for restocking crates after each new crate is spawned and left hovering.
	public IEnumerator RestockCrates ()
	{
		// Writes "Restocking" in the console menu in debug mode.
		Debug.Log ("Restocking");
		// Waits 4.25 seconds before executing the next event.
		yield return new WaitForSeconds (4.25f);
		// Moves the camera up by the yOffset.
		cameraMaster.MoveUp ();
		// Sets the gameObject that is ultimately the latest created crate (and should be referenced and handled as such) to the lastCrateStackedPosition variable.
		lastCrateStackedPosition = lastCrateStacked.transform;
		// Triggers the CreateCrates event that sets the spawn point to be above the lastCrateStackedPosition.
		createCrates ();
	}

	// This is the game over event.
	public void GameOver ()
	{
		// Resets the camera back to its original position.
		cameraMaster.ResetCamera ();
		// Turns the startingCountdown container back on.
		startingCountdown.SetActive(true);
		// Makes the "Restart" and "Menu" buttons appear (these were previously hidden).
		restartButton.SetActive(true);
		// Restart reloads the scene and resets timeScale, and Menu loads MainMenu, so both still
		// work while time is stopped.
		menuButton.SetActive(true);
			
		// Turns the left and right buttons off so that players cannot move once they lose.
		leftButton.SetActive(false);
		// Hiding steering stops new input, but any isLeft or isRight flag already set stays as it
		// is.
		rightButton.SetActive(false);

		// Stops the game at its current time so that players can no longer interact with the game.
		Time.timeScale = 0;

		// This checks to see if the total crates that were stacked when the player lost are less than or equal to their recorded high score.
		if (totalCratesStacked <= PlayerPrefs.GetInt ("Highscore")) 
		{
			// Displays a message that shows how far the player managed to get (how high he stacked the crates).
			startingCountdown.GetComponentInChildren<Text> ().text = "You lost. Your score was " + totalCratesStacked.ToString ();
		}
	
		// Checks IF the player set a new high score (that is higher than the currently held high score).
		if (totalCratesStacked > PlayerPrefs.GetInt ("Highscore")) 
		{
			// Displays a message that tells the player that they managed to stack the amount of crates that are displayed on the UI text (which in turn is based on the variable of totalCratesStacked but made into a string), and that they made a new high score, and that this high score is now equal to totalCratesStacked (by the PlayerPrefs.SetInt ("Highscore", totalCratesStacked)).
			startingCountdown.GetComponentInChildren<Text> ().text = "You lost. Your high score is now " + totalCratesStacked.ToString ();
			// Sets the player's high score.
			PlayerPrefs.SetInt ("Highscore", totalCratesStacked);
		}
	}

	// This function is used to restart the game.
	public void RestartWaitTime ()
	{
		// Sets the timescale back to normal.
		Time.timeScale = 1;
		// Loads the MainGame level and sets up for a new game.
		Application.LoadLevel ("MainGame");
	}

	// This function is for when the player presses the Right button.
	public void MoveRight ()
	{
		// Sets isLeft (which is public) to false (so that the functionality is "one button at a time" and no more).
		isLeft = false;
		// Sets isRight to true so that when Update is called the following functionality will be triggered.
		isRight = true;
		// Sets isntMoving to false so that when update is called the following functionality will be triggered.
		isNotMoving = false;
	}

	// This function is for when the player presses the Left button.
	public void MoveLeft ()
	{
		// Sets isLeft to true so that when Update is called the following functionality will be triggered.
		isLeft = true;
		// Sets isRight (which is public) to false (so that the functionality is "one button at a time" and no more).
		isRight = false;
		// Sets isntMoving to false so that when update is called the following functionality will be triggered.
		isNotMoving = false;
	}

	// This function is for when the player is not pressing the Left and Right buttons.
	public void isntMoving ()
	{
		// Sets isNotMoving to true.
		isNotMoving = true;
		// Sets isLeft to false.
		isLeft = false;
		// Sets isRight to false.
		isRight = false;
	}

	// This function is for when the player presses the Menu button at the end of a game (used to return to MainMenu).
	public void MainMenu ()
	{
		// Loads the MainMenu level and returns the player to the main menu.
		Application.LoadLevel ("MainMenu");
	}

	// This function is for when the player presses the Restart button at the end of a game.
	public void Restart ()
	{
		// Sets the timescale back to normal and reloads the game.
		RestartWaitTime ();
	}
}
