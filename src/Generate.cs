using UnityEngine;

public class Generate : MonoBehaviour {

	public int difficulty = 10; //the difficulty of the game. the higher the more objects will spawn causing higher difficulty. Added to the counter each frame
	public int frequency = 250; //frequency of object spawning. Counter has to exceed frequency then it spawns another object.
	public int minDistance = 7; //the minimum distance between objects so that they don't border in together.
	public int maxDistance = 11; // max distance between objects for randomness.
	public int advanceScore = 8; //score to start using the hard obstacles.
	public GameObject[] obstacles; //normal obstacles
	public GameObject[] hardObstacles; //hard obstacles

	private int counter; // the counter used to count towards the frequency number for spawning objects
	private Vector3 prevPosition; //the position of the last obstacle, used to create a spacing in between the spawned objects.
	private Vector3 position; //the position to create the next object in

	void Start(){
		// Random.Range with int arguments excludes the max, so the gap is 7 to 10 units with the
		// defaults, never 11.
		prevPosition = new Vector3 (transform.position.x, transform.position.y - Random.Range(minDistance, maxDistance), 1); //calculate the position of the first obstacle
	}

	void Update () {
		// Spawning is counted in frames, not time: at 10 per frame against 250 it spawns every 25
		// frames, so the rate depends on frame rate.
		counter += difficulty; //increment the counter by the difficulty level
		if (counter >= frequency) {
			int score = GameObject.Find("Player").GetComponent<Player>().score; //get the score of the player to inform decisions on difficulty
			counter = 0; //resert the counter to zero
			// Each obstacle is placed below the last one, so the spawn point keeps moving down
			// however far the player has fallen.
			position = new Vector3(prevPosition.x ,prevPosition.y - Random.Range(minDistance, maxDistance), 1); //generate a new position for the obstacle
			if(score < advanceScore){ //if the score is below advanceScore use normal obstacles
				Instantiate(obstacles[Random.Range(0, obstacles.Length)], position, Quaternion.identity); //instantiate a basic obstacle
			}
			else if(score >= advanceScore){ //if the score is above advance score use hard obstacles
				// The int overload excludes 2, so this yields only 0 or 1.
				if(Random.Range(0,2) == 0){ //if 0 use a basic obstacle
					Instantiate(obstacles[Random.Range(0, obstacles.Length)], position, Quaternion.identity);
				}
				else{ //if anything else use a hard obstacle
					Instantiate(hardObstacles[Random.Range(0, hardObstacles.Length)], position, Quaternion.identity);
				}
			}
			prevPosition = position; //set the previous position
		}

	}

}
