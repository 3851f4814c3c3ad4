using UnityEngine;

/// <summary>
/// A sound the menus play once, at the main camera.
/// </summary>
[System.Serializable]
public class AudioCrumb
{
	public AudioClip clip;
	public float volume = 1;

	public void Play()
	{
		if (clip && Camera.main)
			AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position, volume);
	}
}
