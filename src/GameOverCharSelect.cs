/*
 * Shows the portrait for the saved character by turning on only that object's renderer; a missing
 * or unlisted Char value shows Elen.
 */
using UnityEngine;

public class GameOverCharSelect : MonoBehaviour {
	
	public GameObject Elen;
	public GameObject Mikasa;
	public GameObject Jean;
	public GameObject Ani;
	public GameObject Rivay;
	public GameObject Hanji;
	
	void Start () {
		
		switch (PlayerPrefs.GetString("Char", "Elen")) {
		case "Hanji":
			Hanji.renderer.enabled = true;
			break;
		case "Rivay":
			Rivay.renderer.enabled = true;
			break;
		case "Ani":
			Ani.renderer.enabled = true;
			break;
		case "Jean":
			Jean.renderer.enabled = true;
			break;
		case "Mikasa":
			Mikasa.renderer.enabled = true;
			break;
		default:
			Elen.renderer.enabled = true;
			break;
		}
	}
	
}
