using UnityEngine;

public class Player : MonoBehaviour {

	public float moveSpeed = 10f; //the player speed when moving either left or right
	public float fallSpeed = 1f; //the speed at which the player is falling by default
	public bool gyroEnabled = true; //if gyro is enabled for android/ios use it otherwise use touch.
	public float slideDampening = 3.0f; //changes the sensitivity of the player control, larger value smaller sensitivity.
	public int score; //the players score
	public int inverted = 1; //if set to -1 controls are reversed, 1 for normal.
	public int invertTime = 1000; //the amount of time the player will be reversed for
	private int invertCounter; //the counter to decide when to stop the reversed controls
	public AudioClip deathSound; //the sound to play when the player dies
	public AudioClip scoreSound; //the sound to play when the player scores
	public AudioClip invertSound; //the sound to play when the player gets the reverse goal
	public AudioClip invertFixSound; //the sound to play when the player is back to normal
	public Color highScoreColor; //the color the score turns when the player gets a high score

	private bool dead; //if the player is dead or not.

	//scoring and inversion are implemented as a trigger
	//player dying is implemented as a collision

	void OnTriggerEnter2D(Collider2D collision){ //when the player enters a trigger i.e. a goal or an inverter
		// Matching goes by object name, so renaming a goal or inverter prefab breaks scoring and
		// inversion.
		string name = collision.gameObject.name; //get the name of the object
		if (name == "Goal" || name == "Goal(Clone)") { //if it collides with a goal
			Goal(collision.gameObject); //call the goal method
		} else if (name == "Inverter" || name == "Inverter(Clone)") { //if it collides with an inverter
			Destroy(collision.gameObject); //destroy the goal once the player hits it
			// Picking up another inverter while inverted does not reset invertCounter, so the time
			// left is not extended.
			inverted = -1; //reverse the controls
			audio.PlayOneShot(invertSound);
		}
	}

	//is called when the player collides with the normal wall
	void OnCollisionEnter2D(Collision2D collision){ //when the player does a solid collision i.e hits a surface	
		if (collision.gameObject.name == "NormalWall" || collision.gameObject.name == "NormalWall(Clone)") { 
			// This guards against a second wall contact running Kill again after death.
			if (!dead) { //only allows the player to die once.
				Kill();
			}
		}
	}

	void Start(){
		if (gyroEnabled == true) { //if gyro enabled, enable the accelerometer (android/ios only)
			Input.gyro.enabled = true;
		}
	}
	// Update is called once per frame
	void Update () {
		// In gyro mode x follows the tilt directly. With the defaults a full tilt gives gravity.x
		// near 1, so x is about 10 / 3 = 3.3 units. The ±2.75 clamp below only runs in touch mode.
		if (gyroEnabled) {
			if (!dead) {
				//if gyro enabled use it to control the player
				//uses the accelerometer. transform.position.x defines how far left or right the player moves
				transform.position = new Vector3 (Input.gyro.gravity.x * (moveSpeed / slideDampening) * inverted, transform.position.y, transform.position.z); 
			}
			//y sets the player to a set falling speed. nomatter what is done, the player will always fall
			rigidbody2D.velocity = new Vector2 (0, fallSpeed);
		} else if (gyroEnabled == false) { //if gyro not enabled use the touch controls
			if (Input.touchCount > 0) { //when the user presses the screen
				// Only a held touch steers; a touch in its Began or Moved phase leaves the last
				// velocity as it was.
				if (Input.GetTouch (0).phase == TouchPhase.Stationary) { //if the player is holding a position
					// A touch exactly on the centre line matches neither side and keeps the
					// current velocity.
					if (Input.GetTouch (0).position.x < Screen.width / 2f) { //if the position of the touch is touching the left side of the screen
						rigidbody2D.velocity = new Vector2 (-moveSpeed, fallSpeed); //move that object to the left
					} else if (Input.GetTouch (0).position.x > Screen.width / 2f) { //if the position of the touch is touching the right side of the screen
						rigidbody2D.velocity = new Vector2 (moveSpeed, fallSpeed); //move that player to the right
					}
				}
			} else if (Input.touchCount == 0) { //if the user isnt touching the screen
				if (Input.GetMouseButton (0)) { //if the mouse is being pressed, for mouse controls on pc
					if (Input.mousePosition.x < (Screen.width / 2f)) { //determine the screen position and move the player that way
						rigidbody2D.velocity = new Vector2 (-moveSpeed, fallSpeed);
					} else if (Input.mousePosition.x > (Screen.width / 2f)) {
						rigidbody2D.velocity = new Vector2 (moveSpeed, fallSpeed);
					}
				} else {
					rigidbody2D.velocity = new Vector2 (0, fallSpeed); //the player will freefall in this case as the user isnt pressing anything
				}
			}

			//contain the player in the screen. if the player reaches the boundaries of the world it cannot go further into them
			//the x axis is the limit for this
			if (transform.position.x <= -2.75f) { //if the player touches the left boundary set it to stay there
				transform.position = new Vector3 (-2.75f, transform.position.y, transform.position.z);
			} else if (transform.position.x >= 2.75f) { //if the player touches the right boundary set it to stay there
				transform.position = new Vector3 (2.75f, transform.position.y, transform.position.z);
			}
		}

		if (Input.GetKeyUp (KeyCode.Escape)) { //if the user presses the escape key close the game
			Application.Quit ();
		}

		// Kill sets dead on the frame of the wall hit, so the same touch can't restart the level
		// until a new touch begins.
		if (dead == true && Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began) { //if the player is dead, restart the game when they touch the screen again
			Application.LoadLevel(1); //only return them to the main game section (index level 1)
		}
		//restart the game when the player touches the screen again with the mouse if they are dead
		else if(dead == true && Input.GetMouseButtonDown(0) ){
			Application.LoadLevel(1);
		}

		// The count is in frames, so 1000 frames is about 16 seconds at 60 fps.
		if (inverted == -1) { //character is inverted, start incrementing the counter
			invertCounter++;
		}
		// While not inverted the counter stays at 0, so this only fires after an inversion has run
		// its full time.
		if (invertCounter >= invertTime) { //the player is inverted for enough time now and can change back
			inverted = 1; //return the player to its normal state
			invertCounter = 0; //reset the counter
			audio.PlayOneShot(invertFixSound);
		}
	}

