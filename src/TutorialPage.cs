/*
 * Hides tutorial pages by deactivating them; deleteHowTo1 hides HowTow1.
 */
using UnityEngine;

public class TutorialPage : MonoBehaviour {
	
	public GameObject HowTow1;

	public void deleteHowTo1 ()
	{
		deletePage(HowTow1);
	}
	
	public void deletePage(GameObject o)
	{
		o.SetActive(false);
	}
}
