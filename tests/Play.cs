using UnityEngine;

/// <summary>Drives the example's scenes as a player would.</summary>
static class Play
{
	/// <summary>A fresh start; before runs once the prefs are loaded, as an earlier session would have left them.</summary>
	public static void Start(string scene, System.Action before = null, string prefs = null)
	{
		Engine.Reset();
		Scenes.Setup(prefs, null);
		if (before != null) before();
		Engine.Load(scene);
		Engine.Frame();
	}

	public static void Click(string text, float thenSeconds = 0)
	{
		Engine.Click(text);
		Engine.Frame();
		Engine.Seconds(thenSeconds);
	}

	public static void Press(string key)
	{
		Engine.Press(key);
		Engine.Frame();
	}

	public static bool Shows(string text) { return Engine.drawn.Contains(text); }

	/// <summary>From the title screen through "Level Play" and "New Game" into level 1.</summary>
	public static void NewGame()
	{
		Start("Titles");
		Click("Level Play", 1);
		Click("New Game", 1);
	}
}
