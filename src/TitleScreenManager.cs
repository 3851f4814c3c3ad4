/*
 * Title menu. It draws a fullscreen toggle, the platform with a character preview and a pulsing
 * switch button, and two mode groups: Level Play and Survival Mode, with Survival locked until
 * Globals.unlockedSurvivalMode. The character choice is kept in Globals and applied by enabling
 * one model and disabling the other. Picking a mode sets platformGroupSlide where needed, plays
 * the base out animation and then instantiates the matching screen prefab, passing it this
 * platform's rect.
 */
using UnityEngine;

public class TitleScreenManager : PlatformScreenManager
{	
	static private TitleScreenManager s_Instance;
	public GUISkin skin;
	/// <summary>
	/// Fixed layouts for wide and narrow screens, chosen by Screenx.AdjustPosition.
	/// </summary>
	Rect characterButtonGroupWide = new Rect(437,282f,140.15f,216.7f);
	Rect characterButtonGroupNarrow = new Rect(291.3f,225.5f,140.15f,216.7f);
	Rect characterButtonLeft = new Rect(0.8f,43.6f,69.1f,130f);
	Rect characterButtonRight = new Rect(70.9f,43.6f,69.1f,130f);
	public Rect switchCharacterRect;
	public Texture buttonRightPulse;
	public Texture buttonLeftPulse;
	public PlatformScreenManager levelScreenManagerPrefab;
	public PlatformScreenManager survivalScreenManagerPrefab;
	public Rect button1GroupRectWide;
	public Rect button1GroupRectNarrow;
	public Vector3 button1GroupSlideAmount;
	public Rect button2GroupRectWide;
	public Rect button2GroupRectNarrow;
	public Vector3 button2GroupSlideAmount;
	public Rect button3GroupRectWide;
	public Rect button3GroupRectNarrow;	
	public Vector3 button3GroupSlideAmount;
	public Texture preview;
	public Rect previewRect;
	public Texture arm1;
	public Texture arm2;
	public Texture arm2Disabled;
	public Texture arm3;
	public Rect armRect;
	public Texture lockOn;
	public Texture trophyOn;
	public Texture lockOff;
	public Texture trophyOff;
	public Rect iconRect;
	public Vector2 buttonAnchor;
	public Vector2 buttonSize;
	
	public string fullScreenStatus;	
	/// <summary>
	/// Mirrors Globals.character. It is read in Start and flipped by SwitchModel.
	/// </summary>
	public bool useMarvin = false;
	
	public Rect fullScreenWide;
	public Rect fullScreenNarrow;
	public Vector3 fullscreenSlideAmount;

