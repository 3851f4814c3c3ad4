/*
 * Sets up a robot's legacy Animation component once at startup: idle, run and back loop on layer
 * 0, and five attack clips play once on layer 1 so they can override movement.
 */
using UnityEngine;

public class RobotAnimations : MonoBehaviour {

	public Animation thisAnimation; 
	
	public float velocityToRun = 0.5f;
	public float velocityToPivot = 0.5f;
	
	void Start(){
		thisAnimation.wrapMode = WrapMode.Once;
		
		thisAnimation["robot_idle"].wrapMode = WrapMode.Loop;
		thisAnimation["robot_run"].wrapMode = WrapMode.Loop;
		thisAnimation["robot_back"].wrapMode = WrapMode.Loop;
		
		thisAnimation["robot_idle"].layer = 0;
		thisAnimation["robot_run"].layer = 0;
		thisAnimation["robot_back"].layer = 0;
		
		// Layer 1 outranks layer 0, so an attack takes precedence over the looping movement clip
		// while it plays.
		thisAnimation["robot_attack1"].layer = 1;
		thisAnimation["robot_attack2"].layer = 1;
		thisAnimation["robot_attack3"].layer = 1;
		thisAnimation["robot_attack4"].layer = 1;
		thisAnimation["robot_attack5"].layer = 1;
		
		thisAnimation["robot_attack1"].wrapMode = WrapMode.Once;
		thisAnimation["robot_attack2"].wrapMode = WrapMode.Once;
		thisAnimation["robot_attack3"].wrapMode = WrapMode.Once;
		thisAnimation["robot_attack4"].wrapMode = WrapMode.Once;
		thisAnimation["robot_attack5"].wrapMode = WrapMode.Once;
		
		// Keeps the layer 0 movement clips playing in step when they blend.
		thisAnimation.SyncLayer(0);
	}
}
