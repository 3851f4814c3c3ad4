/*
 * Extends the shrink ray with auto-aimed chain bolts. On each frame while fade stays positive, it
 * plays the zap sound and draws the main lightning from the muzzle to a branch point a quarter of
 * the way along the aim. It then sends extra bolts from that point at enemies inside the auto-aim
 * cone. Init must run before Update, because Update walks the LightningEmitter children that Init
 * collects.
 */
using UnityEngine;

public class ShrinkRayUpgradeHandler : ShrinkRayHandler {
	
	protected Component[] lightningers;

	public override void Init() {
		base.Init();
		lightningers = this.GetComponentsInChildren(typeof(LightningEmitter));
        if(lightningers == null) {
            Debug.LogError("lightningers missing!");
        }
        if(lightningers.Length == 0) {
            Debug.LogError("lightningers number a mere zero!");
        }
	}

	public override void Update () {
		// fade drops by the elapsed seconds each frame, and the zap volume follows it.
		fade -= Time.deltaTime;
        // Every emitter is disabled first, so only bolts that land this frame are switched back
        // on.
        for(int i = 0; i < lightningers.Length; i++) {
            var light = ((LightningEmitter) lightningers[i]);
            light.SetEnabled(false);
        }

		this.zap.volume = fade;
		if(fade > 0) {
			if(!this.zap.isPlaying) {
				this.zap.Play();
			}

			Vector3 targetingForward = GameManager.player.transform.forward;
            float dist = FindForward(targetingForward);
            // A wall 20 units ahead puts the branch point 5 units out. With no hit, dist stays
            // 100, which gives 25.
            Vector3 start = MuzzlePosition() + targetingForward*(dist/4f);
            lightninger.shootLightning(MuzzlePosition(), start, fade, fadeMax);

            var targets = FindAllTargetPositions(targetingForward);
            // With no enemy in the cone, a single bolt heads at the forward hit point.
            if(targets.Count == 0)
                targets.Add(MuzzlePosition() + targetingForward * dist);
            
            int t = 0;
            // Each target takes the next emitter in order, and the main emitter is skipped.
            // Targets beyond the spare emitters get no bolt.
            for(int i = 0; i < lightningers.Length && t < targets.Count; i++) {
                var light = ((LightningEmitter) lightningers[i]);
                if(lightninger == light)
                    continue;

                if(fireBolt(start, (targets[t]-start).normalized)) {
    				light.SetEnabled(true);
    				light.shootLightning(start, targets[t], fade, fadeMax);    
                }
                else
                    light.SetEnabled(false);
                // t advances even when the raycast fails, so a blocked target is dropped and not
                // retried.
                t++;
            }
		} else {
			zap.Stop();
		}
	}

    private bool fireBolt(Vector3 from, Vector3 towards) {
		float dist = 100;
		// Layers 8 and 2 are excluded from this cast.
		int layerMask = ~(1 << 8 | 1 << 2); // if I want to ignore layer 8, I pass the int ～(1 << 8)
		RaycastHit hit;
		bool rayResult = Physics.Raycast(from, towards, out hit, 100, layerMask);
		if (rayResult && hit.distance < dist) {
			dist = hit.distance;
		}

		// A failed raycast leaves hit without a collider, which this check catches.
		if (hit.collider == null) {
			return false;
		}
        // HitThing runs on any collider struck, but only Enemy or Punchable tags make the bolt
        // visible.
        HitThing(hit.collider);
		var tagged = hit.collider.gameObject.tag;
		return tagged == "Enemy" || tagged == "Punchable";
    }
    /// <summary>
    /// Returns the distance to the first surface along the aim that is not on layer 8, capped at
    /// 100.
    /// </summary>
    private float FindForward(Vector3 forward) {
		float dist = 100;
		int layerMask = ~(1 << 8); // if I want to ignore layer 8, I pass the int ～(1 << 8)
		RaycastHit hit;
		bool rayResult = Physics.Raycast(MuzzlePosition(), forward, out hit, 100, layerMask);
		if (rayResult && hit.distance < dist) {
			dist = hit.distance;
		}
        return dist;
    }

}
