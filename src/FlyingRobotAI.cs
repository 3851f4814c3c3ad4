/*
 * Flies a rigidbody robot around the object found at "/Player" and periodically fires a laser at
 * it. FixedUpdate dispatches on state: MoveState applies hover, centering, repulsion and sideways
 * slide forces until the robot is nearly still, the attack cooldown has passed and it can see the
 * player, then switches to AttackState. AttackState sweeps a laser point upward toward the
 * player's recorded position, sends "Hit" on contact and returns to MoveState on a hit or a
 * timeout. Update banks the visible mesh from velocity and aims the laser renderers, and
 * RagdollDeath halts all of this through robotOff.
 */
using UnityEngine;

public class FlyingRobotAI : MonoBehaviour
{
	enum AIState
	{
		MoveState,
		AttackState
	}

	public Transform meshTransform;
	public LineRenderer laserL;
	public LineRenderer laserR;
	public GameObject laserSparks;
	public GameObject hoverRings;
	public GameObject jet;

	static int ignoreRaycastLayer = LayerMask.NameToLayer("Ignore Raycast");
	/// <summary>
	/// The mask excludes the Ignore Raycast layer, and PerformRaycast moves the robot onto that
	/// layer during the cast, so rays skip the robot's own collider.
	/// </summary>
	static int raycastLayerMask = ~(1 << ignoreRaycastLayer);

	public float hoverImpulse = 10f;
	public float hoverHeight = 2.5f;
	public float hoverBobble = 0.15f;
	public float hoverFreq = 0.7f;

	public float centeringRadius = 16f;
	public float centeringImpulse = 10f;

	public float repulsionImpulse = 10f;
	public float repulsionDist = 16f;

	public float slideImpulse = 30f;
	public float slideDistanceRatio = 0.75f;
	public float slideTimeMax = 2f;
	public float slideTimeMinWait = 2f;
	public float slideTimeMaxWait = 4f;
	/// <summary>
	/// ResetSlide negates this on every call, so successive slides alternate direction around the
	/// player.
	/// </summary>
	float slideDirection = (Random.value > 0.5f) ? -1f : 1f;

	public float correctionImpulseMax = 30f;

	public float lookRotationWeight = 1f;
	public float torqueWeight = 1f;

	public float bankAmount = 5f;

	public float attackCooldown = 10f;
	public float attackDuration = 2f;
	public float attackSweep = 3f;
	public float knockBackStrength = 15f;
	GameObject player;
	Transform playerTransform;
	
	float slideStartTime;
	float slideTime;
	float timeOfLastAttack;

	bool laserOn;
	Vector3 attackPoint;

	bool robotOff = false;

	AIState state = AIState.MoveState;

	/// <summary>
	/// Setting robotOff makes FixedUpdate and Update return early, leaving the body to plain
	/// physics. The inertia tensor is rebuilt as a solid box from the BoxCollider size (m/12 times
	/// the sum of the other two squared sides), which replaces Start's tensor that blocked tipping.
	/// For example, mass 12 and a unit cube give 2 on each axis.
	/// </summary>
	public void RagdollDeath()
	{
		robotOff = true;

		jet.active = false;
		hoverRings.active = false;

		meshTransform.localRotation = Quaternion.identity;

		Vector3 size = ((BoxCollider)GetComponent(typeof(BoxCollider))).size;
		float k = rigidbody.mass/12f;
		rigidbody.inertiaTensor = new Vector3(
			k * (size.y*size.y + size.z*size.z),
			k * (size.x*size.x + size.z*size.z),
			k * (size.x*size.x + size.y*size.y));

		DisableLaser();
	}

	// Use this for initialization
	void Start()
	{
		player = GameObject.Find("/Player");
		playerTransform = (Transform)player.GetComponent("Transform");

		laserSparks.SetActiveRecursively(false);

		float I = 0.5f * rigidbody.mass * Mathf.Pow(collider.bounds.extents.x, 2);
		rigidbody.inertiaTensor = new Vector3(float.PositiveInfinity, I, float.PositiveInfinity);

		// The first attack therefore waits a full attackCooldown after spawning.
		timeOfLastAttack = Time.time;

		EnterState(AIState.MoveState);
	}

