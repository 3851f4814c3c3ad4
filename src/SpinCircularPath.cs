/*
 * Spins and bobs the object in scaled game time, after a random start turn about the bob axis.
 */
using UnityEngine;

public class SpinCircularPath : MonoBehaviour {
	
	public Vector3 rotation = Vector3.up;
	public Vector3 bobVector = Vector3.up;
	public float bobFrequency = .5f;
	private Vector3 initialPosition;
	
	void Start () {
		transform.Rotate(Random.value * 360 * bobVector.normalized);
		initialPosition = transform.position;
		
	}
	
	
	void Update () {
		
		transform.Rotate(rotation * Time.deltaTime);
		// The sine plus 0.5 keeps the position between -0.5 and 1.5 bobVectors from the start
		// position.
		transform.position = initialPosition + Mathf.Sin(Time.time/bobFrequency) * bobVector + bobVector*.5f;
	
	}
}
