using UnityEngine;

public class RobotSpawner : MonoBehaviour
{
	public string gizmoName;
	
	void OnDrawGizmos()
	{
		Color c = new Color(1,1,1,1);
		Gizmos.color = c;
		// Icon file is looked up by gizmoName plus ".psd".
		Gizmos.DrawIcon (transform.position, gizmoName + ".psd");
	}
}
