/*
 * Draws the in-play heads-up display on each GUI pass: a health frame with a character portrait
 * and a cropped health bar, a centred progress bar labelled with the level name, and a score box.
 * Values are pulled fresh from GameManager and Globals on every call. Nothing is drawn while the
 * winning or level-complete sequences play. gotHit starts a full-screen border flash that fades
 * over the next few GUI passes.
 */
using UnityEngine;

public class InGameGUIManager : MonoBehaviour {
	
	private static InGameGUIManager s_Instance = null;
	
	public GUISkin skin;
	
	public Texture healthBarFrame;
	private Rect healthBarFrameRect;
	//Adjusts size of health bar as needed. Should generally be the exact same as healthBarRect
	private Rect healthBarCutoff;
	private Rect healthBarText;
	
	
	public Texture daffyPict;
	public Texture daffyAlert1Pict;
	public Texture daffyAlert2Pict;
	public Texture marvinPict;
	public Texture marvinAlert1Pict;
	public Texture marvinAlert2Pict;
	private Rect characterPictRect;
	
	public Texture healthBar;
	private Rect healthBarRect;
	
	public Texture progressBarFrame;
	private Rect progressBarFrameRect;
	
	public Texture progressBar;
	private Rect progressBarRect;
	//Adjusts size of progress bar as needed. Should generally be the exact same as progressBarRect
	private Rect progressBarCutoff;
	private Rect progressTextRect;
	
	public Texture scoreFrame;
	private Rect scoreFrameRect;
	public Rect scoreRect;
	
	public float progress = 0.0f;
	public string progressString = "";
	
	public float health = 0.0f; //0-1
	public string score = "";
	
	public Texture playerHitScreenBorder;
	/// <summary>
	/// Current opacity of the hit border; gotHit sets it, and each GUI pass that draws the border
	/// multiplies it by hitAlphaDecay.
	/// </summary>
	private float hitAlpha = 0.0f;
	private float hitAlphaDecay = 0.1f;
	/// <summary>
	/// Accumulates time only while health is at or below the alert level, and drives the pulse of
	/// the second alert picture.
	/// </summary>
	private float timer = 0.0f;

	public static InGameGUIManager instance {
		
		get{
			
			if(s_Instance == null){
				s_Instance = FindObjectOfType(typeof(InGameGUIManager)) as InGameGUIManager;
				if(s_Instance == null){
					Debug.Log("Error: There needs to be exactly one InGameGUIManager in the scene.");
				}
			} 				
			return s_Instance;
		}
	}
	
	public void Start(){
		Screenx.baseWidth = 1376;
		Screenx.baseHeight = 750;
		// Copies the bar rect into the text and cutoff rects before zeroing its own position, so
		// the cutoff group keeps the placement while the bar texture draws at the group's origin;
		// zeroing first would put the copies at 0,0 too.
		progressTextRect = progressBarRect;
		progressBarCutoff = progressBarRect;
		progressBarRect.y = 0;
		progressBarRect.x = 0;
		
		healthBarCutoff = healthBarRect;
		healthBarText = healthBarRect;
		healthBarRect.y = 0;
		healthBarRect.x = 0;
	}
	
