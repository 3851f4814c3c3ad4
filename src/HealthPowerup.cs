/*
 * On pickup, raises the player's HP by healthRestored through GameManager.
 */
using UnityEngine;

public class HealthPowerup : RootPowerup {
	public int healthRestored = 1;
	
	public override void DoAction(){
		GameManager.instance.setHP(GameManager.instance.getHP()+healthRestored);
	}
}
