/*
 * After delay seconds sets the Rigidbody's kinematic flag; when releasing it, gives the body a
 * random spin and a random velocity whose vertical part is never downward, then destroys the
 * object removeDelay seconds after that.
 */
using UnityEngine;
using System.Collections;

public class DelayKinematic : MonoBehaviour {

	public float delay;
	public bool setIsKinematic;
	public float removeDelay=1.0f;
	public float randomSpin = 1.0f;
	public float randomVelocity = 1.0f;

	// Use this for initialization
	void Start () {
		StartCoroutine(SetKinematicAfterDelay());
	}

	IEnumerator SetKinematicAfterDelay () {
		yield return new WaitForSeconds(delay);
		var r= GetComponent(typeof(Rigidbody)) as Rigidbody;
		r.isKinematic = setIsKinematic;

		if(!setIsKinematic){
			r.WakeUp();
			r.angularVelocity = Random.insideUnitSphere * randomSpin;
			var v = Random.insideUnitSphere * randomVelocity;
			v.y = Mathf.Abs(v.y);
			r.velocity = v;
		}
		Destroy(gameObject,removeDelay);
	}
}
