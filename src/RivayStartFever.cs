/*
 * Reacts to the FeaverStart message by running two coroutines together. One plays five sword
 * effect animators in turn: the first after 0.05 s, then one every 0.02 s, so the fifth fires at
 * about 0.13 s. The other slides flySword from its local origin to x = 1000 at 1500 units per
 * second, about 0.67 s, and then deactivates this object.
 */
using UnityEngine;
using System.Collections;

public class RivayStartFever : MonoBehaviour {
	public GameObject flySword;
	public tk2dSpriteAnimator flySwordEffect1;
	public tk2dSpriteAnimator flySwordEffect2;
	public tk2dSpriteAnimator flySwordEffect3;
	public tk2dSpriteAnimator flySwordEffect4;
	public tk2dSpriteAnimator flySwordEffect5;

	void FeaverStart(){
		StartCoroutine(flySwordEffectTimeLine());
		StartCoroutine(flySwordTimeLine());
	}

	IEnumerator flySwordEffectTimeLine(){
		yield return new WaitForSeconds(0.05f);
		flySwordEffect1.Play("flySwordEffect");

		yield return new WaitForSeconds(0.02f);
		flySwordEffect2.Play("flySwordEffect");

		yield return new WaitForSeconds(0.02f);
		flySwordEffect3.Play("flySwordEffect");

		yield return new WaitForSeconds(0.02f);
		flySwordEffect4.Play("flySwordEffect");

		yield return new WaitForSeconds(0.02f);
		flySwordEffect5.Play("flySwordEffect");

	}

	IEnumerator flySwordTimeLine(){
		flySword.transform.localPosition = Vector3.zero;
		Vector3 dist = Vector3.right * 1000;
		while(flySword.transform.localPosition.x < dist.x){
			// MoveTowards never overshoots its target, so x ends at exactly 1000 and the loop
			// condition becomes false.
			flySword.transform.localPosition = Vector3.MoveTowards(flySword.transform.localPosition, dist, Time.deltaTime * 1500.0f);
			yield return 0;
		}
		// Deactivating this GameObject also stops any of its coroutines that are still running.
		gameObject.SetActive(false);
	}
}
