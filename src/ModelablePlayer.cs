/*
 * Spawns the player model chosen by Globals.character under GameManager.player, sets the wrap
 * modes, layers and blend modes of its Animation clips, and decides which clip plays. Start must
 * run first: it creates the model, sets thisAnimation and the static anim, and fills the static
 * clip fields through SetCurrentAnimations, which the playing and checking methods read by clip
 * name. NormalCharacterMotor triggers the Roll methods by BroadcastMessage and checks
 * BlockedFromMoving, while Update cross-fades run, back, pivot or idle from the motor's
 * desiredVelocity and the input axes.
 */
using UnityEngine;

public class ModelablePlayer : MonoBehaviour {
    /// <summary>
    /// Static alias of thisAnimation, assigned in Start; being static, it holds the Animation of
    /// whichever instance ran Start last.
    /// </summary>
    public static Animation anim;
    [HideInInspector]
    public Animation thisAnimation;

    public GameObject daffyModelPrefab;
    public GameObject marvinModelPrefab;

    [HideInInspector]
    public GameObject currentPlayerModel;

    private NormalCharacterMotor motor;
    public AudioClip dodgeSound;

    /// <summary>
    /// Current clip set, written only by SetCurrentAnimations and read by name when playing or
    /// checking clips; they are null until Start has run, and being static they are shared by every
    /// instance.
    /// </summary>
    [HideInInspector]
    public static AnimationClip dodgeRight;
    [HideInInspector]
    public static AnimationClip dodgeLeft;
    [HideInInspector]
    public static AnimationClip dodgeFront;
    [HideInInspector]
    public static AnimationClip dodgeBack;
    [HideInInspector]
    public static AnimationClip idle;
    [HideInInspector]
    public static AnimationClip run;
    [HideInInspector]
    public static AnimationClip back;
    [HideInInspector]
    public static AnimationClip shoot;
    [HideInInspector]
    public static AnimationClip pivotLeft;
    [HideInInspector]
    public static AnimationClip pivotRight;
    [HideInInspector]
    public static AnimationClip knockback;
    [HideInInspector]
    public static AnimationClip shoot1h;
    [HideInInspector]
    public static AnimationClip shoot2h;
    [HideInInspector]
    public static AnimationClip victory;

    /// <summary>
    /// Update plays run or back once the absolute component of motor.desiredVelocity along this
    /// object's forward exceeds this; PlatformCharacterController reads the same threshold.
    /// </summary>
    public float velocityToRun = 0.5f;
    /// <summary>
    /// When not running, a Horizontal axis above this plays pivotRight and one below its negative
    /// plays pivotLeft; with 0.5, an axis of 0.6 pivots right and 0.4 idles.
    /// </summary>
    public float velocityToPivot = 0.5f;

    /// <summary>
    /// Replaces the current model with a fresh instance of the prefab at this object's position
    /// plus offset, with this rotation, then parents it to GameManager.player's transform.
    /// </summary>
    private void CreatePlayer (GameObject playerModelPrefab, Vector3 offset)
    {
        if (currentPlayerModel)
            Destroy (currentPlayerModel);
        
        if (!playerModelPrefab)
            Debug.LogError ("Missing player model prefab!");

        currentPlayerModel = Object.Instantiate (playerModelPrefab, transform.position + offset, transform.rotation) as GameObject;
                
        currentPlayerModel.transform.parent = GameManager.player.transform;
    }

