using UnityEngine;
using System.Collections;
/// <summary>
/// Persistent singleton holding level lists, progress and the static state read by the summary
/// screens; s_Instance is set in Awake, so the static accessors fail before then.
/// </summary>
public class Globals : MonoBehaviour
{
    
    public Level[] levelList;
	/// <summary>
	/// Index into whichever list getLevelList returns for the current gameMode, so it must be reset
	/// whenever gameMode changes.
	/// </summary>
	private static int currentLevelID;
    public Wave[] survivalWaveList;
    private static Level s_currentLevel;
    public static Level currentLevel { get { return s_currentLevel; } }
    public static int currentLevelIndex { get { return currentLevelID ;} }
    public static int score;
	public static int robotsDestroyed;
    public static float secondsLastLevel;
    public static string lastLevelName;
	public static bool failedLastLevel;
	public static bool wonTheGameLastLevel;
    public static int timeAllowedLastLevel;
    public static int healthLeft;
    [HideInInspector]
    public int startingLevelID;
    [HideInInspector]
    public int mediumStartLevelID;
    [HideInInspector]
    public int hardStartLevelID;
	public enum Difficulty { Easy = 0, Medium, Hard, }
	public Difficulty difficulty;
	public enum GameMode { Levels = 0, Survival, }
	public GameMode gameMode;
	public enum CharacterModel { Daffy = 1, Marvin, };
	public static CharacterModel character;
	public CharacterModel defaultCharacter;
    
    public AudioClip winLevel;
    public AudioClip gameOver;
    public AudioClip shrinkDeath;
    public AudioClip otherDeath;
	
	public Texture blackness;
	public Texture whiteness;
    public GameObject winEffectPrefab;
    public GameObject fadeOutTransitionPrefab;
    
    public static Globals s_Instance;
    
    /// <summary>
    /// Write through isSoundOff so the AudioListener state stays in step with this flag.
    /// </summary>
    private static bool soundOff;
    public static bool isSoundOff { get {
        return soundOff;
        }
        set {
            soundOff = value;
            AudioListener.pause = soundOff;
            AudioListener.volume = soundOff ? 0.0f : 1.0f;
        }
    }
    
    /// <summary>
    /// Static, so it outlives scene loads; only SetSurvivalMode changes it, so it keeps its last
    /// value when switching back to level mode.
    /// </summary>
    public static float currentScoreMultiplier = 1.0f;
    /// <summary>
    /// Score multiplier for medium difficulty.
    /// </summary>
    public float mediumScoreMultiplier = 1.5f;
    /// <summary>
    /// Score multiplier when playing on hard mode.
    /// </summary>
    public float hardScoreMultiplier = 2.0f;
    
    /// <summary>
    /// Guards StartNextLevel against running the win sequence twice; cleared in DoNextLevel and Awake.
    /// </summary>
    private bool winning = false;
    
    private bool playerUnlockedSurvivalMode = false;
    private bool playerBeatLevelMode = false;
    
    public int playerHighestLevel = 0;
    
    /// <summary>
    /// The level ID that is needed to reach for the player to access survival (wave) mode.
    /// </summary>
    public int levelIDUnlocksSurvivalMode = 10;
    
    /// <summary>
    /// Clears any amount of caching or history that may be in the prefs. This means that they will go back to
    /// how they started, never having played the game before.
    /// </summary>
    public static void ResetPrefs() {
        // Clears the in-memory copies as well as the saved prefs, so the current session also sees
        // a fresh player.
        i.playerUnlockedSurvivalMode = false;
        i.playerBeatLevelMode = false;
        i.playerHighestLevel = 0;
        PlayerPrefs.SetInt("playerUnlockedSurvivalMode", 0);
        PlayerPrefs.SetInt("playerBeatLevelMode", 0);
        PlayerPrefs.SetInt("playerHighestLevel", 0);
    }
    
