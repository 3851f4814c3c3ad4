/*
 * Drives the help and mute buttons through the simulated engine, both from the title scene and
 * during play. Each fact clicks named buttons and runs frames, then checks the drawn text, the
 * objects that exist, Time.timeScale and the AudioListener state.
 */
using UnityEngine;
using Xunit;

public class HelpTests
{
	[Fact]
	public void HelpOverTheTitleFlipsPagesAndExits()
	{
		Play.Start("Titles");
		Play.Click("helpbutton");
		Engine.Frame();
		Assert.True(Play.Shows("Story"));
		// Opening help from the title removes both title managers, and Exit brings
		// TitleScreenManager back.
		Assert.Null(GameObject.Find("LogoManager"));
		Assert.Null(GameObject.Find("TitleScreenManager"));
		Play.Click("invisiblebutton");
		Engine.Frame();
		Assert.True(Play.Shows("Weapons"));
		Assert.False(Play.Shows("Story"));
		// With two pages, a second flip wraps from Weapons back to Story.
		Play.Click("invisiblebutton");
		Engine.Frame();
		Assert.True(Play.Shows("Story"));
		Play.Click("Exit", 0.1f);
		Assert.NotNull(GameObject.Find("TitleScreenManager"));
		Assert.True(Play.Shows("Level Play"));
	}

	[Fact]
	public void HelpInGamePausesAndHidesTheHud()
	{
		Play.NewGame();
		Assert.True(Play.Shows("Score: 0"));
		Play.Click("helpbutton");
		Engine.Frame();
		// Help during play freezes time by setting timeScale to 0 and hides the HUD score until
		// Resume.
		Assert.Equal(0, Time.timeScale);
		Assert.False(Play.Shows("Score: 0"));
		Play.Click("Resume");
		Engine.Frame();
		Assert.Equal(1, Time.timeScale);
		Assert.True(Play.Shows("Score: 0"));
		Play.Click("helpbutton");
		Assert.False(Play.Shows("Score: 0"));
		Play.Click("Main Menu", 0.1f);
		// Main Menu goes back to level index 0.
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void MuteTogglesTheSound()
	{
		Play.Start("Titles");
		Play.Click("mutebutton");
		// Muting pauses the listener and sets its volume to 0. The second click turns pause off
		// and restores volume 1.
		Assert.True(AudioListener.pause);
		Assert.Equal(0, AudioListener.volume);
		Play.Click("mutebutton");
		Assert.False(AudioListener.pause);
		Assert.Equal(1, AudioListener.volume);
	}
}
