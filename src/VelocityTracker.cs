using UnityEngine;

public class VelocityTracker : MonoBehaviour {
	private Vector3 lastPos;
	private float lastTime;
	private Vector3 velocity;

	// Use this for initialization
	public void Start () {
		lastPos = transform.position;
		lastTime = Time.time;
	}
	
	// Every fixed update, we record new velocity
	public void FixedUpdate () {
		// Velocity over the fixed step since the last sample; Time.time inside FixedUpdate
		// advances by fixedDeltaTime, so the divisor is normally non-zero.
		velocity = (transform.position - lastPos) / (Time.time - lastTime);
		lastPos = transform.position;
		lastTime = Time.time;
	}
	
	public Vector3 Velocity{
		get { return velocity; }
	}
}
