/*
 * Fires each weapon in the arena by holding or pressing space and checks its effect. This covers
 * plain bullets damaging, pushing and expiring, the scatter gun and its rocket upgrade, the shrink
 * ray and its forking upgrade, target choice inside the aiming cone, and the punch gun against
 * robots and walls. Weapons are chosen through Arena.Weapon or FireWeapon.UpdateWeapon; results
 * are read from tagged objects, Globals.score and Engine.sounds.
 */
using UnityEngine;
using Xunit;

public class ShootingTests
{
	static int Bullets() { return GameObject.FindGameObjectsWithTag("Bullet").Length; }

	[Fact]
	public void BulletsDamagePushAndExpire()
	{
		Arena.Quiet();
		GameObject robot = Arena.Robot(Scenes.walkingRobot, new Vector3(0, 1, 6));
		int score = Globals.score;
		Engine.Hold("space");
		Engine.Seconds(0.15f);
		// Holding for 0.15 seconds fires exactly one bullet, and it has not yet killed the robot.
		Assert.Equal(1, Bullets());
		Assert.True(((DamageableRobot)robot.GetComponent(typeof(DamageableRobot))).IsAlive());
		Engine.Seconds(1.2f);
		Assert.False(robot);
		Assert.Equal(score + 100, Globals.score);

		GameObject crate = new GameObject("Crate");
		crate.transform.position = new Vector3(0, 2, 6);
		((BoxCollider)crate.AddComponent(typeof(BoxCollider))).size = new Vector3(2, 2, 1);
		Rigidbody body = (Rigidbody)crate.AddComponent(typeof(Rigidbody));
		// With gravity off, the crate only moves if bullets push it, so a +z velocity shows the
		// push.
		body.useGravity = false;
		Engine.Seconds(1);
		Engine.Release("space");
		Assert.True(body.velocity.z > 0);
		// Each bullet goes once its lifetime is over, whether or not it hit.
		GameObject[] flying = GameObject.FindGameObjectsWithTag("Bullet");
		Assert.NotEmpty(flying);
		Engine.Seconds(5.1f);
		Assert.All(flying, b => Assert.False(b));
	}

	[Fact]
	public void ScatterGunFiresThreeAndItsUpgradeAddsTwoRockets()
	{
		Arena.Quiet();
		Arena.Weapon(5);
		Play.Press("space");
		Engine.Seconds(0.1f);
		Assert.Equal(3, Bullets());
		// Six seconds outlast the bullet lifetime checked above, so the three pellets are gone
		// before the upgrade is fitted.
		Engine.Seconds(6);
		((FireWeapon)Arena.player.GetComponent(typeof(FireWeapon))).UpdateWeapon(Scenes.scatterUpgrade);
		Play.Press("space");
		Engine.Seconds(0.6f);
		// Three pellets plus two rockets make five bullets.
		Assert.Equal(5, Bullets());
		// A rocket that expires (at a wall or at the end of its life) explodes, then goes.
		GameObject rocket = GameObject.Find("Scatter Gun Upgrade Rocket(Clone)");
		GameObject boom = rocket.transform.Find("Boom").gameObject;
		Assert.False(boom.active);
		// Allows up to 600 frames for the Boom child to switch on when the rocket expires; the
		// rocket itself goes 3.2 seconds later.
		for (int i = 0; i < 600 && !boom.active; i++) Engine.Frame();
		Assert.True(boom.active);
		Engine.Seconds(3.2f);
		Assert.False(rocket);
	}

	[Fact]
	public void ShrinkRayShrinksARobotUntilItPoofs()
	{
		Arena.Quiet();
		Arena.Weapon(4);
		GameObject robot = Arena.Robot(Scenes.walkingRobot, new Vector3(0, 1, 8));
		int score = Globals.score;
		Engine.Hold("space");
		Engine.Seconds(0.1f);
		Assert.True(robot.transform.localScale.x < 1);
		Assert.True(((LightningEmitter)Arena.player.GetComponentInChildren(typeof(LightningEmitter))).particleEmitter.particleCount > 0);
		Engine.Seconds(1);
		Assert.False(robot);
		Assert.Equal(score + 100, Globals.score);
		Assert.Contains("shrink death", Engine.sounds);
	}

