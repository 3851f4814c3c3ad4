using UnityEngine;

/// <summary>Drives the example's scenes as a player would.</summary>
static class Play
{
	/// <summary>A fresh start; before runs once the prefs are loaded, as an earlier session would have left them.</summary>
	public static void Start(string scene, System.Action before = null, string prefs = null, string scores = null)
	{
		Engine.Reset();
		Globals.currentScoreMultiplier = 1;
		Globals.character = 0;
		Scenes.Setup(prefs, scores);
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

static class Arena
{
	/// <summary>Level 1 with no spawning of its own, so a test places the robots.</summary>
	public static void Quiet()
	{
		Play.NewGame();
		Globals.currentLevel.enemies = new EnemySpawnDefinition[0];
		Globals.currentLevel.powerups = new PowerupSpawnDefinition[0];
	}

	public static GameObject player { get { return GameManager.player; } }

	/// <summary>A robot placed as SpawnManager places them, facing the player.</summary>
	public static GameObject Robot(GameObject prefab, Vector3 position)
	{
		GameObject r = (GameObject)Object.Instantiate(prefab, position, Quaternion.identity);
		r.transform.LookAt(player.transform);
		GameManager.instance.enemyList.Add(r);
		Engine.Frame();
		return r;
	}

	public static void Weapon(int index)
	{
		((FireWeapon)player.GetComponent(typeof(FireWeapon))).UpdateWeapon(Scenes.weapons[index]);
	}
}