	public void gotHit(){
		// Starts above 1 so the border lasts longer: with decay 0.1 it draws at 1.5, then 0.15,
		// then 0.015, and stops once the value falls to 0.0015. OnGUI runs for several events per
		// frame, so the fade counts GUI passes, not frames.
		hitAlpha = 1.5f;
	}
	
	
	void OnGUI(){
		
		//Don't show when playing level complete stuff
		if(Globals.playingWinning || LevelCompleteScreen.playingLevelCompleteStuff){
			return;
		}
		
		Texture charPict;
		Texture alert1;
		Texture alert2;
		
		if(Globals.character == Globals.CharacterModel.Daffy){
			charPict = daffyPict;
			alert1 = daffyAlert1Pict;
			alert2 = daffyAlert2Pict;
		}else{
			charPict = marvinPict;
			alert1 = marvinAlert1Pict;
			alert2 = marvinAlert2Pict;
		}
		
		progress = GameManager.instance.LevelCompletionPercent();
		health = GameManager.instance.GetHPPercent();
		score = Localization.Get("Score") + ": " + Globals.score;
		
		
		
		progressString = GameManager.LocalizedLevelName();
		
		GUI.skin = skin;
		
		
		// Drawn before the scaling call and sized with the raw Screen.width and Screen.height.
		if (hitAlpha > 0.01f){
			GUI.color = new Color(1.0f, 1.0f, 1.0f, hitAlpha);
			hitAlpha *= hitAlphaDecay;
			Rect backgroundRect = new Rect(0, 0, Screen.width, Screen.height);
			GUI.DrawTexture(backgroundRect, playerHitScreenBorder);	
		}
		
		// Resets the tint so the fade alpha does not carry over into the HUD.
		GUI.color = Color.white;
		
		//Scale to height
		Screenx.ScaleGUIToHeight();
		
		//Health Frame
		GUI.BeginGroup(healthBarFrameRect, healthBarFrame);
		
		//Health Bar
		const float alertHealth = 0.25f;
		// The test includes the limit, so at a health of exactly 0.25 the alert picture already
		// replaces the normal portrait.
		if (health <= alertHealth){
			GUI.DrawTexture(characterPictRect, alert1);			
		}else{
			GUI.DrawTexture(characterPictRect, charPict);			
		}

		if (health <= alertHealth){
			timer += Time.deltaTime;
			// PingPong makes the overlaid alert picture's alpha rise from 0 to 0.75 and back, so
			// the portrait pulses; the timer is not reset when health recovers.
			GUI.color = new Color(1.0f, 1.0f, 1.0f, Mathf.PingPong(timer, 0.75f));
			GUI.DrawTexture(characterPictRect, alert2);
		}
		
		GUI.color = Color.white;
		
		// The cutoff group narrows in proportion to health while the bar texture keeps its full
		// width, so the bar is cropped rather than squashed. For example, width 200 and health 0.4
		// show 80 units.
		healthBarCutoff.width = healthBarRect.width * health;
		
		GUI.BeginGroup(healthBarCutoff);
		GUI.DrawTexture(healthBarRect, healthBar);
		GUI.EndGroup();
		
		// Shadow copy one unit down and right, drawn first so the main label lands on top.
		Rect healthBarTextShadow = new Rect(healthBarText.x+1, healthBarText.y+1, healthBarText.width, healthBarText.height); 
		GUI.Label(healthBarTextShadow, "Health" , "healthshadow");
		GUI.Label(healthBarText, "Health" , "health");
		
		GUI.EndGroup();
		
		//Progress Frame
		Rect newProgressBarFrameRect = progressBarFrameRect;
		// Only x is recomputed through Screenx; y and size come from the stored frame rect.
		newProgressBarFrameRect.x = Screenx.CenterOrientation(progressBarFrameRect);
		GUI.BeginGroup(newProgressBarFrameRect, progressBarFrame);
		
		//Progress Bar
		progressBarCutoff.width = progressBarRect.width * progress;
		
		GUI.BeginGroup(progressBarCutoff);
		GUI.DrawTexture(progressBarRect, progressBar);		
		GUI.EndGroup();
		
		Rect progressTextShadowRect = new Rect(progressTextRect.x+1, progressTextRect.y+1, progressTextRect.width, progressTextRect.height);
		GUI.Label(progressTextShadowRect, progressString, "labelshadow");
		GUI.Label(progressTextRect, progressString);
		
		GUI.EndGroup();
		
		//Score Frame
		Rect newScoreFrameRect = scoreFrameRect;
		newScoreFrameRect.x = Screenx.LeftOrientation(scoreFrameRect);
		GUI.BeginGroup(newScoreFrameRect, scoreFrame);
		GUI.Label(scoreRect, score);
		GUI.EndGroup();
		
	}
}
