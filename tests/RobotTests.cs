/*
 * Checks robot behaviour from end to end. This covers the spawn manager's timing, cap and total
 * for the level's first EnemySpawnDefinition, walkers marching in and striking, the player's
 * knockback and camera shake, and a flying robot's laser. It also covers a walker turning to a
 * player behind it, and scoring and removal on death. Robots come either from a new game's spawner
 * or from Arena.Robot, and results are read from GameManager and Globals.
 */
using UnityEngine;
using Xunit;

public class RobotTests
{
	[Fact]
	public void SpawnManagerKeepsToTheLevelsTimingCapAndTotal()
	{
		Play.NewGame();
		EnemySpawnDefinition walkers = Globals.currentLevel.enemies[0];
		walkers.maxEnemyCount = 1;
		// No robot exists within 0.3 seconds; by 6.3 seconds one exists and one spawn has been
		// taken off the remaining count.
		Engine.Seconds(0.3f);
		Assert.Empty(GameManager.instance.enemyList);
		Engine.Seconds(6);
		Assert.Single(GameManager.instance.enemyList);
		Assert.Equal(walkers.totalEnemySpawns - 1, walkers.enemiesRemainingToSpawn);
		GameObject first = GameManager.instance.enemyList[0];
		// Killing the only robot frees the cap of one, so the next spawn fits under it.
		first.BroadcastMessage("Die");
		Engine.Seconds(6);
		Assert.Single(GameManager.instance.enemyList);
		Assert.Equal(0, walkers.enemiesRemainingToSpawn);
		// Dropped below a Respawn point.
		Assert.True(GameManager.instance.enemyList[0].transform.position.y < 4);
	}

	[Fact]
	public void SpawnedWalkersMarchInwardThenEachComesToStrikeThePlayer()
	{
		Play.NewGame();
		Arena.player.transform.position = new Vector3(-6, 1, -3);
		EnemySpawnDefinition walkers = Globals.currentLevel.enemies[0];
		// Cap and remaining count are both set to 4 and spawn chance to certain, then up to 600
		// frames are allowed for all four to appear.
		walkers.maxEnemyCount = walkers.enemiesRemainingToSpawn = 4;
		walkers.spawnChance = 1;
		for (int i = 0; i < 600 && GameManager.instance.EnemyCount() < 4; i++) Engine.Frame();
		GameObject[] robots = GameManager.instance.enemyList.ToArray();
		Assert.Equal(4, robots.Length);
		Engine.Seconds(2);
		foreach (GameObject r in robots) Assert.True(OnLevelPlane(r).magnitude < 24);
		// Walkers from opposite sides pass the centre apart and each reaches the player.
		float[] nearest = { 99, 99, 99, 99 };
		// Runs twenty seconds of frames at sixty per second, keeping each robot's closest
		// floor-plane distance to the player.
		for (int i = 0; i < 20 * 60; i++)
		{
			Engine.Frame();
			for (int r = 0; r < 4; r++)
				nearest[r] = Mathf.Min(nearest[r], (OnLevelPlane(robots[r]) - OnLevelPlane(Arena.player)).magnitude);
		}
		foreach (float n in nearest) Assert.True(n < 3.5f);
		foreach (GameObject r in robots) Assert.True(r.transform.position.y > 0 && OnLevelPlane(r).magnitude < 30);
	}

	/// <summary>
	/// Drops the height so that distances compare positions on the floor plane only.
	/// </summary>
	static Vector3 OnLevelPlane(GameObject robot) { return Vector3.Scale(robot.transform.position, new Vector3(1, 0, 1)); }

	[Fact]
	public void AWalkingRobotMarchesThenStrikesThePlayer()
	{
		Arena.Quiet();
		GameObject robot = Arena.Robot(Scenes.walkingRobot, new Vector3(0, 1, 5));
		Transform camera = Camera.main.transform;
		Vector3 facing = camera.forward;
		// Runs until the first hit, at most 180 frames, plus one more frame so its effects show.
		for (int i = 0; i < 180 && GameManager.instance.getHP() == GameManager.instance.playerMaxHP; i++) Engine.Frame();
		Engine.Frame();
		Assert.True(robot.transform.position.z < 3);
		Assert.Equal(GameManager.instance.playerMaxHP - 1, GameManager.instance.getHP());
		Assert.True(Arena.player.transform.position.z < 0);
		// The player ends at negative z but still faces +z, towards the robot that hit it.
		Assert.True(Arena.player.transform.forward.z > 0.9f);
		Assert.True(ModelablePlayer.anim.IsPlaying(ModelablePlayer.knockback.name));
		Assert.True(CameraShake.instance.enabled);
		Assert.True(Play.Shows("hit border"));
		Assert.Contains("robot hit", Engine.sounds);
		// The blow jitters the camera, which ends up facing where it did.
		float shaken = 0;
		// Records the widest angle the camera strays from its first heading while the shake lasts.
		for (int i = 0; i < 300 && CameraShake.instance.enabled; i++, Engine.Frame()) shaken = Mathf.Max(shaken, Vector3.Angle(facing, camera.forward));
		Assert.True(shaken > 0.5f);
		Assert.False(CameraShake.instance.enabled);
		Assert.True(Vector3.Angle(facing, camera.forward) < 5);
		// Once the knock is over the player can be hit again.
		for (int i = 0; i < 300 && GameManager.instance.getHP() == GameManager.instance.playerMaxHP - 1; i++) Engine.Frame();
		Assert.Equal(GameManager.instance.playerMaxHP - 2, GameManager.instance.getHP());
	}

