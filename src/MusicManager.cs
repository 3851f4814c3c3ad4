/*
 * Crossfades background music between two AudioSources on the same object. Play swaps which source
 * is current and restarts the fade clock, and Update then ramps the new source up and the old one
 * down over fadeTime seconds. Start needs at least two AudioSource components on this object.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
	public AudioClip normalMusic;
	public AudioClip thatOtherMusic;

	AudioSource current;
	AudioSource waiting;
	
	public float fadeTime = 1.5f;
	
	private static MusicManager s_Instance;
    
    public static MusicManager i {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(MusicManager)) as MusicManager;
                
                if (s_Instance == null) {
                    Debug.Log("Error: There needs to be exactly one MusicManager in the scene, but it seems to be missing!");
                }
            }
            
            return s_Instance;
        }
    }
	
	float lastUpdate;
	// Use this for initialization
	public void Start () {
		Component[] audioSources = gameObject.GetComponents(typeof(AudioSource));
		current = (AudioSource)audioSources[0];
		waiting = (AudioSource)audioSources[1];
		current.maxVolume = 1.0f;
		waiting.maxVolume = 1.0f;
		Play(normalMusic);
	}
	public void Play (AudioClip newSong) {
		if (current.clip != newSong) {
			// Swapping keeps the previous song playing on waiting so it can fade out; passing the
			// clip already playing does nothing.
			AudioSource temp = waiting;
			waiting = current;
			current = temp;
			current.clip = newSong;
			current.Stop(); // To be safe
			current.Play();
			lastUpdate = Time.realtimeSinceStartup;
		}
	}
	public void Update () {
		// Real time keeps the fade moving while timeScale is 0; with fadeTime 1.5, 0.75 s after
		// Play both volumes are 0.5, and after 1.5 s the ratio clamps at 1.
		float diff = Mathf.Min(1.0f, (Time.realtimeSinceStartup - lastUpdate) / fadeTime);
			current.volume = diff;
			waiting.volume = 1.0f - diff;
	}
	public void Fade (float volume) {
		current.maxVolume = volume;
		waiting.maxVolume = volume;
	}
}
