/*
 * Describes a level as enemy and powerup spawn settings that Init resets at its start. Completion
 * counts enemies that are neither still to spawn nor alive in GameManager's list. Wave replaces
 * that with elapsed time over a fixed length. For powerups, the prefab property checks the
 * player's current weapon to pick the prefab, its replacement, or nothing.
 */
using UnityEngine;

[System.Serializable]
public class Range
{
  public float min = 0;
  public float max = 1;
  public Range() { min = 0; max = 1; }
  public Range(float min, float max) { this.min = min; this.max = max; }
  /// <summary>
  /// Each read draws a new value between min and max.
  /// </summary>
  public float random { get { return Random.Range(min, max); } }
}

[System.Serializable]
public class EnemySpawnDefinition
{
  [HideInInspector]
  public int enemiesRemainingToSpawn;
  [HideInInspector]
  public float lastSpawn;

  public float secondsForFirstSpawn;
  public GameObject enemyPrefab;
  public int maxEnemyCount = 10;
  public float minSecondsBetwenSpawn = 2.0f;
  public float spawnChance = 0.2f;
  public int totalEnemySpawns = 12;

  public void Init()
  {
    enemiesRemainingToSpawn = totalEnemySpawns;
    lastSpawn = secondsForFirstSpawn;
  }

  public bool isDone()
  {
    // A definition counts as done only at exactly zero remaining.
    return enemiesRemainingToSpawn == 0;
  }
}

public class Level : MonoBehaviour
{
  public int timeForBonus; //The time you have to beat the level for the bonus
  public float minimumSpawningRadius;

  public EnemySpawnDefinition[] enemies;
  public PowerupSpawnDefinition[] powerups;

  public Color color;

  public Tutorial tutorial;

  public virtual bool isDone()
  {
    // A level with no enemy definitions counts as done at once.
    foreach (EnemySpawnDefinition eSD in enemies)
    {
      if (!eSD.isDone())
      {
        return false;
      }
    }
    return true;
  }

  public virtual void Init()
  {
    foreach (EnemySpawnDefinition eSD in enemies)
    {
      eSD.Init();
    }
    foreach (PowerupSpawnDefinition pSD in powerups)
    {
      pSD.Init();
    }
  }

  public int EnemiesLeft()
  {
    int ret = 0;
    foreach (EnemySpawnDefinition eSD in enemies)
    {
      ret += eSD.enemiesRemainingToSpawn;
    }
    return ret;
  }

  public int TotalEnemies()
  {
    int n = 0;
    foreach (EnemySpawnDefinition eSD in enemies)
    {
      n += eSD.totalEnemySpawns;
    }
    return n;
  }

  public virtual float LevelCompletionPercent()
  {
    // With 20 total, 5 still to spawn and 3 alive, this gives (20 − 8)/20 = 0.6. With no enemies
    // at all it is 0/0, which is NaN and never reaches 1.
    return (float)(TotalEnemies() - (EnemiesLeft() + GameManager.instance.EnemyCount())) / (float)TotalEnemies();
  }
}

public class Wave : Level
{
  public float waveLengthSeconds;
  float waveStartTime;

  public override bool isDone()
  {
    // Done purely by elapsed time, whatever enemies remain.
    return LevelCompletionPercent() >= 1;
  }

  public override void Init()
  {
    waveStartTime = Time.time;
    base.Init();
  }

  public override float LevelCompletionPercent()
  {
    // In a 30-second wave, 15 seconds in gives 0.5; the value keeps growing past 1.
    return (Time.time - waveStartTime) / waveLengthSeconds;
  }
}

[System.Serializable]
public class PowerupSpawnDefinition
{
  public GameObject s_powerupPrefab;

  public float secondsForFirstSpawn = 0;
  [HideInInspector]
  public float nextSpawn;
  [HideInInspector]
  public int spawnsThisLevel;
  public float minSecondsBetweenSpawn = 5.0f;
  public float maxSecondsBetweenSpawn = 7.0f;
  [HideInInspector]
  public float maximumSpawningRadius = 21;
  public int maxPickupsInGameAtOnce = 3;
  public int maxPickupsPerLevel = 10000;
  public bool replaceWithPowerupIfApplicable = true;

  public GameObject powerupPrefab
  {
    get {
      // A null result means nothing should spawn; callers must handle it.
      var wp = s_powerupPrefab.GetComponent(typeof(WeaponPowerup)) as WeaponPowerup;
      //If not a weapon powerup, just return the prefab.
      if (!wp)
        return s_powerupPrefab;
      var fw = GameManager.player.GetComponent(typeof(FireWeapon)) as FireWeapon;
      //If we dont' have a replacement powerup set up, but our player has this weapon
      //already, don't spawn.  Otherwise just spawn the prefab.
      if (!wp.replacementPowerup) {
        if (fw.IsWeapon(wp.weapon))
          return null;
        else
          return s_powerupPrefab;
      }
      //Now we know that we have a replacement powerup.
      if (fw.IsWeapon(wp.weapon)) {
        //Do we have it upgraded?
        if (fw.hasUpgradedForm() || !replaceWithPowerupIfApplicable)
          return null;
        else
          return wp.replacementPowerup;
      }
      //Not already weapon.  Just return regular prefab.
      return s_powerupPrefab;
    }
  }

  public void Init()
  { 
    UpdateSpawnTimer();
    spawnsThisLevel = 0;
  }

  public void UpdateSpawnTimer()
  {
    // The gap is added to the later of the time since level load and the first-spawn delay. With a
    // 5–7 gap and a delay of 10, at t = 2 this gives 15 to 17.
    nextSpawn = Random.Range(minSecondsBetweenSpawn, maxSecondsBetweenSpawn) +
    Mathf.Max(Time.timeSinceLevelLoad, secondsForFirstSpawn);
  }
}