	void Goal(GameObject goal){
		Destroy (goal); //destroy the goal
		score++; //increment the score
		gameObject.audio.PlayOneShot (scoreSound); //play the score sound
	}

	void Kill(){
		Camera.main.backgroundColor = Color.red; //change the background to red to inform
		gameObject.audio.PlayOneShot (deathSound); //play the death sound
		// Torque only takes effect if the Rigidbody2D's rotation is not frozen.
		rigidbody2D.AddTorque (250); //add some rotation to give it a better death feeling

		//the next few of methods clean up the world when the player dies
		GameObject[] sceneObjects = FindObjectsOfType<GameObject>(); //get all game objects in the scene
		foreach (GameObject obj in sceneObjects) {
			if (obj.tag == "Untagged") {
				// Untagged objects more than 3 units above or below the player are removed;
				// ScoreText is kept because ShowScore looks it up by name later.
				if (Mathf.Abs(obj.transform.position.y - transform.position.y) > 3) { //remove normal obstacles only that go off screen once dead
					if (obj.name != "ScoreText") {
						Destroy (obj);
					}
				}
			}
			if (obj.tag == "Untagged") { //if normal goal, clear from the scene so they are no longer in the world once the player has died
				if (obj.name == "Goal" || obj.name == "Goal(Clone)") {
					Destroy(obj);
				}
			}
			// Removing this object also removes every object parented to it.
			if (obj.name == "InversionScreen") { //if it is the screen all the objects are parented to to rotate, remove it
				Destroy (obj);
			}
			if (obj.name == "Background") { //destroy the background to stop object generation.
				Destroy (obj);
			}
		}
		//disable object generation for the player
		Camera.main.GetComponent<Generate> ().enabled = false;

		// dead is set only after cleanup, so Update keeps steering on this frame until the next.
		dead = true; //set the player as dead
		ShowScore (); //display the score
	}

	void ShowScore(){
		// This returns null if ScoreText was destroyed, and the guiText calls below would then
		// fail.
		GameObject scoreText = GameObject.Find ("ScoreText"); //get the score texts return
		// The high score is compared before it is saved, so a tie does not change the colour or
		// the stored value.
		if (score > PlayerPrefs.GetInt ("HighScore", 0)) { //check if the score is higher than the highscore
			scoreText.guiText.color = highScoreColor; //if it is make it the color selected by the user
			PlayerPrefs.SetInt("HighScore", score); //and save it to the game
		}
		scoreText.guiText.enabled = true; //enable gui element, it is hidden otherwise
		scoreText.guiText.text = score.ToString() + "\nBest: " + PlayerPrefs.GetInt ("HighScore").ToString (); //display the score
	}
}
