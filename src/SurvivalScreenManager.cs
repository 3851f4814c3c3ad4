/*
 * Survival difficulty menu. It draws the sliding platform with a fading title and four button
 * groups: Easy, Medium, Hard and Back. Each group slides by its own offset, scaled by the eased
 * progress from the base class. A click starts the out animation. The chosen callback then sets
 * the difficulty and loads the Game scene, or instantiates the title screen and hands it this
 * platform's position.
 */
using UnityEngine;

/// <summary>
/// OnGUI also runs in the editor, so the layout is visible without entering play mode.
/// </summary>
[ExecuteInEditMode()]
public class SurvivalScreenManager : PlatformScreenManager
{	
	/// <summary>
	/// Cached on the first access to instance. The lookup searches the scene only while it is still
	/// null.
	/// </summary>
	static private SurvivalScreenManager s_Instance;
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
	public Rect button4GroupRectWide;
	public Rect button4GroupRectNarrow;
	public Vector3 button4GroupSlideAmount;
	public Texture arm1;
	public Texture arm2;
	public Texture arm3;
	public Rect armRect;
	public Texture icon;
	public Rect iconRect;
	public Vector2 buttonAnchor;
	public Vector2 buttonSize;
	public Rect backButtonRect;

	public static SurvivalScreenManager instance
	{
		get
		{
			if(s_Instance == null)
			{
				s_Instance = Object.FindObjectOfType(typeof(SurvivalScreenManager)) as SurvivalScreenManager;
				if(s_Instance == null)
					Debug.Log("Error: There needs to be exactly one TitleScreenManager in the scene.");
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Hides the base Start, which is not virtual, so it calls base.Start itself to play the in
	/// sound and stamp the clock.
	/// </summary>
	void Start()
	{
		base.Start();
	    //Set Screen Size
		Screenx.baseWidth = 1024;
		// The base resolution the Screenx scaling is measured against.
		Screenx.baseHeight = 558;
	}
		
	void OnGUI()
	{
		GUI.skin = skin;
	 	float animationValue = GetAnimationValue();
		
		// Hermite is for the buttons slide in
		float hermiteValue = Mathfx.Hermite(1f,0f,animationValue);

		/////////////////////////////////////////
		//Draw Platform Group	
		Screenx.ScaleGUIToHeight();
		// Platform position for the current progress. It sits at rest at full progress and moves
		// toward platformGroupSlide otherwise.
		Rect platformGroup = GetPlatformRect(animationValue);
		
		GUI.BeginGroup(platformGroup);

		//Draw Platform
		GUI.DrawTexture(platformRect, platform);

		//Draw the title
		GUI.color = new Vector4(1f,1f,1f,animationValue);
        // The colour alpha above equals the progress, so the title fades with the slide.
        GUI.Box(platformTextRect,Localization.Get("Survival Mode"));
	
		//Draw the Light Beam above the platform
		GUI.DrawTexture(platformLightLargeRect, platformLightLarge);

		//Draw the Preview Icon
		GUI.DrawTexture(iconRect, icon);

		//Set alpha back to 1 else all alpha gui textures will shine through the platform group icons
		GUI.color = Color.white;

		// Colour was reset to white before closing the group, so the buttons below draw opaque.
		GUI.EndGroup();
				
		/////////////////////////////////////////
		//Rect 1
		Rect b1GroupRect = Screenx.AdjustPosition(button1GroupRectWide, button1GroupRectNarrow);	
	
		// Scaling is applied again before each group. The translate is then multiplied onto the
		// current matrix, offsetting this group by button1GroupSlideAmount times hermiteValue.
		Screenx.ScaleGUIToHeight();
		GUI.matrix *= Matrix4x4x.Translate(button1GroupSlideAmount*hermiteValue);
		
		//Button Group
		GUI.BeginGroup(b1GroupRect);		
		
		GUI.DrawTexture(armRect, arm1);	
		
		Rect menuButtonRect = new Rect(buttonAnchor.x, buttonAnchor.y, buttonSize.x, buttonSize.y);
		
		// Easy
		if (GUI.Button(menuButtonRect, Localization.Get("Easy")))
		{
			Debug.Log("Easy Clicked");
			// StartEasy runs only after animationSlideTime, once the out slide has played.
			StartOutAnimation(StartEasy);
		}
		
		GUI.EndGroup();	
		
		/////////////////////////////////////////
		//Rect 2
		Rect b2GroupRect = Screenx.AdjustPosition(button2GroupRectWide, button2GroupRectNarrow);	
	
		Screenx.ScaleGUIToHeight();
		GUI.matrix *= Matrix4x4x.Translate(button2GroupSlideAmount*hermiteValue);
		
		//Button Group
		GUI.BeginGroup(b2GroupRect);
		
		GUI.DrawTexture(armRect, arm2);
		
		Rect medMenuButtonRect = new Rect(buttonAnchor.x, buttonAnchor.y, buttonSize.x, buttonSize.y);
		
		// Medium
		if (GUI.Button(medMenuButtonRect, Localization.Get("Medium")))
		{
			Debug.Log("Medium Clicked");
			StartOutAnimation(StartMedium);
		}	
		
		GUI.EndGroup();
		
		/////////////////////////////////////////
		//Rect 3
		Rect b3GroupRect = Screenx.AdjustPosition(button3GroupRectWide, button3GroupRectNarrow);	
	
		Screenx.ScaleGUIToHeight();
		GUI.matrix *= Matrix4x4x.Translate(button3GroupSlideAmount*hermiteValue);
		
		//Button Group
		GUI.BeginGroup(b3GroupRect);

		GUI.DrawTexture(armRect, arm3);
							
		Rect hardMenuButtonRect = new Rect(buttonAnchor.x, buttonAnchor.y, buttonSize.x, buttonSize.y);
		
		//  Hard
		if (GUI.Button(hardMenuButtonRect, Localization.Get("Hard")))
		{
			Debug.Log("Hard Clicked");
			StartOutAnimation(StartHard);
		}										 								
		
		GUI.EndGroup();	

		/////////////////////////////////////////
		//Rect 4
		Rect b4GroupRect = Screenx.AdjustPosition(button4GroupRectWide, button4GroupRectNarrow);	
	
		Screenx.ScaleGUIToHeight();
		GUI.matrix *= Matrix4x4x.Translate(button4GroupSlideAmount*hermiteValue);
		
		//Button Group
		GUI.BeginGroup(b4GroupRect);	
		
		// Uses the shared anchor but the back button's own width and height. The local shadows the
		// field, hence the this prefix.
		Rect backButtonRect = new Rect(buttonAnchor.x, buttonAnchor.y, this.backButtonRect.width, this.backButtonRect.height); 
		
		// Back
		if (GUI.Button(backButtonRect, Localization.Get("Back"), "backbutton"))
		{
			Debug.Log("Back Clicked");
			// The slide target becomes the title screen's resting rect, so this platform slides
			// out toward where the title platform sits.
			platformGroupSlide = titleScreenManagerPrefab.platformGroup;
			StartOutAnimation(Back);
		}

		GUI.EndGroup();		
	}

	/// <summary>
	/// The difficulty is stored before the scene loads.
	/// </summary>
	void StartEasy()
	{
		Globals.SetSurvivalMode(Globals.Difficulty.Easy);
		Application.LoadLevel("Game");
	}

	void StartMedium()
	{
		Globals.SetSurvivalMode(Globals.Difficulty.Medium);
		Application.LoadLevel("Game");
	}

	void StartHard()
	{
		Globals.SetSurvivalMode(Globals.Difficulty.Hard);
		Application.LoadLevel("Game");
	}

	/// <summary>
	/// The new title screen gets this platform's rect as its slide source, so it slides in from
	/// where this screen's platform was.
	/// </summary>
	void Back()
	{
		PlatformScreenManager obj = (PlatformScreenManager)Instantiate(titleScreenManagerPrefab);
		obj.platformGroupSlide = platformGroup;
	}
}
