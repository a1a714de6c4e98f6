/*
 * Shows or hides the window object through open and close.
 */
using UnityEngine;

public class StoryModeSelect : MonoBehaviour {

	public GameObject window;

	void open () {
		window.SetActive (true);
	}

	void close () {
		window.SetActive (false);
	}
}
