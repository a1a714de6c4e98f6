/*
 * Shows the integer saved under gameScore in plain PlayerPrefs on this object's tk2dTextMesh once
 * at start, and Commit applies the new text.
 */
using UnityEngine;

public class DisplayScore : MonoBehaviour {
	private int score;
	private tk2dTextMesh textMesh;

	void Awake () {
		textMesh = GetComponent<tk2dTextMesh>();
	}

	// Use this for initialization
	void Start () {
		score = PlayerPrefs.GetInt("gameScore");
		textMesh.text = score.ToString();
		textMesh.Commit();
	}
}
