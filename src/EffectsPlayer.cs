/*
 * Drives an effect sprite that starts hidden. Each On method shows the renderer and plays a clip,
 * and OffEmit hides the renderer and stops the animation. The animation event handler plays
 * attackSE on the frame tagged "kiru" in the "specialAttack" clip.
 */
using UnityEngine;

public class EffectsPlayer : MonoBehaviour {
	private tk2dSpriteAnimator anim;
	public AudioClip attackSE;

	void Awake(){
		anim = GetComponent<tk2dSpriteAnimator>();
		// Assigning the delegate, rather than adding to it, replaces any handler already
		// registered on the animator.
		anim.AnimationEventTriggered = HandledAnimationEvent;
	}

	void Start () {
		renderer.enabled = false;
	}

	void OnEmitGasEmpty(){
		renderer.enabled = true;
		anim.Play("gasEmpty");
	}
	
	void OnEmitGas(){
		renderer.enabled = true;
		anim.Play("gass");
		// The AudioSource is optional for these emits.
		if(audio){
			audio.Play();
		}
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
		if (clip.name == "specialAttack") {
			tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNo);
			if(frame.eventInfo == "kiru"){
				audio.PlayOneShot(attackSE);
			}
		}
	}
}
