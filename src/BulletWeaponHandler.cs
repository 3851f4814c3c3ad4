/*
 * Fires rigidbody projectiles with lead aiming. Fire waits until the previous shot finishes, then
 * plays the shoot animation and waits the pre-shot delay. ShootBullet then aims through
 * FindFireVector, and FireAt spawns the prefab, sends it SetUpBullet and sets its velocity.
 */
using UnityEngine;
using System.Collections;

public class BulletWeaponHandler : WeaponHandler {
	public GameObject bullet;
	
	public float lifeTimeInSeconds = 5;
	public float bulletSpeed = 20f;
	
	protected override Vector3 FindFireVector(Vector3 targetingForward) {
		float minDist = Mathf.Infinity;
		GameObject targetToShootAt = null;
		
		foreach (GameObject target in FindAllTargets(targetingForward)) {
			Vector3 targetPosition = target.transform.position;
			Vector3 offset = targetPosition - MuzzlePosition();

			if (offset.magnitude < minDist) {
				minDist = offset.magnitude;
				targetToShootAt = target;
			}

		}
		
		if (targetToShootAt == null) {
			// no aiming target, so return the unmodified targeting forward
			return targetingForward;
		}
		
		Vector3 p = targetToShootAt.transform.position;
		Vector3 v = ((VelocityTracker)targetToShootAt.GetComponent(typeof(VelocityTracker))).Velocity;
		Vector3 d = p-MuzzlePosition();
		
		// Solves |d + v t| = bulletSpeed·t for the meeting time t; squared, this becomes (v·v −
		// s²)t² + 2(d·v)t + d·d = 0.
		float a = Vector3.Dot(v,v) - bulletSpeed*bulletSpeed;    // + t^2
		float b = 2.0f * Vector3.Dot(d, v);            // + t^1
		float c = Vector3.Dot(d,d);                    // + t^0
		
		// quadratic equation when crossing the 0 gives a potential way for the ship to kill the moving target
		float hitTime = (-b-Mathf.Sqrt(b*b - 4f*a*c))/(2f*a);

		// For a still target 10 units away at bulletSpeed 20, a = −400, b = 0 and c = 100, so
		// hitTime = −400/−800 = 0.5 s.
		Vector3 hitPoint = p + v*hitTime;

		Debug.DrawLine(MuzzlePosition(), hitPoint, Color.black);
		
		// return the normalized direction of the new fire vector
		return (hitPoint-MuzzlePosition()).normalized;
	}
	
	public override IEnumerator Fire () {
		// m_finishedShootin serialises the coroutines that FireWeapon starts each frame the fire
		// key is held.
		while (!m_finishedShootin) {
			yield return 0;
		}
		
		m_finishedShootin = false;
		Animation currentAnimation = animations.thisAnimation;
		currentAnimation.CrossFade(ModelablePlayer.shoot.name, 0.05f);
		yield return new WaitForSeconds(delayBeforeShooting);
			
		if(muzzle == null) {
			m_finishedShootin = true;
			yield break;
		}
			
		if (sound != null) {
			GameManager.player.audio.PlayOneShot(sound);
		}
			
		ShootBullet();
		// Waiting only the remainder keeps the whole cycle, delay included, at m_TimeToFire.
		yield return new WaitForSeconds(m_TimeToFire - delayBeforeShooting);
		m_LastFireTime = Time.time;
		m_finishedShootin = true;
	}
	
	protected virtual void ShootBullet () {
		FireAt(FindFireVector(GameManager.player.transform.forward.normalized));
	}

	protected void FireAt (Vector3 targetVector) {
		FireAt(targetVector, bullet);
	}
	
	protected void FireAt (Vector3 targetVector, GameObject bulletPrefab) {
		// The bullet takes the player's rotation, so its impact push follows the player's facing
		// rather than targetVector.
		GameObject projectile = Instantiate(bulletPrefab, MuzzlePosition(), GameManager.player.transform.rotation) as GameObject;
		projectile.gameObject.BroadcastMessage("SetUpBullet", this);
		Rigidbody projectileBody = projectile.GetComponent(typeof(Rigidbody)) as Rigidbody;
		projectileBody.velocity = bulletSpeed * targetVector;
	}
}
