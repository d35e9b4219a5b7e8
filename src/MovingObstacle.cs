using UnityEngine;

public class MovingObstacle : MonoBehaviour {

	public float minPosition; // the minimum x position for the obstacle to move to
	public float maxPosition; // the maximum x position for the obstacle to move to
	public float moveSpeed; // the speed at which it will move
	public float disableDistance; // the distance from the player it will need to be to stop moving.
	//when close to the player we don't want the object to move as it can reduce the players chance of escaping it.

	private float direction = 0; // the direction it will be moving 0 is moving left, 1 is moving right
	private GameObject player; // reference to the player

	void Start(){
		player = GameObject.Find ("Player"); //get reference to the player object in the start method for efficiency.

		// The start x is picked between the bounds, so obstacles spawned together do not move in
		// step.
		transform.position = new Vector3 (Random.Range (minPosition, maxPosition), transform.position.y, transform.position.z); //give it a staggered start position.
	}

	// Update is called once per frame
	void Update () {

		// The move is per frame, with no deltaTime, so the speed depends on frame rate.
		if (direction == 0) { //move the object left
			transform.position = new Vector3 (transform.position.x - moveSpeed, transform.position.y, transform.position.z );
		}
		else if (direction == 1) { //move the object right
			transform.position = new Vector3 (transform.position.x + moveSpeed, transform.position.y, transform.position.z );
		}

		// The bounds are checked after the move, so the object can overshoot a bound by up to one
		// step of moveSpeed.
		if (transform.position.x <= minPosition) { //if the object passes the minimum position
			direction = 1; //move it in the other direction
		} 
		if (transform.position.x >= maxPosition) { //if the object goes passed the maximum position
			direction = 0; //move it in the other direction
		}

		// World y rises upward and the player falls, so this holds once the obstacle is within
		// disableDistance below the player or above it. The speed is set to zero for good and
		// never comes back.
		if (transform.position.y >= (player.transform.position.y - disableDistance)) { //if the object has passed the player disable its movement
			moveSpeed = 0; //no movements
		}
	}
}
