/*
 * Draws a help button and a sound toggle with IMGUI and switches between the help screen and the
 * title or in-game UI. On the title screen, help deactivates the logo and title managers; in game,
 * it pauses and deactivates the in-game GUI manager. hide suppresses both buttons until
 * LeaveHelpToGame clears it, which also unpauses and rebuilds the in-game GUI manager from its
 * prefab.
 */
using UnityEngine;

public class HelpManager : MonoBehaviour {
	public GUISkin skin;
	public Rect helpButtonRect;
	public float soundButtonSpacing;
	public GameObject helpManagerPrefab;
	public GameObject inGameGUIManagerPrefab;
	public AudioCrumb UIClick;
	
	bool hide;
	// Is on the title screen?
	public bool onTitle;
	
	GameObject	actualHelpScreen;
	
	void OnGUI()
	{
		if (!hide)
		{
			GUI.skin = skin;
			Screenx.ScaleGUIToHeight();
			
			float helpLeft = Screenx.LeftOrientation (helpButtonRect);
			Rect helpButtonActualRect = new Rect(helpLeft, helpButtonRect.y, helpButtonRect.width, helpButtonRect.height);
			if (GUI.Button(helpButtonActualRect, "", "helpbutton"))
			{
				UIClick.Play();
				if (onTitle)
					EnterHelpScreen();
				else
					EnterHelpFromGame();
			}
			// The mute button sits one button width plus soundButtonSpacing to the left of the
			// help button.
			Rect muteButtonRect = new Rect(helpLeft - helpButtonRect.width - soundButtonSpacing, helpButtonRect.y, helpButtonRect.width, helpButtonRect.height);
			// The toggle writes its state back into the shared Globals.isSoundOff on every GUI
			// pass.
			Globals.isSoundOff = GUI.Toggle(muteButtonRect, Globals.isSoundOff, "", "mutebutton");
		}
		
	}
	
	public void EnterHelpScreen()
	{
		actualHelpScreen = (GameObject)Instantiate(helpManagerPrefab);
		((HelpScreenManager)actualHelpScreen.GetComponent(typeof(HelpScreenManager))).isFromTitles = onTitle;
		GameObject logo = GameObject.Find("LogoManager");
		if (logo)
			logo.active = false;
		GameObject title = GameObject.Find("TitleScreenManager");
		if (title)
			title.active = false;
		hide = true;
		
	}
	
	public void EnterHelpFromGame()
	{
		hide = true;
		PauseManager.instance.paused = true;
		
		GameObject inGameGUIManager = GameObject.Find("In-Game GUI Manager");
		if (inGameGUIManager)
			inGameGUIManager.active = false;
		
		actualHelpScreen = (GameObject)Instantiate(helpManagerPrefab);
		((HelpScreenManager)actualHelpScreen.GetComponent(typeof(HelpScreenManager))).isFromTitles = onTitle;
	}
	
	public void LeaveHelpToGame()
	{
		PauseManager.instance.paused = false;
		Destroy(actualHelpScreen);
		GameObject inGameGUIManager = GameObject.Find("In-Game GUI Manager");
		Destroy(inGameGUIManager);
		inGameGUIManager = (GameObject)Instantiate(inGameGUIManagerPrefab);
		// Instantiate appends "(Clone)" to the name, so it is renamed to keep later Find calls
		// working.
		inGameGUIManager.name = "In-Game GUI Manager";
		GameObject logo = GameObject.Find("LogoManager");
		if (logo)
			logo.active = true;
		GameObject title = GameObject.Find("TitleScreenManager");
		if (title)
			title.active = true;
		
		hide = false;
	}
	
}
