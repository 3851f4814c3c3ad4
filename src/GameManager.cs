/*
 * Runs one play session: it holds the player's HP, the live enemy and powerup lists, scoring and
 * the slow-motion "atomic mode". Score, the current level and sound settings live in Globals, and
 * this class reads and writes them there. Update advances to the next level once the current level
 * reports full completion. It also ends atomic mode once its time is up. EnterAtomicMode slows
 * Time.timeScale and speeds the player up by the inverse factor, while a coroutine drives the
 * camera effects. Static accessors find and cache the single GameManager and the player object on
 * first use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {
	/// <summary>
	/// Set to playerMaxHP in OnStart and changed only through setHP, which caps it at the maximum.
	/// </summary>
	int playerHP;
  public int playerMaxHP = 8;
	[HideInInspector]
	public List<GameObject> enemyList = new List<GameObject>();
    [HideInInspector]
	List<GameObject> powerupList = new List<GameObject>();
	[HideInInspector]
	public static GameObject s_player;
  public static Level currentLevel
  {
    get {
      return Globals.currentLevel;
    }
  }
	static GameManager s_Instance;
  public int robotsDestroyed = 0;
  [HideInInspector]
  public float startTime;

  [HideInInspector]
  public static bool atomicMode = false;
  [HideInInspector]
  public float atomicStart;
  public float atomicLength = 5;
  /// <summary>
  /// Used as Time.timeScale during atomic mode; its reciprocal scales the player, so 0.5 gives a
  /// speed factor of 2 and the player keeps a normal real-time pace.
  /// </summary>
  public float atomicTimeSpeed = .5f;
  public AudioClip atomicModeFade;

  public static GameManager instance
  {
    get {
      if (s_Instance == null)
      {
        // Looked up only while the cache is null; if no GameManager exists, the error is logged
        // and null is returned.
        s_Instance = FindObjectOfType(typeof(GameManager)) as GameManager;
        if (s_Instance == null)
          Debug.Log("Error: There needs to be exactly one GameManager in the scene, but it seems to be missing!");
      }
      return s_Instance;
    }
  }
  public static GameObject player
  {
    get {
      if (s_player == null)
      {
        // The tag lookup repeats on each access for as long as no player is found.
        s_player = GameObject.FindWithTag("Player");
        if (s_player == null)
          Debug.LogError("Error: The player is missing.");
      }
      return s_player;
    }
  }

  void OnStart()
  {
    playerHP = playerMaxHP;
    Globals.SpinAroundMode(false);
    if (currentLevel == null)
      Debug.LogError("NULL current level from globals script!");
    currentLevel.Init();
    startTime = Time.time;
    //Sound.
    AudioListener.pause = Globals.isSoundOff;
    AudioListener.volume = Globals.isSoundOff ? 0 : 1;
    //Do tips.
    var tipKey = "HasSeenTutorialLevel" + Globals.currentLevelIndex;
    var hasSeenTutorial = PlayerPrefs.GetInt(tipKey, 0) == 1;
    var alwaysOn = PlayerPrefs.GetInt("areTipsAlwaysOn", 0) == 1;
    var tipPrefab = Globals.currentLevel.tutorial;
    if (tipPrefab) {
      if (!hasSeenTutorial || alwaysOn) {
        Instantiate(tipPrefab, Vector3.zero, new Quaternion());
        PlayerPrefs.SetInt(tipKey, 1);
      }
    }
  }

  public static string LocalizedLevelName()
  {
    // In Survival mode the level name is returned unchanged; in other modes it is used as a
    // localization key.
    if (Globals.i.gameMode == Globals.GameMode.Survival)
      return instance.GetLevelName();
    return Localization.Get(instance.GetLevelName());
  }

  void Update()
  {
    // Runs every frame, so the level advances on the first frame its completion reaches 1.
    if (LevelCompletionPercent() >= 1)
      Globals.NextLevel();
    if (atomicMode && Time.time > atomicLength + atomicStart)
      EndAtomicMode();
  }

	//Get HP
	public int getHP() {
		return playerHP;
	}

	//Set HP
	public void setHP(int newHP){
		// Values above the maximum are capped; with a maximum of 8, setHP(10) stores 8. Zero or
		// less triggers Death, and the negative value is kept.
		playerHP = newHP;
		if (playerHP > playerMaxHP)
    {
			playerHP = playerMaxHP;
		}
    if (playerHP <= 0)
      Globals.s_Instance.Death();
	}

	//when a robot is destroyed
	public void robotDestroyed(GameObject enemyInstance){
		// The enemy is removed from the list before it is destroyed, so EnemyCount and level
		// completion drop at once.
		enemyList.Remove(enemyInstance);
		Destroy(enemyInstance);
		robotsDestroyed++;
	}

  public void PickedUp(GameObject powerup)
  {
    // A powerup missing from the list is logged and ignored.
    if (!powerupList.Contains(powerup))
    {
      Debug.Log("Grabbed a powerup that was not in our powerup list.");
      return;
    }
    powerupList.Remove(powerup);
  }

  public void AddPowerup(GameObject powerup)
  {
    powerupList.Add(powerup);
  }

  public int SpawnsPresent(GameObject powerupPrefab)
  {
    int ret = 0;
    // Powerups are matched by tag, so any object sharing the prefab's tag counts toward the limit.
    foreach (GameObject pu in powerupList)
    {
      if (pu.tag == powerupPrefab.tag)
        ret++;
    }
    return ret;
  }

  public void AddPoints(int points)
  {
    // The multiplier is applied and then truncated: 15 points at 1.5 adds 22.
    Globals.score += (int)(points * Globals.currentScoreMultiplier);
  }

  public float LevelCompletionPercent() {
    return currentLevel.LevelCompletionPercent();
  }

  public float GetHPPercent()
  {
    // Float division gives 6/8 = 0.75; after a killing blow the result can be zero or negative.
    return (float)playerHP / (float)playerMaxHP;
  }

  public string GetLevelName()
  {
    return currentLevel.name;
  }

  public int GetScore()
  {
    return Globals.score;
  }

  public int EnemyCount()
  {
    return enemyList.Count;
  }

  public static void EnterAtomicMode()
  {
    Debug.Log("Entering atomic mode");
    atomicMode = true;
    // Time.time is scaled time, so at timeScale 0.5 an atomicLength of 5 lasts about 10 real
    // seconds.
    instance.atomicStart = Time.time;
    instance.StartAtomicModeEffects();
    Time.timeScale = instance.atomicTimeSpeed;
    // Player motion, shooting and the motor all get the same factor, which cancels the global
    // slowdown for the player alone.
    float slowdown = 1 / instance.atomicTimeSpeed;
    (player.GetComponent(typeof(ModelablePlayer)) as ModelablePlayer).SetSpeeds(slowdown);
    (player.GetComponent(typeof(FireWeapon)) as FireWeapon).UpdateShootSpeeds(slowdown);
    (player.GetComponent(typeof(NormalCharacterMotor)) as NormalCharacterMotor).speedFactor = slowdown;
  }

  public static void EndAtomicMode()
  {
    // The fade clip is optional, and the player's speeds are reset to factor 1 along with the time
    // scale.
    if (instance.atomicModeFade)
      AudioSource.PlayClipAtPoint(instance.atomicModeFade, player.transform.position);
    atomicMode = false;
    Time.timeScale = 1;
    float slowdown = 1;
    (player.GetComponent(typeof(ModelablePlayer)) as ModelablePlayer).SetSpeeds(slowdown);
    (player.GetComponent(typeof(FireWeapon)) as FireWeapon).UpdateShootSpeeds(slowdown);
    (player.GetComponent(typeof(NormalCharacterMotor)) as NormalCharacterMotor).speedFactor = slowdown;
  }

  public void StartAtomicModeEffects()
  {
    StartCoroutine(AtomicModeEffectsHandler());
  }

  /// <summary>
  /// Each effect block loops until its own time is up before the next block starts. The saturation
  /// fade, the blur and the glow therefore run one after another, not together, and each puts its
  /// value back when it ends.
  /// </summary>
  IEnumerator AtomicModeEffectsHandler()
  {
    var cameraObject = Globals.myCamera;
    if (cameraObject.GetComponent(typeof(ColorCorrectionEffect)) as ColorCorrectionEffect)
    {
      var cce = cameraObject.GetComponent(typeof(ColorCorrectionEffect)) as ColorCorrectionEffect;
      var prevAmount = cce.saturation;
      var start = Time.time;
      while (Time.time < start + instance.atomicLength)
      {
        // Progress runs linearly from 0 to 1, so halfway through, saturation is 0.5.
        var amount = (Time.time - start) / instance.atomicLength;
        amount = Mathf.Max(0f, Mathf.Min(amount, 1f));
        cce.saturation = (1 - amount);
        // WaitForSeconds uses scaled time, so updates are spaced by game time, not real time.
        yield return new WaitForSeconds(.01f);
      }
      //Reset the saturation to where it was.
      cce.saturation = prevAmount;
    }
    if (cameraObject.GetComponent(typeof(EdgeBlurEffect)) as EdgeBlurEffect)
    {
      var ebe = cameraObject.GetComponent(typeof(EdgeBlurEffect)) as EdgeBlurEffect;
      var prevAmount = ebe.blurIterations;
      var start = Time.time;
      while (Time.time < start + instance.atomicLength)
      {
        var amount = (Time.time - start) / instance.atomicLength;
        amount = Mathf.Max(0f, Mathf.Min(amount, 1f));
        // The cast truncates, so an amount of 0 gives 1 and any larger amount gives 0.
        ebe.blurIterations = (int)(1 - amount);
        yield return new WaitForSeconds(.01f);
      }
      //Reset amount.
      ebe.blurIterations = prevAmount;
    }
    //Grey mode here.
    if (cameraObject.GetComponent(typeof(EdgeBlurEffect)) as EdgeBlurEffect)
    {
      //Dump alpha into a glow.
      // The glow's timing comes from the fade clip, so without one it is skipped.
      if (cameraObject.GetComponent(typeof(GlowEffect)) as GlowEffect && atomicModeFade)
      {
        var ge = (cameraObject.GetComponent(typeof(GlowEffect)) as GlowEffect);
        var startGlow = ge.glowIntensity;
        var start = Time.time;
        while (Time.time < start + instance.atomicLength)
        {
          var amount = (Time.time - start) / instance.atomicLength;
          amount = Mathf.Max(0f, Mathf.Min(amount, 1f));
          // s is the share of the fade clip before its last half second; a 2-second clip gives
          // 0.75. Glow rises from 0 to 10 up to s, then climbs from 0 back to its starting value.
          var s = (atomicModeFade.length - .5f) / atomicModeFade.length;
          if (amount <= s) {
            ge.glowIntensity = 10 * amount / s;
          }
          else {
            ge.glowIntensity = startGlow * (amount - s) / (1f - s);
          }
          yield return new WaitForSeconds(.01f);
        }
        ge.glowIntensity = startGlow;
      }
      if (cameraObject.GetComponent(typeof(GlowEffect)) as GlowEffect)
      {
        var ge = (cameraObject.GetComponent(typeof(GlowEffect)) as GlowEffect);
        var prevAmount = ge.blurIterations;
        var start = Time.time;
        // The glow blur ramps from 0 to 10 iterations over a fixed half second of scaled time.
        while (Time.time < start + .5f)
        {
          var amount = (Time.time - start) / .5f;
          amount = Mathf.Max(0f, Mathf.Min(amount, 1f));
          ge.blurIterations = (int)(10 * amount);
          yield return new WaitForSeconds(.01f);
        }
        //Reset amount.
        ge.blurIterations = prevAmount;
      }
    }
    yield break;
  }
}
