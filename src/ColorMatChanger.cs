/*
 * Tints a renderer's material toward colorEnd while something keeps touching or staying inside
 * this object's collider, lets it ease back to the starting color once contact stops, and plays
 * the attached AudioSource, if any, during contact.
 */
using UnityEngine;

public class ColorMatChanger : MonoBehaviour {
	private Material material;
	private Color colorStart;
	public Renderer changeRenderer; //Define in Inspector, will default to this object's renderer

	public Color colorEnd = Color.green;
	public float maxDuration = 1.0f;
	private float currentDuration;
	private bool hasAudio;

	// Use this for initialization
	void Start () {
		if (changeRenderer == null) {
			changeRenderer = renderer;
		}
		material = changeRenderer.material;
		colorStart = material.color;
		hasAudio = (GetComponent(typeof(AudioSource)) != null);
	}
	
	// Update is called once per frame
	void Update () {
		// Lerp clamps its factor to 0..1, so with maxDuration 1 the color jumps to colorEnd on
		// contact and returns to colorStart over one second; a larger maxDuration holds colorEnd
		// until the countdown drops below 1.
		material.color = Color.Lerp(colorStart, colorEnd, currentDuration);

		currentDuration = Mathf.Max(0f, currentDuration - Time.deltaTime);
		if (currentDuration > maxDuration){
			audio.Stop();
		}
	}

	void OnCollisionStay (Collision c) {
  		// Each contact frame resets the countdown, keeping the color pinned while contact lasts.
  		currentDuration = maxDuration;
		if (hasAudio && !audio.isPlaying) {audio.Play();}
	}

	void OnTriggerStay(Collider c) {
		currentDuration = maxDuration;
		if (hasAudio && !audio.isPlaying) {audio.Play();}
	}

	public void SetStartColor(Color c){
		colorStart = c;
	}
}
