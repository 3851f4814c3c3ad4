/*
 * Turns Horizontal and Vertical input into NormalCharacterMotor targets once per physics step,
 * from a coroutine started in Start that loops forever after each WaitForFixedUpdate. Input is
 * rotated by the main camera's yaw into a world target that sets desiredVelocity, scaled by
 * walkMultiplier when walking; MaxRotationCoef ramps while there is input, and alignAngle gets the
 * angle from the current forward to the target.
 */
using UnityEngine;
using System.Collections;

public class PlatformCharacterController : MonoBehaviour {
    private NormalCharacterMotor motor;
    private ModelablePlayer mp;
    
    public bool defaultIsWalk = false;
    public float walkMultiplier = 0.5f;
    public float turnAcceleration = 0.1f;
    public float forwardBias = 5;

    void Start () {
        motor = (NormalCharacterMotor)GetComponent (typeof(NormalCharacterMotor));
        mp = (ModelablePlayer)GetComponent (typeof(ModelablePlayer));
        StartCoroutine (HandleInput ());
    }

    /// <summary>
    /// Moves a toward b by at most clamp: 0 toward 1 with clamp 0.3 gives 0.3.
    /// </summary>
    static float ConstantLerp (float a, float b, float clamp) {
        return a + Mathf.Clamp (b - a, -clamp, clamp);
    }

    IEnumerator HandleInput () {
        // Kept across loop iterations, so Walk stays on from its press until its release.
        bool walkOverride = false;

        while (true) {
            yield return new WaitForFixedUpdate ();
            Quaternion camrot = Camera.main.transform.rotation;
            camrot.x = 0;
            camrot.z = 0;
            // What is left is the camera's yaw, scaled down by its pitch; made a unit rotation again.
            float camrotLength = Mathf.Sqrt (camrot.y * camrot.y + camrot.w * camrot.w);
            camrot.y /= camrotLength;
            camrot.w /= camrotLength;

            bool rawMagnitudeZero = false;
            Vector3 direction = new Vector3 (Input.GetAxisRaw ("Horizontal"), 0, Input.GetAxisRaw ("Vertical"));

            if (Input.GetButtonDown ("Jump") && motor.grounded == true) {
                motor.desiredVelocity = motor.desiredVelocity * motor.maxGroundedSpeed;
        
            }

            if (Input.GetButtonDown ("Walk"))
                walkOverride = true;
        
            if (Input.GetButtonUp ("Walk"))
                walkOverride = false;
        
            if (direction.magnitude < 0.1f)
                rawMagnitudeZero = true;

            Vector3 target = camrot * direction;	
        
            bool walk = defaultIsWalk;

            if (walkOverride || rawMagnitudeZero)
                walk = true;                                      // walk if there is almost no input, or walking is overriden

            Vector3 f = Util.ProjectOntoPlane (transform.forward, transform.up);
            Vector3 t = Util.ProjectOntoPlane (target, transform.up);
        		
            // Vector3.Angle gives 0 to 180; for a target behind forward, 180 is added modulo 360,
            // so 150 becomes 330.
            float ang = Vector3.Angle (f, t);
        
            if (Vector3.Dot (target, f) < 0)
            {
                ang += 180;
                ang %= 360;
            }
        
            if (target.sqrMagnitude > 0.1f)
            {
                // With turnAcceleration 0.1 the coefficient reaches full turning after ten steps
                // of input, and it drops to 0 as soon as input stops.
                motor.MaxRotationCoef = Mathf.Clamp (motor.MaxRotationCoef + turnAcceleration, 0.0f, 1.0f);
            }
            else
            {
                motor.MaxRotationCoef = 0;
            }

            if (Mathf.Abs (Vector3.Dot (motor.desiredVelocity, transform.forward)) > mp.velocityToRun)
                motor.desiredVelocity = Vector3.Lerp (motor.desiredVelocity, transform.forward * direction.magnitude, forwardBias * Time.deltaTime);
        
            float new_ang = ang;
        
            motor.desiredFacingDirection = Vector3.zero;

            // Walking with full stick gives a desired speed of walkMultiplier, 0.5 by default,
            // times the rotated input length.
            motor.desiredVelocity = ((walk) ? walkMultiplier : 1) * target;

            // If the desired velocity points more than slightly backwards, alignAngle is turned by
            // 180.
            if (Vector3.Dot (motor.desiredVelocity, transform.forward) < -0.05f)
                new_ang = (ang + 180) % 360;
                                    
            if (new_ang < 0)
                new_ang += 360;
        
            motor.alignAngle = new_ang;
        }
    }
}
