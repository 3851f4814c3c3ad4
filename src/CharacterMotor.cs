using UnityEngine;

/// <summary>
/// What the controller asks of the character: a desired velocity and facing; the subclass moves it.
/// </summary>
public abstract class CharacterMotor : MonoBehaviour
{
	public Vector3 desiredVelocity;
	public Vector3 desiredFacingDirection;
	public float alignAngle;
	public bool grounded;
	public bool jumping;
	public float maxVelocityChange = 1;
	public float maxGroundedSpeed = 6;
	public float gravity = 20;
	public float speedFactor = 1;

	/// <summary>
	/// desiredVelocity in the character's local space.
	/// </summary>
	public Vector3 desiredMovementDirection
	{
		get { return transform.InverseTransformDirection(desiredVelocity); }
	}

	/// <summary>
	/// The turn from the model's forward to the character's; the models face forward.
	/// </summary>
	public Quaternion alignCorrection
	{
		get { return Quaternion.identity; }
	}
}
