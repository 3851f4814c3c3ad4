/*
 * Tracks a robot's hit points and, once they reach zero, awards its points and plays the death
 * matching the given type. Outside hits come through hitForDamage, punchForDamage or shrinkPoof,
 * and all of them lead into Die. A ragdoll death hands the robotDestroyed broadcast to a
 * coroutine, which first gives the child rigidbodies to physics and later spawns the part
 * explosion. Start fills hit points and turns ragdoll physics off, so it must run before any hit.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(AudioSource))]
public class DamageableRobot : MonoBehaviour {

	public enum DeathType
	{
		Disintegration,
		Shrinkage,
		Ragdoll,
		DieInAFire
	}

	public int maxHP = 100;
	private int currentHP;
	public bool ragdollable;
	public Rigidbody thisBody;

	public GameObject partExplosion;
	
	public int points = 100;

	public void Start()
	{
		currentHP = maxHP;
		if(ragdollable)
			setRagdoll(false);
	}
	
	public void hitForDamage( int damage )
	{		
		// Hits without a death type disintegrate the robot if they kill it.
		hitForDamage(damage, DeathType.Disintegration);
	}
	
	public bool IsAlive() { return currentHP > 0; }
	
	public void punchForDamage(int damage, float force, float range, float upwards)
	{
		hitForDamage(damage, DeathType.Ragdoll);

		Vector3 position = GameManager.player.transform.position;

		if (thisBody)
		{
			// Pushes away from the player at the body's own height, so the knockback is mostly
			// horizontal.
			position.y = thisBody.gameObject.transform.position.y;
			thisBody.AddExplosionForce (force, position, range, upwards);
		}
		else
			Debug.LogError ("Please set a body on this robot, so we can do knockbacks");
	}
	
	void FixedUpdate()
	{
		// Keeps the body from sleeping between physics steps.
		if(thisBody)
			thisBody.WakeUp();
	}
	
	public void hitForDamage( int damage, DeathType death )
	{		
		// A robot already dead, e.g. while it ragdolls, takes no more hits.
		if (!IsAlive())
			return;
		
		// Negative damage heals but is capped: at 90 HP, a damage of -20 gives 100, not 110.
		currentHP = Mathf.Min(currentHP - damage, maxHP);
		
		if( currentHP <= 0 )
		{			
			Die(death);
		}
	}
	
	public void Die()
	{
		Die(DeathType.Disintegration);
	}

	public void Die( DeathType death )
	{
		// Zeroing HP makes later hits return early, even when Die is called directly.
		currentHP = 0;
		GameManager.instance.AddPoints (points);
		
		if(death == DeathType.Ragdoll)
		{
			BroadcastMessage("RagdollDeath");
			
			StartCoroutine(RagdollDeathSequence());
			
			// Sound
			AudioSource.PlayClipAtPoint(Globals.i.otherDeath, transform.position);
			// This return skips the robotDestroyed broadcast below; RagdollDeathSequence sends it
			// after its delays.
			return;
		}
		else if(death == DeathType.Shrinkage)
		{
			// Shrinking effect
			GameObject shrinkEffect = Globals.shrinkEffect;
			AudioSource.PlayClipAtPoint(Globals.i.shrinkDeath, transform.position);
			if (shrinkEffect != null)
			{
				Instantiate(shrinkEffect, transform.position, Quaternion.identity);
			}
			
		}
		
		// RequireReceiver logs an error if nothing under Managers handles robotDestroyed.
		Managers.instance.BroadcastMessage("robotDestroyed", gameObject, SendMessageOptions.RequireReceiver);
		
		// Disintegration is default...
		if(death == DeathType.Disintegration)
		{
			BroadcastMessage("Disintegrate");
		}
		

	}
	
	// Not named RagdollDeath: the broadcast above would start it a second time.
	public IEnumerator RagdollDeathSequence()
	{
		// Waits briefly before going limp, then 4.5 more seconds before the explosion and the
		// destroyed broadcast.
		yield return new WaitForSeconds (0.1f);
		setRagdoll(true);

		yield return new WaitForSeconds (4.5f);
		if (partExplosion)
		{
			Instantiate (partExplosion, thisBody.position, Quaternion.identity);
		}
		Managers.instance.BroadcastMessage("robotDestroyed", gameObject, SendMessageOptions.RequireReceiver);

	}
	
	public void setRagdoll( bool on )
	{
		if(!ragdollable)
			return;
		
		// Collects the rigidbodies on this object as well as on its children.
		Component[] ragdollBodies = GetComponentsInChildren(typeof(Rigidbody));
		
		foreach( Rigidbody body in ragdollBodies )
		{
			// Off means the bodies are kinematic, with no collisions and no gravity; on hands them
			// to physics.
			body.isKinematic = !on;
			body.detectCollisions = on;
			body.useGravity = on;
			
			
			// Zero thresholds stop slow-moving bodies from falling asleep.
			body.sleepVelocity = 0f;
			body.sleepAngularVelocity = 0f;
			
			
			if(on)
				Destroy(GetComponent(typeof(CharacterController)));
			
		}
		
	}
	
	public void shrinkPoof( float poofOutPercentage )
	{
		// A live robot dies once x scale reaches the threshold: with 0.2, a scale of 0.2 dies.
		if( IsAlive() && gameObject.transform.localScale.x <= poofOutPercentage )
		{			
			Die(DeathType.Shrinkage);
		}
	}
	
}
