/*
 * Turns a bullet's expiry into an explosion. The blast object, hidden at Start, is shown, flame
 * and smoke stop, and the rocket is destroyed three seconds later.
 */
using UnityEngine;
using System.Collections;

public class RocketHandler : BulletHandler {
	public GameObject boom;
	public GameObject fire;
	public ParticleEmitter smoke;
	
	public override void Start() {
		base.Start();
		boom.SetActiveRecursively(false);
	}

	private IEnumerator ExpireCoroutine() {
		boom.SetActiveRecursively(true);
		fire.active = false;
		smoke.emit = false;
		
		yield return new WaitForSeconds(3);

		Destroy(gameObject);
	}
	
	private bool expiring  = false;
	protected override void Expire() {
		// The expiring flag stops a later hit or timeout from restarting the sequence.
		if (expiring) return;
		expiring = true;
		StartCoroutine(ExpireCoroutine());
	}
}
