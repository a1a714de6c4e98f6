/*
 * Moves a chain of linked segments along their up axis. The segment flagged center moves and keeps
 * its neighbours one width behind and one width ahead along up.
 */
using UnityEngine;

public class MoveRightUpChain : MonoBehaviour {
	public float speed;
	private float currentSpeed;
	public bool center;
	public GameObject left, right;
	public float width;
	private float offset = 300;
	// Use this for initialization
	void Start () {
		currentSpeed = speed;
	}
	// Update is called once per frame
	void Update () {
		if(center){
			transform.position += transform.up * currentSpeed * Time.deltaTime;
			left.transform.position = transform.position - width*transform.up;
			right.transform.position = transform.position + width*transform.up;
		}
		// Both branches act alike. Once the right link is more than width+300 from the origin in
		// x, on either side, it is placed one width along up from the left link. Center then
		// passes to the left link through ChangeCenter.
		if(right.transform.position.x>width+offset){
			right.transform.position = left.transform.position + width*transform.up;
			center = false;
			left.SendMessage("ChangeCenter");
		}else if(right.transform.position.x<-(width+offset)){
			right.transform.position = left.transform.position + width*transform.up;
			center = false;
			left.SendMessage("ChangeCenter");
		}
		
	}
	private void ChangeCenter(){
		center = true;
	}
}
