using UnityEngine;
using Xunit;

public class ShootingTests
{
	[Fact]
	public void Dbg()
	{
		Arena.Quiet();
		GameObject robot = Arena.Robot(Scenes.walkingRobot, new Vector3(0, 1, 6));
		GameObject fly = Arena.Robot(Scenes.flyingRobot, new Vector3(5, 3, 5));
		for (int i = 0; i < 40; i++) { Engine.Seconds(0.5f); System.Console.WriteLine(Time.time + " " + (robot ? robot.transform.position.ToString() : "dead") + " fly " + (fly ? fly.transform.position.ToString() + ((Rigidbody)fly.GetComponent(typeof(Rigidbody))).velocity: "dead")+ " hp " + GameManager.instance.getHP() + " player " + Arena.player.transform.position + " shake " + CameraShake.instance.enabled + " " + string.Join("|", Engine.drawn)); }
	}
}