    public static bool playingWinning { get { return s_Instance.winning; } }
    public static bool unlockedSurvivalMode { get { return s_Instance.playerUnlockedSurvivalMode; } }
    public static bool beatLevelMode { get { return s_Instance.playerBeatLevelMode; } }
    public static Texture black { get { return s_Instance.blackness; } }
    public static Texture white { get { return s_Instance.whiteness; } }
    public GameObject shrinkDeathEffect;
    public static GameObject shrinkEffect { get { return s_Instance.shrinkDeathEffect; } }
    public static Globals i { get { return s_Instance; } }
    public static GameObject myCamera { get { return Camera.main.gameObject; } }
    /// <summary>
    /// A static place to store all the global variables in the game.
    /// </summary>
	public void Awake()
	{
        // The object survives scene loads; GlobalsSignaler only instantiates the prefab when no
        // "*Globals" object exists, which keeps a single copy.
        DontDestroyOnLoad(this);
		s_Instance = this;
		currentLevelID = startingLevelID;
		score = 0;
        secondsLastLevel = 0;
        timeAllowedLastLevel = 0;
        healthLeft = 0;
        
        // Read the current record of beating levels
        playerUnlockedSurvivalMode = 1 == PlayerPrefs.GetInt("playerUnlockedSurvivalMode");
        playerBeatLevelMode = 1 == PlayerPrefs.GetInt("playerBeatLevelMode");
        playerHighestLevel = PlayerPrefs.GetInt("playerHighestLevel");
        
        // The last level name is the new level name until anything different happens
        // Maybe it should be an empty string, but that would create compatibility problems, since things might assume it isn't.
        lastLevelName = "No level name";
        
        // Throws if startingLevelID is outside the level list chosen by the serialized gameMode.
        s_currentLevel = getLevelList()[currentLevelID];
        s_currentLevel.Init();
        
		// A static enum defaults to 0, which is not a defined CharacterModel (Daffy is 1), so 0
		// means no choice yet; a choice made earlier is kept.
		if (character == 0) {
			character = defaultCharacter;
		}
		winning = false;
	}
	
    
    /// <summary>
    /// Static method for new level mode functions.
    /// </summary>
    /// <param name='difficulty'>
    /// Current difficulty for the player.
    /// </param>
    public static void SetSurvivalMode(Difficulty difficulty) {
        // Easy always starts at wave 0 with multiplier 1; medium and hard start at their
        // configured wave IDs with their own multipliers.
        s_Instance.difficulty = difficulty;
        if (difficulty == Difficulty.Easy) {
            SetGameMode(GameMode.Survival, 0);
            currentScoreMultiplier = 1.0f;
        } else if (difficulty == Difficulty.Medium) {
            SetGameMode(GameMode.Survival, s_Instance.mediumStartLevelID);
            currentScoreMultiplier = s_Instance.mediumScoreMultiplier;
        } else if (difficulty == Difficulty.Hard) {
            // Make difficulty go up faster from here
            SetGameMode(GameMode.Survival, s_Instance.hardStartLevelID);
            currentScoreMultiplier = s_Instance.hardScoreMultiplier;
        }
    }
    /// <summary>
    /// Static method for accessing the level mode functions.
    /// </summary>
    /// <param name="m">The game mode, such as Normal or Wave (Survival) mode.</param>
    public static void SetGameMode (GameMode m)
    {
        SetGameMode(m, 0);
    }
    /// <summary>
    /// Static method for accessing the level mode functions.
    /// </summary>
    /// <param name='m'>
    /// The game mode, such as Normal or Wave (Survival) mode.
    /// </param>
    /// <param name='levelID'>
    /// Index of the level to start at.
    /// </param>
    public static void SetGameMode (GameMode m, int levelID) {
        wonTheGameLastLevel = false;
        // gameMode must be set before indexing, because getLevelList picks the list from it.
        s_Instance.gameMode = m;
        currentLevelID = levelID;
        s_currentLevel = s_Instance.getLevelList()[currentLevelID];
        s_currentLevel.Init();
    }
    
