/*
 * Creates the globals object from its prefab at Start, unless a root object named *Globals already
 * exists.
 */
using UnityEngine;

public class EnsureGlobals : MonoBehaviour {
  public GameObject globalsPrefab;

	void Start () {
    GameObject globals = GameObject.Find ("/*Globals");
    if (!globals) {
      globals = (GameObject)Instantiate(globalsPrefab);
      globals.name = "*Globals";
    }
	}
}
