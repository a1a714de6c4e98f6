/*
 * Keeps the ranking screen's toggle button and title label in step with a ranking mode from 0 to
 * 2, and tells the main camera which score list to show. Start reads the mode from PlayerPrefs
 * "Mode", and ModeChange cycles it 0→1→2→0. In every branch the label shows the current mode's
 * ranking while the button shows the mode a press switches to. For example, mode 0 shows
 * "rankingNormal" with "hardButton", and mode 1 is "rankingHard".
 */
using UnityEngine;

public class RankingModeChange : MonoBehaviour {
	public GameObject label;
	private tk2dBaseSprite labelSprite;
	private tk2dBaseSprite buttonSprite;
	private tk2dButton button;
	private int mode;
	
	void Awake(){
		labelSprite = label.GetComponent<tk2dBaseSprite>();
		buttonSprite = GetComponent<tk2dBaseSprite>();
		button = GetComponent<tk2dButton>();
	}

	void Start () {
		mode = PlayerPrefs.GetInt("Mode");
		// Modes 3 and above map to 0. A negative mode matches no branch, so the sprites stay
		// unchanged and the camera gets no message.
		mode = mode >= 3 ? 0 : mode;

		if(mode == 1){
			buttonSprite.SetSprite("expertButton");
			// Copying one sprite name into the up, pressed and down states makes the button look
			// the same in every state.
			button.buttonUpSprite = buttonSprite.CurrentSprite.name;
			button.buttonPressedSprite = buttonSprite.CurrentSprite.name;
			button.buttonDownSprite = buttonSprite.CurrentSprite.name;
			labelSprite.SetSprite("rankingHard");
			// SendMessage with default options expects some component on the main camera to handle
			// GetScoreListMode; otherwise Unity logs an error.
			Camera.main.SendMessage("GetScoreListMode", mode);
		}else if(mode == 2){
			buttonSprite.SetSprite("normalButton");
			button.buttonUpSprite = buttonSprite.CurrentSprite.name;
			button.buttonPressedSprite = buttonSprite.CurrentSprite.name;
			button.buttonDownSprite = buttonSprite.CurrentSprite.name;
			labelSprite.SetSprite("rankingExpert");
			Camera.main.SendMessage("GetScoreListMode", mode);
		}else if(mode == 0){
			buttonSprite.SetSprite("hardButton");
			button.buttonUpSprite = buttonSprite.CurrentSprite.name;
			button.buttonPressedSprite = buttonSprite.CurrentSprite.name;
			button.buttonDownSprite = buttonSprite.CurrentSprite.name;
			labelSprite.SetSprite("rankingNormal");
			Camera.main.SendMessage("GetScoreListMode", mode);
		}
		// Runs once per call, after the three state names have been assigned.
		button.UpdateSpriteIds();
	}

	void ModeChange(){
		// Each press advances one step; after mode 2 the cycle wraps back to 0.
		if(mode == 0){
			mode = 1;
			buttonSprite.SetSprite("expertButton");
			button.buttonUpSprite = buttonSprite.CurrentSprite.name;
			button.buttonPressedSprite = buttonSprite.CurrentSprite.name;
			button.buttonDownSprite = buttonSprite.CurrentSprite.name;
			labelSprite.SetSprite("rankingHard");
			Camera.main.SendMessage("GetScoreListMode", mode);
		}else if(mode == 1){
			mode = 2;
			buttonSprite.SetSprite("normalButton");
			button.buttonUpSprite = buttonSprite.CurrentSprite.name;
			button.buttonPressedSprite = buttonSprite.CurrentSprite.name;
			button.buttonDownSprite = buttonSprite.CurrentSprite.name;
			labelSprite.SetSprite("rankingExpert");
			Camera.main.SendMessage("GetScoreListMode", mode);
		}else if(mode == 2){
			mode = 0;
			buttonSprite.SetSprite("hardButton");
			button.buttonUpSprite = buttonSprite.CurrentSprite.name;
			button.buttonPressedSprite = buttonSprite.CurrentSprite.name;
			button.buttonDownSprite = buttonSprite.CurrentSprite.name;
			labelSprite.SetSprite("rankingNormal");
			Camera.main.SendMessage("GetScoreListMode", mode);
		}
		button.UpdateSpriteIds();
	}
}
