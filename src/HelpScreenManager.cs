/*
 * Draws a two-page help overlay with the immediate-mode GUI. The first page shows a story blurb
 * and the three control keys, and the second shows three weapons and three powerups, each with an
 * icon, a title and a one-line caption. Every layout value comes from public fields, and rows and
 * columns are derived from an anchor, a size and a spacing. An invisible button over the whole
 * base area flips isOnScreen1 between the pages. The isFromTitles flag picks the navigation
 * buttons, which either load the "Titles" scene or hand control back to the HelpManager object.
 */
using UnityEngine;

public class HelpScreenManager : MonoBehaviour {
	
	/// <summary>
	/// Cached by the instance getter after the first successful scene search.
	/// </summary>
	private static HelpScreenManager s_Instance = null;
	
	public GUISkin skin;
	public GUISkin titleSkin;
	
	public AudioCrumb UIClick;
	
	public Vector2 buttonSize;
	public Vector2 buttonAnchor;
	public float buttonSpacing;
	
	public Rect windowRectNarrow;
	public Rect windowRectWide;
	
	public Rect screen1Window1;
	public Rect screen1Window2;
	public Rect screen1Window3;
	
	public Rect storyTextRect;
	
	public Texture arrowKeys;
	public Rect arrowKeysRect;
	public Texture spaceBar;
	public Rect spaceBarRect;
	public Texture shiftKey;
	public Rect shiftKeyRect;
	
	public Vector2 keyCaptionSize;
	public Vector2 keyCaptionAnchor;
	
	public Vector2 keyCaptionSmallSize;
	public Vector2 keyCaptionSmallAnchor;
	
	public Rect screen2Window1;
	public Rect screen2Window2;
	
	public Rect weaponText;
	public Texture scatterGun;
	public Rect scatterGunRect;
	public Texture shrinkRay;
	public Rect shrinkRayRect;
	public Texture punchGun;
	public Rect punchGunRect;
	public Vector2 gunTitleSize;
	public Vector2 gunTitleAnchor;
	public float gunTitleSpacing;
	public Vector2 gunInfoSize;
	public Vector2 gunInfoAnchor;
	public float gunInfoSpacing;
	
	public Texture heart;
	public Rect heartRect;
	public Texture atomicMode;
	public Rect atomicModeRect;
	public Texture bomb;
	public Rect bombRect;
	public Vector2 powerupTitleSize;
	public Vector2 powerupTitleAnchor;
	public float powerupTitleSpacing;
	public Vector2 powerupInfoSize;
	public Vector2 powerupInfoAnchor;
	public float powerupInfoSpacing;

	/// <summary>
	/// Finds the component lazily on first use and reuses it afterwards. When none is in the scene
	/// it logs an error and returns null, and the next call searches again because the cache is
	/// still empty.
	/// </summary>
	public static HelpScreenManager instance {
		
		get{
			
			if(s_Instance == null){
				s_Instance = FindObjectOfType(typeof(HelpScreenManager)) as HelpScreenManager;
				if(s_Instance == null){
					Debug.Log("Error: There needs to be exactly one HelpScreenManager in the scene.");
				}
			} 				
			return s_Instance;
		}
	}

	// Use this for initialization
	void Start () {
		// Sets the shared Screenx base resolution that the scaling call and the overlay button
		// size in OnGUI use. Another manager in this program writes different values here, so the
		// base is whichever Start ran last.
		Screenx.baseWidth = 1024;
		Screenx.baseHeight = 558;
	}
	
	/// <summary>
	/// True shows the story and controls page, false the weapons and powerups page; the overlay
	/// button toggles it.
	/// </summary>
	public bool isOnScreen1 = true;
	/// <summary>
	/// When true, only an Exit button is shown; otherwise Main Menu and Resume are shown, for help
	/// opened during play.
	/// </summary>
	public bool isFromTitles = false;
	
