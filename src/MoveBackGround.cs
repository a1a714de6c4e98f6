/*
 * Scrolls a looping background of linked segments. Only the segment flagged center moves left,
 * carrying its neighbours one width to each side. When the left one passes -(width+300), it is
 * moved past the right one and center passes to the right.
 */
using UnityEngine;

public class MoveBackGround : MonoBehaviour {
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
			transform.position += Vector3.left * currentSpeed * Time.deltaTime;
			left.transform.position = transform.position + Vector3.left * width;
			right.transform.position = transform.position + Vector3.right * width;
		}
		if(left.transform.position.x<-(width+offset)){
			left.transform.position = right.transform.position + Vector3.right*width;
			center = false;
			right.SendMessage("ChangeCenter");
		}

	}
	private void ChangeCenter(){
		center = true;
	}
}
