/*
 * Animates the sidekick sprite and its wire for the fever attack; a LineRenderer draws the wire
 * between them. OnStartFeverEffect shows both renderers and shoots the wire out. It then eases the
 * sprite back to its base until EndFever sets isEndFever. EndFever lowers both and hides them. The
 * base positions saved in Start are where both return at the end.
 */
using UnityEngine;
using System.Collections;

public class PlayerConnyController : MonoBehaviour {
	//自分のサブキャラ
	private tk2dSpriteAnimator anim;
	public Vector3 basepoint;
	public Vector3 wireBasepoint;
	public AudioClip attackSE;

	public GameObject wire;
	private LineRenderer liner;

	public Vector3 globalp;

	public bool isEndFever;
	// Use this for initialization
	void Start () {
		anim = GetComponent<tk2dSpriteAnimator>();
		liner = wire.GetComponent<LineRenderer>();
		basepoint = transform.localPosition;
		wireBasepoint = wire.transform.localPosition;
		anim.AnimationEventTriggered = HandledAnimationEvent;
	}

	IEnumerator OnStartFeverEffect(){
		renderer.enabled = true;
		wire.renderer.enabled = true;
		anim.Play("tame");
		transform.localPosition = basepoint + Vector3.left*200+Vector3.down*200;
		Vector3 wire_now = wire.transform.position;
		// Each step first puts the wire back at last frame's world position, so only the 3000
		// units per second step moves it. The loop stops once the wire is more than 700 units
		// right of the sprite.
		while(wire.transform.position.x < transform.position.x+700){
			wire.transform.position = wire_now;
			globalp = transform.TransformPoint(wireBasepoint);
			Vector3 wireGoalPosition = new Vector3(transform.position.x+800,globalp.y+100,wire.transform.position.z);
			wire.transform.position = Vector3.MoveTowards(wire.transform.position,wireGoalPosition,3000*Time.deltaTime);
			liner.SetPosition(0,transform.position);
			liner.SetPosition(1,wire.transform.position);

			wire_now = wire.transform.position;
			yield return 0;
		}
		while(!isEndFever){
			transform.localPosition = Vector3.MoveTowards(transform.localPosition,basepoint,600*Time.deltaTime);

			liner.SetPosition(0,transform.position);
			liner.SetPosition(1,wire.transform.position);
			yield return 0;
		}
		// Cleared so that the next fever's second loop waits again.
		isEndFever = false;
		yield return 0;//avoid gameObject deactivate!!!
	}

	public void OnFever(){
		anim.Play("specialAttack");
	}

	IEnumerator EndFever(){
		isEndFever = true;

		anim.Play("specialAttackAfter");

		Vector3 connyGoalPosition = new Vector3(transform.position.x,110,transform.position.z);
		Vector3 wireGoalPosition = new Vector3(transform.position.x,400,transform.position.z);
		Vector3 now = transform.position;

		// Loops until the sprite reaches y 120 or lower, short of its 110 goal, then snaps both
		// back to their local base points.
		while(transform.position.y > 120){
			transform.position = now;
			transform.position = Vector3.MoveTowards(transform.position,connyGoalPosition,400*Time.deltaTime);
			wire.transform.position = Vector3.MoveTowards(wire.transform.position,wireGoalPosition,1500*Time.deltaTime);
			liner.SetPosition(0,transform.position);
			liner.SetPosition(1,wire.transform.position);
			now = transform.position;
			yield return 0;
		}
		transform.localPosition = basepoint;
		wire.transform.localPosition = wireBasepoint;
		renderer.enabled = false;
		wire.renderer.enabled = false;
		yield return 0;
	}


	void HandledAnimationEvent (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo)
	{
		if(clip.name=="specialAttack"){
			tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNo);
			// Plays the slash sound on the specialAttack frame tagged kiru.
			if(frame.eventInfo=="kiru"){
				audio.PlayOneShot(attackSE);
			}
		}
	}
}
