/*
 * Pushes a giant left with an impulse each physics step while sliding its y toward the player's at
 * 210 units per second. It is destroyed once StageDestroy passes it.
 */
using UnityEngine;

public class MutantGiantMove : MonoBehaviour {
	public GameObject giantDestroy;
	private GameObject player;
	private Vector3 giantDestroyPos;
	float speed = 18.0f;
	float move = 210.0f;

	void Awake(){
		giantDestroy = GameObject.Find ("StageDestroy");
		player = GameObject.FindGameObjectWithTag("Player");
	}
	// Use this for initialization
	void Start () {
		giantDestroyPos = giantDestroy.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		giantDestroyPos = giantDestroy.transform.position;
		if(giantDestroyPos.x>transform.position.x) {
			Destroy(this.gameObject);
		}
		transform.position = Vector3.MoveTowards(transform.position,new Vector3(transform.position.x,player.transform.position.y,transform.position.z),Time.deltaTime*move);
	}
	
	void FixedUpdate()
	{
		// Impulses add up, so its leftward speed keeps growing unless drag or collisions take it
		// away.
		rigidbody.AddForce(Vector3.left*speed,ForceMode.Impulse);
	}
}
