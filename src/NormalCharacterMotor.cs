/*
 * Moves the player's CharacterController every frame from desiredVelocity and the other targets on
 * the CharacterMotor base, turning first and then moving. UpdateFacingDirection rotates toward a
 * blend of desired facing and movement at a capped rate, and UpdateVelocity steers the
 * controller's velocity toward desiredVelocity, adds one-time impulses, dodge rolls and gravity,
 * and stops further outward motion beyond maxMovementRadius. ModelablePlayer.BlockedFromMoving
 * halts turning and new rolls during dodge, knock and victory clips.
 */
using UnityEngine;

[RequireComponent (typeof(CharacterController))]
public class NormalCharacterMotor : CharacterMotor {
    private Vector3 velocityAddition = Vector3.zero;    
    private ModelablePlayer playerAnims;

    private float maxRotationCoef;
    public float maxRotationSpeed = 270;

    public float rollSpeed = 17;
    public float maxMovementRadius = 20;
    
    private bool firstframe=true;

    // Use this for initialization
    void Start () {
        playerAnims = GameManager.player.GetComponent (typeof(ModelablePlayer)) as ModelablePlayer;
    }

    #region properties
    public float MaxRotationCoef {
        get {
            return maxRotationCoef;
        }
        set {
            maxRotationCoef = value;
        }
    }
    #endregion

    private void UpdateFacingDirection () {
        if (playerAnims.BlockedFromMoving ())
            return;
        
        // Blend weight: a desiredFacingDirection of length 1 is used alone, length 0 uses
        // desiredMovementDirection turned by the current rotation, and length 0.25 mixes 75%
        // movement with 25% facing.
        float dfdmag = desiredFacingDirection.magnitude;
        
        Vector3 dfdpm = transform.rotation * desiredMovementDirection * (1 - dfdmag) + desiredFacingDirection * dfdmag;

        dfdpm = Util.ProjectOntoPlane (dfdpm, transform.up);
                
        dfdpm = alignCorrection * dfdpm;
        
        // Tiny targets (squared length 0.01 or less) give no usable look direction, and a zero
        // deltaTime, as when paused, gives no turn step.
        if (dfdpm.sqrMagnitude > 0.01f && Time.deltaTime > 0) {
            // The turn step per frame is coefficient × maxRotationSpeed × deltaTime × speedFactor;
            // 1 × 270 × 0.02 × 1 gives 5.4.
            Vector3 newForward = Util.ConstantSlerp (transform.forward, dfdpm, maxRotationCoef * maxRotationSpeed * Time.deltaTime * speedFactor);

            newForward = Util.ProjectOntoPlane (newForward, transform.up);

            Vector3 dfdpmN = Util.ProjectOntoPlane (desiredFacingDirection, transform.up) * 3;

            Debug.DrawLine (transform.position, transform.position + newForward, Color.yellow);
            Debug.DrawLine (transform.position, transform.position + dfdpmN, Color.red);

            Quaternion rotation = new Quaternion ();
            rotation.SetLookRotation (newForward, transform.up);
            transform.rotation = rotation;
        }
    }

    private void UpdateVelocity () {
        CharacterController controller = GetComponent (typeof(CharacterController)) as CharacterController;       
        Vector3 velocity = controller.velocity;

        if (firstframe) {
            velocity = Vector3.zero;
            firstframe = false;
        }

        // While grounded, the part along up is projected out, so gravity added in earlier frames
        // does not pile up while standing.
        if (grounded) {
            velocity = Util.ProjectOntoPlane (velocity, transform.up);
        }

        Vector3 v = velocity;

        v += velocityAddition;
        velocityAddition = Vector3.zero;

        jumping = false;

        // grounding

        if (grounded) {
            // The change toward desiredVelocity is capped per update; from 0 toward 10 with a cap
            // of 2 it takes five updates.
            Vector3 dv = desiredVelocity - velocity;
            if (dv.magnitude > maxVelocityChange * speedFactor) {
                dv = dv.normalized * (maxVelocityChange * speedFactor);
            }
            v += dv;

            if (!playerAnims.BlockedFromMoving ()) {
                if (Input.GetButton ("RollModifier")) {
                    if (Input.GetAxis ("Horizontal") != 0 || Input.GetAxis ("Vertical") != 0) {
                        // A roll keeps 40% of the steered velocity and adds rollSpeed along one
                        // axis, Horizontal taking precedence over Vertical. The broadcast plays
                        // the dodge clip, which makes BlockedFromMoving true on later frames, so
                        // holding the button rolls once per clip.
                        v *= 0.4f;
    
                        if (Input.GetAxis ("Horizontal") < 0)
                        {
                            gameObject.BroadcastMessage ("RollLeft", SendMessageOptions.RequireReceiver);                       
                            v += transform.right * -rollSpeed * speedFactor;
                        } else if (Input.GetAxis ("Horizontal") > 0)
                        {
                            gameObject.BroadcastMessage ("RollRight", SendMessageOptions.RequireReceiver);
                            v += transform.right * rollSpeed * speedFactor;
                        } else if (Input.GetAxis ("Vertical") < 0)
                        {
                            gameObject.BroadcastMessage ("RollBack", SendMessageOptions.RequireReceiver);
                            v += transform.forward * -rollSpeed * speedFactor;
                        } else if (Input.GetAxis ("Vertical") > 0)
                        {
                            gameObject.BroadcastMessage ("RollForward", SendMessageOptions.RequireReceiver);
                            v += transform.forward * rollSpeed * speedFactor;
                        }

                    }
                }
            }
        }

        v += transform.up * -gravity * Time.deltaTime;
        
        Vector3 posproj = Util.ProjectOntoPlane(transform.position, transform.up);

        // Beyond the radius, velocity with a positive dot toward posproj loses its outward part
        // and only slides along the edge; moving back inward is left alone.
        if (posproj.sqrMagnitude > maxMovementRadius*maxMovementRadius && Vector3.Dot(v, posproj) > 0)
        {            
            v = Util.ProjectOntoPlane(v, posproj.normalized);
        }
        
        CollisionFlags flags = controller.Move (v * Time.deltaTime);
        // grounded comes from this move's collision flags, so the grounded branches above use the
        // previous frame's result.
        grounded = (flags & CollisionFlags.CollidedBelow) != 0;
    }

    // Update is called once per frame
    void Update () {
        UpdateFacingDirection ();
        UpdateVelocity ();
    }

    void addOneTimeVelocity (Vector3 vel) {
        velocityAddition += vel;
    }

    void turnTowards (Vector3 dir) {  // turn away from the specified direction, ignoring its vertical component
        Vector3 d = new Vector3 (-dir.x, 0, -dir.z);
        Vector3 e = d.normalized;
        Quaternion rot = new Quaternion ();
        rot.SetLookRotation (e, transform.up);
        transform.rotation = rot;
    }
}
