/*
 * Drives a jumping giant in the story stage. Frame events in the walk animation launch jumps and
 * open or close the weak-point window. FixedUpdate brings each jump back down to the starting
 * height, and HitDamage ends the giant and reports the score to GameManagerStory. It is destroyed
 * once StageDestroy passes it, which in mode 5 also counts toward StoryDestroyGiant5Count.
 */
using UnityEngine;

public class MutantGiant2Move : MonoBehaviour
{
		private GameManagerStory manager;
		public GameObject giantDestroy;
		public GameObject attackCollider;
		public GameObject scoreMng;
		public GameObject damageEffect;
		public GameObject weakPoint;
		private Vector3 giantDestroyPos;
		bool isDeath;
		bool isAttack;
		public AudioClip downSE;
		public AudioClip voiceSE;

		private float speed = 1500;
		private float forwardSpeed = 800;
		public Vector3 defaultPosition;
		public int mode;

		public string move_stat = "stay";
		//jump:上昇 stay:待機
		public string attack_stat = "can";
		private tk2dSpriteAnimator anim;


		public Vector3 verocity;
	
		void Awake ()
		{
				scoreMng = GameObject.Find ("ScoreNum");
				anim = GetComponent<tk2dSpriteAnimator> ();
				anim.AnimationEventTriggered = HandleAnimationEvent;
				defaultPosition = transform.position;
				mode = PlayerPrefs.GetInt ("Mode");
				manager = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<GameManagerStory> ();
		}
	
		void Start ()
		{
				giantDestroy = GameObject.Find ("StageDestroy");
				giantDestroyPos = giantDestroy.transform.position;
		}
	
		void Update ()
		{
				giantDestroyPos = giantDestroy.transform.position;
				if (giantDestroyPos.x > transform.position.x) {
						if (mode == 5) {
								manager.StoryDestroyGiant5Count++;
								manager.checkGameStatus ();
						}
						Destroy (this.gameObject);
				}
				// Restarts the walk loop whenever neither walk nor attack is playing, except after
				// death, so the down animation stays.
				if (!isDeath && !anim.IsPlaying ("attack") && !anim.IsPlaying ("walk")) {
						anim.Play ("walk");
				}
		}
	
		void FixedUpdate ()
		{
				if (isDeath) {
						return;
				}
				verocity = rigidbody.velocity;
				if (move_stat == "jump") {
						// Adds 50 units of downward velocity each physics step, so a 1500 upward
						// launch peaks after about 30 steps.
						rigidbody.AddForce (Vector3.down * 50, ForceMode.VelocityChange);
				}
		
				// Dropping below the start height clamps y, clears velocity and resets to stay,
				// which allows the next jump.
				if (defaultPosition.y > transform.position.y) {
						move_stat = "stay";
						transform.position = new Vector3 (transform.position.x, defaultPosition.y, transform.position.z);
						rigidbody.velocity = Vector3.zero;
				}
		}
	
		void HitDamage ()
		{
				attackCollider.collider.enabled = false;
				weakPoint.collider.enabled = false;
				damageEffect.SendMessage ("OnEmit");
				audio.PlayOneShot (voiceSE);
				anim.Play ("down");
				isDeath = true;
				rigidbody.velocity = Vector3.zero;
				scoreMng.SendMessage ("ApplyScore", name);
				manager.StoryScoreGiant5 += 1;
				manager.checkGameStatus ();
		}
	
		void HandleAnimationEvent (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo)
		{
				if (clip.name == "walk") {
						tk2dSpriteAnimationFrame frame = clip.GetFrame (frameNo);
						if (frame.eventInfo == "jump") {
								// Only jumps from the stay state, so a jump event in mid-air is
								// ignored.
								if (move_stat == "stay") {
										Debug.Log ("jump");
										rigidbody.AddForce (Vector3.right * forwardSpeed + Vector3.up * speed, ForceMode.VelocityChange);
			
										move_stat = "jump";
								}
						} else if (frame.eventInfo == "canhit_start") {
								// Between canhit_start and canhit_end the weak point can be hit
								// while the attack collider is off; the end event swaps them back.
								attackCollider.collider.enabled = false;
								weakPoint.collider.enabled = true;
						} else if (frame.eventInfo == "canhit_end") {
								attackCollider.collider.enabled = true;
								weakPoint.collider.enabled = false;
						} else if (frame.eventInfo == "down") {
								Debug.Log ("down");
						}
				} else if (clip.name == "down") {
						if (frameNo == 2) {
								audio.PlayOneShot (downSE);
						}
				}
		}
}
