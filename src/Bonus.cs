using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The daily login bonus. It is granted once per local calendar day, kept in lastBonusDate the way
/// Notification keeps lastLogin; Levelup credits BonusType and BonusCount on its next visit.
/// </summary>
public class Bonus : MonoBehaviour {
	public int bonusCount = 100;
	public float displayTime = 3.0f;

	public bool ableDisplay(){
		string lastBonusDate = Crypt.GetString("lastBonusDate", string.Empty);
		string nowDate = System.DateTime.Now.ToString ("yyyy/MM/dd");
		if (lastBonusDate != nowDate) {
			Crypt.SetString("lastBonusDate", nowDate);
			return true;
		} else {
			return false;
		}
	}

	public IEnumerator Display(){
		// BonusType 1 to 6 is the character whose score the bonus adds to: Elen, or one that
		// Levelup's BonusProc credits because its mission is complete.
		List<int> owned = new List<int> { 1 };
		if (PlayerPrefs.GetString("mikasaMission") == "complete") owned.Add(2);
		string[] missions = { "jeanMission", "aniMission", "rivayMission", "hanjiMission" };
		for (int i = 0; i < missions.Length; i++) {
			if (Crypt.GetString(missions[i]) == "complete") owned.Add(i + 3);
		}
		Crypt.SetInt("BonusType", owned[Random.Range(0, owned.Count)]);
		Crypt.SetInt("BonusCount", bonusCount);
		transform.position = new Vector3 (320.0f, 480.0f, -8.0f);
		yield return new WaitForSeconds(displayTime);
		transform.position = new Vector3(-640.0f,940.0f,-8.0f);
	}
}
