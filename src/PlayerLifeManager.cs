/*
 * Tracks remaining lives, one visible icon each; damage hides icons and ends the run at zero, and
 * LifeGain restores them up to five.
 */
using UnityEngine;
public class PlayerLifeManager : MonoBehaviour {
	public GameObject[] life;
	public int restLife;
	public int mode;
	// Use this for initialization
	void Start () {
		mode = PlayerPrefs.GetInt("Mode");
		// Modes 0 and 6 start with 5 lives, 1 and 3 with 3, 5 with the saved story life (default
		// 1), any other with 1; the hiding loops index life[4], so at least five icons are needed.
		if (mode == 0) {
			restLife = 5;
		} else if (mode == 1 || mode == 3) {
			restLife = 3;
			for(int i = 4; i > restLife - 1; i--){
				life[i].renderer.enabled = false;
			}
		}else if(mode == 6){
			restLife = 5;

		}else if(mode == 5){
			restLife = Crypt.GetInt("StoryLife" , 1);
			for(int i = restLife; i < life.Length ; i++){
				life[i].renderer.enabled = false;
			}
		}else{
			restLife = 1;
			for(int i = 4; i > restLife - 1; i--){
				life[i].renderer.enabled = false;
			}
		}
	}
	
	/// <summary>
	/// Hides the icon at the new count, e.g. 3 lives become 2 and life[2] hides; at zero, story
	/// mode hands the count to GameManagerStory and other modes send GameOver.
	/// </summary>
	void ApplyDamage () {
	
			if(restLife > 0){
			restLife--;
			life[restLife].renderer.enabled = false;

			}
			if(restLife == 0){
			   if(mode == 5){
				GameManagerStory gm = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<GameManagerStory>();
				gm.StoryLife = restLife;
				gm.checkGameStatus();
			   }else{

				Camera.main.SendMessage("GameOver");
				
				}
			}
	}
	/// <summary>
	/// Shows the icon at the current count, then adds one: 2 lives show life[2] and become 3.
	/// </summary>
	void LifeGain () {

		if(restLife < 5){
		life[restLife].renderer.enabled = true;
		restLife++;
		}
	}
}
