/*
 * Draws the icon gizmoName.psd at this object's position in the scene view.
 */
using UnityEngine;

public class DrawGizmo : MonoBehaviour {

	public string gizmoName;

    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawIcon(transform.position, gizmoName+".psd");
    }
}