	[Fact]
	public void ShrinkRayUpgradeForksBoltsToTheTargetsInItsCone()
	{
		Arena.Quiet();
		((FireWeapon)Arena.player.GetComponent(typeof(FireWeapon))).UpdateWeapon(Scenes.shrinkUpgrade);
		GameObject left = Arena.Robot(Scenes.walkingRobot, new Vector3(-0.3f, 1, 12));
		GameObject right = Arena.Robot(Scenes.walkingRobot, new Vector3(0.9f, 1, 12));
		Engine.Hold("space");
		Engine.Seconds(0.1f);
		// Robots at x -0.3 and x 0.9 both shrink from one held trigger.
		Assert.True(left.transform.localScale.x < 1);
		Assert.True(right.transform.localScale.x < 1);
	}

	[Fact]
	public void TheTargetIsTheRobotInTheConeNearestTheGun()
	{
		Arena.Quiet();
		Arena.player.transform.position = new Vector3(0, 1, 19);
		Arena.player.transform.rotation = Quaternion.Euler(0, 180, 0);
		Arena.Robot(Scenes.walkingRobot, new Vector3(0, 1, 1));
		GameObject near = Arena.Robot(Scenes.walkingRobot, new Vector3(0, 1, 11));
		FireWeapon fire = (FireWeapon)Arena.player.GetComponent(typeof(FireWeapon));
		// Facing -z from z = 19, both robots lie ahead; the one at z = 11 is 8 away against 18 for
		// the other, so its position is returned.
		Assert.Equal(near.transform.position, fire.FindTargetPosition(Arena.player.transform.forward));
	}

	[Fact]
	public void PunchGunPunchesRobotsAndComesBackFromWalls()
	{
		Arena.Quiet();
		Arena.Weapon(7);
		GameObject glove = GameObject.Find("Glove");
		Transform muzzle = GameObject.Find("Punch Gun(Clone)/Muzzle").transform;
		GameObject robot = Arena.Robot(Scenes.walkingRobot, new Vector3(0, 1, 4));
		int score = Globals.score;
		Play.Press("space");
		Engine.Seconds(0.5f);
		Assert.Equal(score + 100, Globals.score);
		Assert.Contains("punch enemy", Engine.sounds);
		Engine.Seconds(1);
		// After a second and a half the glove is back at the muzzle.
		Assert.Equal(muzzle.position, glove.transform.position);
		// A ragdolled robot falls, then leaves the enemy list.
		Assert.Contains(robot, GameManager.instance.enemyList);
		Engine.Seconds(4.5f);
		Assert.False(robot);

		GameObject wall = new GameObject("Wall");
		wall.tag = "Wall";
		wall.transform.position = new Vector3(0, 2, 3);
		((BoxCollider)wall.AddComponent(typeof(BoxCollider))).size = new Vector3(4, 4, 0.2f);
		Play.Press("space");
		// The glove comes back from where the wall stopped it.
		float furthest = 0;
		for (int i = 0; i < 24; i++, Engine.Frame()) furthest = Mathf.Max(furthest, glove.transform.position.z);
		Assert.Contains("punch wall", Engine.sounds);
		// The wall at z = 3 stops the glove: over 24 frames it never passes z = 3.5, and it ends
		// short of that.
		Assert.True(furthest < 3.5f);
		Assert.True(glove.transform.position.z < 3.5f);
	}

	[Fact]
	public void APunchNearTheArenasEdgeReachesItsFullLength()
	{
		Arena.Quiet();
		Arena.Weapon(7);
		GameObject glove = GameObject.Find("Glove");
		Arena.player.transform.position = new Vector3(14, 1, -14);
		Arena.player.transform.rotation = Quaternion.Euler(0, 135, 0);
		Play.Press("space");
		float reach = 0;
		for (int i = 0; i < 42; i++, Engine.Frame()) reach = Mathf.Max(reach, (glove.transform.position - Arena.player.transform.position).magnitude);
		// Yaw 135 points along (0.707, 0, -0.707), so from (14, -14) a 9-unit reach ends near
		// (20.4, -20.4). That is about 28.8 from the centre, beyond the twenty units the player is
		// held to.
		Assert.True(reach > 9);
	}
}
