/*
 * Handles a Hit message: unless the knockback animation is already playing, it costs one HP,
 * pushes the player back, shakes the camera and broadcasts gotHit.
 */
using UnityEngine;

public class PlayerHit : MonoBehaviour {

	public float cameraShake=2;
	
	void Hit(Vector3 knockback) {
		if (ModelablePlayer.anim.IsPlaying(ModelablePlayer.knockback.name))
			return;
		
		GameManager.instance.setHP(GameManager.instance.getHP() -1);
		BroadcastMessage("addOneTimeVelocity", knockback);
		BroadcastMessage("turnTowards", knockback);
		BroadcastMessage("KnockBack");
		Managers.instance.BroadcastMessage("gotHit");
    
		if(CameraShake.instance)
			CameraShake.instance.Add(cameraShake);
		}
	}
