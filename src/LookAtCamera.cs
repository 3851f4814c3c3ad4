/*
 * Faces the MainCamera-tagged object every frame, even in edit mode, then turns 90 degrees about
 * its y axis.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LookAtCamera : MonoBehaviour {
	
	private GameObject mainCamera;
	
	void Start () {
		mainCamera = GameObject.FindWithTag("MainCamera");
	}

	void Update () {	
		transform.LookAt(mainCamera.transform);
		transform.Rotate(0,90,0);
	}	
	
}