    private Level[] getLevelList() {
        if (gameMode == GameMode.Levels) {
            return levelList;
        } else {
            return survivalWaveList;
        }
    }
    /// <summary>
    /// Does the work of moving on to the next level.
    /// </summary>
    public void DoNextLevel() {
        // Captures the stats of the level just finished for the summary screen before
        // currentLevelID moves on.
        winning = false;
        failedLastLevel = false;
        wonTheGameLastLevel = false;
        robotsDestroyed = GameManager.instance.robotsDestroyed;
        secondsLastLevel = Time.time - GameManager.instance.startTime;
        lastLevelName = s_currentLevel.name;
        healthLeft = GameManager.instance.getHP();
        timeAllowedLastLevel = s_currentLevel.timeForBonus;        
        
        // Submits the running total; score is not reset between levels.
        WBScoring.instance.SubmitScore(score);
        
        // Go to the next level
        if (currentLevelID + 1 < s_Instance.getLevelList().Length)
        {
            currentLevelID += 1;
            s_currentLevel = s_Instance.getLevelList()[currentLevelID];
            s_currentLevel.Init();
        } else {
            // Past the last entry the index stays put and the same level is re-initialised, with
            // wonTheGameLastLevel telling the summary screen the game is over. Only the last level,
            // not the last survival wave, beats level mode.
            if (gameMode == GameMode.Levels) {
                PlayerPrefs.SetInt("playerBeatLevelMode", 1);
                playerBeatLevelMode = true;
            }
            wonTheGameLastLevel = true;
            s_currentLevel.Init();
        }
        if (!s_currentLevel) {
            Debug.LogError("No level to set!");
        }
        
        if (gameMode == GameMode.Levels) {
            // Example: finishing index 9 moves to 10, storing 10 and, with the default
            // levelIDUnlocksSurvivalMode of 10, unlocking survival mode.
            playerHighestLevel = Mathf.Max(playerHighestLevel, currentLevelID);
            PlayerPrefs.SetInt("playerHighestLevel", playerHighestLevel);
            if (currentLevelID >= levelIDUnlocksSurvivalMode) {
                PlayerPrefs.SetInt("playerUnlockedSurvivalMode", 1);
                playerUnlockedSurvivalMode = true;
            }
            Managers.instance.BroadcastMessage("ShowLevelComplete");
        }
    }
    /// <summary>
    /// Move to another level, doing all of the internal work that goes along with it.
    /// </summary>
    public static void NextLevel() {
        s_Instance.StartNextLevel();
    }
    /// <summary>
    /// Signals that we are done with this level. All this work is done.
    /// </summary>
    public void StartNextLevel() {
		// Repeated win signals within one level are ignored until DoNextLevel clears the flag.
		if (winning) {
			return;
		}
		winning = true;
        
        // Normal levels play winning levels, but survival mode skips that... I think.
		if (gameMode == GameMode.Levels) {
			// Level mode plays the victory animation first and advances from the transition's
			// callback; survival advances at once.
			StartCoroutine(WaitAndAnimateLevelComplete());
		} else {
	        DoNextLevel();
		}
    }
    /// <summary>
    /// Three bursts 0.7 s apart, then a 1.05 s pause, about 3.15 s in all, before the fade-out; the
    /// times run on scaled time, so pausing stalls it.
    /// </summary>
    private IEnumerator WaitAndAnimateLevelComplete() {
        Vector3 shift = Vector3.up * 0.5f;
        GameManager.EndAtomicMode();
        float waitTime = 0.7f;
		Transform playerTransform = GameManager.player.transform;
		GameManager.player.audio.PlayOneShot(winLevel);
		((ModelablePlayer)GameManager.player.GetComponent(typeof(ModelablePlayer))).Victory();
        yield return new WaitForSeconds(waitTime);
        // Nice probable spot explosion
        Instantiate(winEffectPrefab,
                    playerTransform.position + shift + playerTransform.forward * 2.0f + playerTransform.right * 2.0f,
                    playerTransform.rotation);
        yield return new WaitForSeconds(waitTime);
        Instantiate(winEffectPrefab,
                    playerTransform.position + shift + playerTransform.forward * 2.0f - playerTransform.right * 2.0f,
                    playerTransform.rotation);
        yield return new WaitForSeconds(waitTime);
        // Big explosion
        Instantiate(winEffectPrefab,
                    playerTransform.position + shift,
                    playerTransform.rotation);
        yield return new WaitForSeconds(waitTime * 1.5f);

        // Send the robot back!
		MusicManager.i.Play(MusicManager.i.thatOtherMusic);
        // Pauses time and switches to the extra camera; DoNextLevel runs only when the fade
        // transition finishes.
        Globals.SpinAroundMode(true);
        GameObject face = (GameObject) Instantiate(fadeOutTransitionPrefab, Vector3.zero, Quaternion.identity);
        ((FaceGrindOutTransition)face.GetComponent(typeof(FaceGrindOutTransition))).finishAction =
            new FaceGrinderTransition.FinishAction(DoNextLevel);
    }
    /// <summary>
    /// The robot has died!! Go away!!! :( :( :(
    /// </summary>
    public void Death()
    {
		GameManager.player.audio.PlayOneShot(s_Instance.gameOver);
        Globals.SpinAroundMode(true);
        GameObject face = (GameObject) Instantiate(fadeOutTransitionPrefab, Vector3.zero, Quaternion.identity);
        ((FaceGrindOutTransition)face.GetComponent(typeof(FaceGrindOutTransition))).finishAction =
            new FaceGrinderTransition.FinishAction(FinishDeath);
    }
    /// <summary>
    /// Sets timeScale to 0 or restores it, and swaps the main and extra cameras through
    /// PauseCameraManager.
    /// </summary>
    public static void SpinAroundMode(bool on) {
        PauseManager.instance.paused = on;
        GameObject.Find("/+Managers/PauseCameraManager").SendMessage("SetPauseState", on);
    }
    private void FinishDeath() {
		failedLastLevel = true;
        lastLevelName = s_currentLevel.name;
        secondsLastLevel = Time.time - GameManager.instance.startTime;
        // Survival sends the player back to wave 0; level mode retries the same level.
        if (s_Instance.gameMode == GameMode.Survival) {
            // Go back to the beginning.
            currentLevelID = 0;
            s_currentLevel = s_Instance.getLevelList()[currentLevelID];
        }

        // In either case, just set it again and play from the first level.
        s_currentLevel.Init();
        if (!s_currentLevel) {
            Debug.LogError("No level to set!");
        }
        // The same message as on a win; failedLastLevel tells the screen which outcome to show.
        Managers.instance.BroadcastMessage("ShowLevelComplete");
    }
	
	
	
	// Return the ID of the current level
	public int GetLevelID(){
		return currentLevelID;	
	}
}
