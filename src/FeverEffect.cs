/*
 * Plays the fever transition animation. When the "change" clip reaches the frame tagged
 * "FeverChangeEffectStop", the effect hides and sends OnFever to player. The "endChange" clip
 * hides the effect on its frame 4.
 */
using UnityEngine;

public class FeverEffect : MonoBehaviour {
	private tk2dSpriteAnimator anim;
	public GameObject player;

	void Awake(){
		anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationEventTriggered = HandledAnimationEvent;
	}

	void Start () {
		renderer.enabled = false;
	}

	void OnEmit(){
		renderer.enabled = true;
		anim.Play();
		if(audio){
			audio.Play();
		}
	}
	
	void OffEmit(){
		renderer.enabled = false;
		anim.Stop();
	}
	void HandledAnimationEvent(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo){
		if (clip.name == "change") {
			tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNo);
			if(frame.eventInfo == "FeverChangeEffectStop"){
				OffEmit();
				player.SendMessage("OnFever");
			}
		} else if (clip.name == "endChange" && frameNo == 4) {
			OffEmit();
		}
	}
}
