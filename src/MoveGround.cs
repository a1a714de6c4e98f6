/*
 * Leapfrogs ground and wall tiles: each tile jumps 3600 units right once the player's x passes its
 * threshold, and the threshold then grows by 3600. Ground1 first jumps at x 1200, then at 4800;
 * unlisted names start at 0.
 */
using UnityEngine;

public class MoveGround : MonoBehaviour
{
		public GameObject player;
		private int count;
		void Start ()
		{
				if (transform.name == "Ground1" || transform.name == "Wall1")
						count = 1200;
				else if (transform.name == "Ground2" || transform.name == "Wall2")
						count = 2400;
				else if (transform.name == "Ground3" || transform.name == "Wall3")
						count = 3600;
		}

		void Update ()
		{
				if (player != null) {
						if (player.transform.position.x > count) {
								transform.position += Vector3.right * 3600;
								count += 3600;
						}
				}
		}
}