    // Use this for initialization
    void Start () {
        motor = GetComponent (typeof (NormalCharacterMotor)) as NormalCharacterMotor;
                        
        // Name prefix for every clip lookup in Start; SetCurrentAnimations derives the same prefix
        // from Globals.character, and every prefixed name must exist on the model or the lookup
        // returns no state.
        string characterModel = "daffy_";
                
        if (Globals.character == Globals.CharacterModel.Marvin) {    
            characterModel = "marvin_";
            CreatePlayer (marvinModelPrefab, new Vector3 (0, -0.2f, 0));
        }
        else
            CreatePlayer (daffyModelPrefab, Vector3.zero);
        
        
        thisAnimation = currentPlayerModel.animation;

        anim = thisAnimation;

        // Setup animations wrap values
        thisAnimation.wrapMode = WrapMode.Loop;
        // ClampForever clips hold their last frame and keep reporting as playing, while the Once
        // clips (knock and the dodges) stop at their end, which is what lets IsKnockback and
        // IsDodging turn false and release BlockedFromMoving.
        thisAnimation [characterModel + "idle1h"].wrapMode = WrapMode.ClampForever;
        thisAnimation [characterModel + "run1h"].wrapMode = WrapMode.ClampForever;
        thisAnimation [characterModel + "back1h"].wrapMode = WrapMode.ClampForever;
        thisAnimation [characterModel + "knock"].wrapMode = WrapMode.Once;

        thisAnimation [characterModel + "idle2h"].wrapMode = WrapMode.ClampForever;
        thisAnimation [characterModel + "run2h"].wrapMode = WrapMode.ClampForever;
        thisAnimation [characterModel + "back2h"].wrapMode = WrapMode.ClampForever;

        thisAnimation [characterModel + "pivotLeft"].wrapMode = WrapMode.ClampForever;
        thisAnimation [characterModel + "pivotRight"].wrapMode = WrapMode.ClampForever;

        thisAnimation [characterModel + "lookUp"].wrapMode = WrapMode.ClampForever;
        thisAnimation [characterModel + "lookDown"].wrapMode = WrapMode.ClampForever;
        thisAnimation [characterModel + "lookRight"].wrapMode = WrapMode.ClampForever;
        thisAnimation [characterModel + "lookLeft"].wrapMode = WrapMode.ClampForever;
        thisAnimation [characterModel + "dodgeRight"].wrapMode = WrapMode.Once;
        thisAnimation [characterModel + "dodgeRight2h"].wrapMode = WrapMode.Once;
        thisAnimation [characterModel + "dodgeLeft"].wrapMode = WrapMode.Once;
        thisAnimation [characterModel + "dodgeLeft2h"].wrapMode = WrapMode.Once;
        thisAnimation [characterModel + "dodgeFront"].wrapMode = WrapMode.Once;
        thisAnimation [characterModel + "dodgeFront2h"].wrapMode = WrapMode.Once;
        thisAnimation [characterModel + "dodgeBack"].wrapMode = WrapMode.Once;
        thisAnimation [characterModel + "dodgeBack2h"].wrapMode = WrapMode.Once;

        // Setup layers
        thisAnimation [characterModel + "blink"].layer = 2;
        // Higher layers take their blend weight first, so the look clips on layer 1 and blink on
        // layer 2 sit above the base motion clips on layer 0.
        thisAnimation [characterModel + "lookUp"].layer = 1;
        thisAnimation [characterModel + "lookDown"].layer = 1;
        thisAnimation [characterModel + "lookRight"].layer = 1;
        thisAnimation [characterModel + "lookLeft"].layer = 1;
    
        thisAnimation.SyncLayer (0);
    
        // Setup blends
        thisAnimation [characterModel + "blink"].blendMode = AnimationBlendMode.Additive;
        // Additive clips are added on top of the pose from lower layers instead of replacing it,
        // so looking and blinking combine with any base motion.
        thisAnimation [characterModel + "lookUp"].blendMode = AnimationBlendMode.Additive;
        thisAnimation [characterModel + "lookDown"].blendMode = AnimationBlendMode.Additive;
        thisAnimation [characterModel + "lookRight"].blendMode = AnimationBlendMode.Additive;
        thisAnimation [characterModel + "lookLeft"].blendMode = AnimationBlendMode.Additive;
    
        // setup shoot with higher layer so it overrides
        thisAnimation [characterModel + "shoot1h"].layer = 3;
        thisAnimation [characterModel + "shoot1h"].blendMode = AnimationBlendMode.Additive;
    
        thisAnimation [characterModel + "shoot2h"].layer = 3;
        thisAnimation [characterModel + "shoot2h"].blendMode = AnimationBlendMode.Additive;
    
        // mask out the torso from 2h shoot
        // find chest bone
    
        Transform t = Util.Find (GameManager.player.transform, "lumbar").transform;
        if (!t) {
            Debug.Log ("Torso not found!");
            Debug.Break ();
        }
    
        // A mixing transform limits shoot2h to t and its descendants, so the two-handed shot
        // animates only that part of the hierarchy while lower layers drive the rest.
        thisAnimation [characterModel + "shoot2h"].AddMixingTransform (t);
        
        // Set animation clips
        SetCurrentAnimations (true);
    
        // SetSpeeds must come after SetCurrentAnimations because it reads knockback.name.
        SetSpeeds (1.0f);
    }

    /// <summary>
    /// Sets every clip state's speed to mult, then slows knock to 0.6 of it; with mult 2 all clips
    /// run at 2 and knock at 1.2. This also overwrites speeds set by SetShootSpeeds.
    /// </summary>
    public void SetSpeeds (float mult)
    {
        foreach (AnimationState state in thisAnimation) {
            state.speed = mult;
        }
        
        thisAnimation [knockback.name].speed = 0.6f * mult;
    }
    
