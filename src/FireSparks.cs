/*
 * Scrolls two pairs of spark objects diagonally every frame. Each pair wraps back to the local
 * positions captured in Start once its lead spark rises above y 2500.
 */
using UnityEngine;

public class FireSparks : MonoBehaviour {
	public GameObject spark1;
	public GameObject spark1_2;
	public GameObject spark2;
	public GameObject spark2_2;
	public GameObject appearSpark;
	public Vector3 defpos_spark1;
	public Vector3 defpos_spark2;
	public Vector3 defpos_spark1_2;
	public Vector3 defpos_spark2_2;

	void Start () {
		appearSpark = spark1;
		defpos_spark1 = spark1.transform.localPosition;
		defpos_spark1_2 = spark1_2.transform.localPosition;
		defpos_spark2 = spark2.transform.localPosition;
		defpos_spark2_2 = spark2_2.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		// The movement is per frame, not per second: each frame adds (-10, 15, 0). Starting from y
		// 0, a spark needs 167 frames to reach y 2505 and pass 2500.
		spark1.transform.localPosition += Vector3.left*10 + Vector3.up*15;
		spark1_2.transform.localPosition += Vector3.left*10 + Vector3.up*15;
		spark2.transform.localPosition += Vector3.left*10 + Vector3.up*15;
		spark2_2.transform.localPosition += Vector3.left*10 + Vector3.up*15;
		// Only the lead spark's y is tested, and its partner is reset with it so the pair keeps
		// its relative offset.
		if (spark1.transform.localPosition.y > 2500) {
			spark1.transform.localPosition = defpos_spark1;
			spark1_2.transform.localPosition = defpos_spark1_2;
		}
		if (spark2.transform.localPosition.y > 2500) {
			spark2.transform.localPosition = defpos_spark2;
			spark2_2.transform.localPosition = defpos_spark2_2;
		}
	}
}
