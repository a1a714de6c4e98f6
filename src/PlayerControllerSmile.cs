/*
 * Drives the player character from touch input and physics, switching between wire swinging and a
 * timed fever mode. Update turns a touch on a Wall or Enemy right of the player into a shot from
 * one of two wire objects in turn, and FixedUpdate pulls the body toward the wire last fired while
 * onMove is set. Fever runs in flagged stages: StartFever sets onStartFever, Update lifts the body
 * to feaverStartHeight and calls OnStartFeverEffect, an OnFever message starts the dash, and
 * Update calls EndFever after three seconds. Objects found by name or tag in Start are driven
 * through SendMessage.
 */
using UnityEngine;
public class PlayerControllerSmile : MonoBehaviour {

Touch touch;
					public float pow = 450f;
					float pow2 = 200f;
					float speed = 50f;
/// <summary>
/// Seconds into the current fever; Update ends fever once this passes 3, and ExtendFever pushes it
/// back down.
/// </summary>
public	float feverTimer;
					float invTimer;
					float feverSpeed = 1100f;
					float maxDashSpeed = 450f;
					float maxArialspeed = 1000f;
					bool onTouch;
public bool onMove;
/// <summary>
/// True when wireFst was fired last and is the wire FixedUpdate pulls toward; each hit shot flips
/// it, as do the recalls in StartFever, damage, OnStartFeverEffect and EndFeverHuman.
/// </summary>
public bool onFireFst;
public bool onFireSec;
public bool onAttack;
public bool onDamage;
public bool onInv;
public bool isAttackPause;
public bool onFever;
/// <summary>
/// Set when a human fever ends so Down keeps the after-attack animation instead of glide; the next
/// wire shot that hits clears it.
/// </summary>
public bool onHumanFeverEnd;
public bool onStartFever;
public bool onStartFeverEffect;
					bool isPause;
					bool onGround;
					Vector3 pos;
					Vector3 touchPos;
					Vector3 oldPos;
					GameObject wireFst;
					GameObject wireSec;
					GameObject myLife;
					GameObject feverButton;
					GameObject scoreMng;
					GameObject damageEffect;
public    GameObject attackCollider;
public    GameObject specialAttack;
public    GameObject specialAttackCollider;
public    GameObject dashEffect;
public    GameObject wireEffect;
public    GameObject feverEffect;
public    GameObject endFeverEffect;
public    GameObject feverDashEffect;
public    GameObject feverAttackEffect;
public    GameObject MainCamera;
public tk2dCamera MainCameraTk2d;
public    GameObject FeaverCamera;
public tk2dCamera FeaverCameraTk2d;
					tk2dBaseSprite damageSprite;
					
public    AudioClip getPotatoSE;
public    AudioClip wireFireSE;
public	  AudioClip wireMoveSE;
public    AudioClip attackSE;
 	
				 	int counter;
	   			 	tk2dSpriteAnimator anim;
				 	Vector3 vec;
public			 	bool charIsTitan;
public		 	    string char_name;
					

					/// <summary>
					/// Reads the chosen character from the "Char" preference; two names count as
					/// titans, which start fever lower (290) than the others (435) and take the
					/// titan branches of the fever methods.
					/// </summary>
					void Awake(){
						anim = GetComponent<tk2dSpriteAnimator> ();
						anim.AnimationEventTriggered = HandleAnimationEvent;
						char_name = PlayerPrefs.GetString("Char");
					
						charIsTitan = false;
						if(char_name == "Elen" || char_name == "Ani"){
							charIsTitan = true;
						}
						
						if(charIsTitan){
						feaverStartHeight = 290f;
						}else{
						feaverStartHeight = 435f;
						}
					}
public		 	    float feaverStartHeight;
    				void Start () {
						// pos keeps the start position: its y is where the body is put back after
						// falling below 90, and its z is the depth held during fever.
						pos = transform.position;
						wireFst = GameObject.Find ("WireFst");
						wireSec = GameObject.Find ("WireSec");
						myLife = GameObject.Find ("Life");
						feverButton = GameObject.Find ("FeverButton");
						scoreMng = GameObject.Find("ScoreNum");
						damageEffect = GameObject.Find ("DamageEffect");
						MainCamera = GameObject.FindGameObjectWithTag ("MainCamera");
						MainCameraTk2d = MainCamera.GetComponent<tk2dCamera>();
						damageSprite = damageEffect.GetComponent<tk2dBaseSprite> ();
						// This object's own Update and FixedUpdate do nothing while isPause is
						// set, and only a ResumeGame message clears it.
						MainCamera.SendMessage("PauseGame");
					}
	
