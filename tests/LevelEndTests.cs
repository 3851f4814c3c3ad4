/*
 * Plays out the end of a level. It covers a win with its victory animation, burst and music, the
 * summary that counts up its bonuses, and the unlocks after level ten and after the last level. It
 * also covers losing and retrying, and survival waves moving on. ClearLevel forces a win by
 * setting every spawn count to zero and emptying the enemy list, and Win then runs five simulated
 * seconds so the end sequence can finish. Results are read from Globals, PlayerPrefs,
 * Application.loadedLevel and the text the engine drew.
 */
using UnityEngine;
using Xunit;

public class LevelEndTests
{
	// Every robot of the level spawned and destroyed.
	static void ClearLevel()
	{
		foreach (EnemySpawnDefinition e in Globals.currentLevel.enemies) e.enemiesRemainingToSpawn = 0;
		GameManager.instance.enemyList.Clear();
	}

	static AudioSource Music(string clip)
	{
		// Returns the first AudioSource on the music manager whose clip has this name, or null
		// when none matches.
		foreach (Component c in MusicManager.i.gameObject.GetComponents(typeof(AudioSource)))
			if (((AudioSource)c).clip.name == clip) return (AudioSource)c;
		return null;
	}

	[Fact]
	public void WinningPlaysTheVictoryThenMovesOnAndSaves()
	{
		Play.NewGame();
		ClearLevel();
		Engine.Frame();
		Assert.True(Globals.playingWinning);
		Assert.True(ModelablePlayer.anim.IsPlaying(ModelablePlayer.victory.name));
		Engine.Seconds(3.2f);
		Assert.NotNull(GameObject.Find("Burst(Clone)"));
		Assert.True(Music("other music").isPlaying);
		// About 3.2 seconds into the victory, time is frozen, the main camera has given way to the
		// extra camera and the win emblem is drawn, but the level index has not moved yet.
		Assert.Equal(0, Time.timeScale);
		Assert.False(Camera.main);
		Assert.True(GameObject.FindWithTag("ExtraCamera"));
		Assert.True(Play.Shows("win emblem"));
		Assert.Equal(0, Globals.currentLevelIndex);
		Engine.Seconds(1.6f);
		// 1.6 seconds later the index has moved to 1 and the highest level is saved to
		// PlayerPrefs.
		Assert.Equal(1, Globals.currentLevelIndex);
		Assert.Equal(1, PlayerPrefs.GetInt("playerHighestLevel"));
		Assert.True(Play.Shows("Success!"));
		Assert.True(Play.Shows("Level 1"));
		Assert.True(LevelCompleteScreen.playingLevelCompleteStuff);
	}

	static void Win()
	{
		ClearLevel();
		Engine.Seconds(5);
	}

