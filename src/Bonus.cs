using UnityEngine;
using System.Collections;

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
		// BonusType 1 to 6 is the character whose score the bonus adds to.
		Crypt.SetInt("BonusType", Random.Range(1, 7));
		Crypt.SetInt("BonusCount", bonusCount);
		transform.position = new Vector3 (320.0f, 480.0f, -8.0f);
		yield return new WaitForSeconds(displayTime);
		transform.position = new Vector3(-640.0f,940.0f,-8.0f);
	}
}
