using UnityEngine;
using System.Collections;

/// <summary>
/// Robot enemy that first marches straight ahead, then chases the player for good, turning in place
/// until roughly facing its target before it runs or strikes.
/// </summary>
public class RobotAIScript : MonoBehaviour
{
	private float lastAttack = 0.0f;
	
	// Tunable Settings
	public float attackTurnTime = 1.5f;
	public float rotateSpeedDegreesPerSecond = 60.0f;
	public float moveSpeed = 4.0f;
	public float attackRange = 0.7f;
	public float knockBackStrength = 20.0f;
	public float targetingAngle = 5.0f;
	public float marchForwardDistance = 20.0f;
	public float attackTimeDelay = 0.2f;
	
	// Dynamic aspects
	bool seekingPlayer = false;
	GameObject player;
	Vector3 target;

	public AnimationClip attackAnimation = null;
	CharacterController characterController;
	bool isStopped = false;
	public AudioClip hitPlayer;
	
	void Start()
	{
		player = GameObject.Find("/Player");
		// March point lies marchForwardDistance ahead with y zeroed; reaching it horizontally
		// within 1 × scale.x switches to chasing, which is never switched off.
		target = transform.position + transform.forward * marchForwardDistance;
		target.y = 0.0f;
		
		characterController = (CharacterController)GetComponent ("CharacterController");
	}
	
	void Update()
	{
		if (isStopped)
			return;
		
		Vector3 deltaTarget = target - transform.position;
		deltaTarget.y = 0;
		if (deltaTarget.magnitude < 1.0f*transform.localScale.x)
		{
			seekingPlayer = true;
		}
		
		if (seekingPlayer)
		{
			target = player.transform.position;
		}
		
		Debug.DrawLine(transform.position, target, Color.red);
		
		// While the attack clip plays the robot neither turns nor moves.
		if (animation.IsPlaying(attackAnimation.name))
		{
			// Busy attacking, ignore everything
			return;
		}
		
		float rotation = RotateTowardsPosition(target, rotateSpeedDegreesPerSecond);
		// Runs or attacks only when within targetingAngle of the target, e.g. 5 degrees.
		if (Mathf.Abs(rotation) > targetingAngle)
		{
			// Facing wrong way
			if (rotation > 0.0f)
				animation.Play("robot_pivotRight");
			else
				animation.Play("robot_pivotLeft");
		}
		else
		{
			// Facing target, so try moving or attacking
			Vector3 delta = transform.position - player.transform.position;
			delta.y = 0;
			if (delta.magnitude < AttackRange())
			{
				// Within range, so attack
				Attack();
			}
			else
			{
				// Not within range, so move
				Vector3 moveVelocity = transform.TransformDirection(Vector3.forward * moveSpeed * gameObject.transform.localScale.x);
				characterController.SimpleMove(moveVelocity + Physics.gravity * Time.deltaTime);
				animation.Play("robot_run");
			}
		}
	}

	public void RagdollDeath()
	{
		animation.Stop();
		// Once set, Update returns at once on every later frame.
		isStopped = true;
	}
	
	// Rotate towards a target world point
	float RotateTowardsPosition(Vector3 targetPos, float rotationSpeed)
	{
		Vector3 relative = transform.InverseTransformPoint(targetPos);
		// Signed yaw to the target in local space: positive means to the right.
		float deg = Mathf.Atan2 (relative.x, relative.z) * Mathf.Rad2Deg;
		// Rotation is illegal to go beyond 179 deg, so a target that far right is turned to by the
		// left instead
		if (deg >= 179.0f) {
			deg = deg - 360.0f;
		}

		// Clamp rotation to rotation speed
		float clampDegree = rotateSpeedDegreesPerSecond * Time.deltaTime;
		// Turn per frame is capped, e.g. 60 deg/s × 0.02 s = 1.2 degrees.
		float actDegree = Mathf.Clamp(deg, -clampDegree, clampDegree);
		transform.Rotate(0, actDegree, 0);
		// Returns the whole remaining angle, not the step just taken, so the caller can compare it
		// with targetingAngle.
		return deg;
	}
	
	// Start attack if not attacking
	void Attack()
	{		
		// Check if on cooldown
		if (lastAttack + attackTurnTime > Time.time)
			return;
		
		// Break out if already attacking
		if (animation.IsPlaying(attackAnimation.name))
			return; 
		
		// Play animation to attack:
		animation.Play(attackAnimation.name);
		
		// Start the successful attack:
		StartCoroutine(DoHit());
	}

	public IEnumerator DoHit()
	{
		// Damage lands attackTimeDelay into the swing, not at its start.
		yield return new WaitForSeconds(attackTimeDelay); 
		// Hit range is 30% wider than the start range, e.g. 0.7 + scale 1 = 1.7 to start, 2.21 to
		// hit.
		float hitRange = AttackRange() * 1.3f;
		Vector3 delta = transform.position - player.transform.position;
		delta.y = 0;
		// If the clip was stopped, e.g. by RagdollDeath, the hit is dropped.
		if (animation.IsPlaying(attackAnimation.name) && delta.magnitude < hitRange)
		{
			if (hitPlayer)
				AudioSource.PlayClipAtPoint(hitPlayer, player.transform.position);
			// Knock-back points from robot to player with length knockBackStrength; the player
			// object must handle a "Hit" message taking a Vector3.
			player.SendMessage("Hit", (player.transform.position - transform.position).normalized * knockBackStrength);
			lastAttack = Time.time;
		}
	}
	
	// Returns the total attack range - gets bigger as robot gets bigger
	public float AttackRange()
	{
		return attackRange + transform.localScale.x;
	}
}
