/*
 * While a collider tagged repelTag stays in this trigger, its CharacterController is moved force
 * units along this object's forward axis on each OnTriggerStay call.
 */
using UnityEngine;

public class CharacterRepeller : MonoBehaviour
{
    public string repelTag = "Player";

    public float force = 2;

    // Use this for initialization
    void Start ()
    {
    }


    void OnTriggerStay (Collider other)
    {    
        if (other.tag == repelTag) {
            Debug.Log ("Repel!");

            CharacterController cc = other.GetComponent (typeof(CharacterController)) as CharacterController;

            cc.Move (transform.forward * force);
        }
    }
}
