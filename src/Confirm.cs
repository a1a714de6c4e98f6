using UnityEngine;

public class Confirm : MonoBehaviour {
	public GameObject window;
	public GameObject icon;
	public GameObject big;
	public GameObject maincam;
	/// <summary>
	/// Holds the name of the method that Letsgo invokes on maincam through SendMessage. It is empty
	/// until a Select method runs, and Hide clears it again.
	/// </summary>
	public string fucName = string.Empty;

	/// <summary>
	/// Opens the window and swaps icon for big by sending each of them its Show or Hide message.
	/// </summary>
	public void Show () {
		window.SetActive(true);
		icon.SendMessage("Hide");
		big.SendMessage("Show");
	}
	
	public void Letsgo () {
		maincam.SendMessage(fucName);
	}

	public void Hide () {
		fucName = string.Empty;
		window.SetActive(false);
		icon.SendMessage("Show");
		big.SendMessage("Hide");
	}


	public void SelectElen () {
		fucName = "SelectElen";
		Show();
	}

	public void SelectJean () {
		fucName = "SelectJean";
		Show();
	}

	public void SelectMikasa () {
		fucName = "SelectMikasa";
		Show();
	}

	public void SelectAni () {
		fucName = "SelectAni";
		Show();
	}

	public void SelectRivay () {
		fucName = "SelectRivay";
		Show();
	}

	public void SelectHanji () {
		fucName = "SelectHanji";
		Show();
	}

}
