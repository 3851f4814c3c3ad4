/*
 * Opens a door when an object tagged openDoorTag enters its trigger, and closes it once no such
 * object has stayed inside for keepOpenFor seconds. Opening and closing play the same child
 * animation forward or reversed, with optional sounds through the player's audio. A child named
 * DoorBlocker is off while the door is open and on while it is closed.
 */
using UnityEngine;

public class OpenDoor : MonoBehaviour {

	// The animation that opens and closes the door
	private Animation doorAnimation;
	
	// Delta between last open - used to keep the door open while we keep walking into
	// the trigger
	private float lastOpenTime;
	
	public string openDoorTag = "Enemy";
	
	public float animationSpeed = 2.0f;
	public float keepOpenFor = 1.0f;
	
	private bool open;
	
	private GameObject doorBlocker;
	
	public AudioClip openDoor;
	public AudioClip closeDoor;
	
	void Start(){
		doorAnimation = gameObject.GetComponentInChildren(typeof(Animation)) as Animation;

		// Find the game object door blocker that we will use to set the colliders for this object.
		doorBlocker = this.transform.Find("DoorBlocker").gameObject;
		
		// Make sure the animation is set to play forwards for the first time
		setAnimationBackwards(false);
	}
	
	// Loop through all animations, and set their play speed +1 for
	// forward play, -1 for backwards play
	void setAnimationBackwards(bool backwards){
		// positive speed plays forward, negative speed plays backwards
		float speed = (!backwards)? animationSpeed : -animationSpeed;
		
		// iterate through the animations
		foreach (AnimationState state in doorAnimation){
			state.speed = speed;
		}
	}
	
	void Update() {
		// if its time to close, do so
		if (Time.time > keepOpenFor + lastOpenTime && open) {
			// Example: with keepOpenFor 1 and the last trigger contact at 10.0s, the door closes
			// on the first frame after 11.0s.
			setAnimationBackwards(true);
			doorAnimation.Play();
			open = false;
			if (closeDoor != null) {
				GameManager.player.audio.PlayOneShot(closeDoor);
			}
		}
		
		// Set every frame, so the blocker follows open even on frames where nothing changes.
		doorBlocker.active = !open;
	}
	
	void OnTriggerEnter(Collider other){
		// if we should open
		if (other.tag == openDoorTag && (!open)) {
			setAnimationBackwards(false);
			doorAnimation.Play();
			
			if (openDoor != null) {
				GameManager.player.audio.PlayOneShot(openDoor);
			}
			
			lastOpenTime = Time.time;
			open = true;
		}
	}
	
	void OnTriggerStay(Collider other){
		// if we haven't timed out and we are already open, refresh the open time
		if (other.tag == openDoorTag && open) {
			// Keeps pushing the close time back while a tagged object remains inside.
			lastOpenTime = Time.time;
		}
	}
}
