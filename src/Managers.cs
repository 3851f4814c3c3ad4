/*
 * Gives lazy static access to the one Managers component in the scene, which Globals uses to
 * broadcast messages.
 */
using UnityEngine;

public class Managers : MonoBehaviour
{
    private static Managers s_Instance;
    
    public static Managers instance {
        get {
            if (s_Instance == null) {
                // The scene is searched only while the cache is null; a failed search is logged
                // and null returned.
                s_Instance = FindObjectOfType(typeof(Managers)) as Managers;
                
                if (s_Instance == null) {
                    Debug.Log("Error: There needs to be exactly one Managers in the scene.");
                }
            }
            
            return s_Instance;
        }
    }
}