	[Fact]
	public void AFlyingRobotHoversAndSweepsItsLaser()
	{
		Arena.Quiet();
		GameObject robot = Arena.Robot(Scenes.flyingRobot, new Vector3(6, 3, 6));
		LineRenderer laser = (LineRenderer)robot.transform.Find("Laser L").GetComponent(typeof(LineRenderer));
		Assert.False(laser.enabled);
		Engine.Seconds(3);
		Assert.InRange(robot.transform.position.y, 1.5f, 4);
		Assert.Equal(GameManager.instance.playerMaxHP, GameManager.instance.getHP());
		bool fired = false;
		// Runs until HP drops, at most twenty seconds, noting whether the left laser was ever
		// switched on.
		for (int i = 0; i < 20 * 60 && GameManager.instance.getHP() == GameManager.instance.playerMaxHP; i++)
		{
			Engine.Frame();
			fired |= laser.enabled;
		}
		Assert.True(fired);
		Assert.Equal(GameManager.instance.playerMaxHP - 1, GameManager.instance.getHP());
		Assert.True(ModelablePlayer.anim.IsPlaying(ModelablePlayer.knockback.name));
	}

	[Fact]
	public void AWalkingRobotTurnsToAPlayerRightBehindIt()
	{
		Arena.Quiet();
		// The robot starts five units ahead on z with identity rotation, so it faces away from the
		// player.
		Vector3 start = Arena.player.transform.position + new Vector3(0, 0, 5);
		GameObject robot = (GameObject)Object.Instantiate(Scenes.walkingRobot, start, Quaternion.identity);
		((RobotAIScript)robot.GetComponent(typeof(RobotAIScript))).marchForwardDistance = 0;
		// With marchForwardDistance set to 0, the robot must turn round to face -z and come within
		// five units in four seconds.
		GameManager.instance.enemyList.Add(robot);
		Engine.Seconds(4);
		Assert.True(robot.transform.forward.z < -0.9f);
		Assert.True((robot.transform.position - Arena.player.transform.position).magnitude < 5);
	}

	[Fact]
	public void ADeadRobotScoresLeavesTheListAndGoes()
	{
		Arena.Quiet();
		Globals.currentScoreMultiplier = 1.5f;
		GameObject robot = Arena.Robot(Scenes.walkingRobot, new Vector3(0, 1, 8));
		robot.BroadcastMessage("hitForDamage", 100);
		robot.BroadcastMessage("hitForDamage", 100);
		// 150 is a walker's 100 times the 1.5 multiplier set above.
		Assert.Equal(150, Globals.score);
		Assert.Empty(GameManager.instance.enemyList);
		Assert.NotNull(GameObject.Find("Dust(Clone)"));
		Engine.Frame();
		Assert.False(robot);
		Assert.Equal(1, GameManager.instance.robotsDestroyed);

		GameObject flyer = Arena.Robot(Scenes.flyingRobot, new Vector3(0, 3, 8));
		((DamageableRobot)flyer.GetComponent(typeof(DamageableRobot))).Die(DamageableRobot.DeathType.Ragdoll);
		// The ragdoll death adds 225, which is 150 times 1.5.
		Assert.Equal(375, Globals.score);
		// While it ragdolls it is dead: hits and shrinking award nothing more.
		flyer.BroadcastMessage("hitForDamage", 100);
		flyer.BroadcastMessage("shrinkPoof", 2f);
		Assert.Equal(375, Globals.score);
		Engine.Seconds(4);
		Assert.True(flyer);
		Engine.Seconds(1);
		Assert.False(flyer);
		Assert.Empty(GameManager.instance.enemyList);
	}
}
