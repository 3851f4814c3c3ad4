/*
 * Tints this material with the current level's color and broadcasts that color to SetStartColor
 * receivers.
 */
using UnityEngine;

public class SetColorFromLevel : MonoBehaviour {
	
	Color c;
	
	// Use this for initialization
	void Start () {
		Material mat = renderer.material;
		c = Globals.currentLevel.color;
		mat.color = c;
		BroadcastMessage("SetStartColor", c, SendMessageOptions.DontRequireReceiver);
	}
	
}
