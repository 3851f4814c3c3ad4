/*
 * On pickup, sends SetWeapon with the weapon prefab to the player.
 */
using UnityEngine;

public class WeaponPowerup : RootPowerup {
	public GameObject weapon;
	public GameObject replacementPowerup;
	
	public override void DoAction(){

		GameManager.player.BroadcastMessage("SetWeapon", weapon);
	}
}
