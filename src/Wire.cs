using UnityEngine;

/// <summary>
/// One of the player's two wires (WireFst, WireSec). Fire sends the hook to a point and, once it
/// holds there, sends Move to the player; Come brings it back, sending Down first if it was
/// holding. The human special attack wire holds ahead of the player and sends no Move.
/// </summary>
public class Wire : MonoBehaviour {
	public float speed = 6000;
	public Vector3 feaverOffset = new Vector3(600, 200, 0);
	private GameObject player;
	private LineRenderer line;
	private Vector3 target;
	// idle: at the player, fire: flying to the target, hold: hooked, come: flying back
	private string state = "idle";
	private bool humanFeaver;

	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		line = GetComponent<LineRenderer>();
	}

	void Fire(Vector3 point){
		transform.position = player.transform.position;
		if(humanFeaver){
			state = "hold";
			transform.position = player.transform.position + feaverOffset;
		}else{
			target = point;
			state = "fire";
		}
	}

	void Come(){
		if(state == "hold"){
			player.SendMessage("Down");
		}
		if(state != "idle"){
			state = "come";
		}
	}

	void HumanFeaver(bool v){
		humanFeaver = v;
	}

	void EndHumanFeaver(){
		humanFeaver = false;
	}

	void Update () {
		if(state == "fire"){
			transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
			if(transform.position == target){
				state = "hold";
				player.SendMessage("Move");
			}
		}else if(state == "hold"){
			if(humanFeaver){
				transform.position = player.transform.position + feaverOffset;
			}
		}else if(state == "come"){
			transform.position = Vector3.MoveTowards(transform.position, player.transform.position, speed * Time.deltaTime);
			if(transform.position == player.transform.position){
				state = "idle";
			}
		}else{
			transform.position = player.transform.position;
		}
		line.enabled = state != "idle";
		line.SetPosition(0, player.transform.position);
		line.SetPosition(1, transform.position);
	}
}
