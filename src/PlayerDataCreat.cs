/*
 * Seeds saved player data on launch: writes the version preference, then creates each progress,
 * unlock and score key only when it is missing, so later launches keep earlier values. Plain
 * values go to PlayerPrefs and the rest through Crypt.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;

public class PlayerDataCreat : MonoBehaviour {
 
	void Awake () {
		// The version set here is appended to the ranking request URLs.
		PlayerPrefs.SetString("version", "326");
		
	 	string difficulty = "Easy";

		if(Crypt.HasKey("hightStory"+difficulty) == false){
			Crypt.SetInt("hightStory"+ difficulty ,34);
		}
		
		
			// A new install gets a 16-digit id made of two 8-digit random numbers, plus zeroed
			// scores and mode 0.
			if (!PlayerPrefs.HasKey("myHash")) {
				string _hash =  SecureRange(11111111, 99999999).ToString();
				_hash += SecureRange(11111111, 99999999).ToString();
				PlayerPrefs.SetString("myHash", _hash);
				PlayerPrefs.SetInt("myScore", 0);
				PlayerPrefs.SetInt("myScoreH", 0);
				PlayerPrefs.SetInt("myScoreEX", 0);
				PlayerPrefs.SetInt("gameScore", 0);
				PlayerPrefs.SetInt("Mode" , 0);

			}
		if(!PlayerPrefs.HasKey("mikasaMission")){
			PlayerPrefs.SetString("mikasaMission", "locked");
		}
		

		// Unlike the blocks below, this one keys on a marker: while the marker is missing it
		// writes it and resets rank, level-up totals and the c1 to c5 counters to zero even if
		// they already exist.
		if(Crypt.HasKey("MISS20130919")==false){
			Crypt.SetString("MISS20130919", "cleared");
			Crypt.SetString("jeanMission", "locked");
						Crypt.SetString("myRank", "訓練兵");
						Crypt.SetInt("myScoreLVUPTotal",0);
						Crypt.SetInt("myScoreLVUP",0);
							Crypt.SetInt("c1total",0);
							Crypt.SetInt("c2total",0);
							Crypt.SetInt("c3total",0);
							Crypt.SetInt("c4total",0);
							Crypt.SetInt("c5total",0);
							Crypt.SetInt("c2lv",0);
							Crypt.SetInt("c1lv",0);
							Crypt.SetInt("c3lv",0);
							Crypt.SetInt("c4lv",0);
							Crypt.SetInt("c5lv",0);
		}
		
		if(Crypt.HasKey("jeanMission")==false){
			Crypt.SetString("jeanMission", "locked");
		}
		
		if(Crypt.HasKey("aniMission")==false){
			Crypt.SetString("aniMission", "locked");
		}
		
		// Creates the rank and the c1 to c5 counters only when no rank exists, e.g. when the
		// marker was present but the rank was not.
		if (!Crypt.HasKey("myRank")){
						Crypt.SetString("myRank", "訓練兵");

								Crypt.SetInt("myScoreLVUPTotal",0);
								Crypt.SetInt("myScoreLVUP",0);
							Crypt.SetInt("c1total",0);
							Crypt.SetInt("c2total",0);
							Crypt.SetInt("c3total",0);
							Crypt.SetInt("c4total",0);
							Crypt.SetInt("c5total",0);
							Crypt.SetInt("c1lv",0);
							Crypt.SetInt("c2lv",0);
							Crypt.SetInt("c3lv",0);
							Crypt.SetInt("c4lv",0);
							Crypt.SetInt("c5lv",0);
		}
		
		
		if(Crypt.HasKey("rivayMission")==false){
			Crypt.SetString("rivayMission", "locked");
		 	Crypt.SetString("lastBonusDate" , string.Empty);
		}
		
		if(Crypt.HasKey("ableSmilemode")==false){
			Crypt.SetString("ableSmilemode", "locked");
		 	Crypt.SetString("actadPackage" , string.Empty);
		}
		
		if(Crypt.HasKey("hightStory")==false){
			Crypt.SetInt("hightStory",0);
			Crypt.SetString("StageConf" , string.Empty);
		}
		
		if(Crypt.HasKey("ableMusouRivaymode")==false){
		       Crypt.SetString("ableMusouRivaymode", "locked");
		}
		
		if(Crypt.HasKey("hanjiMission")==false){
			Crypt.SetString("hanjiMission", "locked");
							Crypt.SetInt("c6total",0);
							Crypt.SetInt("c6lv",0);
		}

	}

	/// <summary>
	/// Returns min up to max - 1, since r % (max - min) runs from 0 to max - min - 1; for 11111111
	/// and 99999999 that is 11111111 to 99999998, always eight digits.
	/// </summary>
	static int SecureRange (int min, int max) {
		byte[] buf = new byte[4];
		using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
			rng.GetBytes(buf);
		uint r = BitConverter.ToUInt32(buf, 0);
		return min + (int)(r % (uint)(max - min));
	}
}
