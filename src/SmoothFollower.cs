/*
 * Tracks a moving point with a lagging, velocity-smoothed position. It is a plain object, so its
 * owner calls Update once per step with the new target and the frame time.
 */
using UnityEngine;

public class SmoothFollower {
	Vector3 targetPosition, position, velocity;
	float smoothingTime, prediction;

	public SmoothFollower(float smoothingTime) {
		targetPosition = Vector3.zero;
		position = Vector3.zero;
		velocity = Vector3.zero;
		this.smoothingTime = smoothingTime;
		this.prediction = 1;
	}

	public SmoothFollower(float smoothingTime, float prediction) {
		targetPosition = Vector3.zero;
		position = Vector3.zero;
		velocity = Vector3.zero;
		this.smoothingTime = smoothingTime;
		this.prediction = prediction;
	}

	public Vector3 Update(Vector3 targetPositionNew, float deltaTime) {
		// The target's velocity is estimated from its last two samples, and prediction scales how
		// far ahead of the target the follower aims.
		Vector3 targetPositionDelta = (targetPositionNew - targetPosition)/deltaTime;
		targetPosition = targetPositionNew;
		float t = Mathf.Min(1.0f, deltaTime/smoothingTime);
		velocity = velocity*(1.0f-t) + ((targetPosition + targetPositionDelta*prediction)-position)*t;  // ignoring deltaTime
		position += velocity * Time.deltaTime;
		return position;
	}

	public Vector3 Update(Vector3 targetPositionNew, float deltaTime, bool reset) {
		// Reset snaps the position to the target and clears velocity, with no smoothing.
		if (reset) {
			targetPosition = targetPositionNew;
			position = targetPositionNew;
			velocity = Vector3.zero;
			return position;
		}
	
		return Update(targetPositionNew, deltaTime);
	}

	public Vector3 GetPosition() {
		return position;
	}

	public Vector3 GetVelocity() {
		return velocity;
	}
}
