/*
 * Shrinks the object by a fraction per hit, so 0.2 leaves 80% scale, and wakes any Rigidbody.
 */
using UnityEngine;

public class Shrinkable : MonoBehaviour {
	
	public void hitToShrink(float shrinkBy){
		
		Vector3 scale = gameObject.transform.localScale;
		
		gameObject.transform.localScale = scale * (1.0f - shrinkBy);
		
		Rigidbody r = GetComponent(typeof(Rigidbody)) as Rigidbody;
		
		if (r) {
			r.WakeUp ();
		}
	}
}
