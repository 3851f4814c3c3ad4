/*
 * Drives the title screen by clicking its buttons and checks what each one changes. It covers the
 * selected character and its visible model, the fullscreen label, the survival lock stored in
 * PlayerPrefs, and the level screen's Continue and tips toggle. It also checks the wave and
 * multiplier each survival button writes into Globals before the game scene loads.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Sets the PlayerPrefs flag that opens survival mode; it is handed to Play.Start by the tests
	/// that need survival unlocked.
	/// </summary>
	static void Unlocked() { PlayerPrefs.SetInt("playerUnlockedSurvivalMode", 1); }

	[Fact]
	public void TitleScreenSwitchesCharacterAndFullscreen()
	{
		Play.Start("Titles");
		Globals.CharacterModel before = Globals.character;
		Play.Click("Switch Character");
		// With two models, one switch must change the character, and the second switch further
		// down must bring back the first one.
		Assert.NotEqual(before, Globals.character);
		bool marvin = Globals.character == Globals.CharacterModel.Marvin;
		// Exactly one model is active, the one that matches the selected character.
		Assert.Equal(marvin, ModelHolder.i.marvinModel.active);
		Assert.Equal(!marvin, ModelHolder.i.daffyModel.active);
		Play.Click("Turn Fullscreen On");
		Play.Click("Switch Character");
		Assert.Equal(before, Globals.character);
		// The fullscreen label set before the second switch is still shown after it.
		Assert.True(Play.Shows("Turn Fullscreen Off"));
	}

	[Fact]
	public void SurvivalIsLockedUntilLevelTenIsBeaten()
	{
		Play.Start("Titles");
		Assert.True(Play.Shows("Defeat Level 10 to Unlock"));
		Play.Click("Survival Mode", 1);
		// While locked, no survival screen is created and the title buttons stay in place.
		Assert.Null(GameObject.Find("SurvivalScreenManager(Clone)"));
		Assert.True(Play.Shows("Level Play"));

		Play.Start("Titles", Unlocked);
		Play.Click("Survival Mode", 1);
		Assert.True(Play.Shows("Easy"));
	}

	[Fact]
	public void LevelScreenStartsContinuesTogglesTipsAndGoesBack()
	{
		Play.Start("Titles");
		Play.Click("Level Play", 1);
		Assert.True(Play.Shows("New Game"));
		// Continue is disabled while the highest level is 0.
		Play.Click("Continue", 1);
		Assert.Equal(0, Application.loadedLevel);

		Play.Click("In Game Tips Play Once");
		// Clicking the "Play Once" label turns tips always-on, but its text only changes after a
		// frame has run.
		Assert.Equal(1, PlayerPrefs.GetInt("areTipsAlwaysOn"));
		Engine.Frame();
		Assert.True(Play.Shows("In Game Tips Always On"));

		Play.Click("Back", 1);
		Assert.True(Play.Shows("Level Play"));
		Assert.False(Play.Shows("New Game"));

		// Raising the highest level makes Continue load the game scene at that level index, in
		// level mode.
		Globals.i.playerHighestLevel = 3;
		Play.Click("Level Play", 1);
		Play.Click("Continue", 1);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(3, Globals.currentLevelIndex);
		Assert.Equal(Globals.GameMode.Levels, Globals.i.gameMode);
	}

	[Fact]
	public void NewGameLoadsTheFirstLevel()
	{
		Play.NewGame();
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(0, Globals.currentLevelIndex);
	}

	[Theory]
	[InlineData("Easy", 0, 1f)]
	[InlineData("Medium", 1, 1.5f)]
	[InlineData("Hard", 2, 2f)]
	public void SurvivalScreenSetsDifficulty(string button, int wave, float multiplier)
	{
		Play.Start("Titles", Unlocked);
		Play.Click("Survival Mode", 1);
		Play.Click(button, 1);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(Globals.GameMode.Survival, Globals.i.gameMode);
		Assert.Equal(wave, Globals.currentLevelIndex);
		Assert.Equal(multiplier, Globals.currentScoreMultiplier);
	}

	[Fact]
	public void SurvivalScreenGoesBack()
	{
		Play.Start("Titles", Unlocked);
		Play.Click("Survival Mode", 1);
		Play.Click("Back", 1);
		Assert.True(Play.Shows("Level Play"));
		Assert.False(Play.Shows("Easy"));
	}
}
