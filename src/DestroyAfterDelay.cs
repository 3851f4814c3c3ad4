/*
 * Destroys its game object delay seconds after it starts.
 */
using UnityEngine;

public class DestroyAfterDelay : MonoBehaviour {

	public float delay;
	
	void Start ()
	{
		Destroy(gameObject, delay);
	}
	
}