	public static TitleScreenManager instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = Object.FindObjectOfType(typeof(TitleScreenManager)) as TitleScreenManager;
				if(s_Instance == null)
					Debug.Log("Error: There needs to be exactly one TitleScreenManager in the scene.");
			}
			return s_Instance;
		}
	}

	public void Start()
	{
		base.Start();
		// Resets time scale so the menu animation runs even if a previous scene left time paused
		// or slowed.
		Time.timeScale = 1;
	    //Set Screen Size
		Screenx.baseWidth = 1024;
		Screenx.baseHeight = 558;
		
		// Restores the last chosen character, then shows the matching model.
		useMarvin = Globals.character == Globals.CharacterModel.Marvin;
		SetModel();
	}

	/// <summary>
	/// Reruns Start after a scene load, which replays the in sound, restarts the slide and
	/// reapplies the model.
	/// </summary>
	public void OnLevelWasLoaded()
	{
		Start();
	}	
	
	/// <summary>
	/// Clears the cached instance so a later instance lookup searches the scene again.
	/// </summary>
	public void OnApplicationQuit()
	{
		s_Instance = null;
	}
	
	void OnGUI()
	{	
		GUI.skin = skin;
		
		Screenx.ScaleGUIToHeight();
				
		float animationValue = GetAnimationValue();
		
		// Hermite is for the buttons slide in
		float hermiteValue = Mathfx.Hermite(1f,0f,animationValue);

		/////////////////////////////////////////
		//Draw Full Screen
		if(!Screen.fullScreen)
			fullScreenStatus = Localization.Get("Turn Fullscreen On");
		else
			fullScreenStatus = Localization.Get("Turn Fullscreen Off");
		// Slides the fullscreen button by its own offset, scaled by hermiteValue.
		GUI.matrix *= Matrix4x4x.Translate(fullscreenSlideAmount*hermiteValue);
		Rect fullScreenRect = Screenx.AdjustPosition(fullScreenWide, fullScreenNarrow);
		// Full Screen Button
		if (GUI.Button(fullScreenRect,fullScreenStatus,"fullscreenbutton"))
		{
			Screen.fullScreen = !Screen.fullScreen;
			UIClick.Play();
		}
		
		// Scaling is applied again before the platform so the fullscreen translate does not carry
		// into it.
		Screenx.ScaleGUIToHeight();

		/////////////////////////////////////////
		//Platform Group
		Rect platformGroup = GetPlatformRect(animationValue);
		
		GUI.BeginGroup(platformGroup);

		//Platform
		GUI.DrawTexture(platformRect, platform);
		
		//Better Light on the Platform
		GUI.color = new Vector4(1f,1f,1f,animationValue);
		GUI.DrawTexture(platformLightSmallBackRect, platformLightSmallBack);

		//Draw the Preview Icon
		GUI.DrawTexture(previewRect, preview);
		
		//Set alpha back to 1 else all alpha gui textures will shine through the platform group icons
		GUI.color = Color.white;
		
		/////////////////////////////////////////
		//Switch Character Button
		
		//Switch Model button
		if (GUI.Button(switchCharacterRect, Localization.Get("Switch Character"),"switch"))
		{
			SwitchModel();
			UIClick.Play();
		}
		// The alpha cycles 0→0.3→0 every two seconds. For example, at 1.5 s the input is 0.45,
		// giving 0.15.
		float pingpong = Mathf.PingPong(Time.time * 0.3f, 0.3f);
		GUI.color = new Vector4(1f,1f,1f,pingpong);
		GUI.DrawTexture(switchCharacterRect, buttonRightPulse);

		//Set alpha back to 1 else all alpha gui textures will shine through the platform group icons
		GUI.color = Color.white;

		
		//Better Light on the Platform
		GUI.DrawTexture(platformLightSmallFrontRect, platformLightSmallFront);

		GUI.EndGroup();
		
		/////////////////////////////////////////
		//Character Button Group
		Rect characterButtonGroupRect = Screenx.AdjustPosition(characterButtonGroupWide, characterButtonGroupNarrow);
		
		// The group draws nothing, but the colour set inside it is never reset. The arms, buttons
		// and icons below therefore fade with the progress.
		GUI.BeginGroup(characterButtonGroupRect);

		//Disabled
		GUI.color = new Vector4(1f,1f,1f,animationValue);
		GUI.EndGroup();
				
		/////////////////////////////////////////
		//Rect 1
		Rect b1GroupRect = Screenx.AdjustPosition(button1GroupRectWide, button1GroupRectNarrow);	
	
		Screenx.ScaleGUIToHeight();
		GUI.matrix *= Matrix4x4x.Translate(button1GroupSlideAmount*hermiteValue);
		
		//Button Group
		GUI.BeginGroup(b1GroupRect);
		
		GUI.DrawTexture(armRect, arm1);
		
		Rect menuButtonRect = new Rect(buttonAnchor.x, buttonAnchor.y, buttonSize.x, buttonSize.y);
		// Play 
		if (GUI.Button(menuButtonRect, Localization.Get("Level Play")))
		{
			// The level screen prefab's resting rect becomes the out-slide target before the
			// animation starts.
			platformGroupSlide = levelScreenManagerPrefab.platformGroup;
			StartOutAnimation(LoadLevelMode);
		}
		
		// The trophy shows whether level mode has been beaten.
		Texture icon;
		// Level Mode is unlocked by default
		if(Globals.beatLevelMode)
			icon = trophyOn;
		else
			icon = trophyOff;
		
		GUI.DrawTexture(iconRect, icon);
		
		GUI.EndGroup();	
				
		/////////////////////////////////////////
		//Rect 2
		Rect b2GroupRect = Screenx.AdjustPosition(button2GroupRectWide, button2GroupRectNarrow);	
	
		Screenx.ScaleGUIToHeight();
		GUI.matrix *= Matrix4x4x.Translate(button2GroupSlideAmount*hermiteValue);
		
		//Button Group
		GUI.BeginGroup(b2GroupRect);
		
		//////////////////////////////////////
		//Survival Mode Enabled. 
		if(Globals.unlockedSurvivalMode)
		{
			GUI.DrawTexture(armRect, arm2);
			
			Rect medMenuButtonRect = new Rect(buttonAnchor.x, buttonAnchor.y, buttonSize.x, buttonSize.y);
			// Survivor
			if (GUI.Button(medMenuButtonRect, Localization.Get("Survival Mode")))
			{
				Globals.SetGameMode(Globals.GameMode.Survival);
				
				// Proceed to game
				if(Globals.unlockedSurvivalMode)
				{
					StartOutAnimation(LoadSurvivalMode);
				}
			}
		}
		//Survival Mode Locked.
		else
		{
			// Survival mode is disabled. Draw pretty disabled button.
			GUI.DrawTexture(armRect, arm2Disabled);
			
			//Disable this button
			Rect medMenuButtonRect1 = new Rect(buttonAnchor.x, buttonAnchor.y, buttonSize.x, buttonSize.y);
			// The return value is ignored, so a click here does nothing.
			GUI.Button(medMenuButtonRect1, "", "disabledbutton");
				
			GUI.DrawTexture(iconRect, lockOff);
			
			//Unlock tip box
			Rect medMenuButtonRect2 = new Rect(buttonAnchor.x, buttonAnchor.y, buttonSize.x, buttonSize.y);
			GUI.Button(medMenuButtonRect2, Localization.Get("Defeat Level 10 to Unlock"), "unlocktip");
			
			//Unlock Survival Mode - Defeat Level 10 to unlock Survival Mode
			Rect medMenuButtonRect3 = new Rect(buttonAnchor.x, buttonAnchor.y, buttonSize.x, buttonSize.y);
			GUI.Button(medMenuButtonRect3, Localization.Get("Survival Mode"), "unlockdefault");
		}
		
		// Survival Lock Icon
		if(!Globals.unlockedSurvivalMode)
			GUI.DrawTexture(iconRect, lockOff);
		else
			GUI.DrawTexture(iconRect, lockOn);
		
		GUI.EndGroup();	
	}
	
	/// <summary>
	/// Called from the switch button. It flips the choice and applies it at once.
	/// </summary>
	public void SwitchModel()
	{
		useMarvin = !useMarvin;
		SetModel();
	}
	
	/// <summary>
	/// Exactly one of the two models is active. The choice is written back to Globals so the next
	/// Start restores it.
	/// </summary>
	public void SetModel()
	{
		ModelHolder.i.marvinModel.SetActiveRecursively(useMarvin);
		ModelHolder.i.daffyModel.SetActiveRecursively(!useMarvin);
		
		if(useMarvin)
			Globals.character = Globals.CharacterModel.Marvin;
		else
			Globals.character = Globals.CharacterModel.Daffy;

	}
	
	/// <summary>
	/// Runs after the out slide. The new level screen starts sliding from this platform's rect.
	/// </summary>
	void LoadLevelMode()
	{
		PlatformScreenManager obj = (PlatformScreenManager)Instantiate(levelScreenManagerPrefab);
		obj.platformGroupSlide = platformGroup;
	}
	
	/// <summary>
	/// Same hand-off as LoadLevelMode, but for the survival screen.
	/// </summary>
	void LoadSurvivalMode()
	{
		PlatformScreenManager obj = (PlatformScreenManager)Instantiate(survivalScreenManagerPrefab);
		obj.platformGroupSlide = platformGroup;
	}
}
