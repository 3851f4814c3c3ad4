/*
 * Holds the two character model prefabs and exposes the scene's single instance through a static
 * accessor that finds it on first use.
 */
using UnityEngine;

public class ModelHolder : MonoBehaviour
{
    public GameObject marvinModel;
    public GameObject daffyModel;
    
    private static ModelHolder s_Instance;
    
    public static ModelHolder i {
        get {
            // Searches the scene only while the cached reference is null, so a missing holder is
            // logged and null is returned.
            if (s_Instance == null) {
                s_Instance = FindObjectOfType(typeof(ModelHolder)) as ModelHolder;
                
                if (s_Instance == null) {
                    Debug.Log("Error: There needs to be exactly one ModelHolder in the scene, but it seems to be missing!");
                }
            }
            
            return s_Instance;
        }
    }
}
