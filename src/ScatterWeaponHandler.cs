/*
 * Fires three separately aimed bullets per shot: one along the player's forward, and one each
 * along that forward turned by plus and minus degreesToAutoAim about the Y axis.
 */
using UnityEngine;

public class ScatterWeaponHandler : BulletWeaponHandler {
	protected override void ShootBullet () {
		GameObject player = GameManager.player;
		Vector3 targetingForward = player.transform.forward;
		FireAt(FindFireVector(targetingForward));
		FireAt(FindFireVector(rotateAroundYAxis(targetingForward, degreesToAutoAim)));
		FireAt(FindFireVector(rotateAroundYAxis(targetingForward, -degreesToAutoAim)));
	}
	
	public override bool IsMultiTarget() {
		return true;
	}
	
	private Vector3 rotateAroundYAxis(Vector3 v, float degrees) {
		Quaternion q = Quaternion.Euler(0, degrees, 0);
		return q * v;
	}
}
