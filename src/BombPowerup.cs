/*
 * On pickup, shakes the camera, then sends Die to the first enemy until enemyList is empty.
 */
using UnityEngine;

public class BombPowerup : RootPowerup {
	public float cameraShakeAmount = 3;
	
	public override void DoAction(){
		CameraShake.instance.Add(cameraShakeAmount);
		// clear the board of all enemies
		while (GameManager.instance.enemyList.Count > 0) {
			GameManager.instance.enemyList[0].BroadcastMessage("Die");
		}
	}
}
