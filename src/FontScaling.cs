using UnityEngine;

public class FontScaling : MonoBehaviour {
	// Font scaling controls for Android.

	public int fontScaleFactor = 12; // scale factor to determine font size. 

	// Use this for initialization
	void Start () {
		// setting the font size
		gameObject.guiText.fontSize = Mathf.RoundToInt((Screen.width + Screen.height) / (2f * fontScaleFactor)); // font size is a factor of screens
	}
}
