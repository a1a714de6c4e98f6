/*
 * Unlocks entries on the character select screen when the scene starts. For each character whose
 * saved mission value is "complete", its button gets the normal sprite and an enabled collider,
 * and the character's renderer is turned on. Entries that are still locked keep whatever state the
 * scene gave them.
 */
using UnityEngine;

public class CharSelectButtons : MonoBehaviour {
	public GameObject mikasa;
	public GameObject mikasaButton;
	public GameObject jean;
	public GameObject jeanButton;
	public GameObject ani;
	public GameObject aniButton;
	public GameObject rivay;
	public GameObject rivayButton;
	public GameObject hanji;
	public GameObject hanjiButton;

	void Start () {
		// Only this entry reads plain PlayerPrefs, so its value must be stored unencrypted under
		// this exact key.
		if(PlayerPrefs.GetString("mikasaMission") == "complete"){
			mikasaButton.GetComponent<tk2dSprite>().SetSprite("CharSelectNormal");
			mikasaButton.collider.enabled = true;
			mikasa.renderer.enabled = true;
		}


		// These entries read through Crypt, which encrypts the key before lookup, so the value
		// must have been written with Crypt.SetString. This overload has no default.
		if(Crypt.GetString("jeanMission") == "complete"){
			jeanButton.GetComponent<tk2dSprite>().SetSprite("CharSelectNormal");
			jeanButton.collider.enabled = true;
			jean.renderer.enabled = true;
		}

		if(Crypt.GetString("aniMission") == "complete"){
			aniButton.GetComponent<tk2dSprite>().SetSprite("CharSelectNormal");
			aniButton.collider.enabled = true;
			ani.renderer.enabled = true;
		}

		if(Crypt.GetString("rivayMission") == "complete"){
			rivayButton.GetComponent<tk2dSprite>().SetSprite("CharSelectNormal");
			rivayButton.collider.enabled = true;
			rivay.renderer.enabled = true;
		}

		if(Crypt.GetString("hanjiMission") == "complete"){
			hanjiButton.GetComponent<tk2dSprite>().SetSprite("CharSelectNormal");
			hanjiButton.collider.enabled = true;
			hanji.renderer.enabled = true;
		}

	}
}
