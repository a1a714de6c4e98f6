/*
 * Tracks a gas meter whose capacity comes from StoryGasMeter. A capacity of 0 means unlimited:
 * gasNolimit is shown and useGas does nothing. useGas spends one unit and sends emptyGas to the
 * player on reaching 0, and chargeGass refills to the capacity, or to 20 when unlimited.
 */
using UnityEngine;

public class Gas : MonoBehaviour {
	
	public GameObject gasmeter;
	public GameObject player;
	private tk2dSprite gasmeterSprite;
	public int gascount = 20;
	public int gas_meter;
	
	public GameObject gasNolimit;
	
	// 初期フラグを設定します
	void Start () {
		player = GameObject.FindGameObjectWithTag("Player");
		
			
		gasmeterSprite = gasmeter.GetComponent<tk2dSprite>();
		
		gas_meter = Crypt.GetInt("StoryGasMeter", 0);
		
		if (gas_meter == 0) {
			gasNolimit.SetActive(true);
		} 
		if (gas_meter > 0) {
			gascount = gas_meter;
			setMeter();
		}
	}
	
	private void setMeter() {
		// Width is 3 per unit and green is 0.05 per unit, so 20 units give width 60 and full
		// green, and 10 units give width 30 and half green.
		gasmeterSprite.scale = new Vector3(gascount * 3, gasmeterSprite.scale.y, gasmeterSprite.scale.z);
		gasmeterSprite.color = new Color(gasmeterSprite.color.r, 0.05f * gascount, gasmeterSprite.color.b, 1);
	}

	private void useGas() {
		if (gas_meter == 0) {
			return;
		}
		gascount--;
		setMeter();
		if (gascount == 0) {
			player.SendMessage("emptyGas");
		}
	}
	private void chargeGass() {
		gascount = 20; 
		if (gas_meter > 0) {
			gascount = gas_meter;
		}
		setMeter();
	}
}
