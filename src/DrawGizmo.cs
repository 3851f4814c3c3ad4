using UnityEngine;

public class DrawGizmo : MonoBehaviour {

	public string gizmoName;

    void OnDrawGizmos()
    {
        Color color = new Color(1f,1f,1,1f);
        Gizmos.color = color;
        // DrawIcon looks the file up in the Gizmos folder.
        Gizmos.DrawIcon(transform.position, gizmoName+".psd");
    }
}
