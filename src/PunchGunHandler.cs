using UnityEngine;
using System.Collections;

public class PunchGunHandler : WeaponHandler {
	private GameObject glove;
	
	public float radius = 2.0f;
	public float upwards = 1.0f;
	public float power = 10.0f;
	
	// how far it reaches
	public float distance = 10.0f;
	
	// how big it gets
	public float endScale = 4.0f;
	
	// how long it takes to reach the end
	public float attackTime = 0.7f;
	public float returnTime = 0.3f;
	
	// how high it goes on the way to the end
	public float punchRise = 0.7f;
	
	public float force = 1600.0f;
	public float range = 40;
	public float upwardPunch = 5.0f;
	
	public float minTimeBetweenShots = 0.7f;
	private float currentTime = 0.0f;	// when this is zero, the gun is not attacking. When it is greater than zero we are doing an attack.
	
	private Vector3 originalScale;
	
	public AudioClip hitEnemy;
	public AudioClip hitWall;
	public AudioClip hitObject;

	public GameObject hitEffect;
	
	
	public override void Init() {
		glove = Util.Find(transform, "Glove");
		originalScale = glove.transform.localScale;
		base.Init();
	}
	
	public override IEnumerator Fire() {
		// Starts only when idle and the cooldown has passed; the small positive currentTime marks
		// the attack as running for Update.
		if (currentTime <= 0 && (minTimeBetweenShots + m_LastFireTime) <= Time.time) {
			if (sound != null) {
				GameManager.player.audio.PlayOneShot(sound);
			}

			// start an attack!
			m_LastFireTime = Time.time;
			currentTime += Time.deltaTime;
		}
		yield break;
	}
	
	public void Update() {
		if (currentTime <= 0) {
			return;
		}

		currentTime += Time.deltaTime;
		
		// After outward and return phases the attack ends; this frame still poses the glove before
		// the next call returns early.
		if (currentTime > attackTime + returnTime) {
			// reset
			currentTime = 0.0f;
		}
		
		// calculate where we want to go to!
		Transform playerTransform = GameManager.player.transform;
		Vector3 final = playerTransform.position + playerTransform.forward*distance + playerTransform.up*punchRise;
		
		float scalePercent;
		float attackPercent;
		
		if (currentTime <= attackTime) {
			// Outward phase: attackPercent rises 0 to 1 over attackTime while scale springs from 1
			// to endScale.
			attackPercent = currentTime/attackTime;
			scalePercent = Mathfx.Berp(1.0f, endScale, attackPercent);
		} else {
			// Return phase: attackPercent falls 1 to 0 over returnTime; e.g. attackTime 0.7,
			// returnTime 0.3, currentTime 0.85 gives 0.5.
			attackPercent = 1-(currentTime-attackTime)/returnTime;
			scalePercent = Mathfx.Berp(endScale, 1.0f, 1-attackPercent);
		}
		
		Transform gt = glove.transform;
		gt.localScale = originalScale * scalePercent;
		// Position slides between muzzle and the reach point, which follows the player each frame.
		gt.position = Vector3.Lerp(muzzle.transform.position, final, attackPercent);
		
		Debug.DrawLine(glove.transform.position, final, Color.green);
		Debug.DrawLine(transform.position, final, Color.yellow);
		
		// if the glove strays too far away, just bring it back
		
		// check if the glove is stayin outside in front of the character
		// if it is then reverse right back.

		const float MAX_GLOVE_STRAY = 24f;
		
		Vector3 gloveOffset = gt.position - playerTransform.position;
		Vector3 projectedGloveOffset = Util.ProjectOntoPlane(gloveOffset, gt.up);
		if (projectedGloveOffset.sqrMagnitude > MAX_GLOVE_STRAY*MAX_GLOVE_STRAY &&
		    Vector3.Dot(gloveOffset, projectedGloveOffset) > 0) {
			// have it return immediately
			ReverseTheFist();
		}
		
	}
	
	public void ReverseTheFist() {
		// Maps progress into the return phase so the glove starts back from where it is; e.g.
		// currentTime 0.14 of attackTime 0.7 gives 0.2, jumping to 0.7 + 0.8 * 0.3. A glove already
		// on its way back keeps its course.
		float percentage = currentTime/Mathf.Max(attackTime, currentTime);
		currentTime = Mathf.Max(currentTime, attackTime + (1-percentage)*returnTime);
	}
	
	public void GloveCollision(Collider other) {
		// Only the outward phase hits; the return trip passes through things harmlessly.
		if (currentTime <= 0 || currentTime > attackTime) {
			// ignore the glove
			return;
		}
		
		if (other.tag == "Enemy") {
			DamageableRobot robot = other.gameObject.GetComponent(typeof(DamageableRobot)) as DamageableRobot;
			// Dead robots are skipped so they take no more hits or effects.
			if (!robot.IsAlive()) return;
			
			if (hitEnemy != null) {
				GameManager.player.audio.PlayOneShot(hitEnemy);
			}			

			if (hitEffect != null) {
				Instantiate(hitEffect, other.transform.position, Quaternion.identity);
			}						
			

			robot.punchForDamage(damage, force, range, upwardPunch);
		} else if (other.tag == "Player") {
			return;
		} else if (other.tag == "Punchable") {
			if (hitObject != null) {
				GameManager.player.audio.PlayOneShot(hitObject);
			}
			
			Debug.Log("Hit something punchable: "+other.gameObject.name);
			// attempt to apply a force!
			Rigidbody rb = other.transform.parent.parent.rigidbody;
			
			if (rb) {
				ApplyForce(rb);
			}
			
			rb = other.rigidbody;
			
			if (rb) {
				ApplyForce(rb);
			}
			
			ReverseTheFist();
		} else if (other.tag == "Wall") {
			if (hitWall != null) {
				GameManager.player.audio.PlayOneShot(hitWall);
			}
			
			ReverseTheFist();
		}
	}
	
	private void ApplyForce(Rigidbody rb) {
		rb.AddExplosionForce(power, GameManager.player.transform.position, radius, upwards);		
	}
}
