/*
 * Adds two auxiliary projectiles after the scatter shot. They fire 0.2 s apart, the first half the
 * auto-aim angle to one side and the second to the other.
 */
using UnityEngine;
using System.Collections;

public class ScatterWeaponUpgradeHandler : ScatterWeaponHandler {
	public GameObject auxBullets;
	
	protected override void ShootBullet () {
		base.ShootBullet();
		StartCoroutine(rocketDelay());
	}

	private IEnumerator rocketDelay() {
		GameObject player = GameManager.player;
		yield return new WaitForSeconds(0.2f);
		// Turning the player briefly gives both FireAt's spawn rotation and its direction the
		// offset; the player is turned back right after.
		player.transform.Rotate(0f, degreesToAutoAim/2, 0f);
		FireAt(player.transform.forward, auxBullets);
		player.transform.Rotate(0f, -degreesToAutoAim/2, 0f);
		
		yield return new WaitForSeconds(0.2f);
		player.transform.Rotate(0f, -degreesToAutoAim/2, 0f);
		FireAt(player.transform.forward, auxBullets);
		player.transform.Rotate(0f, degreesToAutoAim/2, 0f);
	}
}
