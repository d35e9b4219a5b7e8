using UnityEngine;

public class PlayGame : MonoBehaviour {
	// Loads the main game when the player has pressed play on the title screen
	//compatible with both mobile(android/ios) and pc devices
	
	// Update is called once per frame
	void Update () {
		// The touch branch is checked first, so one press that also sends a mouse event only loads
		// the level once per frame.
		if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) { //if the user has pressed the screen load the level
			Application.LoadLevel(1); //the main game level is index 1
		}
		else if(Input.GetMouseButtonDown(0)){ //if the user has clicked the left mouse button, load the level
			Application.LoadLevel(1);
		}

		if (Input.GetKeyUp (KeyCode.Escape)) { //if the user has pressed the escape key (or back button on android), exit game
			Application.Quit ();		
		}
	}
}
