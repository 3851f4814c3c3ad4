/*
 * Owns the player's one equipped weapon instance and drives firing. UpdateWeapon destroys the
 * current instance, spawns the new prefab under the one- or two-handed holder on the player model,
 * sends it Init and calls Activate. Update starts a Fire coroutine every frame the fire key is
 * held outside the win and level-complete sequences, and leaves rate limiting to the weapon. The
 * other methods forward to the current WeaponHandler, so they rely on Start having equipped a
 * weapon.
 */
using UnityEngine;

public class FireWeapon : MonoBehaviour {
	public GameObject[] weaponList;  // key order: Stun Gun, Machine Gun, Grenade Launcher, Rocket Launcher, Shrink gun, scatter gun, nano gun, punch gun 
	private GameObject currentWeapon;
	private WeaponHandler currentWeaponScript;
	
	void Start() {
		// One character model starts with list index 7; every other character starts with index 0.
		if (Globals.character == Globals.CharacterModel.Marvin)
		{
			UpdateWeapon(7);
		}
		else
		{
			UpdateWeapon(0);
		}
	}
	
	private void UpdateWeapon(int newWeapon) {
		UpdateWeapon(weaponList[newWeapon]);
	}
	
	public void SetWeapon(GameObject weaponPrefab) {
		UpdateWeapon(weaponPrefab);
	}
	
	public bool IsWeapon(GameObject weapon) {
		// Weapons are compared by tag, so two prefabs sharing a tag count as the same weapon.
		return currentWeapon.tag == weapon.tag;
	}
	
	public bool hasUpgradedForm() {
		return currentWeaponScript.upgradedWeapon;
	}
	
	public void UpdateWeapon(GameObject nextWeaponPrefab) {
		// destroy the one right now
		if (currentWeapon != null) {
			Destroy(currentWeapon);
		}

		bool oneHanded = (nextWeaponPrefab.GetComponent(typeof(WeaponHandler)) as WeaponHandler).oneHandedAnimations;
		Transform weaponHolder = Util.Find(GameManager.player.transform, oneHanded? "1 Handed Container" : "2 Handed Container").transform;
		if (!weaponHolder) {
			Debug.LogError("No weapon spot found on player model "+GameManager.player.name);
		}
		currentWeapon = Instantiate(nextWeaponPrefab, weaponHolder.position, weaponHolder.rotation) as GameObject;
		// Parenting keeps the weapon moving with the holder container on the player model.
		currentWeapon.transform.parent = weaponHolder;		
		currentWeapon.SendMessage("Init");
		currentWeaponScript = currentWeapon.GetComponent(typeof(WeaponHandler)) as WeaponHandler;
		currentWeaponScript.Activate();
	}
	
	public void UpdateShootSpeeds(float speedUpFactor) {
		currentWeaponScript.UpdateShootSpeeds(speedUpFactor);
	}

	void Update() {

		// DEBUG CODE
		if (Application.isEditor) {
			if (Input.GetKeyDown("1")) { UpdateWeapon(0); }
			if (Input.GetKeyDown("2")) { UpdateWeapon(1); }
			if (Input.GetKeyDown("3")) { UpdateWeapon(2); }
			if (Input.GetKeyDown("4")) { UpdateWeapon(3); }
			if (Input.GetKeyDown("5")) { UpdateWeapon(4); }
			if (Input.GetKeyDown("6")) { UpdateWeapon(5); }
			if (Input.GetKeyDown("7")) { UpdateWeapon(6); }
			if (Input.GetKeyDown("8")) { UpdateWeapon(7); }
			if (Input.GetKeyDown("n")) { Globals.NextLevel(); }
			if (Input.GetKeyDown("l")) { Globals.s_Instance.Death(); }
		}

		if ((Input.GetKey(KeyCode.Space) || Input.GetKey("x")) && !Globals.playingWinning && !LevelCompleteScreen.playingLevelCompleteStuff) {
			StartCoroutine(currentWeaponScript.Fire());
		}
	}
	
	public Vector3 FindTargetPosition(Vector3 localForward) {
		return currentWeaponScript.FindTargetPosition(localForward);
	}
	
	public WeaponHandler WeaponScript () {
		return currentWeaponScript;
	}
}