    				void Update () {
						if (!isPause) {
							
							if (!onStartFever) {
							if (!onStartFeverEffect) {

								if (!onFever) {
				
				
									// Only a single touch is handled, and only in the frame it
									// begins, to the right of the player and outside an attack or
									// damage.
									if (Input.touchCount == 1) {
										touch = Input.touches [0];
					
										touchPos = Camera.main.ScreenToWorldPoint (touch.position);

										if (touchPos.x > transform.position.x && touch.phase == TouchPhase.Began && !onAttack && !onDamage) {
				
											Ray ray = Camera.main.ScreenPointToRay (touch.position);
											RaycastHit hit;
				
							
											// Only a hit within 500 units on a Wall or Enemy tag
											// fires a wire; other hits, including GUI, do nothing.
											if (Physics.Raycast(ray.origin, ray.direction, out hit, 500)) {
												Debug.Log (hit.collider.name);
												if (hit.collider.tag == "Wall" || hit.collider.tag == "Enemy") {
					
													touchPos = Camera.main.ScreenToWorldPoint (touch.position);
													touchPos = new Vector3 (touchPos.x, touchPos.y, 0);
													
							   						// Halving the velocity on each shot softens the
							   						// change of direction before the new wire starts
							   						// pulling.
							   						rigidbody.velocity = rigidbody.velocity / 2;
							
													// The wire not fired last shoots at the touch point
													// and the other is called back, so the two take
													// turns and the new shot becomes the pull target in
													// FixedUpdate.
													if (!onFireFst) {
														audio.PlayOneShot (wireFireSE);
														wireFst.SendMessage ("Fire", touchPos);
														wireSec.SendMessage ("Come");
														onFireFst = true;
													} else if (onFireFst) {
														audio.PlayOneShot (wireFireSE);
														wireSec.SendMessage ("Fire", touchPos);
														wireFst.SendMessage ("Come");
														onFireFst = false;
													}
													onHumanFeverEnd = false;
												}else if(hit.collider.tag == "GUI"){
												
												}
											}
										}
					
									}  
								} else {
									// Fever lasts 3 seconds of play time plus whatever ExtendFever
									// has subtracted from the timer.
									feverTimer += Time.deltaTime;
									if (feverTimer > 3) {
										EndFever ();
									}
					
								}
							}
							}else{
							
								// Rising stage of fever start: gravity and motion stop and the
								// body climbs straight up at 550 units a second; MoveTowards lands
								// exactly on its target, so the equality test below succeeds on
								// arrival.
								rigidbody.useGravity = false;
								rigidbody.velocity = Vector3.zero;
								onMove = false;
								
								transform.position = Vector3.MoveTowards (transform.position, new Vector3 (transform.position.x, feaverStartHeight, pos.z), Time.deltaTime * 550f);
								
								if(transform.position.y == feaverStartHeight){
									feverEffect.SendMessage("OnEmit");
									onStartFever = false;
									OnStartFeverEffect();
								}
							}
							
							// A body below y 90 is put back at the start height with its velocity
							// cleared.
							if (transform.position.y < 90f) {
								transform.position = new Vector3(transform.position.x, pos.y, pos.z);
								rigidbody.velocity = Vector3.zero;
							}
							
							// counter counts Update frames from the attack hit; on the frame it
							// reaches 6, the seventh, the time scale returns to 1 and the pause
							// ends.
							if (isAttackPause) {
								if(counter > 5){
									Time.timeScale = 1f;
									isAttackPause = false;
									counter = 0;
								}
								counter++;
							}
				
							// Invincibility after damage lasts one second: the damage sprite's
							// alpha falls as 1 - invTimer, e.g. 0.75 after 0.25 s, then the effect
							// stops and alpha returns to 1.
							if (onInv) {
								invTimer += Time.deltaTime;
							
								damageSprite.color = new Color (255, 255, 255, 1 - invTimer);
							
								if (invTimer > 1) {
									invTimer = 0;
									onInv= false;
									damageEffect.SendMessage ("OffEmit");
									damageSprite.color = new Color (255, 255, 255, 1);
								}
							}
						}
					}
    				void FixedUpdate () {
						if (!isPause) {
							// While the fever start effect plays, y is held at feaverStartHeight
							// each physics step.
							if(onStartFeverEffect){
								rigidbody.useGravity = false;
								transform.position = new Vector3 (transform.position.x, feaverStartHeight, transform.position.z);
							}
							if (!onFever) {
				
				
								// The pull grows with distance: a wire 100 units away, pow 450 and
								// a 0.02 s step give a force of 900 in that step.
								if (onMove) {
									oldPos = transform.position;
									if (onFireFst) {
									rigidbody.AddForce ((wireFst.transform.position - oldPos) * pow * Time.fixedDeltaTime);
										rigidbody.useGravity = false;
										
									} else {
									rigidbody.AddForce ((wireSec.transform.position - oldPos) * pow * Time.fixedDeltaTime);
										rigidbody.useGravity = false;
									}
				
								} else if (onDamage) {
									// While damaged, each physics step pushes down with an impulse
									// of pow2 and recalls the last-fired wire, flipping onFireFst.
									rigidbody.useGravity = true;
									rigidbody.AddForce (Vector3.down * pow2, ForceMode.Impulse);
									if (!onFireFst) {
										wireSec.SendMessage ("Come");
										onFireFst = true;
									} else if (onFireFst) {
										wireFst.SendMessage ("Come");
										onFireFst = false;
									}
								} else if (!onStartFever && !onStartFeverEffect) {
									// Free flight: x speed stays between 100 and 1000 in the air
									// but is capped at 450 on the ground, y between -800 and 1000;
									// an x of 1200 becomes 1000 airborne and 450 grounded, and z
									// is zeroed.
									rigidbody.useGravity = true;
									if (!onGround) {
									rigidbody.velocity = new Vector3 (Mathf.Clamp (rigidbody.velocity.x, 100f, maxArialspeed), Mathf.Clamp (rigidbody.velocity.y, -800f, maxArialspeed), 0);

									} else {
									rigidbody.velocity = new Vector3 (Mathf.Clamp (rigidbody.velocity.x, 100f, maxDashSpeed), Mathf.Clamp (rigidbody.velocity.y, -800f, maxArialspeed), 0);
									}
								}
							} else {
								// The fever dash ignores wires and gravity and moves right at a
								// fixed 1100.
								rigidbody.useGravity = false;
								rigidbody.velocity = Vector3.right * feverSpeed;
							}
						}
					}
					/// <summary>
					/// The wire animation and effect are skipped while Attack plays or damage is
					/// active, so those are not cut off.
					/// </summary>
					void Move () {
						onMove = true;
						if (!anim.IsPlaying ("Attack") && !onDamage) {
							anim.Play ("wireMove");
							wireEffect.SendMessage("OnEmit");
						}
					}
					/// <summary>
					/// Glide is not played during an attack, during damage, or right after a human
					/// fever.
					/// </summary>
					void Down () {
						onMove = false;
						wireEffect.SendMessage("OffEmit");
                        if (!anim.IsPlaying("Attack") && !onDamage && !onHumanFeverEnd)
                        {
                            anim.Play("glide");
                        }
                    }
	
