/*
 * Waits a random half to one second, pulls the particles downward through the ParticleAnimator
 * force, then removes the object five seconds later.
 */
using UnityEngine;
using System.Collections;

public class DisentegrationParticles : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds(Random.Range(0.5f,1f));
		var p = GetComponent(typeof(ParticleAnimator)) as ParticleAnimator;
		p.force = new Vector3(0,-12,0);
		yield return new WaitForSeconds(5f);
		Destroy(gameObject);
	}
}
