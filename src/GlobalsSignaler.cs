using UnityEngine;

/* This script runs an initialization function whenever a level is loaded.
 * In particular, it needs to be called because the two statics that we use--
 * GameManager and PauseManager -- are loaded when first referenced. The class references
   themselves need to be reset for each level.
 */
public class GlobalsSignaler : MonoBehaviour {
    public GameObject globalsPrefab;
    
    void Awake () {
		GameObject globals = GameObject.Find("/*Globals");
        if (!globals) {
            globals = Instantiate(globalsPrefab) as GameObject;
            globals.name = "*Globals";
        }
        // Send a message on the first level load
        gameObject.SendMessage("OnStart", SendMessageOptions.DontRequireReceiver);
        OnSceneWasLoaded(Application.loadedLevel);
    }
    /// <summary>
    /// Throws if no "/+Managers" object is in the scene.
    /// </summary>
    void OnSceneWasLoaded (int level) {
        // Send a message for subsequent level loads.
        GameObject m = GameObject.Find("/+Managers");
        m.BroadcastMessage("OnStart", SendMessageOptions.DontRequireReceiver);
    }
}
