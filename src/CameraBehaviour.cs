using UnityEngine;

public class CameraBehaviour : MonoBehaviour {

	/// <summary>
	/// The x offset is always zero and the camera sits 3 units above the player's y; this needs an
	/// object named "Player" in the scene.
	/// </summary>
	void Update () {
		//make the camera follow the player
		transform.position = new Vector3 (0, GameObject.Find("Player").transform.position.y - 3, transform.position.z);
	}
	

}
