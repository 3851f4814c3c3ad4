/*
 * Runs a continuous lightning beam while a fade timer is positive. Each Fire call resets fade to
 * fadeMax, and Update counts it down and scales the zap volume by it. While fade is positive,
 * Update raycasts along the aimed vector every frame and sends shrink messages to what it hits, so
 * holding fire keeps the beam alive.
 */
using UnityEngine;
using System.Collections;

public class ShrinkRayHandler : WeaponHandler {

	public float poofPercentage = 0.3f;
	
	[HideInInspector]
	public float shrinkPercentage;
	
	protected LightningEmitter lightninger;
	
	protected float fade;
	public float fadeMax = 0.3f;	
	protected AudioSource zap;
	
	public override void Init() {
		base.Init();
		zap = gameObject.audio;
		// Damage is read as a percentage: a damage of 25 sends 0.25 for every frame the beam
		// touches a target.
		shrinkPercentage = damage/100.0f;
		lightninger = GetComponentInChildren(typeof(LightningEmitter)) as LightningEmitter;

		if (!lightninger) {
			Debug.LogError("No lightninger found on the gun! This is a vital piece of this weapon and it cannot function without it");
		}
	}
	
	protected void HitThing (Collider c) {
		GameObject hit = c.gameObject;		
		if (hit.tag == "Enemy") {
			hit.gameObject.BroadcastMessage("hitToShrink", shrinkPercentage);
			hit.gameObject.BroadcastMessage("shrinkPoof", poofPercentage);			
		} if (hit.tag == "Punchable") {
			// Punchable colliders pass the message to the object two parents up, where a receiver
			// is optional.
			hit.gameObject.transform.parent.parent.gameObject.BroadcastMessage("hitToShrink", shrinkPercentage, SendMessageOptions.DontRequireReceiver);						
		}
	}
	
	public virtual void Update() {
		fade -= Time.deltaTime;
		
		lightninger.SetEnabled(fade > 0);
		zap.volume = fade;
		
		if (fade > 0) {
			if (!zap.isPlaying) {
				zap.Play();
			}
			
			Vector3 targetVector = FindFireVector(GameManager.player.transform.forward);
			
			const int layerMask = Physics.kDefaultRaycastLayers & ~(1 << 8);
			float mostDistanceFarAway = 100;
			float distanceFarAway = 100;
			RaycastHit destination;
			bool rayDidHit = Physics.Raycast(MuzzlePosition() + targetVector*0.1f, targetVector, out destination, 100.0f, layerMask);
			
			// Without a hit within 100 units, the beam is drawn to its full 100-unit length.
			if (rayDidHit && destination.distance < mostDistanceFarAway) {
				distanceFarAway = destination.distance;
			}
			Vector3 destinationPoint = MuzzlePosition() + targetVector * distanceFarAway;
			lightninger.shootLightning(MuzzlePosition(), destinationPoint, fade, fadeMax);
			if (rayDidHit) {
				HitThing(destination.collider);
			}
		} else {
			zap.Stop();
		}
	}

	public override IEnumerator Fire() {
		fade = fadeMax;
		yield return 0;
	}

}