	void ResetSlide()
	{
		// With the defaults, a slide starts 2 to 4 seconds from now and lasts between 0 and 2
		// seconds.
		slideStartTime = Time.time + Random.Range(slideTimeMinWait, slideTimeMaxWait);
		slideTime = Random.Range(0f, slideTimeMax);
		slideDirection *= -1;
	}

	void EnterState(AIState state)
	{
		this.state = state;
		switch (state)
		{
		case AIState.MoveState:
			ResetSlide();
			break;
		case AIState.AttackState:
			laserOn = true;
			laserL.enabled = true;
			laserR.enabled = true;
			laserSparks.SetActiveRecursively(true);

			// An infinite start time disables sliding for the whole attack.
			slideStartTime = Mathf.Infinity;
			timeOfLastAttack = Time.time;
			// The target is the player's position when the attack begins; it does not track the
			// player afterward.
			attackPoint = playerTransform.position;
			break;
		}
	}

	static bool CheckRange(float value, float min, float max)
	{
		return min < value && value < max;
	}

	static Vector3 CorrectionClamp(Vector3 vec, float value)
	{
		// This caps the length while keeping the direction: a vector of length 50 with value 30 is
		// scaled to length 30.
		return (vec.sqrMagnitude > value*value) ? value*vec.normalized : vec;
	}

	RaycastHit PerformRaycast(Vector3 pos, Vector3 dir)
	{
		GameObject obj = gameObject;
		int oldLayer = obj.layer;
		obj.layer = ignoreRaycastLayer;

		RaycastHit hitInfo = new RaycastHit();
		// If nothing is hit, hitInfo stays default, with a null collider and distance 0, which is
		// why callers check for a null collider.
		Physics.Raycast(pos, dir, out hitInfo, Mathf.Infinity, raycastLayerMask);

		obj.layer = oldLayer;

		return hitInfo;
	}

	void UpdateFlightControls()
	{
		Rigidbody body = rigidbody;
		Vector3 pos = body.position;

		// player stuff
		Vector3 playerPos = playerTransform.position;
		Vector3 playerDistVector = pos - playerPos;
		float playerDist = playerDistVector.magnitude;

		// height
		float height = PerformRaycast(pos, -Vector3.up).distance;
		// The target height oscillates by ±hoverBobble; with hoverFreq 0.7 the period is 2/0.7,
		// about 2.9 seconds.
		float targetHeight = hoverHeight + hoverBobble*Mathf.Sin(Time.time * hoverFreq * Mathf.PI);
		Vector3 heightExp = new Vector3(
			0,
			(targetHeight - height)*hoverImpulse*body.mass,
			0);

		// centering
		float centeringExp = Mathf.Min(
			centeringRadius - Mathf.Sqrt(pos.x*pos.x + pos.z*pos.z),
			0f);
		Vector3 centeringExpVector = centeringExp * centeringImpulse * body.mass * pos.normalized;

		// AI
		float repulsionExp = Mathf.Max(
			(repulsionDist - playerDist),
			0f);
		Vector3 repulsionVector = repulsionExp * repulsionImpulse * body.mass * playerDistVector.normalized;

		// forward is a world point one unit ahead of the robot. The torque turns that heading
		// toward a blend of the player direction and the velocity.
		Vector3 forward = transform.forward + transform.position;
		Vector3 lookRotation = (lookRotationWeight * ((playerPos - forward).normalized) + body.velocity).normalized;
		rigidbody.AddTorque(Vector3.Cross(forward - pos, lookRotation) * torqueWeight);

		Vector3 sliding = Vector3.zero;
		// With the defaults, sliding happens only when the player is more than 12 units away.
		if (playerDist > repulsionDist * slideDistanceRatio && slideStartTime < Time.time)
		{
			float slideExp = slideImpulse * slideDirection * body.mass;
			// (z, 0, −x) is horizontal and perpendicular to the player offset, so the robot
			// circles the player.
			sliding = slideExp * (new Vector3(playerDistVector.z, 0, -playerDistVector.x)).normalized;

			if (Time.time - slideStartTime > slideTime)
			{
				ResetSlide();
			}
		}

		// Only centering and repulsion are clamped together; the hover and slide forces are added
		// unclamped.
		Vector3 correction = CorrectionClamp(centeringExpVector + repulsionVector, correctionImpulseMax*body.mass);
		rigidbody.AddForce(heightExp + correction + sliding);
	}

