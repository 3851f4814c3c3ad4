/*
 * Shakes the object around its starting position, at random intervals moving it to that position
 * plus a random x and y offset.
 */
using UnityEngine;
using System.Collections;

public class Jitter : MonoBehaviour {
	
	private Vector3 originalPosition;
	public Range intensityX = new Range(-0.1f,0.1f);
	public Range intensityY = new Range(-0.1f,0.1f);
	public Range jitterDelay = new Range(0f,0.1f);

	IEnumerator Start () {
		originalPosition = transform.position;
		while (true){
			yield return new WaitForSeconds(jitterDelay.random);
			// Offsets are taken from originalPosition, so they never accumulate, and any other
			// movement of the object is overwritten.
			transform.position = originalPosition + new Vector3(intensityX.random, intensityY.random, 0);
		}
	}
}
