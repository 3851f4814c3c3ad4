/*
 * Base for pickups: on spawn it plays an optional effect and scales in over maxTime, and when the
 * player touches it, it plays its sound and effect, runs the subclass's DoAction, broadcasts
 * PickedUp and destroys itself.
 */
using UnityEngine;

public abstract class RootPowerup : MonoBehaviour {
	public AudioClip sound;
	
	public float soundVolume = 1;
    public GameObject pickupEffect;
    public GameObject spawnEffect;
	
	private float currentTime;
	
	/// <summary>
	/// Static, so these timings and sizes are shared by every powerup type.
	/// </summary>
	public static float maxTime = .6f;
	public static float startSize = 2.5f;
	public static float endSize = 1.75f;
	
	// spawn the appearance effect, if any
	public void Start(){
        if (spawnEffect != null)
		{
            Instantiate(spawnEffect, transform.position, transform.rotation);
		}
	}
	
	public void Update() {
		
		// animate the powerup to look super cool
		if (currentTime <= maxTime) {
			// The fraction grows from 0; e.g. 0.3s into a 0.6s animation it is 0.5, and once
			// currentTime passes maxTime the last scale stays.
			float size = Mathfx.Berp(startSize, endSize, (currentTime/maxTime));
			transform.localScale = new Vector3(size, size, size);
			currentTime += Time.deltaTime;
		}
		
	}
	
	// always do this when the collider with the player is triggered
	void OnTriggerEnter(Collider c){
		if (c.tag != "Player") { 
			return;
		}
		
		if (sound) {
			AudioSource.PlayClipAtPoint(sound, transform.position, soundVolume);
		}

        if (pickupEffect != null)
        {
            Instantiate(pickupEffect, transform.position, transform.rotation);
        }
		
		DoAction();
		
		// tell any listening components that we've been picked up
		Managers.instance.BroadcastMessage("PickedUp", gameObject);
		
		Destroy(gameObject);
	}
	
	// our own functions that get called when we are triggered 
	abstract public void DoAction();
}
