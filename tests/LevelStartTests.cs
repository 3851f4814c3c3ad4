/*
 * Checks how play starts. A new game must keep the same Globals, fill health and start the clock,
 * HUD and music, and progress saved to a prefs file must be read back by a later start. The
 * tutorial pages must open, wait and close in turn on a first play, and show again later only when
 * tips are always on.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class LevelStartTests
{
	[Fact]
	public void ALevelStarts()
	{
		Play.Start("Titles");
		Globals globals = Globals.i;
		Play.Click("Level Play", 1);
		Play.Click("New Game", 1);
		// The Globals instance from the title scene is still the one in use after New Game.
		Assert.Same(globals, Globals.i);
		Assert.Equal(GameManager.instance.playerMaxHP, GameManager.instance.getHP());
		Assert.True(GameManager.instance.startTime > 0);
		Assert.True(Play.Shows("Level 1"));
		Assert.True(Play.Shows("Score: 0"));
		Assert.Contains(MusicManager.i.gameObject.GetComponents(typeof(AudioSource)), a => ((AudioSource)a).isPlaying);
	}

	[Fact]
	public void ProgressIsReadBackOnTheNextStart()
	{
		string prefs = Path.GetTempFileName();
		// The same temp file is passed to both starts, so the progress the first start saves is
		// what the second start reads.
		Play.Start("Game", null, prefs);
		// Finishing the last level.
		Globals.SetGameMode(Globals.GameMode.Levels, 10);
		// Index 10 is the last level, and moving on from it saves the highest level, the survival
		// unlock and the beaten level mode.
		Globals.i.DoNextLevel();
		Play.Start("Titles", null, prefs);
		File.Delete(prefs);
		Assert.Equal(10, Globals.i.playerHighestLevel);
		Assert.True(Globals.unlockedSurvivalMode);
		Assert.True(Globals.beatLevelMode);
		Assert.True(Play.Shows("trophy on"));
		Assert.False(Play.Shows("Defeat Level 10 to Unlock"));
	}

	[Fact]
	public void TutorialPagesOpenInTurnOnTheFirstPlay()
	{
		Play.NewGame();
		// The first page opens after its pre-delay.
		Engine.Seconds(0.5f);
		Assert.True(Play.Shows("Movement"));
		// The Delay page closes after its delay, then the next opens after its pre-delay.
		Engine.Seconds(2.5f);
		Assert.False(Play.Shows("Movement"));
		Engine.Seconds(0.5f);
		Assert.True(Play.Shows("Fire Weapon"));
		// A key before the delay has passed is ignored.
		Play.Press("space");
		Engine.Seconds(1);
		Assert.True(Play.Shows("Fire Weapon"));
		Engine.Seconds(1);
		Play.Press("space");
		Engine.Seconds(0.5f);
		Assert.False(Play.Shows("Fire Weapon"));
		// Closing the last page marks the tutorial as seen in PlayerPrefs.
		Assert.Equal(1, PlayerPrefs.GetInt("HasSeenTutorialLevel0"));
	}

	[Fact]
	public void TutorialShowsAgainOnlyWhenTipsAreAlwaysOn()
	{
		Play.Start("Titles", () => PlayerPrefs.SetInt("HasSeenTutorialLevel0", 1));
		Play.Click("Level Play", 1);
		Play.Click("New Game", 1.5f);
		Assert.False(Play.Shows("Movement"));
		Play.Start("Titles", () => { PlayerPrefs.SetInt("HasSeenTutorialLevel0", 1); PlayerPrefs.SetInt("areTipsAlwaysOn", 1); });
		Play.Click("Level Play", 1);
		Play.Click("New Game", 1.5f);
		// Exactly one Movement is drawn, so with tips always on the page opens again once, not
		// twice.
		Assert.Single(Engine.drawn, "Movement");
	}
}
