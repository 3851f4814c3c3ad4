using UnityEngine;
using Xunit;

public class MovingTests
{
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
