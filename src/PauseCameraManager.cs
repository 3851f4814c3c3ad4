/*
 * Swaps between the cameras tagged MainCamera and ExtraCamera for pause mode;
 * Globals.SpinAroundMode reaches SetPauseState by SendMessage.
 */
using UnityEngine;

public class PauseCameraManager : MonoBehaviour
{
    private GameObject mainCamera;
    private GameObject extraCamera;
    
    private void FindCameras() {
        if (!mainCamera) {
            mainCamera = GameObject.FindWithTag("MainCamera");
            if (!mainCamera) {
                Debug.LogError("Can't find the main camera");
            }
        }
        if (!extraCamera) {
            extraCamera = GameObject.FindWithTag("ExtraCamera");
            if (!extraCamera) {
                Debug.LogError("Can't find the extra camera");
            }
        }
    }
    
    public void Start() {
        FindCameras();
    }
    
    public void SetPauseState(bool on) {
        // The lookup repeats in case a scene load destroyed the cached cameras; a missing one is
        // logged before the assignment.
        FindCameras();
        mainCamera.active = !on;
        extraCamera.active = on;
    }
}