	[Fact]
	public void TheSummaryCountsUpWithItsBonusesThenGoesOn()
	{
		Play.NewGame();
		GameManager.instance.AddPoints(300);
		GameManager.instance.setHP(5);
		Win();
		int seconds = (int)Globals.secondsLastLevel;
		// This is ten points per whole second left, because the cast drops the fraction before the
		// multiply. For example, 60 allowed and 42.7 used gives (int)17.3 = 17, and 17 times 10 is
		// 170.
		int timeBonus = (int)(Globals.timeAllowedLastLevel - Globals.secondsLastLevel) * 10;
		// The total is the 300 points plus the time bonus plus a fixed 500 in this setup, and the
		// summary below lists the same parts in that order.
		Assert.Equal(300 + timeBonus + 500, Globals.score);
		Assert.True(Play.Shows("\nRobots Destroyed: "));
		Assert.False(Play.Shows("Level Completed!"));
		Engine.Seconds(6);
		// Lines are zero robots, the time as 00:seconds, 300, the time bonus, 500 and the total.
		// Minutes are fixed at 00, so this string only fits a level ended within a minute.
		string expected = string.Format("\n0\n00:{0:00}\n300\n{1}\n500\n{2}", seconds, timeBonus, Globals.score);
		Assert.True(Play.Shows(expected));
		Assert.True(Play.Shows("Level Completed!"));
		Assert.Contains(Engine.drawn, t => t.StartsWith("daffy tip"));
		Play.Press("return");
		Engine.Frame();
		Assert.Equal(1, Application.loadedLevel);
		Assert.True(Play.Shows("Level 2"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void BeatingLevelTenUnlocksSurvivalAndTheLastLevelEndsInVictory()
	{
		Play.NewGame();
		// Index 9 shows as Level 10, so winning it unlocks survival. The next win, on Level 11, is
		// the last level.
		Globals.SetGameMode(Globals.GameMode.Levels, 9);
		Win();
		Assert.True(Play.Shows("You have now unlocked survival mode!"));
		Assert.True(Play.Shows("unlock tip"));
		Assert.Equal(1, PlayerPrefs.GetInt("playerUnlockedSurvivalMode"));
		Assert.True(Globals.unlockedSurvivalMode);
		Play.Click("Next Level!", 0.1f);
		Assert.True(Play.Shows("Level 11"));
		Win();
		Assert.True(Globals.wonTheGameLastLevel);
		Assert.True(Play.Shows("trophy"));
		Assert.Equal(1, PlayerPrefs.GetInt("playerBeatLevelMode"));
		Play.Click("Victory!", 0.1f);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void LosingShowsTheFailedSummaryAndRetries()
	{
		Play.NewGame();
		Globals.SetGameMode(Globals.GameMode.Levels, 2);
		GameManager.instance.setHP(0);
		Engine.Seconds(1.6f);
		Assert.True(Globals.failedLastLevel);
		Assert.True(Play.Shows("Failed"));
		Assert.True(Play.Shows("whiteness"));
		// Try Again is shown only after the summary has run a further 2.5 seconds.
		Assert.False(Play.Shows("Try Again"));
		Engine.Seconds(2.5f);
		Assert.True(Play.Shows("Try Again"));
		Play.Click("Try as Marvin", 0.1f);
		// Switching character keeps the level index, so Level 3 is played again as Marvin.
		Assert.Equal(Globals.CharacterModel.Marvin, Globals.character);
		Assert.True(Play.Shows("Level 3"));
		Assert.True(Play.Shows("marvin"));

		GameManager.instance.setHP(0);
		// The second loss keeps Marvin as the character when Retry is chosen.
		Engine.Seconds(4);
		Play.Click("Retry!", 0.1f);
		Assert.Equal(Globals.CharacterModel.Marvin, Globals.character);
		Assert.True(Play.Shows("Level 3"));
	}

	[Fact]
	public void SurvivalWavesFollowOnAndALossGoesBackToTheFirst()
	{
		// Survival is unlocked in PlayerPrefs before the title scene is shown, so its button is
		// available.
		Play.Start("Titles", () => PlayerPrefs.SetInt("playerUnlockedSurvivalMode", 1));
		Play.Click("Survival Mode", 1);
		Play.Click("Medium", 1);
		Assert.Equal(1, Globals.currentLevelIndex);
		Wave wave = (Wave)Globals.currentLevel;
		// Cutting the wave to one second lets 1.1 seconds end it. Survival then moves straight to
		// the next index, with no victory and no summary.
		wave.waveLengthSeconds = 1;
		Engine.Seconds(1.1f);
		Assert.Equal(2, Globals.currentLevelIndex);
		Assert.False(Globals.playingWinning);
		Assert.False(LevelCompleteScreen.playingLevelCompleteStuff);
		GameManager.instance.AddPoints(100);
		// Adding 100 gives 150, so the second wave began with 50 points.
		Assert.Equal(150, Globals.score);
		// The last wave goes on; it does not beat level mode.
		((Wave)Globals.currentLevel).waveLengthSeconds = 1;
		Engine.Seconds(1.1f);
		Assert.True(Globals.wonTheGameLastLevel);
		// The index stays at 2 after the last wave, and playerBeatLevelMode is not saved.
		Assert.Equal(2, Globals.currentLevelIndex);
		Assert.Equal(0, PlayerPrefs.GetInt("playerBeatLevelMode"));
		GameManager.instance.setHP(0);
		Engine.Seconds(1.6f);
		// A loss in survival sends the index back to 0.
		Assert.Equal(0, Globals.currentLevelIndex);
		Assert.True(Play.Shows("Failed"));
	}
}
