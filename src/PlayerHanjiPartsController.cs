/*
 * Animates three sprite parts for a fever: OnStartFeverEffect flies yari in, OnFever swaps it for
 * a spinning part and a pulsing sakebi, and EndFever drops yari away. onFever is shared and ends
 * the pulse loop.
 */
using UnityEngine;
using System.Collections;

public class PlayerHanjiPartsController : MonoBehaviour {
public GameObject yari;
public GameObject spin;
public GameObject sakebi;

public bool onFever;

	void Start (){
	}

       IEnumerator  OnFever () {
		onFever = true;
		yari.renderer.enabled = false;
       	// yari hides at once; spin and sakebi appear only after 0.8 seconds.
       	yield return new WaitForSeconds(0.8f);
		spin.renderer.enabled = true;
		spin.GetComponent<tk2dSpriteAnimator>().Play();
	sakebi.renderer.enabled = true;
	StartCoroutine(SakebiPingPong());
		yield return 0;
	} 
	IEnumerator SakebiPingPong	(){
		while(onFever){
		// Scale runs from 1 to 1.2 and back; PingPong over Time.time * 10 with length 0.2
		// completes a cycle every 0.04 seconds.
		sakebi.transform.localScale = Vector3.one * (Mathf.PingPong(Time.time * 10, 0.2f) + 1);
		yield return 0;
		}
	}
  IEnumerator EndFever()
  {
  onFever = false;
	spin.GetComponent<tk2dSpriteAnimator>().Stop();
  spin.renderer.enabled = false;
  sakebi.renderer.enabled = false;
  	yari.renderer.enabled = true;
  	// yari slides down to y -600 at 800 units a second, then hides.
  	Vector3 byePoint = new Vector3(0f,-600f,yari.transform.localPosition.z);
  	while (yari.transform.localPosition != byePoint) {
  	yari.transform.localPosition = Vector3.MoveTowards(yari.transform.localPosition, byePoint , Time.deltaTime * 800);
  	yield return 0;
  	}
  	yari.renderer.enabled = false;
    	yield return 0;
  }
  
  
  	IEnumerator OnStartFeverEffect () {
		yari.renderer.enabled = true;
		// yari moves from (-330, 450) to (-25, 60), about 495 units at 1000 a second, so it
		// arrives in roughly half a second.
		yari.transform.localPosition = new Vector3 (-330f, 450f, yari.transform.localPosition.z);
		Vector3 catchPoint = new Vector3(-25f, 60f, yari.transform.localPosition.z);
		while(yari.transform.localPosition != catchPoint){
		yari.transform.localPosition = Vector3.MoveTowards(yari.transform.localPosition, catchPoint, Time.deltaTime * 1000);
		yield return 0;
		}
        	yield return 0;
	}
}
