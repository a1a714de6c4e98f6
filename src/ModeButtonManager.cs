/*
 * On start, hides the mission object once it is marked complete and shows the on or off variant of
 * two bonus modes. It also shows the election panel when the fetched showelection flag is 1.
 */
using UnityEngine;

public class ModeButtonManager : MonoBehaviour {
	public GameObject mikasaMission;
	public GameObject SmileOn, SmileOff, SmileEffect, MusouRivayOn, MusouRivayOff, MusouRivayEffect,Election;
	void Start () {
		if(PlayerPrefs.GetString("mikasaMission")=="complete") {
			mikasaMission.SetActive(false);
		}else {
			mikasaMission.SetActive(true);
		}
		// "willable" plays the unlock effect once and is promoted to "able", so the effect does
		// not repeat on later starts.
		if(Crypt.GetString("ableSmilemode")=="willable") {
			SmileEffect.SendMessage("StartBonusEffect");
			Crypt.SetString("ableSmilemode","able");
		}
		bool ableSmile = (Crypt.GetString("ableSmilemode")=="able");
		SmileOn.SetActive(ableSmile);
		SmileOff.SetActive(!ableSmile);
		if(Crypt.GetString("ableMusouRivaymode")=="willable") {
			MusouRivayEffect.SendMessage("StartBonusEffect");
			Crypt.SetString("ableMusouRivaymode","able");
		}
		bool ableMusouRivay = (Crypt.GetString("ableMusouRivaymode")=="able");
		MusouRivayOn.SetActive(ableMusouRivay);
		MusouRivayOff.SetActive(!ableMusouRivay);
		if(Crypt.GetInt("showelection", 0) == 1) {
			Election.SetActive(true);
		}
	}
	
	void CloseElection() {
		Election.SetActive(false);
	}

}
