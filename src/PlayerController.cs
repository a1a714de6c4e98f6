/*
 * Drives the player through a side-scrolling run. A touch to the right of the player, landing on a
 * Wall or Enemy collider, fires one of two wires in turn. While a Move message holds, FixedUpdate
 * pulls the rigidbody toward the anchored wire. Fever runs as phases tracked by flags: StartFever
 * sets onStartFever, Update climbs to feaverStartHeight and calls OnStartFeverEffect, an OnFever
 * message starts a fixed-speed dash, and Update calls EndFever once feverTimer passes
 * maxFeverTime. Other objects are driven by SendMessage.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
	//スマホで動く
	//モード多数
	private Touch touch;
	/// <summary>
	/// The pull toward the wire is the offset times pow times fixedDeltaTime. A wire 200 units
	/// ahead, at fixedDeltaTime 0.02, gives 200 x 450 x 0.02 = 1800.
	/// </summary>
	public float pow = 450;
	private float pow2 = 200;
	private float speed = 50;
	/// <summary>
	/// Sets the fixed rightward velocity during fever. Awake doubles it to 2200 for Rivay.
	/// </summary>
	private float feverSpeed = 1100;
	private float maxDashSpeed = 450;
	private float maxArialspeed = 1000;

	public float feverTimer;
	/// <summary>
	/// Fever length in seconds. ExtendFever stretches it by winding feverTimer back.
	/// </summary>
	public float maxFeverTime = 3;
	private float invTimer;

	private bool onTouch = false;
	public bool onMove = false;
	public bool onFireFst = false;
	public bool onFireSec = false;
	public bool onAttack = false;
	public bool onDamage = false;
	public bool onInv = false;

	public bool isAttackPause = false;
	public bool onFever = false;
	public bool onHumanFeverEnd;

	public bool onStartFever;
	public bool onStartFeverEffect;

	private bool isPause;

	private bool onGround = false;
	private Vector3 pos;
	private Vector3 touchPos;
	private Vector3 oldPos;

	private GameObject wireFst;
	private GameObject wireSec;
	private GameObject myLife;
	private GameObject feverButton;
	private GameObject scoreMng;
	private GameObject damageEffect;

	public GameObject attackCollider;
	public GameObject specialAttack;
	public GameObject specialAttackCollider;
	public GameObject dashEffect;
	public GameObject wireEffect;
	public GameObject feverEffect;
	public GameObject endFeverEffect;
	public GameObject feverDashEffect;
	public GameObject feverAttackEffect;
	public GameObject MainCamera;
	public tk2dCamera MainCameraTk2d;
	public GameObject FeaverCamera;
	public tk2dCamera FeaverCameraTk2d;
	private tk2dBaseSprite damageSprite;

	public AudioClip getPotatoSE;
	public AudioClip wireFireSE;
	public AudioClip wireMoveSE;
	public AudioClip attackSE;

	/// <summary>
	/// Counts frames during the hit-stop. Time.timeScale is reset to 1 once it exceeds 5.
	/// </summary>
	private int counter = 0;
	private tk2dSpriteAnimator anim;
	private Vector3 vec;

	public bool charIsTitan;
	public string char_name;
	public float feaverStartHeight;
	public GameObject Conny;
	public GameObject rivayStartFever;
	public GameObject HanjiParts;

	public bool nowStoryMode;
	public GameObject GasObject;
	public AudioClip GasEmptySound;
	/// <summary>
	/// Reads the chosen character from PlayerPrefs "Char". "Elen" and "Ani" count as titans and
	/// start fever at height 290 instead of 435. "Rivay" gets double fever speed and 5 seconds of
	/// fever. Mode 5 turns on story mode, which adds gas use.
	/// </summary>
	void Awake(){
		anim = GetComponent<tk2dSpriteAnimator>();
		anim.AnimationEventTriggered = HandleAnimationEvent;

		char_name = PlayerPrefs.GetString("Char");
		charIsTitan = false;
		if(char_name=="Elen" || char_name=="Ani"){
			charIsTitan = true;
		}
		if(char_name=="Rivay"){
			feverSpeed*=2;
			maxFeverTime=5;
		}

		if(charIsTitan){
			feaverStartHeight = 290;
		}else{
			feaverStartHeight = 435;
		}
		if(PlayerPrefs.GetInt("Mode",0)==5){
			nowStoryMode = true;
		}
	}

	/// <summary>
	/// pos keeps the starting position; the floor clamp in Update and the fever placement in
	/// OnFever use it. Story mode also moves StageDestroy to x -1200.
	/// </summary>
	void Start () {
		pos = transform.position;
		wireFst = GameObject.Find("WireFst");
		wireSec = GameObject.Find( "WireSec" );
		myLife = GameObject.Find("Life");
		feverButton = GameObject.Find("FeverButton");
		scoreMng = GameObject.Find("ScoreNum");
		damageEffect = GameObject.Find("DamageEffect");
		MainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		MainCameraTk2d = MainCamera.GetComponent<tk2dCamera>();
		damageSprite = damageEffect.GetComponent<tk2dBaseSprite>();
		if(nowStoryMode){
			GasObject = GameObject.Find("Gas");
			GameObject.Find("StageDestroy").transform.position = new Vector3(-1200,0,-149);
		}
	}

	void Update () {
		if(!isPause){
			if(!onStartFever){
				if(!onStartFeverEffect){
					if(!onFever){
						// Only single-finger touches count. They must be right of the player, in
						// the Began phase, and not during an attack or damage.
						if(Input.touchCount==1){
							//fingerは指1～最大10
							touch = Input.touches[0];
							touchPos = Camera.main.ScreenToWorldPoint(touch.position);
							if(touchPos.x > transform.position.x){
								if(touch.phase == TouchPhase.Began && !onAttack && !onDamage){
									Ray ray = Camera.main.ScreenPointToRay(touch.position);
									RaycastHit hit;
									// A ray of up to 500 units must hit a Wall or Enemy tag for a
									// wire to fire.
									if( Physics.Raycast( ray.origin, ray.direction, out hit, 500f ) ){
										Debug.Log(hit.collider.name);
										if(hit.collider.tag == "Wall" || hit.collider.tag == "Enemy"){
											// In story mode, a gas count of zero blocks the shot
											// and plays the empty sound instead.
											if(nowStoryMode && GasObject.GetComponent<Gas>().gascount == 0){
												wireEffect.SendMessage("OnEmitGasEmpty");
												audio.PlayOneShot(GasEmptySound);
											}else{
												touchPos = Camera.main.ScreenToWorldPoint(touch.position);
												touchPos = new Vector3(touchPos.x,touchPos.y,0);
												// Speed is halved before the new anchor starts
												// pulling.
												rigidbody.velocity = rigidbody.velocity/2;
												//wireが引き合う仕組み。
												if(!onFireFst){
													audio.PlayOneShot(wireFireSE);
													wireFst.SendMessage("Fire",touchPos);
													wireSec.SendMessage("Come");
													onFireFst = true;
												}
												else if(onFireFst){
													audio.PlayOneShot(wireFireSE);
													wireSec.SendMessage("Fire",touchPos);
													wireFst.SendMessage("Come");
													onFireFst = false;
												}
												// Cleared so that Down may play glide again after a
												// human fever.
												onHumanFeverEnd = false;
												if(nowStoryMode){
													GasObject.SendMessage("useGas");
												}
											}
										}
										else if(hit.collider.tag == "GUI"){
										}
									}
								}
							}
						}
					}
					else{
						// feverTimer counts up only here, during fever.
						feverTimer += Time.deltaTime;
						if(feverTimer > maxFeverTime){
							EndFever();
						}
					}
				}
			}
			else{
				rigidbody.useGravity = false;
				rigidbody.velocity = Vector3.zero;
				onMove = false;
				// Climbs at 550 units per second to the start height, with the fall speed zeroed so
				// the physics does not pull it back; MoveTowards lands exactly on the target, so the
				// equality check further down does fire.
				transform.position = Vector3.MoveTowards(transform.position,new Vector3(transform.position.x,feaverStartHeight,pos.z),Time.deltaTime*550);
				if(transform.position.y == feaverStartHeight){
					feverEffect.SendMessage("OnEmit");
					onStartFever = false;
					OnStartFeverEffect();
				}
			}

			// Falling below y 90 puts the player back at the starting height and stops it.
			if(transform.position.y < 90){
				transform.position = new Vector3(transform.position.x,pos.y,pos.z);
				rigidbody.velocity = Vector3.zero;
			}

			if(isAttackPause){
				if(counter > 5){
					Time.timeScale = 1;
					isAttackPause = false;
					counter = 0;
				}
				counter++;
			}
			// Invulnerability lasts one second. The damage sprite's alpha is 1 minus invTimer over
			// that time.
			if(onInv){
				invTimer += Time.deltaTime;
				damageSprite.color = new Color(255f,255f,255f,1-invTimer);
				if(invTimer > 1){
					invTimer = 0;
					onInv = false;
					damageEffect.SendMessage("OffEmit");
					damageSprite.color = new Color(255f,255f,255f,1);

				}
			}
		}
	}
	void FixedUpdate () {
		if(!isPause){
			if(onStartFeverEffect){
				rigidbody.useGravity = false;
				// Holds the player at the fever start height while the start effect plays.
				transform.position = new Vector3(transform.position.x,feaverStartHeight,transform.position.z);
			}
			if(!onFever){
				// Pulls toward whichever wire is the anchor, with gravity off.
				if(onMove){	//移動中
					oldPos = transform.position;
					if(onFireFst){
						rigidbody.AddForce((wireFst.transform.position - oldPos)*pow*Time.fixedDeltaTime);
						rigidbody.useGravity = false;
					}else{
						rigidbody.AddForce((wireSec.transform.position - oldPos)*pow*Time.fixedDeltaTime);
						rigidbody.useGravity = false;
					}
				}
				else if(onDamage){	//クリーンヒット
					rigidbody.useGravity = true;
					rigidbody.AddForce(Vector3.down*pow2,ForceMode.Impulse);
					if(!onFireFst){
						wireSec.SendMessage("Come");
						onFireFst = true;
					}
					else if(onFireFst){
						wireFst.SendMessage("Come");
						onFireFst = false;
					}
				}
				else if(!onStartFever && !onStartFeverEffect) {
					rigidbody.useGravity = true;
					if(!onGround){
						rigidbody.velocity = new Vector3(
							Mathf.Clamp(rigidbody.velocity.x,100,maxArialspeed),
							Mathf.Clamp(rigidbody.velocity.y,-800,maxArialspeed),
							0);
					}else{
						rigidbody.velocity = new Vector3(
							Mathf.Clamp(rigidbody.velocity.x,100,maxDashSpeed),
							Mathf.Clamp(rigidbody.velocity.y,-800,maxArialspeed),
							0);
					}
				}
			}else {
				rigidbody.useGravity = false;
				rigidbody.velocity = Vector3.right*feverSpeed;
			}
		}
	}


	void Move(){
		// A wire that takes hold after a hit leaves the player falling.
		onMove = !onDamage;
		// The wire animation and gas are skipped during the attack clip or damage.
		if(!anim.IsPlaying("Attack") && !onDamage){
			anim.Play("wireMove");
			wireEffect.SendMessage("OnEmitGas");
		}
	}

	void Down(){
		onMove = false;
		wireEffect.SendMessage("OffEmit");
		if(!anim.IsPlaying("Attack") && !onDamage && !onHumanFeverEnd){
			anim.Play("glide");
		}
	}

	/// <summary>
	/// Ignored while onStartFever or onFever is set. It releases the current wire, starts the climb
	/// by setting onStartFever and tells the fever button.
	/// </summary>
	void StartFever(){
		if(!onStartFever && !onFever){
			if(!onFireFst){
				wireSec.SendMessage("Come");
				onFireFst = true;
			}
			else if(onFireFst){
				wireFst.SendMessage("Come");
				onFireFst = false;
			}
			if(charIsTitan){
				StartFeverTitan();
			}else{
				StartFeverHuman();
			}
			onStartFever = true;
			feverButton.SendMessage("OnFever");
		}
	}

	void StartFeverHuman(){
	}

	void StartFeverTitan(){
		anim.Play("wireMove");
	}
	/// <summary>
	/// Titans only set the flag. Humans fire the next wire at Vector3.zero, mark it with
	/// HumanFeaver and play tame. Jean and Hanji also start their helper objects.
	/// </summary>
	void OnStartFeverEffect(){
		onStartFeverEffect = true;
		if(charIsTitan){

		}else{
			if(!onFireFst){
				wireFst.SendMessage("HumanFeaver",true);
				wireSec.SendMessage("HumanFeaver",false);
				wireFst.SendMessage("Fire",Vector3.zero);
				onFireFst = true;
			}
			else if(onFireFst){
				wireFst.SendMessage("HumanFeaver",false);
				wireSec.SendMessage("HumanFeaver",true);
				wireSec.SendMessage("Fire",Vector3.zero);
				onFireFst = false;
			}
			anim.Play("tame");
			if(char_name=="Jean"){
				Conny.SendMessage("OnStartFeverEffect");
			}
			if(char_name=="Hanji"){
				HanjiParts.SendMessage("OnStartFeverEffect");
			}
		}
	}

	/// <summary>
	/// Hides the player sprite and swaps to the special attack collider. It tells every
	/// Stage-tagged object IsFever, and the first one found OnFever. The player moves 100 units
	/// right at fever height.
	/// </summary>
	void OnFever(){
		if(!onFever){
			onStartFeverEffect = false;
			renderer.enabled = false;
			if(charIsTitan){
				FeverTitan();
			}else{
				FeverHuman();
			}
			onFever = true;
			specialAttack.SendMessage("OnEmit");
			scoreMng.SendMessage("OnFever");
			specialAttackCollider.collider.enabled = true;
			attackCollider.collider.enabled = false;
			GameObject[] gos = GameObject.FindGameObjectsWithTag("Stage");
			foreach( GameObject go in gos ){
				go.SendMessage("IsFever");
			}
			GameObject.FindGameObjectWithTag("Stage").SendMessage("OnFever");
			transform.position = new Vector3(transform.position.x + 100, feaverStartHeight,pos.z);
			// The wires are sent "Update" so they move with the player now.
			wireFst.SendMessage("Update");
			wireSec.SendMessage("Update");
		}
	}

	void FeverHuman(){
		if(nowStoryMode){
			MainCamera.SendMessage("FeverHumanStart");
		}
		FeaverCamera.camera.enabled = true;
		onAttack = false;
		if(char_name=="Jean"){
			Conny.SendMessage("OnFever");
		}
		if(char_name=="Hanji"){
			HanjiParts.SendMessage("OnFever");
		}
	}

	void FeverTitan(){
		feverDashEffect.SendMessage("OnEmit");
		feverAttackEffect.SendMessage("OnEmit");
	}


	/// <summary>
	/// Undoes OnFever. feverTimer goes back to 0, so the next fever gets the full maxFeverTime.
	/// </summary>
	void EndFever(){
		if(charIsTitan){
			EndFeverTitan();
		}
		else{
			EndFeverHuman();
		}
		onFever = false;
		transform.renderer.enabled = true;
		specialAttack.SendMessage("OffEmit");
		specialAttackCollider.collider.enabled = false;
		feverTimer = 0f;
		GameObject.FindGameObjectWithTag("Stage").SendMessage("EndFever");
		feverButton.SendMessage("EndFever");
		wireFst.SendMessage("Update");
		wireSec.SendMessage("Update");
	}
	void EndFeverHuman(){
		wireFst.SendMessage("EndHumanFeaver");
		wireSec.SendMessage("EndHumanFeaver");
		if(!onFireFst){
			wireSec.SendMessage("Come");
			onFireFst = true;
		}
		else if(onFireFst){
			wireFst.SendMessage("Come");
			onFireFst = false;
		}
		if(nowStoryMode){
			MainCamera.SendMessage("EndFeverHuman");
		}
		FeaverCamera.camera.enabled = false;
		anim.Play("specialAttackAfter");
		// Keeps Down from replacing specialAttackAfter with glide until the next wire is fired.
		onHumanFeverEnd = true;
		if(char_name=="Jean"){
			Conny.SendMessage("EndFever");
		}
		if(char_name=="Hanji"){
			HanjiParts.SendMessage("EndFever");
		}
	}
	void EndFeverTitan(){
		endFeverEffect.SendMessage("OnEmit");
		feverDashEffect.SendMessage("OffEmit");
		feverAttackEffect.SendMessage("OffEmit");
	}

	/// <summary>
	/// Answers a stage's query, and passes IsFever back only while onFever is set.
	/// </summary>
	void IsFever(GameObject stage){
		if(onFever){
			stage.SendMessage("IsFever");
		}
	}

	/// <summary>
	/// Each call takes five frames' worth of time off the timer. At 60 frames per second that is
	/// about 0.083 seconds.
	/// </summary>
	void ExtendFever(){
		feverTimer -= Time.deltaTime*5;
	}

	void LifeGain(){
		myLife.SendMessage("LifeGain");
		audio.PlayOneShot(getPotatoSE);
	}

	void GasGain(){
		GasObject.SendMessage("chargeGass");
		audio.PlayOneShot(getPotatoSE);
	}

	void PauseGame(){
		isPause = true;
	}

	void ResumeGame(){
		isPause = false;
	}

	/// <summary>
	/// Hitting a WeakPoint freezes time for the hit-stop, halves speed and plays Attack. Update
	/// then counts frames to end the freeze, since deltaTime is zero.
	/// </summary>
	void OnTriggerEnter(Collider c){
		if(c.name == "WeakPoint" && !onAttack && !onFever && !onDamage){
			Time.timeScale = 0;
			isAttackPause = true;
			vec = rigidbody.velocity;
			rigidbody.velocity = vec/2;
			wireEffect.SendMessage("OffEmit");
			anim.Stop();
			anim.Play("Attack");
			onAttack = true;
			audio.PlayOneShot(attackSE);
		}
		else if(c.collider.name == "EnemyAttack" && !onInv && !onFever && !onStartFever && !onStartFeverEffect){
			anim.Play("damage");
			onDamage = true;
			onMove = false;
			rigidbody.useGravity = true;
			damageEffect.SendMessage("OnEmit");
			myLife.SendMessage("ApplyDamage");
			onInv = true;
		}
	}

	void OnTriggerExit(Collider c){
	}


	/// <summary>
	/// The first ground contact after a hit only clears onDamage. After that, each contact frame
	/// adds speed to x velocity, and FixedUpdate caps it at 450.
	/// </summary>
	void OnCollisionStay(Collision c){
		if(c.collider.tag == "Ground"){
			if(onDamage){
				onDamage = false;
			}else{
				onGround = true;
				rigidbody.velocity += Vector3.right * speed;
				anim.Play("dash");
				dashEffect.SendMessage("OnEmit");
				onAttack = false;
			}
		}
	}

	void OnCollisionExit(Collision c){
		if(c.collider.tag == "Ground"){
			onGround = false;
			dashEffect.SendMessage("OffEmit");
		}
	}

	void HandleAnimationEvent (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo)
	{
		// In the Attack clip, frames 1 and 12 open and close the hit collider, and frame 15 ends
		// the attack.
		if(clip.name == "Attack"){
			if(frameNo == 1){
				attackCollider.collider.enabled = true;
			}
			else if(frameNo == 12){
				attackCollider.collider.enabled = false;
			}else if(frameNo == 15){
				onAttack = false;
			}
		}
		// Rivay's tame frame tagged RivayFlySordStart turns on the flying-sword object.
		if(char_name=="Rivay" && clip.name=="tame"){
			tk2dSpriteAnimationFrame frame = clip.GetFrame(frameNo);
			if(frame.eventInfo=="RivayFlySordStart"){
				rivayStartFever.SetActive(true);
				rivayStartFever.SendMessage("FeaverStart");
			}
		}
	}
}
