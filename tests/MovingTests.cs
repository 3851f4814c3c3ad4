/*
 * Holds movement keys in the arena and checks how the player moves. Arrows move the player
 * relative to the camera and turn it, a shift roll dodges and can be started again, and the player
 * can't leave the twenty-unit radius.
 */
using UnityEngine;
using Xunit;

public class MovingTests
{
	static NormalCharacterMotor motor { get { return (NormalCharacterMotor)Arena.player.GetComponent(typeof(NormalCharacterMotor)); } }
	static ModelablePlayer model { get { return (ModelablePlayer)Arena.player.GetComponent(typeof(ModelablePlayer)); } }

	[Fact]
	public void ArrowsMoveRelativeToTheCameraAndTurnThePlayer()
	{
		Arena.Quiet();
		Engine.Hold("right");
		Engine.Seconds(2);
		Engine.Release("right");
		Assert.True(Arena.player.transform.position.x > 0.5f);
		Assert.True(Arena.player.transform.forward.x > 0.9f);
		// A camera turned and pitched: "up" is its heading, at full length.
		Camera.main.transform.rotation = Quaternion.Euler(45, 90, 0);
		Engine.Hold("up");
		Engine.Seconds(0.1f);
		// Euler(45, 90, 0) has forward (0.707, -0.707, 0); flattened to the floor and scaled to
		// full length, that becomes (1, 0, 0).
		Assert.True((motor.desiredVelocity - new Vector3(1, 0, 0)).magnitude < 0.01f);
	}

	[Fact]
	public void ARollDodgesThenThePlayerCanRollAgain()
	{
		Arena.Quiet();
		Engine.Hold("left shift");
		Engine.Hold("left");
		Engine.Frames(2);
		Engine.Release("left");
		Assert.True(model.IsDodging());
		Assert.Contains("dodge", Engine.sounds);
		Engine.Seconds(1);
		Assert.False(model.IsDodging());
		Assert.True(Arena.player.transform.position.x < -1);
		// Shift is never released, so two frames of holding right start a second dodge once the
		// first has ended.
		Engine.Hold("right");
		Engine.Frames(2);
		Assert.True(model.IsDodging());
	}

	[Fact]
	public void ThePlayerStaysWithinTwentyUnitsOfTheCentre()
	{
		Arena.Quiet();
		Arena.player.transform.position = new Vector3(0, 1, 19.8f);
		Engine.Hold("up");
		Engine.Seconds(3);
		Assert.True(Arena.player.transform.position.z < 20.2f);
	}
}
