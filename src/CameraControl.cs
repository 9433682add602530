using UnityEngine;

/// <summary>
/// Moves the attached object vertically only; x and z are kept, so it assumes it sits on the camera
/// that follows the stack.
/// </summary>
public class CameraControl : MonoBehaviour 
{
	public float yOffset;				// The height the camera will be when it is raised once a crate has been placed.

	public void MoveUp () 
	{
		// Moves the camera up by the yOffset.
		this.gameObject.transform.position = new Vector3 (this.gameObject.transform.position.x, this.gameObject.transform.position.y + yOffset, this.gameObject.transform.position.z);
		 
	}

	// Resets the camera position when beginning or restarting a game.
	public void ResetCamera() 
	{
		// The start height is the fixed value 3, not a saved position, so changing the camera's
		// scene height has no effect on a reset.
		this.gameObject.transform.position = new Vector3(this.gameObject.transform.position.x, 3, this.gameObject.transform.position.z);	
	}
}
