/*
 * Pulses the object's scale sinusoidally around its starting scale.
 */
using UnityEngine;

public class PulseSize : MonoBehaviour {

	private Vector3 initialScale;
	public float frequency = 1.1f;
	// high = slow, low = fast
	public float pulseAmplitude = 0.3f;
	
	void Start(){
		initialScale = transform.localScale;
	}
	
	void Update(){
		// Amplitude 0.3 swings the scale between 0.7x and 1.3x the initial scale.
		transform.localScale = initialScale + initialScale * (Mathf.Sin(Time.time/frequency) * pulseAmplitude);
	}
	
}
