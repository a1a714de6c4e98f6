/*
 * Runs a giant rightward at a constant 800 units per second until it is hit. It is removed once it
 * is more than 3000 units behind StageDestroy or more than 4000 units ahead of the player, and in
 * mode 5 either removal counts toward StoryDestroyGiant6Count. HitDamage stops it, plays the down
 * animation and adds to StoryScoreGiant6.
 */
using UnityEngine;

public class MutantGiant3Move : MonoBehaviour
{
		private GameManagerStory manager;
		public GameObject giantDestroy;
		public GameObject scoreMng;
		public GameObject damageEffect;
		public GameObject weakPoint;
		public GameObject player;
		bool isDeath;
		bool isAttack;
		public AudioClip downSE;
		public AudioClip voiceSE;
		private Vector3 giantDestroyPos;
		private  tk2dSpriteAnimator anim;
		private float nigerareta = 4000.0f;

		private float speed = 800;
		public int mode;

		void Awake ()
		{
				scoreMng = GameObject.Find ("ScoreNum");
				mode = PlayerPrefs.GetInt ("Mode");
				anim = GetComponent<tk2dSpriteAnimator> ();
				manager = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<GameManagerStory> ();
		}
	
		void Start ()
		{
				giantDestroy = GameObject.Find ("StageDestroy");
				giantDestroyPos = giantDestroy.transform.position;
				player = GameObject.FindGameObjectWithTag ("Player");
		}
	
		void Update ()
		{

				giantDestroyPos = giantDestroy.transform.position;
				if (giantDestroyPos.x - 3000 > transform.position.x) {
						if (mode == 5) {
								manager.StoryDestroyGiant6Count += 1;
								manager.checkGameStatus ();
						}
						Destroy (this.gameObject);
				}
				if (player.transform.position.x + nigerareta < transform.position.x) {
						if (mode == 5) {
								manager.StoryDestroyGiant6Count += 1;
								manager.checkGameStatus ();
						}
						Destroy (this.gameObject);
				}
		}
	
		void FixedUpdate ()
		{
				if (isDeath) {
						return;
				}
				// Velocity is set, not added, every physics step, so any change from collisions is
				// overwritten on the next step.
				rigidbody.velocity = Vector3.right * speed;
		}
	
		void HitDamage ()
		{
				weakPoint.collider.enabled = false;
				damageEffect.SendMessage ("OnEmit");
				audio.PlayOneShot (voiceSE);
				anim.Play ("down");
				// isDeath stops the velocity override in FixedUpdate, leaving the zero velocity
				// set below.
				isDeath = true;
				rigidbody.velocity = Vector3.zero;
				scoreMng.SendMessage ("ApplyScore", name);
				manager.StoryScoreGiant6++;
				manager.checkGameStatus ();
		}
}
