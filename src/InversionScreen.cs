using UnityEngine;

public class InversionScreen : MonoBehaviour {

	public GameObject player;

	// Update is called once per frame
	void Update () {
	   	// The overlay is only ever shown while inverted is exactly -1.
	   	if(player.GetComponent<Player>().inverted == -1){ //if the player is inverted
			GetComponent<MeshRenderer>().enabled = true; //display an overlay to inform the player
		}
		else{ //if the player is not inverted
			GetComponent<MeshRenderer>().enabled = false; //dont allow the overlay.
		}
	}
}
