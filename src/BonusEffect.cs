/*
 * Shows a particle object for one second as a bonus effect, circling it around this object while
 * this object's AudioSource plays. The particle starts hidden in Awake and is hidden again when
 * the coroutine ends.
 */
using UnityEngine;
using System.Collections;

public class BonusEffect : MonoBehaviour {
	public GameObject BonusEffectParticle;

	// Use this for initialization
	void Awake () {
		BonusEffectParticle.SetActive(false);
	}
	
	public IEnumerator StartBonusEffect(){
		BonusEffectParticle.SetActive(true);
		audio.Play();
		float effectTime = 0f;
		while (effectTime < 1f) {
			effectTime += Time.deltaTime;
			// The particle orbits at radius 80 and 7 radians per second, so one second covers
			// about 1.1 turns. For example, at effectTime 0.5 the offset is (cos 3.5, sin 3.5) *
			// 80, about (-75, -28).
			BonusEffectParticle.transform.position = transform.position + new Vector3(Mathf.Cos(effectTime* 7),Mathf.Sin(effectTime* 7),0) * 80;
			yield return 0;
		}
		BonusEffectParticle.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
	}
}
