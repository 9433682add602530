using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Handlers for the main menu buttons; they are meant to be wired to UI buttons in the editor.
/// </summary>
public class MainMenu : MonoBehaviour 
{
	// This is the MainMenu Class, which runs on all of the UI buttons in the game's main menu.

	public Text headerText;					// The UI text that refers to the header "Stack 'Em Up".
	/// <summary>
	/// Must be assigned in the editor; Awake hides it, so the panel stays closed until Tutorial is
	/// pressed.
	/// </summary>
	public GameObject InfoPanel;			// This is a reference to the gameObject for the InfoPanel (the panel that holds the information on how to play the game).
	
	// Use this for initialization.
	public void Awake () 
	{
		// Sets the InfoPanel to invisible when the game is started.
		InfoPanel.SetActive (false);
	}

	// This function is for when the player presses "Play".
	public void OnPlayNow ()
	{
		// "Stack 'Em Up" is replaced in the UI text with "Loading...".
		headerText.text = "Loading...";
		// Calls Loading ().
		Loading ();
	}


	// This function is for when the player presses "Play". Also known as LoadMainGame because that is what it really does.
	public void Loading ()
	{
		// Loads the MainGame level and starts the game (which by design will start the Countdown function in GameControl (the master script)).
		Application.LoadLevel ("MainGame");
	}

	// This function is for when the player presses "Rate Us".
	public void RateUs ()
	{
		// Opens the store page of the app, where ratings and reviews are done.
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.stackemup");
	}
	
	// This function is for when the player presses "How To Play?".
	public void Tutorial ()
	{	
		// Takes the InfoPanel, which was previously turned off, and turns it on.
		InfoPanel.SetActive (true);
	}

	// This is for when the player presses the "Close" button on the tutorial panel.
	public void CloseTutorial ()
	{
		// Takes the InfoPanel, which was previously turned on by seting "active" to true, and turns it off by setting "active" to false.
		InfoPanel.SetActive (false);
	}

	// This function is for when the player presses "Check Out Our Other Games".
	public void CheckOut ()
	{
		// Opens the developer's Google Play Store page.
		Application.OpenURL ("https://play.google.com/store/apps/dev?id=DEVELOPER_ID"); 
	}
}