	void OnGUI(){
		
		// Named constant for the page test below; comparing against it is equivalent to testing
		// isOnScreen1 directly.
		const bool SCREEN1 = true;
		
		GUI.skin = skin;
		
		Screenx.ScaleGUIToHeight();
		
		//Window 1:
		Rect windowRectSwitch = Screenx.AdjustPosition(windowRectWide, windowRectNarrow);
		// Every rect drawn until the matching EndGroup is relative to this group's top-left
		// corner, so the inspector rects are offsets within the window.
		GUI.BeginGroup(windowRectSwitch);
		
		if (isFromTitles) {
			// Exit takes the second button slot, one button width plus the spacing right of the
			// anchor, the same slot Resume uses. For example, anchor x 20, width 150 and spacing
			// 10 give x 180.
			Rect exitButton = new Rect(buttonAnchor.x + buttonSize.x + buttonSpacing, buttonAnchor.y, buttonSize.x, buttonSize.y );
			if (GUI.Button(exitButton, Localization.Get("Exit"))){
				Application.LoadLevel("Titles");
			}
		} else {
			Rect resumeButton = new Rect(buttonAnchor.x + buttonSize.x + buttonSpacing, buttonAnchor.y, buttonSize.x, buttonSize.y );
			if (GUI.Button(resumeButton, Localization.Get("Resume"))){
				UIClick.Play();
				// Looks the HelpManager up by object name on each Resume click, so an object with
				// exactly that name must exist in the scene.
				GameObject helpManagerObject = GameObject.Find("HelpManager");
				var helpManager = (HelpManager) helpManagerObject.GetComponent(typeof(HelpManager));
				helpManager.LeaveHelpToGame();
			}
			Rect mainMenuButton = new Rect(buttonAnchor.x, buttonAnchor.y, buttonSize.x, buttonSize.y);
			if (GUI.Button(mainMenuButton, Localization.Get("Main Menu"))){
				Application.LoadLevel("Titles");
			}
		}
		if(isOnScreen1==SCREEN1){
			
			//story text will go in Window 1
			GUI.BeginGroup(screen1Window1, Localization.Get("Story"), "box");
			GUI.Label(storyTextRect, Localization.Get("Marvin's robots are malfunctioning! Stop them from taking over the space station!"));
			GUI.EndGroup();
			
			//control instructions will go in Window 2		
			GUI.BeginGroup(screen1Window2, Localization.Get("Controls"), "box");
			GUI.DrawTexture(arrowKeysRect, arrowKeys);
			GUI.DrawTexture(spaceBarRect, spaceBar);
			GUI.DrawTexture(shiftKeyRect, shiftKey);
			// The three captions sit side by side, each shifted right by one caption width with no
			// gap. With anchor x 30 and width 200 they start at 30, 230 and 430, and the icon
			// rects must be lined up with these columns by hand.
			Rect arrowKeysCaption = new Rect(keyCaptionAnchor.x, keyCaptionAnchor.y, keyCaptionSize.x, keyCaptionSize.y);
			GUI.Label(arrowKeysCaption, Localization.Get("Arrow Keys"));
			Rect spaceBarCaption = new Rect(keyCaptionAnchor.x + keyCaptionSize.x, keyCaptionAnchor.y, keyCaptionSize.x, keyCaptionSize.y);
			GUI.Label(spaceBarCaption, Localization.Get("Space Bar"));
			Rect shiftKeyCaption = new Rect(keyCaptionAnchor.x + keyCaptionSize.x*2, keyCaptionAnchor.y, keyCaptionSize.x, keyCaptionSize.y);
			GUI.Label(shiftKeyCaption, Localization.Get("Shift Key"));
			
			// The second caption row uses its own anchor and size but the same three-column
			// pattern.
			Rect arrowKeysInfo = new Rect(keyCaptionSmallAnchor.x, keyCaptionSmallAnchor.y, keyCaptionSmallSize.x, keyCaptionSmallSize.y);
			GUI.Label(arrowKeysInfo, Localization.Get("Movement"), "captiontext");
			Rect spaceBarInfo = new Rect(keyCaptionSmallAnchor.x + keyCaptionSmallSize.x, keyCaptionSmallAnchor.y, keyCaptionSmallSize.x, keyCaptionSmallSize.y);
			GUI.Label(spaceBarInfo, Localization.Get("Fire Weapon"), "captiontext");
			Rect shiftKeyInfo = new Rect(keyCaptionSmallAnchor.x + keyCaptionSmallSize.x*2, keyCaptionSmallAnchor.y, keyCaptionSmallSize.x, keyCaptionSmallSize.y);
			GUI.Label(shiftKeyInfo, Localization.Get("Jump/Tumble Modifier"), "captiontext");
			
			GUI.EndGroup();
			
			// Empty titled box that only shows the hint text; the page flip itself comes from the
			// overlay button.
			GUI.BeginGroup(screen1Window3, Localization.Get("Click for More..."), "box");
			GUI.EndGroup();
			
		}
		
		else{
			
			GUI.BeginGroup(screen2Window1, Localization.Get("Weapons"), "box");
			
			GUI.Label(weaponText, Localization.Get("All Weapons Have An Upgraded Version"), "captiontext");
			
			GUI.DrawTexture(scatterGunRect, scatterGun);
			GUI.DrawTexture(shrinkRayRect, shrinkRay);
			GUI.DrawTexture(punchGunRect, punchGun);
			
			Rect scatterGunTitle = new Rect(gunTitleAnchor.x, gunTitleAnchor.y, gunTitleSize.x, gunTitleSize.y);
			GUI.Label(scatterGunTitle, Localization.Get("Scatter Gun"), "guntitle");
			// Rows stack downward at anchor.y plus n times (height plus spacing). With anchor y
			// 40, height 30 and spacing 10, the three titles land at 40, 80 and 120.
			Rect shrinkRayTitle = new Rect(gunTitleAnchor.x, gunTitleAnchor.y+((gunTitleSize.y+gunTitleSpacing)), gunTitleSize.x, gunTitleSize.y);
			GUI.Label(shrinkRayTitle, Localization.Get("Shrink-Ray"), "guntitle");
			Rect punchGunTitle = new Rect(gunTitleAnchor.x, gunTitleAnchor.y+(2*(gunTitleSize.y+gunTitleSpacing)), gunTitleSize.x, gunTitleSize.y);
			GUI.Label(punchGunTitle, Localization.Get("Punch Gun"), "guntitle");
			
			Rect scatterGunInfo = new Rect(gunInfoAnchor.x, gunInfoAnchor.y, gunInfoSize.x, gunInfoSize.y);
			GUI.Label(scatterGunInfo, Localization.Get("Fires Multiple Shots"), "guninfo");
			// Info rows stack the same way with their own anchor, size and spacing, so they can be
			// offset from the titles.
			Rect shrinkRayInfo = new Rect(gunInfoAnchor.x, gunInfoAnchor.y+((gunInfoSize.y+gunInfoSpacing)), gunInfoSize.x, gunInfoSize.y);
			GUI.Label(shrinkRayInfo, Localization.Get("Atomizes the Robots By Shrinking"), "guninfo");
			Rect punchGunInfo = new Rect(gunInfoAnchor.x, gunInfoAnchor.y+(2*(gunInfoSize.y+gunInfoSpacing)), gunInfoSize.x, gunInfoSize.y);
			GUI.Label(punchGunInfo, Localization.Get("Giant Pneumatic Boxing Glove"), "guninfo");
			
			GUI.EndGroup();
			
			
			GUI.BeginGroup(screen2Window2, "Powerups", "box");
			
			GUI.DrawTexture(heartRect, heart);
			GUI.DrawTexture(atomicModeRect, atomicMode);
			GUI.DrawTexture(bombRect, bomb);
			
			Rect heartTitle = new Rect(powerupTitleAnchor.x, powerupTitleAnchor.y, powerupTitleSize.x, powerupTitleSize.y);
			GUI.Label(heartTitle, Localization.Get("Health Recharge"));
			Rect atomicModeTitle = new Rect(powerupTitleAnchor.x, powerupTitleAnchor.y+((powerupTitleSize.y+powerupTitleSpacing)), powerupTitleSize.x, powerupTitleSize.y);
			GUI.Label(atomicModeTitle, Localization.Get("Atomic Mode"));
			Rect bombTitle = new Rect(powerupTitleAnchor.x, powerupTitleAnchor.y+(2*(powerupTitleSize.y+powerupTitleSpacing)), powerupTitleSize.x, powerupTitleSize.y);
			GUI.Label(bombTitle, Localization.Get("Ultra Bomb"));

			Rect heartInfo = new Rect(powerupInfoAnchor.x, powerupInfoAnchor.y, powerupInfoSize.x, powerupInfoSize.y);
			GUI.Label(heartInfo, Localization.Get("Heal From Robot Attacks"), "captiontext");
			Rect atomicModeInfo = new Rect(powerupInfoAnchor.x, powerupInfoAnchor.y+((powerupInfoSize.y+powerupInfoSpacing)), powerupInfoSize.x, powerupInfoSize.y);
			GUI.Label(atomicModeInfo, Localization.Get("Slow Down Time"), "captiontext");
			// Same third-row step as the other columns, written as (height plus spacing) times 2.
			Rect bombInfo = new Rect(powerupInfoAnchor.x, powerupInfoAnchor.y+(((powerupInfoSize.y+powerupInfoSpacing)*2)), powerupInfoSize.x, powerupInfoSize.y);
			GUI.Label(bombInfo, Localization.Get("Destroy All Robots At Once"), "captiontext");
			
			GUI.EndGroup();
		}
		
		// Closes the outer window group; each inner BeginGroup above is matched by its own
		// EndGroup before this one.
		GUI.EndGroup();
		
		//the Click Anywhere to Continue button
		Rect overlayButton = new Rect(0, 0, Screenx.baseWidth, Screenx.baseHeight);
		if (GUI.Button(overlayButton, "", "invisiblebutton")){
			// Each click flips the page, so repeated clicks alternate between the two pages.
			isOnScreen1 = !isOnScreen1;
			UIClick.Play();
		}
			
	}
}
