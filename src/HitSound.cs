/*
 * Plays the attached AudioSource at a random pitch on impacts faster than magnitudeMin, louder for
 * harder hits, unless it is already playing.
 */
using UnityEngine;

public class HitSound : MonoBehaviour {
	public float magnitudeMin = 1.5f;
	public float magnitudeMax = 3.0f;

	public void OnCollisionEnter (Collision c) {
		var mag = c.relativeVelocity.magnitude;
		if(audio.isPlaying==false && mag > magnitudeMin){
			// Volume ramps linearly between the two thresholds: with the defaults a 2.25 impact
			// gives 0.5, and anything from 3 upward gives 1.
			var vol = (mag-magnitudeMin) / (magnitudeMax - magnitudeMin);
			audio.volume = Mathf.Min(1,vol);
			audio.pitch = Random.Range(0.7f,2f);
			audio.Play();
		}
	}
}
