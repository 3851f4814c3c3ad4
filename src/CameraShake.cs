/*
 * Rotates this object's transform by smoothed random angles whose size decays each frame; callers
 * reach the registered instance through the static accessor and call Add to pump in shake, which
 * also re-enables the component so LateUpdate runs again.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{
	private static CameraShake s_Instance;
	public static CameraShake instance
	{
		get
		{
			// Falls back to a scene search when no enabled instance has registered itself in
			// OnEnable.
			if (s_Instance == null) {
				s_Instance = FindObjectOfType (typeof(CameraShake)) as CameraShake;
				if (s_Instance == null)
					Debug.Log ("Error: There needs to be exactly one CameraShake in the scene. There are none");
			}
			
			return s_Instance;
		}
	}

	private void OnDisable() {
		s_Instance = null;
	}

	private void OnEnable() {
		s_Instance = this;
	}
	
	public float quellRate;
	public float noiseSpeed;
	public Vector3 angularRange;
	
	private Transform myTransform;
	
	private float magnitude;
	
	private void Start ()
	{
		myTransform = transform;
	}
	
	public void Add (float amount)
	{
		magnitude += Mathf.Max (amount, 0);
		enabled = true;
	}
	
	private void LateUpdate ()
	{
		// Lerping toward -0.1 rather than 0 lets magnitude actually cross zero, so the component
		// can switch itself off instead of shrinking forever.
		magnitude = Mathf.Lerp (magnitude, -0.1f, Time.deltaTime * quellRate);
		
		
		
		if (magnitude < 0) {
			magnitude = 0;
			enabled = false;
		} else {
			// Each component is (2v-1) times magnitude times the matching angularRange axis, and
			// Rotate adds onto the current orientation, so angles build up from frame to frame
			// rather than resetting.
			Vector3 angMod = Vector3.Scale ((2 * SmoothRandom.GetVector3 (noiseSpeed) - Vector3.one), magnitude * angularRange);
			myTransform.Rotate (angMod);
		}
	}
}
