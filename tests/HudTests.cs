/*
 * Checks the in-game HUD against game state set directly on GameManager: the health portrait, the
 * level label and the score, the P pause toggle and the crosshairs. Each fact starts from
 * Arena.Quiet and runs frames before it reads what was drawn.
 */
using UnityEngine;
using Xunit;

public class HudTests
{
	[Fact]
	public void TheHudFollowsHealthProgressAndScore()
	{
		Arena.Quiet();
		Engine.Frame();
		Assert.True(Play.Shows("daffy"));
		Assert.True(Play.Shows("Level 1"));
		GameManager.instance.setHP(2);
		GameManager.instance.AddPoints(100);
		Engine.Frame();
		// At health 2 the portrait switches to its first alert image, and the plain image is no
		// longer drawn.
		Assert.True(Play.Shows("daffy alert 1"));
		Assert.False(Play.Shows("daffy"));
		Assert.True(Play.Shows("Score: 100"));
		Assert.Equal(0.25f, GameManager.instance.GetHPPercent());
	}

	[Fact]
	public void PPausesAndResumes()
	{
		Arena.Quiet();
		Play.Press("p");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Play.Shows("Paused\n(Press \"P\" to Resume)"));
		float time = Time.time;
		Engine.Seconds(1);
		// With timeScale at 0, Time.Advance adds FrameStep times 0 on each frame, so a full
		// simulated second leaves Time.time where it was.
		Assert.Equal(time, Time.time);
		Play.Press("p");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Play.Shows("Paused\n(Press \"P\" to Resume)"));
	}

	/// <summary>
	/// Returns the names of the Crosshair-tagged objects whose GUITexture is enabled, in the order
	/// that FindGameObjectsWithTag gives them.
	/// </summary>
	static string[] Crosshairs()
	{
		return System.Array.ConvertAll(System.Array.FindAll(GameObject.FindGameObjectsWithTag("Crosshair"),
			c => ((GUITexture)c.GetComponent(typeof(GUITexture))).enabled), c => c.name);
	}

	[Fact]
	public void CrosshairsFollowTheAimAndMarkATarget()
	{
		Arena.Quiet();
		Engine.Frame();
		Assert.Equal(new[] { "Crosshair(Clone)" }, Crosshairs());
		Arena.Weapon(5);
		Engine.Frames(2);
		// Weapon 5 brings up three enabled crosshairs, and two frames are run before they are
		// counted.
		Assert.Equal(3, Crosshairs().Length);
		Arena.Weapon(0);
		Arena.Robot(Scenes.walkingRobot, new Vector3(0.3f, 1, 12));
		// A robot almost straight ahead at z 12 replaces the plain crosshair with the target
		// crosshair.
		Assert.Equal(new[] { "Target Crosshair(Clone)" }, Crosshairs());
	}
}
