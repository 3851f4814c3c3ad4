/*
 * Spins and bobs the object on unscaled real time, so a zero Time.timeScale doesn't stop it.
 */
using UnityEngine;

public class RotateAndBob : MonoBehaviour {
	
	public Vector3 rotation = Vector3.up;
	public Vector3 bobVector = Vector3.up;
	public float bobFrequency = .5f;
	private Vector3 initialPosition;
	
	private float lastTime;
	
	void Start () {
		transform.Rotate(Random.value * 360 * bobVector.normalized);
		initialPosition = transform.position;
	}
	
	
	void Update () {
		
		float now = Time.realtimeSinceStartup;
		// lastTime starts at zero, so the first frame rotates by all the time since startup.
		transform.Rotate(rotation * (now - lastTime));
		
		transform.position = initialPosition + Mathf.Sin(Time.realtimeSinceStartup/bobFrequency) * bobVector + bobVector*.5f;
		
		lastTime = now;
		
	}
}