	void FixedUpdateMoveState()
	{
		Vector3 pos = rigidbody.position;
		Vector3 playerPos = playerTransform.position;

		RaycastHit hitInfo = PerformRaycast(pos, playerPos - pos);

		// An attack needs the robot nearly stopped (speed under about 0.55), the cooldown elapsed
		// and a clear line to the player.
		if (rigidbody.velocity.sqrMagnitude < 0.3f &&
		    Time.time - timeOfLastAttack > attackCooldown && hitInfo.collider != null && hitInfo.collider.gameObject == player)
		{
			EnterState(AIState.AttackState);
			// The attack tick runs at once in the same physics step.
			FixedUpdate();
		}
		else
		{
			UpdateFlightControls();
		}
	}

	Vector3 CurrentAttackPoint()
	{
		float t = Time.time - timeOfLastAttack;
		// The point starts attackSweep below the target and reaches it at attackDuration; for
		// example, at t=1 with a duration of 2 and a sweep of 3, it is 1.5 below.
		return attackPoint - Vector3.up * attackSweep * (1-t/attackDuration);
	}

	void FixedUpdateAttackState()
	{
		Vector3 pos = transform.position;
		Vector3 attackVector = CurrentAttackPoint() - pos;

		RaycastHit hitInfo = PerformRaycast(pos, attackVector);

		bool hit = hitInfo.collider != null && hitInfo.collider.gameObject == player;
		if (hit)
		{
			// RequireReceiver makes Unity report an error if the player has no Hit handler.
			player.SendMessage(
				"Hit",
				knockBackStrength * attackVector.normalized,
				SendMessageOptions.RequireReceiver);
		}

		if (hit || Time.time - timeOfLastAttack > attackDuration)
		{
			DisableLaser();
			EnterState(AIState.MoveState);

			// This overrides the wait set by EnterState's ResetSlide, so a slide can start right
			// after the attack.
			slideStartTime = Time.time;
			FixedUpdate();
		}
		else
		{
			UpdateFlightControls();
		}
	}

	protected void DisableLaser()
	{
		laserOn = false;
		laserL.enabled = false;
		laserR.enabled = false;
		laserSparks.SetActiveRecursively(false);
	}

	public void FixedUpdate()
	{
		if (robotOff)
			return;

		switch (state)
		{
		case AIState.MoveState:
			FixedUpdateMoveState();
			break;
		case AIState.AttackState:
			FixedUpdateAttackState();
			break;
		}
	}

	public void Update()
	{
		if (robotOff)
			return;

		// The tilt is proportional to local velocity: forward speed pitches the mesh and sideways
		// speed rolls it.
		Vector3 velocity  = bankAmount * transform.InverseTransformDirection(rigidbody.velocity);
		meshTransform.localRotation = Quaternion.Euler(velocity.z, 0, -velocity.x);

		if (laserOn)
		{
			Vector3 pos = transform.position;

			RaycastHit hitInfo = PerformRaycast(pos, CurrentAttackPoint() - pos);
			// The hit point is converted into robot-local coordinates for the beam end points and
			// the sparks' local position.
			Vector3 localHit = transform.InverseTransformPoint(hitInfo.point);

			laserL.SetPosition(1, localHit);
			laserR.SetPosition(1, localHit);
			laserSparks.transform.localPosition = localHit;
		}
	}
}
