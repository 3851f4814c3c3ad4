/*
 * Relays each frame's glove trigger contacts to the PunchGunHandler three parents up, which
 * decides what each hit does.
 */
using UnityEngine;

public class GloveHandler : MonoBehaviour {
	
	private PunchGunHandler gunScript;
	
	public void Start () {
		gunScript = transform.parent.parent.parent.gameObject.GetComponent(typeof(PunchGunHandler)) as PunchGunHandler;
		if (!gunScript) {
			Debug.LogError("Missing gun script for the glove!");
		}
	}
	
	public void OnTriggerStay (Collider other) {
		gunScript.GloveCollision(other);
	}
}
