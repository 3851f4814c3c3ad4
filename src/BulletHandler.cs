/*
 * Runs one projectile's life. It expires once its lifetime passes since Start. On striking a
 * solid, non-ignored collider it spawns an optional effect, sends its damage to enemies, pushes
 * any rigidbody and then expires. The firing weapon calls SetUpBullet after spawning it to copy in
 * damage and lifetime.
 */
using UnityEngine;

public class BulletHandler : MonoBehaviour {
	protected float birthTime;
	
	[HideInInspector]
	public int damage;
	public GameObject hitEffect;	
	public float lifeTimeInSeconds = 3;
	
	public float bulletForce = 20f;

	public static int ignoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
	
	public virtual void Start () {
		birthTime = Time.time;
	}
	
	public virtual void Update () {
		if (Time.time - birthTime > lifeTimeInSeconds) {
			Expire();
		}
	}
	
	public virtual void OnTriggerEnter (Collider col) {
		GameObject hitGameObject = col.gameObject;

		// Other bullets, Ignore Raycast objects and trigger volumes pass through without ending
		// the bullet.
		if (hitGameObject.tag == "Bullet" || hitGameObject.layer == ignoreRaycast || col.isTrigger) {
			return;
		}
		
		if (hitEffect != null) {
			Instantiate(hitEffect, transform.position, transform.rotation);
		}
		
		if (hitGameObject.tag == "Enemy") {
			hitGameObject.BroadcastMessage("hitForDamage", damage);
		}

		if (col.attachedRigidbody) {
			Rigidbody r = col.attachedRigidbody;
			r.AddForceAtPosition(bulletForce * transform.forward, transform.position, ForceMode.Impulse);
		}

		Expire();
	}
	
	protected virtual void Expire () {
		Destroy(gameObject);
	}
	
	public void SetUpBullet (BulletWeaponHandler weapon) {
		damage = weapon.damage;
		lifeTimeInSeconds = weapon.lifeTimeInSeconds;
	}
}