    /// <summary>
    /// Repoints the static clip fields at the one-handed or two-handed variants, leaving knockback,
    /// shoot1h and shoot2h the same either way. Nothing is played here; the new set takes effect
    /// the next time a clip is played by name.
    /// </summary>
    public void SetCurrentAnimations (bool oneHander)
    {
        string characterModel = "daffy_";

        if (Globals.character == Globals.CharacterModel.Marvin) {    
            characterModel = "marvin_";
        }

        if (oneHander) {

            dodgeRight = thisAnimation [characterModel + "dodgeRight"].clip;
            dodgeLeft = thisAnimation [characterModel + "dodgeLeft"].clip;
            dodgeFront = thisAnimation [characterModel + "dodgeFront"].clip;
            dodgeBack = thisAnimation [characterModel + "dodgeBack"].clip;

            shoot = thisAnimation [characterModel + "shoot1h"].clip;            
            idle = thisAnimation [characterModel + "idle1h"].clip;
            run = thisAnimation [characterModel + "run1h"].clip;
            back = thisAnimation [characterModel + "back1h"].clip;
        
            pivotLeft = thisAnimation [characterModel + "pivotLeft"].clip;
            pivotRight = thisAnimation [characterModel + "pivotRight"].clip;

            victory = thisAnimation [characterModel + "victory1h"].clip;
        } 
        else {
            
            dodgeRight = thisAnimation [characterModel + "dodgeRight2h"].clip;
            dodgeLeft = thisAnimation [characterModel + "dodgeLeft2h"].clip;
            dodgeFront = thisAnimation [characterModel + "dodgeFront2h"].clip;
            dodgeBack = thisAnimation [characterModel + "dodgeBack2h"].clip;
            
            shoot = thisAnimation [characterModel + "shoot2h"].clip;
            idle = thisAnimation [characterModel + "idle2h"].clip;
            run = thisAnimation [characterModel + "run2h"].clip;
            back = thisAnimation [characterModel + "back2h"].clip;
            
            pivotLeft = thisAnimation [characterModel + "pivotLeft2h"].clip;
            pivotRight = thisAnimation [characterModel + "pivotRight2h"].clip;

            victory = thisAnimation [characterModel + "victory2h"].clip;
        }
        
        knockback = thisAnimation [characterModel + "knock"].clip;
        shoot1h = thisAnimation [characterModel + "shoot1h"].clip;
        shoot2h = thisAnimation [characterModel + "shoot2h"].clip;
    }
    
    public void SetShootSpeeds (float speed)
    {    
        thisAnimation [shoot1h.name].speed = speed;
        thisAnimation [shoot2h.name].speed = speed;
    }

    /// <summary>
    /// Reached by name through BroadcastMessage from NormalCharacterMotor. Play starts the current
    /// dodge clip and stops other clips on its layer, cutting off the base clip until Update
    /// cross-fades again.
    /// </summary>
    private void RollRight ()
    {
        if (dodgeSound)
            AudioSource.PlayClipAtPoint (dodgeSound, transform.position);
        
        thisAnimation.Play (dodgeRight.name);
    }

    private void RollLeft ()
    {
        if (dodgeSound)
            AudioSource.PlayClipAtPoint (dodgeSound, transform.position);
        
        thisAnimation.Play (dodgeLeft.name);
    }

    private void RollForward ()
    {
        if (dodgeSound)
            AudioSource.PlayClipAtPoint (dodgeSound, transform.position);
        
        thisAnimation.Play (dodgeFront.name);
    }

    private void RollBack ()
    {
        if (dodgeSound)
            AudioSource.PlayClipAtPoint (dodgeSound, transform.position);
        thisAnimation.Play (dodgeBack.name);
    }

    private void KnockBack () {
        thisAnimation.Play (knockback.name);
    }

    public void Victory () {
        thisAnimation.Play (victory.name);
    }
    
    public bool IsKnockback ()
    {
        return thisAnimation.IsPlaying (knockback.name);
    }

    /// <summary>
    /// True while knock, any current dodge clip or victory plays; Update here and the motor's
    /// turning and roll input all hold still while it is true.
    /// </summary>
    public bool BlockedFromMoving () {
        return IsKnockback () || IsDodging () || thisAnimation.IsPlaying (victory.name);
    }

    public bool IsDodging ()
    {
        return thisAnimation.IsPlaying (dodgeLeft.name) || thisAnimation.IsPlaying (dodgeRight.name) || thisAnimation.IsPlaying (dodgeFront.name) || thisAnimation.IsPlaying (dodgeBack.name);
    }

    // Update is called once per frame
    void Update () {                  
        // Returning here keeps CrossFade from interrupting a dodge, knock or victory clip before
        // it ends.
        if (BlockedFromMoving ())
            return;

        // Running is judged from the motor's desired velocity along this object's forward, not the
        // actual speed; with velocityToRun 0.5, a desired velocity of 0.8 straight backwards gives
        // 0.8 > 0.5, and the negative Vertical axis then picks back.
        if (Mathf.Abs (Vector3.Dot (motor.desiredVelocity, transform.forward)) > velocityToRun) {
            if (Input.GetAxis ("Vertical") < 0) {
                thisAnimation.CrossFade (back.name);
            } else {
                thisAnimation.CrossFade (run.name);
            }
        } else if (Input.GetAxis ("Horizontal") > velocityToPivot) {
            thisAnimation.CrossFade (pivotRight.name);
        } else if (Input.GetAxis ("Horizontal") < -velocityToPivot) {
            thisAnimation.CrossFade (pivotLeft.name);
        } else {
            thisAnimation.CrossFade (idle.name);
        }
    }    
}
