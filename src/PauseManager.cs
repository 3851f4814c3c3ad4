/*
 * Pauses the game by setting Time.timeScale to 0 and restores the saved scale on unpause. The P
 * key toggles the pause and records it as manual, and OnGUI draws the paused box only for a manual
 * pause, so a pause set only through the paused property, as SpinAroundMode does, shows no box.
 */
using UnityEngine;

public class PauseManager : MonoBehaviour
{
    private static PauseManager s_Instance;
    
    private float oldTimescale;
    private bool manualPause = false;
    
    public static PauseManager instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(PauseManager)) as PauseManager;
                
                if (s_Instance == null) {
                    Debug.Log("Error: There needs to be exactly one PauseManager in the scene.");
                }
            }
            
            return s_Instance;
        }
    }
    
    /// <summary>
    /// Paused is read back from timeScale itself, so any code that sets timeScale to 0 also counts
    /// as paused here.
    /// </summary>
    public bool paused {
        get {
            return Time.timeScale == 0.0f;
        }
        set {
            if (value) {
                // The game is being paused
                oldTimescale = Time.timeScale;
                Time.timeScale = 0.0f;
            } else {
                // The game is being unpaused
                Time.timeScale = oldTimescale;
            }
        }
    }
    
    /// <summary>
    /// Seeds oldTimescale with the current scale so that an unpause with no earlier pause restores
    /// that scale.
    /// </summary>
    private void OnStart () {
        oldTimescale = Time.timeScale;
    }
    
    private void Update() {
        if (Input.GetKeyDown ("p")) {
            paused = !paused;
            manualPause = paused;
        }
    }
    
        public GUISkin skin;

	Rect textBox;
	Rect groupRect;
	void OnGUI () {
		
		GUI.skin = skin;
        Screenx.ScaleGUIToHeight();
        
		// The copy g is recentred each frame, so groupRect keeps its stored x.
		Rect g = groupRect;
		g.x = Screenx.CenterOrientation(groupRect);
        
        // Manual pause over-rides the "Spin Around" mode pause
		if (paused && manualPause) {
			GUI.BeginGroup(g, "", "box");
			
			// Instructions to continue
			GUI.Label(textBox, "Paused\n(Press \"P\" to Resume)", "tutorialtext");
			
			GUI.EndGroup();
		}
		
	}
}