					/// <summary>
					/// Ignored while a fever is starting or running. Recalls the last-fired wire,
					/// runs the type-specific start, then raises onStartFever so Update begins the
					/// climb, and tells the fever button.
					/// </summary>
					void StartFever(){
                        if(!onStartFever && !onFever){
                            if (!onFireFst)
                            {
                                wireSec.SendMessage("Come");
                                onFireFst = true;
                            }
                            else if (onFireFst)
                            {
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
			/// Reached from Update once the climb arrives. For non-titans it marks one wire for the
			/// human fever, fires it at the origin and flips onFireFst, and for Jean forwards the
			/// message to Conny; titans only set the flag.
			/// </summary>
			void OnStartFeverEffect(){
			onStartFeverEffect = true;
			   if(charIsTitan){
			   }else{
			   
			   if(!onFireFst){
			   	wireFst.SendMessage("HumanFeaver", true);
			   	wireSec.SendMessage("HumanFeaver", false);
			   	wireFst.SendMessage("Fire", Vector3.zero);
			   	onFireFst = true;
			    }else if(onFireFst){
			   	wireFst.SendMessage("HumanFeaver", false);
			   	wireSec.SendMessage("HumanFeaver", true);
			   	wireSec.SendMessage("Fire", Vector3.zero);
			    onFireFst = false;
			    }
			    anim.Play("tame");
			    if(char_name == "Jean"){
			     Conny.SendMessage("OnStartFeverEffect"); //ジャンの場合
			    }
			   
			   }
			    }
				
					/// <summary>
					/// Repeat messages during fever are ignored. Hides the player sprite, swaps the
					/// normal attack collider for the special one, sends IsFever to every
					/// Stage-tagged object and OnFever to one, then jumps 100 units right at fever
					/// height and sends Update to both wires.
					/// </summary>
					void OnFever () {
						if (!onFever) {
						onStartFeverEffect = false;
						renderer.enabled = false;
									if(charIsTitan){
									FeverTitan();
									}else{
									FeverHuman();
									}
                                    onFever = true;
		                            specialAttack.SendMessage ("OnEmit");
									scoreMng.SendMessage("OnFever");
									specialAttackCollider.collider.enabled = true;
									attackCollider.collider.enabled = false;
									
							GameObject[] stage = GameObject.FindGameObjectsWithTag("Stage");
							foreach(GameObject g in stage){
							g.SendMessage("IsFever");
							}
	  						GameObject.FindGameObjectWithTag("Stage").SendMessage("OnFever");
							transform.position = new Vector3 (transform.position.x + 100,feaverStartHeight,pos.z);
							wireFst.SendMessage("Update");
							wireSec.SendMessage ("Update");
							}
					}
					void FeverHuman () {
						FeaverCamera.camera.enabled = true;
						onAttack = false;
						if(char_name == "Jean"){
						Conny.SendMessage("OnFever");
						}
					}

public  GameObject Conny;	
		
					void FeverTitan(){
							feverDashEffect.SendMessage ("OnEmit");
							feverAttackEffect.SendMessage("OnEmit");
					}
					/// <summary>
					/// Undoes OnFever: shows the sprite, stops the special attack and its collider,
					/// resets feverTimer for the next fever and notifies the stage, fever button
					/// and wires; the normal attack collider is next enabled by
					/// HandleAnimationEvent.
					/// </summary>
					void EndFever () {
						if(charIsTitan){
						EndFeverTitan();
						}else{
						EndFeverHuman();

						}
						onFever = false;
						transform.renderer.enabled = true;
					   	specialAttack.SendMessage ("OffEmit");
					   	specialAttackCollider.collider.enabled = false;
					    feverTimer = 0;
					    GameObject.FindGameObjectWithTag("Stage").SendMessage("EndFever");
					    feverButton.SendMessage("EndFever");
					    wireFst.SendMessage("Update");
						wireSec.SendMessage ("Update");
					}
					/// <summary>
					/// Clears the human fever mark on both wires, recalls the last-fired wire,
					/// turns the fever camera off and plays the after-attack animation, which
					/// onHumanFeverEnd protects from Down.
					/// </summary>
					void EndFeverHuman () {
				   	wireFst.SendMessage("EndHumanFeaver");
				   	wireSec.SendMessage("EndHumanFeaver");
				   	if(!onFireFst){
				   	wireSec.SendMessage("Come");
				   	onFireFst = true;
				    }else if(onFireFst){
				    wireFst.SendMessage("Come");
				    onFireFst = false;
				    }
				    FeaverCamera.camera.enabled = false;
					anim.Play("specialAttackAfter");
					onHumanFeverEnd = true;
					
					if(char_name == "Jean"){
					Conny.SendMessage("EndFever");
					}
					}
					void EndFeverTitan(){
							endFeverEffect.SendMessage ("OnEmit");
					   		feverDashEffect.SendMessage ("OffEmit");
   							feverAttackEffect.SendMessage("OffEmit");
					}
					/// <summary>
					/// A stage object asks this to learn whether fever is on; the reply goes back
					/// only while fever runs.
					/// </summary>
					void IsFever (GameObject stage) {
						if(onFever){
						stage.SendMessage("IsFever");
						}
					}
					/// <summary>
					/// Pushes the fever end back by five frame times: at 60 frames a second, about
					/// 0.083 s per call.
					/// </summary>
					void ExtendFever () {
						feverTimer -= Time.deltaTime*5;
					}
					void LifeGain(){
						myLife.SendMessage ("LifeGain");
						 
						audio.PlayOneShot (getPotatoSE);
					}
					void PauseGame(){
						isPause = true;
					}
					void ResumeGame(){
						isPause = false;
					}
					/// <summary>
					/// A WeakPoint trigger starts an attack unless already attacking, in fever or
					/// damaged: speed halves, Attack plays and isAttackPause starts the frame count
					/// in Update. An EnemyAttack trigger costs a life unless invincible or in any
					/// fever stage, and starts the one-second invincibility.
					/// </summary>
					void OnTriggerEnter (Collider c){
						if(c.name == "WeakPoint") {
							if(!onAttack&& !onFever && !onDamage){
								isAttackPause = true;
								vec = rigidbody.velocity;
								rigidbody.velocity = vec/2;
								wireEffect.SendMessage("OffEmit");
								anim.Stop();
								anim.Play ("Attack");
								onAttack = true;
								audio.PlayOneShot (attackSE);
							
							}
						} else if (c.collider.name == "EnemyAttack") {
							if(!onInv && !onFever && !onStartFever && !onStartFeverEffect){
								anim.Play("damage");
								onDamage = true;
								onMove = false;
								rigidbody.useGravity = true;
								damageEffect.SendMessage ("OnEmit");
								myLife.SendMessage ("ApplyDamage");
								onInv = true;
							}
						}
					}
					
					
					void OnTriggerExit (Collider c){
						
					}
				
					/// <summary>
					/// Each physics step on Ground first clears damage; otherwise it adds 50 to x
					/// speed, marks the body grounded so FixedUpdate caps x at 450, plays dash and
					/// ends any attack.
					/// </summary>
					void OnCollisionStay (Collision c){
						if (c.collider.tag == "Ground") {
							if(onDamage){
								onDamage = false;
							}else{
								onGround = true;
								rigidbody.velocity += Vector3.right*speed;
								anim.Play ("dash");
								dashEffect.SendMessage ("OnEmit");
								onAttack = false;
							}
						}
					}
				
					/// <summary>
					/// Leaving Ground brings back the airborne speed cap and stops the dash effect.
					/// </summary>
					void OnCollisionExit (Collision c) {
						if (c.collider.tag == "Ground") {
							onGround = false;
							dashEffect.SendMessage ("OffEmit");

						}
					}
		
					/// <summary>
					/// Drives the attack hitbox from the Attack clip: on at frame 1, off at frame
					/// 12, and onAttack clears at frame 15, after which a new touch can fire again.
					/// </summary>
					void HandleAnimationEvent (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameNo) {
						if (clip.name == "Attack") {
							if (frameNo == 1) {
								attackCollider.collider.enabled = true;
							}else if(frameNo == 12){
								attackCollider.collider.enabled = false;
							}else if(frameNo == 15){
								onAttack = false;
							}
						}
					}
	}
