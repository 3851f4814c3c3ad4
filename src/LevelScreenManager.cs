/*
 * Level-mode menu drawn on top of PlatformScreenManager's platform. Each OnGUI pass reads the base
 * class's animation value and slides the tips toggle and three button groups in by their slide
 * offsets scaled by an eased inverse of that value; the platform group's rect also comes from the
 * base class. Buttons don't act at once: they hand StartOutAnimation a delegate that loads the
 * game or spawns the title screen manager. The tips preference is kept in PlayerPrefs.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelScreenManager : PlatformScreenManager
{
	private static LevelScreenManager s_Instance;
	
	// Public Variables --------------------------------------------
	public GUISkin skin;
	public PlatformScreenManager titleScreenManagerPrefab;
	public Rect button1GroupRectWide;
	public Rect button1GroupRectNarrow;
	public Vector3 button1GroupSlideAmount;
	public Rect button2GroupRectWide;
	public Rect button2GroupRectNarrow;
	public Vector3 button2GroupSlideAmount;
	public Rect button3GroupRectWide;
	public Rect button3GroupRectNarrow;
	public Vector3 button3GroupSlideAmount;
	
	public Texture arm1;
	public Texture arm2;
	public Texture arm2Disabled;
	public Rect armRect;
	
	public Texture trophyOn; 
	public Texture trophyOff;
	public Rect iconRect;
	
	public Vector2 buttonAnchor;
	public Vector2 buttonSize;
	
	public Rect backButtonRect;
	
	public string tutorialToggleStatus;
	public bool areTipsAlwaysOn;
	
	public Rect tutorialToggleWide;
	public Rect tutorialToggleNarrow;
	public Vector3 tutorialToggleSlideAmount;
	
	/// <summary>
	/// Finds the component on first use and caches it; if none exists it logs and returns null.
	/// </summary>
	public static LevelScreenManager instance
	{
		get 
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(LevelScreenManager)) as LevelScreenManager;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one TitleScreenManager in the scene.");				
			}
			return s_Instance;
		}
	}
	
	void Start()
	{
		base.Start();
		
		// Reference resolution used by the Screenx scaling calls, set after the base Start has
		// run.
		Screenx.baseWidth = 1024;
		Screenx.baseHeight = 558;
		
		// A missing key reads as 0, so tips default to play once.
		areTipsAlwaysOn = PlayerPrefs.GetInt("areTipsAlwaysOn") == 1;
	}
	
	void OnGUI()
	{
		GUI.skin = skin;
		Screenx.ScaleGUIToHeight();
		
		float animationValue = GetAnimationValue();
		// Mathfx.Hermite eases from 1 down to 0 as animationValue goes from 0 to 1, so each slide
		// offset shrinks to nothing once the screen is fully in.
		float inverseAnimationValue = Mathfx.Hermite(1, 0, animationValue);

		
		// if tips ae always on
		if (areTipsAlwaysOn)
		{
			tutorialToggleStatus = Localization.Get("In Game Tips Always On");
		}
		// if tips are not always on
		else
		{
			tutorialToggleStatus = Localization.Get("In Game Tips Play Once");
		}
		
		// Slide in tips toggle button.
		GUI.matrix *= Matrix4x4x.Translate(tutorialToggleSlideAmount * inverseAnimationValue);
		
		Rect tutorialsToggleRect = Screenx.AdjustPosition(tutorialToggleWide, tutorialToggleNarrow);
		if (GUI.Button(tutorialsToggleRect, tutorialToggleStatus, "fullscreenbutton"))
		{
			// The new setting is saved to PlayerPrefs on the same click.
			areTipsAlwaysOn = !areTipsAlwaysOn;
			PlayerPrefs.SetInt("areTipsAlwaysOn", areTipsAlwaysOn ? 1 : 0);
			UIClick.Play();
		}
		
		Screenx.ScaleGUIToHeight();
		
		// Slide in platform.
		Rect platformGroupRect = GetPlatformRect(animationValue);
		GUI.BeginGroup(platformGroupRect);
		GUI.DrawTexture(platformRect, platform);
		// Alpha follows animationValue, so the label, light and trophy fade in with the slide; the
		// color is reset to white after the group.
		GUI.color = new Vector4(1.0f, 1.0f, 1.0f, animationValue);
		GUI.Box(platformTextRect, Localization.Get("Level Play"));
		GUI.DrawTexture(platformLightLargeRect, platformLightLarge);
		
		Texture trophyStatus = Globals.beatLevelMode ? trophyOn : trophyOff;
		GUI.DrawTexture(iconRect, trophyStatus);
		
		GUI.color = Color.white;
		GUI.EndGroup();
	
		
		// Slide in first button.
		Rect button1GroupRect = Screenx.AdjustPosition(button1GroupRectWide, button1GroupRectNarrow);
		Screenx.ScaleGUIToHeight();
		GUI.matrix *= Matrix4x4x.Translate(button1GroupSlideAmount * inverseAnimationValue);
		GUI.BeginGroup(button1GroupRect);
		GUI.DrawTexture(armRect, arm1);
		Rect button1Rect = new Rect(buttonAnchor.x, buttonAnchor.y, buttonSize.x, buttonSize.y);
		if (GUI.Button(button1Rect, Localization.Get("New Game")))
		{
			// Switching mode and loading "Game" wait for the outro animation through this
			// delegate.
			StartOutAnimation(delegate() 
				{
					Globals.SetGameMode(Globals.GameMode.Levels);
					Application.LoadLevel("Game");
				}
			);
		
		}
		GUI.EndGroup();
	
		
		
		// Slide in second button.
		Rect button2GroupRect = Screenx.AdjustPosition(button2GroupRectWide, button2GroupRectNarrow);
		Screenx.ScaleGUIToHeight();
		GUI.matrix *= Matrix4x4x.Translate(button2GroupSlideAmount * inverseAnimationValue);
		GUI.BeginGroup(button2GroupRect);
		
		// With no level reached yet, Continue is drawn in a disabled style and its click result is
		// ignored.
		if (Globals.i.playerHighestLevel == 0)
		{
			GUI.DrawTexture(armRect, arm2Disabled);
			Rect button2Rect = new Rect(buttonAnchor.x, buttonAnchor.y, buttonSize.x, buttonSize.y);
			GUI.Button(button2Rect, Localization.Get("Continue"), "disabledbutton");
		}
		else
		{	
			GUI.DrawTexture(armRect, arm2);
			Rect button2Rect = new Rect(buttonAnchor.x, buttonAnchor.y, buttonSize.x, buttonSize.y);
			if (GUI.Button(button2Rect, Localization.Get("Continue")))
			{
				StartOutAnimation(delegate() 
					{
						// Continue starts the level mode at the highest level the player has
						// reached.
						Globals.SetGameMode(Globals.GameMode.Levels, Globals.i.playerHighestLevel);
						Application.LoadLevel("Game");
					}
				);
			}
		}
		
		
		GUI.EndGroup();
		
		
		// Slide in back button
		Rect button3GroupRect = Screenx.AdjustPosition(button3GroupRectWide, button3GroupRectNarrow);
		Screenx.ScaleGUIToHeight();
		GUI.matrix *= Matrix4x4x.Translate(button3GroupSlideAmount * inverseAnimationValue);
		GUI.BeginGroup(button3GroupRect);
		
		if (GUI.Button(backButtonRect, Localization.Get("Back"), "backbutton"))
		{
			// Before the outro, the slide target is taken from the title prefab; the new title
			// screen is then given this screen's platform group, so the two hand the platform
			// over.
			platformGroupSlide = titleScreenManagerPrefab.platformGroup;
			StartOutAnimation(delegate() 
				{
					PlatformScreenManager titleScreen = (PlatformScreenManager) Instantiate(titleScreenManagerPrefab);
					titleScreen.platformGroupSlide = platformGroup;
				}	
			);
		}
		
		GUI.EndGroup();
	}
}
