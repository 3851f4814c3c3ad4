/*
 * Tests pickups in the arena. PickUp instantiates a powerup prefab at the player, registers it
 * with GameManager and expects it to be used up within a tenth of a second. Each test then checks
 * the effect on HP, on robots and score, on time scale and speeds, or on the equipped weapon. The
 * spawn test instead installs its own PowerupSpawnDefinition on the current level and watches
 * spawning.
 */
using UnityEngine;
using Xunit;

public class PowerupTests
{
	static void PickUp(GameObject prefab)
	{
		GameObject p = (GameObject)Object.Instantiate(prefab, Arena.player.transform.position, Quaternion.identity);
		GameManager.instance.AddPowerup(p);
		Engine.Seconds(0.1f);
		// A destroyed Unity object compares as false, so this asserts that the pickup was
		// consumed.
		Assert.False(p);
	}

	[Fact]
	public void PowerupsSpawnNearTheSpawnPointOnTheirTimersAndLimits()
	{
		Arena.Quiet();
		Arena.player.transform.position = new Vector3(0, 1, -15);
		PowerupSpawnDefinition health = new PowerupSpawnDefinition();
		health.s_powerupPrefab = Scenes.healthPowerup;
		health.secondsForFirstSpawn = 3;
		health.maxPickupsInGameAtOnce = 1;
		health.Init();
		Globals.currentLevel.powerups = new[] { health };
		Engine.Seconds(5);
		// Nothing has spawned by five seconds and one has by eleven; the cap of one still holds
		// ten seconds later, with a single spawn counted.
		Assert.Empty(GameObject.FindGameObjectsWithTag("HealthPowerup"));
		Engine.Seconds(6);
		GameObject[] spawned = GameObject.FindGameObjectsWithTag("HealthPowerup");
		Assert.Single(spawned);
		Assert.True((spawned[0].transform.position - PowerupManager.instance.spawnPoint.transform.position).magnitude <= Globals.currentLevel.minimumSpawningRadius);
		Engine.Seconds(10);
		Assert.Single(GameObject.FindGameObjectsWithTag("HealthPowerup"));
		Assert.Equal(1, health.spawnsThisLevel);
	}

	[Fact]
	public void HealthHealsUpToTheMaximum()
	{
		Arena.Quiet();
		GameManager.instance.setHP(5);
		PickUp(Scenes.healthPowerup);
		// From 5 HP one pickup gives 6; at playerMaxHP the value stays at the maximum.
		Assert.Equal(6, GameManager.instance.getHP());
		Assert.Contains("HealthPowerup pickup", Engine.sounds);
		GameManager.instance.setHP(GameManager.instance.playerMaxHP);
		PickUp(Scenes.healthPowerup);
		Assert.Equal(GameManager.instance.playerMaxHP, GameManager.instance.getHP());
	}

	[Fact]
	public void TheBombDestroysEveryRobot()
	{
		Arena.Quiet();
		GameObject walker = Arena.Robot(Scenes.walkingRobot, new Vector3(5, 1, 5));
		GameObject flyer = Arena.Robot(Scenes.flyingRobot, new Vector3(-5, 3, 5));
		PickUp(Scenes.bombPowerup);
		Assert.Empty(GameManager.instance.enemyList);
		Assert.False(walker);
		Assert.False(flyer);
		// 250 matches a walker's 100 plus a flyer's 150, the base amounts the dead-robot test
		// yields once its 1.5 multiplier is divided out.
		Assert.Equal(250, Globals.score);
		Assert.True(CameraShake.instance.enabled);
	}

	[Fact]
	public void AtomicModeHalvesTimeAndDoublesThePlayersSpeedsForItsLength()
	{
		Arena.Quiet();
		NormalCharacterMotor motor = (NormalCharacterMotor)Arena.player.GetComponent(typeof(NormalCharacterMotor));
		PickUp(Scenes.atomicPowerup);
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal(2, motor.speedFactor);
		Assert.Equal(2, ModelablePlayer.anim[ModelablePlayer.run.name].speed);
		// The mode is still on after 9.5 seconds and off by 10.5, with time scale and speed factor
		// back to 1.
		Engine.Seconds(9.5f);
		Assert.True(GameManager.atomicMode);
		Engine.Seconds(1);
		Assert.False(GameManager.atomicMode);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, motor.speedFactor);
	}

	[Fact]
	public void AWeaponPowerupSwitchesTheGunThenOffersItsUpgrade()
	{
		Arena.Quiet();
		FireWeapon fire = (FireWeapon)Arena.player.GetComponent(typeof(FireWeapon));
		PowerupSpawnDefinition scatter = new PowerupSpawnDefinition();
		scatter.s_powerupPrefab = Scenes.scatterPowerup;
		// The definition's prefab follows the pickups: first the base powerup, then the upgrade,
		// then null once the upgrade is taken.
		Assert.Same(Scenes.scatterPowerup, scatter.powerupPrefab);
		PickUp(Scenes.scatterPowerup);
		Engine.Frame();
		Assert.IsType<ScatterWeaponHandler>(fire.WeaponScript());
		Assert.Same(Scenes.scatterUpgradePowerup, scatter.powerupPrefab);
		PickUp(Scenes.scatterUpgradePowerup);
		Engine.Frame();
		Assert.IsType<ScatterWeaponUpgradeHandler>(fire.WeaponScript());
		Assert.Null(scatter.powerupPrefab);
	}
}
