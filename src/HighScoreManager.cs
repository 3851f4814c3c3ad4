using UnityEngine;

/// <summary>
/// Requests a score key for gameIdentifier; the request is started but its result is not read here.
/// </summary>
public class HighScoreManager : MonoBehaviour {
    private static HighScoreManager s_Instance;
	public string gameIdentifier;
	private string getKey;
     
    public static HighScoreManager instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(HighScoreManager)) as HighScoreManager;
                
                if (s_Instance == null) {
                    Debug.Log("Error: There needs to be exactly one HighScoreManager in the scene, but it seems to be missing!");
                }
            }
            
            return s_Instance;
        }
    }
	
	/// <summary>
	/// WWW starts the request without waiting, so the response is not yet available when the log
	/// line runs.
	/// </summary>
	public void getGetKey() {
		//Insert the URL we want to retrieve:
		var url = "/games/score/get-key?game="+gameIdentifier;
		//This starts the WWW query, meaning the server will be contacted for the data, and the www object will be completed
		//once the data is retrieved.
		var w = new WWW(url);
		
		//And this is just to show how to retrieve the data:
		Debug.Log("got some "+w);
	}
}
