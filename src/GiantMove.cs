using UnityEngine;

/// <summary>
/// The plain giants. A cut weak point downs the giant and scores it under its name; the giant is
/// removed once StageDestroy passes it, and in story mode one that passes it alive is counted.
/// </summary>
public class GiantMove : MonoBehaviour
{
		private GameManagerStory manager;
		public GameObject giantDestroy;
		public GameObject attackCollider;
		public GameObject scoreMng;
		public GameObject damageEffect;
		public GameObject weakPoint;
		bool isDeath;
		public AudioClip voiceSE;
		private tk2dSpriteAnimator anim;
		public int mode;

		void Awake ()
		{
				scoreMng = GameObject.Find ("ScoreNum");
				mode = PlayerPrefs.GetInt ("Mode");
				anim = GetComponent<tk2dSpriteAnimator> ();
				if (mode == 5) {
						manager = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<GameManagerStory> ();
				}
		}

		void Start ()
		{
				giantDestroy = GameObject.Find ("StageDestroy");
		}

		void Update ()
		{
				if (giantDestroy.transform.position.x > transform.position.x) {
						if (mode == 5 && !isDeath) {
								manager.StoryLiveDestroyGiantCount++;
								manager.checkGameStatus ();
						}
						Destroy (this.gameObject);
				}
		}

		void HitDamage ()
		{
				Down ();
				scoreMng.SendMessage ("ApplyScore", name);
		}

		void HitDamageFever ()
		{
				Down ();
				scoreMng.SendMessage ("ApplyScoreFever");
		}

		void Down ()
		{
				// The downed giant can neither hurt nor be hit again.
				attackCollider.collider.enabled = false;
				weakPoint.collider.enabled = false;
				damageEffect.SendMessage ("OnEmit");
				audio.PlayOneShot (voiceSE);
				anim.Play ("down");
				isDeath = true;
				rigidbody.velocity = Vector3.zero;
		}

		void Attack ()
		{
				anim.Play ("attack");
		}
}
