using UnityEngine;

/// <summary>
/// Every spawned crate carries this; the tags "Crate" and "CrateOld" decide whether a collision
/// counts as a new stack placement.
/// </summary>
public class CrateControl : MonoBehaviour 
{
	/// <summary>
	/// Found in Start with FindObjectOfType, so exactly one GameControl must exist in the scene or
	/// collisions will throw.
	/// </summary>
	private GameControl gameController;		// The variable that will hold the GameControl component. Is automatically set on each crate that is created.

	// Use this for initialization
	void Start () 
	{
		// Finds the component of GameControl. This is used to access non-static variables in GameControl from outside that script.
		gameController = Object.FindObjectOfType<GameControl> ();
		// Sets the lastCrateStacked to this gameObject since this will be the only time it can be correct because it is falling down on top of or near the crate below it.
		gameController.lastCrateStacked = this.gameObject;
	}
		
	// This is what happens when the crate collides with anything, effects all collision events.
	void OnCollisionEnter(Collision other)
	{
		// If the gameObject that IS colliding is tag Crate.
		if (this.gameObject.tag == "Crate") 
		{
			// If the gameObject that IS NOT colliding is tag Floor.
			if (other.gameObject.tag == "Floor") 
			{
				// Whatever crate is tagged with "Crate" (last stacked crate could be this crate), set the isKinematic bool to true.
				gameController.lastCrateStacked.GetComponent<Rigidbody> ().isKinematic = true; 
				// Add one to the totalCratesStacked variable.
				gameController.totalCratesStacked = gameController.totalCratesStacked + 1 ;
				// Call the setCrateText function. This will change the text in the game that shows the amount of crates stacked.
				gameController.setCrateText();
				// Set the tag of this crate to CrateOld (this will prevent it from being set as the lastCrateStacked again).
				this.gameObject.tag = "CrateOld";
			}
			// If the gameObject that IS NOT colliding is tag CrateOld.
			if (other.gameObject.tag == "CrateOld") 
			{
				// Whatever crate is tagged with "Crate" (last stacked crate could be this crate), set the isKinematic bool to true.
				gameController.lastCrateStacked.GetComponent<Rigidbody> ().isKinematic = true;
				// Add one to the totalCratesStacked variable.
				gameController.totalCratesStacked = gameController.totalCratesStacked + 1 ;
				// Call the setCrateText function. This will change the text in the game that shows the amount of crates stacked.
				gameController.setCrateText();
				// Set the gameObject that IS NOT colliding, which is tagged with "CrateOld", so that it can move around and knock over the stack.
				other.gameObject.GetComponent<Rigidbody> ().isKinematic = false;
				// Set the lastCrateStacked, which is tagged with "Crate", which will be this crate since it was what was most recently added to the stack, to move around and knock over the stack.
				gameController.lastCrateStacked.GetComponent<Rigidbody> ().isKinematic = false;
				// Once these components are added to the crates becoming what they were (the last tagged "Crate" going back to "CrateOld"), this crate is set to "CrateOld".
				this.gameObject.tag = "CrateOld";
			}
		}

		// This disables the halo component (the white outline on each crate once they reach the kill area) if it is enabled once the crate has stopped colliding.
		( this.gameObject.GetComponent("Halo") as Behaviour).enabled = false;

	}

	// This is what happens when a crate enters the Trigger Box (the white square above the stack that defines how far up is too high).
	void OnTriggerEnter(Collider other)
	{
		// This will disable the halo of any crate that enters the trigger box. This is because if the crate continues/touches the ground again, or goes above it again to add to the stack, the halo will be taken off if needed (because setting .enabled to false every frame isn't healthy for the game).
		( this.gameObject.GetComponent("Halo") as Behaviour).enabled = false;

		// Checks to see if the crate is entering the trigger box at the top of the screen. If true, the game is over.
		if (other.gameObject.tag == "Killzone")
		{
			// Sets the game to lost.
			gameController.isLost = true;
			// Calls the function for when the game is lost.
			gameController.GameOver();
		}
	}
}
