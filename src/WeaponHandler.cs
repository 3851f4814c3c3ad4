/*
 * Base class for weapons. Init finds the player's ModelablePlayer component and the child "Muzzle"
 * object, and it must run before anything reads MuzzlePosition. Activate scales the shoot
 * animation speed and the fire interval by the atomic time speed. The targeting helpers pick
 * enemies from GameManager's list whose horizontal direction from the muzzle lies within
 * degreesToAutoAim of the aim, then choose the nearest one as a direction or a position. Fire and
 * IsMultiTarget are defaults for subclasses to override.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeaponHandler : MonoBehaviour {
	public AudioClip sound;
	protected float m_LastFireTime;
	public float shootAnimationSpeed = 1.7f;
	public float delayBeforeShooting = 0.05f;
	protected float m_TimeToFire;

    protected ModelablePlayer animations;
    protected bool gunUp;
	protected bool raisingGun;
    public bool upgradedWeapon;
    public int damage = 100;
    public float degreesToAutoAim = 5;
    public bool oneHandedAnimations = true;
    protected bool m_finishedShootin = true;
	protected GameObject muzzle;


	public virtual void Init() {
        animations = GameObject.FindWithTag("Player").GetComponent(typeof(ModelablePlayer)) as ModelablePlayer;
        if(animations == null) {
            Debug.LogError("Animations not found!");
        }    
		muzzle = Util.Find(transform, "Muzzle");
		if(muzzle == null) {
			Debug.LogError("muzzle not found!");
		}
	}
	
	public void Activate() {
		// In atomic mode the factor is the inverse of atomicTimeSpeed, so 0.5 gives 2 and doubles
		// the animation speed.
		float speedUpFactor = (GameManager.atomicMode) ? 1.0f/GameManager.instance.atomicTimeSpeed : 1.0f;
		UpdateShootSpeeds(speedUpFactor);
	}

	public void UpdateShootSpeeds(float speedUpFactor) {
        this.animations.SetCurrentAnimations(this.oneHandedAnimations);
		this.animations.SetShootSpeeds(this.shootAnimationSpeed * speedUpFactor);
		// The fire delay is the clip length divided by the effective speed, so a 1 s clip at 1.7×1
		// gives about 0.59 s.
		m_TimeToFire = ModelablePlayer.shoot.length/(this.shootAnimationSpeed * speedUpFactor);		
	}

    public virtual IEnumerator Fire() {
        yield break;
    }


	protected List<GameObject> FindAllTargets(Vector3 targetingForward) {
		var targets = new List<GameObject>();
        foreach(GameObject g in GameManager.instance.enemyList) {
			Vector3 difference = g.transform.position - this.MuzzlePosition();
			// The height difference is dropped before the angle test. An enemy directly above
			// normalizes to zero, which gives a 90° angle and excludes it.
			difference.y = 0;
			// The dot product is clamped, so rounding slightly past ±1 cannot make Acos return NaN.
			double angle = Math.Acos(Mathf.Clamp(Vector3.Dot(targetingForward, difference.normalized), -1f, 1f));
            // Degrees are converted to radians, so 5 gives about 0.0873, and the comparison is
            // strict.
            if(angle < this.degreesToAutoAim / 360 * Math.PI * 2) {
                targets.Add(g);
            }
        }
        return targets;
    }

	protected List<Vector3> FindAllTargetPositions(Vector3 targetingForward) {
		var positions = new List<Vector3>();
		foreach(var target in FindAllTargets(targetingForward)) {
			positions.Add(target.transform.position);
		}
		return positions;
	}

    protected virtual Vector3 FindFireVector(Vector3 targetingForward) {
        float dist = float.PositiveInfinity;

        // With no enemy in the cone, the aim direction is returned unchanged.
        Vector3 bestProbTarget = targetingForward;
		foreach(var targetPosition in FindAllTargetPositions(targetingForward)) {
            Vector3 displacement = targetPosition - MuzzlePosition();
            // The nearest target wins, and on a tie the earlier enemy in the list is kept.
            if(displacement.magnitude < dist) {
                dist = displacement.magnitude;
                bestProbTarget = displacement.normalized;
            }
        }
		Debug.DrawLine(MuzzlePosition(), MuzzlePosition() + bestProbTarget * 5, Color.black);
        return bestProbTarget;
    }
	public Vector3 FindTargetPosition(Vector3 targetingForward) {
		float best = float.PositiveInfinity;
		Vector3 bestPos = Vector3.zero;
		foreach(var targetPosition in FindAllTargetPositions(targetingForward)) {
			Vector3 displacement = MuzzlePosition()-targetPosition;
			if(displacement.magnitude < best) {
				best = displacement.magnitude ;
				bestPos = targetPosition;
			}
		}
		// Vector3.zero is returned when no enemy lies inside the cone.
		if(bestPos != Vector3.zero) {
			Debug.DrawLine(MuzzlePosition(), bestPos, Color.blue);
		}
		return bestPos;
	}

	public virtual bool IsMultiTarget() {
		return false;
	}
	/// <summary>
	/// This relies on Init having found the muzzle.
	/// </summary>
	public Vector3 MuzzlePosition() {
		return muzzle.transform.position;
	}
}
