/*
 * Shows the end-of-level summary once Globals has recorded a win or a loss. ShowLevelComplete
 * computes the bonuses, resets the timer and sets showScreen, and only then does OnGUI draw
 * anything: a tip or trophy panel, a score table whose rows count up one after another, and the
 * buttons that move on. The summary helpers all read the shared timer that OnGUI refreshes from
 * real time each frame. SummaryBoxTextRight sets showComplete once every row has finished, and
 * that flag reveals the closing line and lets Update accept a key. Update and every button end in
 * PlayButton, which loads the next scene.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelCompleteScreen : MonoBehaviour
{
	
	// Public Variables --------------------------------------------
	public GameObject fadeInPrefab;
	public GUISkin skin;
	// Audio Stuff
	public AudioCrumb UIClick;
	
	public Texture	summaryScreen;
	public Rect		summaryScreenRectWide;
	public Rect		summaryScreenRectNarrow;
	
	public Texture	tipScreen;
	public Rect		tipScreenRectWide;
	public Rect		tipScreenRectNarrow;
	
	public Rect		trophyGroupRectWide;
	public Rect		trophyGroupRectNarrow;
	
	public	Texture	trophy;
	public	Rect	trophyRect;
	public	Texture	platform;
	public	Rect	platformRect;
	public	Texture platformLight;
	public	Rect 	platformLightRect;
	

	public	string	levelNumber;
	public	Rect	levelNumberRect;
	
	public	Texture unlockTip;
	public	Texture daffyTip;
	public	Texture	marvinTip;
	public	Rect	tipPictRect;
	
	/// <summary>
	/// Localization keys filled in ShowLevelComplete; OnGUI reads them only after showScreen is
	/// set, which happens later in that same method.
	/// </summary>
	private string[] tips;
	
	/// <summary>
	/// Seconds each summary row takes to count up, and also the offset between row starts; static,
	/// so it is shared by every instance.
	/// </summary>
	public static float countupSeconds = 1.0f;
	public	Rect tipBoxRect;
	
	// Sound for ticking box texts
	public AudioClip TextTickerSound;
	
	// Left and right sides of the level summary text box
	private GUIStyle guiStyleLeft;
	private GUIStyle guiStyleLeftShadow;
	private GUIStyle guiStyleRight;
	private GUIStyle guiStyleRightShadow;
	private GUIStyle guiStyleBottom;
	private GUIStyle guiStyleBottomShadow;
	private GUIStyle guiStyleCenter;
	
	public	Rect	summaryBoxRect;
	private Rect	summaryBoxLeftRect;
	private Rect	summaryBoxRightRect;
	

	
	public Rect button1GroupRectWide;
	public Rect button1GroupRectNarrow;
	public Rect loseButtonGroupRectWide;
	public Rect loseButtonGroupRectNarrow;

	private Vector2 smallButtonSize;
	private float buttonSpacing;
	
	public Rect armRect;
	public Texture arm1;
	public Vector2 buttonSize;
	
	private Rect capturedPictRect;
	public Texture daffy;
	public Texture marvin;
	
	/// <summary>
	/// Seconds since startTime, both taken from realtimeSinceStartup, so a paused or scaled
	/// Time.timeScale does not slow the count-up.
	/// </summary>
	private float timer;
	/// <summary>
	/// Both stay 0 after a loss, because ShowLevelComplete only computes them for a win.
	/// </summary>
	private int bonusTime, bonusHealth;
	private int thisTipNumber;
	private float startTime;
	
	private bool showComplete; // for the "Level Completed" gloss-in after the score has counted up.
	private bool showScreen;

	public Color loseColor;
	
	private int CountIntTicker(int value, int line)
	{
		float timeForLine = timer - line*countupSeconds;
		float reverseScaledTime = timeForLine/countupSeconds;
		float placeInTime = Mathf.Min(reverseScaledTime, 1.0f);
		return (int)(placeInTime * value);
	}
	
	/// <summary>
	/// Same timing as CountIntTicker but without truncation, so the time row can be formatted by
	/// toMin.
	/// </summary>
	private float CountFloatTicker(float value, int line)
	{
		float timeForLine = timer - line*countupSeconds;
		float reverseScaledTime = timeForLine/countupSeconds;
		float placeInTime = Mathf.Min(reverseScaledTime, 1.0f);
		return placeInTime * value;
	}
	
	/// <summary>
	/// True from ShowLevelComplete on; goes through the instance lookup below.
	/// </summary>
	public static bool playingLevelCompleteStuff
	{
		get 
		{
			return instance.showScreen;
		}
	}

	private static LevelCompleteScreen s_Instance;
	/// <summary>
	/// Finds the component on first use and caches it; if none exists it logs and returns null.
	/// </summary>
	public static LevelCompleteScreen instance
	{
		get 
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(LevelCompleteScreen)) as LevelCompleteScreen;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one LevelCompleteScreen in the scene, but it seems to be missing!");				
			}
			return s_Instance;
		}
	}
	
	// Counting text box

	
	private string SummaryBoxTextLeft()
	{
		// A label is added once timer passes its row start, so labels appear one per
		// countupSeconds; each row begins with "\n" just like SummaryBoxTextRight, so the two
		// columns stay on the same lines.
		int line = 0;
		string text = "";
		if (timer > line*countupSeconds) { text += "\n" + Localization.Get("Robots Destroyed") + ": "; line++; }
		if (timer > line*countupSeconds) { text += "\n" + Localization.Get("Time Taken") + ": "; line++; }
		if (timer > line*countupSeconds) { text += "\n" + Localization.Get("Points") + ": "; line++; }
		if (timer > line*countupSeconds) { text += "\n" + Localization.Get("Time Bonus") + ": "; line++; }
		if (timer > line*countupSeconds) { text += "\n" + Localization.Get("Health Bonus") + ": "; line++; }
		if (timer > line*countupSeconds) { text += "\n" + Localization.Get("Total Score") + ": "; line++; }
		
		return text;
	}
	
	private string SummaryBoxTextRight()
	{
		// Uses the same gating and line indices as SummaryBoxTextLeft, so each value sits beside
		// its label and counts with its own row's window.
		int line = 0;
		string text = "";
		if (timer > line*countupSeconds) { text += "\n" + CountIntTicker(Globals.robotsDestroyed, line); line++; }
		if (timer > line*countupSeconds) { text += "\n" + toMin(CountFloatTicker(Globals.secondsLastLevel, line)); line++; }
		// Globals.score already includes the bonuses added in ShowLevelComplete, so they are
		// subtracted here to show the base points.
		if (timer > line*countupSeconds) { text += "\n" + CountIntTicker(Globals.score - bonusTime - bonusHealth, line); line++; }
		if (timer > line*countupSeconds) { text += "\n" + CountIntTicker(bonusTime, line); line++; }
		if (timer > line*countupSeconds) { text += "\n" + CountIntTicker(bonusHealth, line); line++; }
		if (timer > line*countupSeconds) { text += "\n" + CountIntTicker(Globals.score, line); line++; }
		
		// After all six rows (timer > 6*countupSeconds with the default 1 s), the closing line and
		// key-to-continue become active.
		if (timer > line*countupSeconds) {
			showComplete = true;
		}
		
		return text;
	}
	
	void Update()
	{
		// On a loss the "Try Again" line appears after 2.3 s instead of waiting for the table to
		// finish.
		if (Globals.failedLastLevel && timer > 2.3f)
		{
			showComplete = true;
		}
		
		// Any key continues except a left-mouse press, which is left to the GUI buttons in OnGUI.
		if (showScreen && showComplete && Input.anyKeyDown && !Input.GetMouseButtonDown(0))
		{
			PlayButton();
		}
	}
	
	void OnGUI()
	{
		// Nothing is drawn until ShowLevelComplete has set showScreen.
		if (!showScreen) {
			return;
		}
		
		if (Globals.failedLastLevel)
		{
			
			// The alpha is 0.25 + PingPong, so it swings between 0.25 and loseColor.a; with an
			// alpha of 0.75 it rises over 1 s and falls over the next.
			timer = Time.realtimeSinceStartup - startTime;
			// Color for the "LOSE" screen
			GUI.color = new Color(loseColor.r, loseColor.g, loseColor.b, 0.25f + Mathf.PingPong(timer*0.5f, loseColor.a - 0.25f));
			
			Rect theFlashRect = new Rect(0,0, Screen.width, Screen.height);
			// A white texture tinted by GUI.color covers the whole screen as the loss flash.
			GUI.DrawTexture(theFlashRect, Globals.white);
			
			// Resetting the color for the following draws.
			GUI.color = Color.white;
		}
		
		GUI.color = Color.white;
		
		GUI.skin = skin;
		Screenx.ScaleGUIToHeight();
		Screenx.ScaleGUIToWidth();
		
		// show the tips screen
		
		if (!Globals.wonTheGameLastLevel) 
		{
			// The tip panel is drawn unless the whole game was just won, in which case the trophy
			// group is drawn instead.
			Rect tipScreenGroupRect = Screenx.AdjustPosition(tipScreenRectWide, tipScreenRectNarrow);
			
			
	//		*************************************
	//		* Part 1: Drawing the tips
	//		*************************************
			GUI.BeginGroup(tipScreenGroupRect, tipScreen);
			
			// Calculates how long since the startup of this scene (for color coding the loss screen)			
			timer = Time.realtimeSinceStartup - startTime;
			
			// Display the Daffy/Marvin unlock tip:
			if (Globals.i.levelIDUnlocksSurvivalMode == Globals.i.GetLevelID() && !Globals.failedLastLevel)
			{
				// The unlock picture appears only on a win at the level whose ID unlocks survival
				// mode; otherwise the picture follows the current character.
				GUI.DrawTexture(tipPictRect, unlockTip);
			}
			else if (Globals.character == Globals.CharacterModel.Daffy)
			{
				GUI.DrawTexture(tipPictRect, daffyTip);
			}
			else
			{
				GUI.DrawTexture(tipPictRect, marvinTip);
			}
		
			// choose which string to display in the tip box
			string tipText = Localization.Get(tips[thisTipNumber]);
			// Same condition as the picture above, so the unlock message replaces the random tip.
			if (Globals.i.levelIDUnlocksSurvivalMode == Globals.i.GetLevelID() && !Globals.failedLastLevel)
			{
				tipText = Localization.Get("You have now unlocked survival mode!");
			}

			// Each shadow label is drawn first, 1 px down and right, so the main label paints over
			// it; the same pattern is used throughout.
			Rect tipBoxRectShadow = new Rect(tipBoxRect.x + 1.0f, tipBoxRect.y + 1.0f, tipBoxRect.width, tipBoxRect.height);
			GUI.Label(tipBoxRectShadow, tipText, "tipshadow");
			GUI.Label(tipBoxRect, tipText, "Tip");
			GUI.EndGroup();
		}
		else
		{
			Rect trophyGroupRect = Screenx.AdjustPosition(trophyGroupRectWide, trophyGroupRectNarrow);
			GUI.BeginGroup(trophyGroupRect);

			GUI.DrawTexture(trophyRect, trophy);
			GUI.DrawTexture(platformRect, platform);
			GUI.DrawTexture(platformLightRect, platformLight);
			GUI.EndGroup();
		}
	

		
		
// ******************************
// Part 2: Calculating the score!
// ******************************
		Rect summaryScreenGroupRect = Screenx.AdjustPosition(summaryScreenRectWide, summaryScreenRectNarrow);
		// Rects drawn inside this group are relative to its origin.
		GUI.BeginGroup(summaryScreenGroupRect, summaryScreen);
		
		
		// Drawing the level/countup text box

		Rect levelNumberShadow = new Rect(levelNumberRect.x + 1.0f, levelNumberRect.y + 1.0f, levelNumberRect.width, levelNumberRect.height);
		GUI.Label(levelNumberShadow, levelNumber, "SummaryTitleShadow");
		GUI.Label(levelNumberRect, levelNumber, "SummaryTitle");
		
		// Both columns are rebuilt every frame from the current timer, so the count-up advances
		// with each redraw.
		string leftText = SummaryBoxTextLeft();
		Rect leftTextShadowRect = new Rect(summaryBoxLeftRect.x + 1.0f, summaryBoxLeftRect.y + 1.0f, summaryBoxLeftRect.width, summaryBoxLeftRect.height);
		GUI.Label(leftTextShadowRect, leftText, guiStyleLeftShadow);
		GUI.Label(summaryBoxLeftRect, leftText, guiStyleLeft);
		
		string rightText = SummaryBoxTextRight();
		Rect rightTextShadowRect = new Rect(summaryBoxRightRect.x + 1.0f, summaryBoxRightRect.y + 1.0f, summaryBoxRightRect.width, summaryBoxRightRect.height);
		GUI.Label(rightTextShadowRect, rightText, guiStyleRightShadow);
		GUI.Label(summaryBoxRightRect, rightText, guiStyleRight);
		
		
		// Drawing the "You Won!" cartoon
		if (!Globals.failedLastLevel)
		{
			Rect summaryTextShadow = new Rect(summaryBoxRect.x + 1.0f, summaryBoxRect.y + 1.0f, summaryBoxRect.width, summaryBoxRect.height);
			GUI.Label(summaryTextShadow, Localization.Get("Success!"), "LevelSummaryShadow");
			GUI.Label(summaryBoxRect, Localization.Get("Success!"), "LevelSummary");
			
			if (showComplete)
			{
				// The closing line sits 10 px below the summary title.
				Rect completedRectShadow = new Rect(summaryTextShadow.x, summaryTextShadow.y + 10.0f, summaryTextShadow.width, summaryTextShadow.height);
				GUI.Label(completedRectShadow, Localization.Get("Level Completed!"), guiStyleBottomShadow);
				
				Rect completedRect = new Rect(summaryBoxRect.x, summaryBoxRect.y + 10.0f, summaryBoxRect.width, summaryBoxRect.height);
				GUI.Label(completedRect, Localization.Get("Level Completed!"), guiStyleBottom);
			}
		}
		// Drawing the "You Lost!" cartoon
		else
		{
			// On a loss, any character other than Marvin shows the daffy texture; capturedPictRect
			// is a copy of tipPictRect made in ShowLevelComplete.
			GUI.DrawTexture(capturedPictRect, Globals.character != Globals.CharacterModel.Marvin ? daffy : marvin);
			
			
			Rect summaryTextShadow = new Rect(summaryBoxRect.x + 1.0f, summaryBoxRect.y + 1.0f, summaryBoxRect.width, summaryBoxRect.height);
			GUI.Label(summaryTextShadow, Localization.Get("Failed"), "LevelSummaryShadow");
			GUI.Label(summaryBoxRect, Localization.Get("Failed"), "LevelSummary");

			if (showComplete) 
			{
				// Red is applied only to the "Try Again" labels and reset to white afterwards.
				GUI.color = Color.red;
				
				Rect completedRectShadow = new Rect(summaryTextShadow.x, summaryTextShadow.y + 10.0f, summaryTextShadow.width, summaryTextShadow.height);
				GUI.Label(completedRectShadow, Localization.Get("Try Again"), guiStyleBottomShadow);
				
				Rect completedRect = new Rect(summaryBoxRect.x, summaryBoxRect.y + 10.0f, summaryBoxRect.width, summaryBoxRect.height);
				GUI.Label(completedRect, Localization.Get("Try Again"), guiStyleBottom);
				
				GUI.color = Color.white;
			}
		}
		
		GUI.EndGroup();
	

		// Sliding in the button to bring you back to the main menu.

		Rect button1GroupRect = Screenx.AdjustPosition(button1GroupRectWide, button1GroupRectNarrow);
		Rect loseButtonGroupRect = Screenx.AdjustPosition(loseButtonGroupRectWide, loseButtonGroupRectNarrow);
		Screenx.ScaleGUIToHeight();

		if (Globals.failedLastLevel)
		{
			GUI.BeginGroup(loseButtonGroupRect);
			Rect button2Rect = new Rect(0, 0, smallButtonSize.x, smallButtonSize.y);
			// The label names the other character; a click switches Globals.character before
			// reloading, just as Retry does.
			if (GUI.Button(button2Rect, Localization.Get("Try as") + " " + (Globals.character != Globals.CharacterModel.Marvin? Localization.Get("Marvin"): Localization.Get("Daffy")), "backbutton"))
			{
				Globals.character = Globals.character != Globals.CharacterModel.Marvin? Globals.CharacterModel.Marvin: Globals.CharacterModel.Daffy;
				UIClick.Play();
				PlayButton();
			}
			// Placed one small button width plus buttonSpacing to the right; see smallButtonSize
			// in ShowLevelComplete.
			Rect button3Rect = new Rect(smallButtonSize.x + buttonSpacing, 0, smallButtonSize.x, smallButtonSize.y);
			if (GUI.Button(button3Rect, Localization.Get("Retry!"), "backbutton"))
			{
				UIClick.Play();
				PlayButton();
			}
		}
		else if (Globals.wonTheGameLastLevel) 
		{
			// After the final win, PlayButton loads "Titles" rather than "Game".
			GUI.BeginGroup(button1GroupRect);
			GUI.DrawTexture(armRect, arm1);
			Rect button1Rect = new Rect(0,0, buttonSize.x, buttonSize.y);
			if (GUI.Button(button1Rect, Localization.Get("Victory!")))
			{
				UIClick.Play();
				PlayButton();
			}
		}
		else 
		{
			GUI.BeginGroup(button1GroupRect);
			GUI.DrawTexture(armRect, arm1);
			Rect button1Rect = new Rect(0,0, buttonSize.x, buttonSize.y);
			if (GUI.Button(button1Rect, Localization.Get("Next Level!")))
			{
				UIClick.Play();
				PlayButton();
			}
		}
		
		// Closes the single group opened by whichever of the three branches ran.
		GUI.EndGroup();
	}
	
	// Points for each whole second under the level's time for bonus, and for each HP left.
	const int pointsPerSecondUnder = 10;
	/// <summary>
	/// A win earns 10 points per whole second under the time allowed and 100 per health point left.
	/// </summary>
	const int pointsPerHealthLeft = 100;
	
	/// <summary>
	/// Opens the summary once Globals has recorded the level just won or lost. A win adds its
	/// bonuses to the score; a loss gets none.
	/// </summary>
	void ShowLevelComplete()
	{
		// The tips are the help screen's lines.
		tips = new string[] { "Marvin's robots are malfunctioning! Stop them from taking over the space station!",
			"Jump/Tumble Modifier", "All Weapons Have An Upgraded Version", "Fires Multiple Shots",
			"Atomizes the Robots By Shrinking", "Giant Pneumatic Boxing Glove", "Heal From Robot Attacks",
			"Slow Down Time", "Destroy All Robots At Once" };
		// The integer Random.Range excludes its upper bound, so the index is 0 to 8.
		thisTipNumber = Random.Range(0, tips.Length);
		levelNumber = Globals.lastLevelName;
		bonusTime = 0;
		bonusHealth = 0;
		if (!Globals.failedLastLevel)
		{
			// Example: 90 s allowed and 75.4 s taken give (int)14.6 = 14, so 140 points; Mathf.Max
			// keeps an over-time run at 0 instead of negative.
			bonusTime = Mathf.Max(0, (int)(Globals.timeAllowedLastLevel - Globals.secondsLastLevel)) * pointsPerSecondUnder;
			bonusHealth = Globals.healthLeft * pointsPerHealthLeft;
			// The bonuses go into Globals.score each time this runs.
			Globals.score += bonusTime + bonusHealth;
		}
		
		// Each string is converted to a GUIStyle by its style name.
		guiStyleLeft = "SummaryLeft";
		guiStyleLeftShadow = "SummaryLeftShadow";
		guiStyleRight = "SummaryRight";
		guiStyleRightShadow = "SummaryRightShadow";
		guiStyleBottom = "LevelSummaryBottom";
		guiStyleBottomShadow = "LevelSummaryBottomShadow";
		// The labels take the left half of the summary box and the values the right half.
		summaryBoxLeftRect = new Rect(summaryBoxRect.x, summaryBoxRect.y, summaryBoxRect.width / 2, summaryBoxRect.height);
		summaryBoxRightRect = new Rect(summaryBoxRect.x + summaryBoxRect.width / 2, summaryBoxRect.y, summaryBoxRect.width / 2, summaryBoxRect.height);
		buttonSpacing = 10;
		// Two small buttons plus the spacing fill one full button width: 200 px wide buttons with
		// 10 px spacing give 95 px each.
		smallButtonSize = new Vector2((buttonSize.x - buttonSpacing) / 2, buttonSize.y);
		capturedPictRect = tipPictRect;
		
		// Restarts the count-up; OnGUI measures timer from this startTime.
		timer = 0;
		showComplete = false;
		startTime = Time.realtimeSinceStartup;
		// The fade-in prefab is spawned only if one is assigned.
		if (fadeInPrefab)
			Instantiate(fadeInPrefab);
		showScreen = true;
	}
	
	public void PlayButton()
	{
		// "Game" serves both as retry and as next level; only the final win returns to "Titles".
		if (Globals.wonTheGameLastLevel)
		{
			Application.LoadLevel("Titles");
		}
		else
		{
			Application.LoadLevel("Game");
		}

		Globals.SpinAroundMode(false);
	}
	
	
	string toMin(float f)
	{
		// Example: 125.7 s gives 2 minutes and 5 seconds, formatted "02:05".
		int minutes = (int) (f/60);
		int seconds = (int) (f%60);
		return string.Format("{0:00}:{1:00}", minutes, seconds);
	}
}
