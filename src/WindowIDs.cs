/*
 * Hands out increasing window IDs, restarting at zero when disabled.
 */
using UnityEngine;

public class WindowIDs : MonoBehaviour
{		
	private static int id;

	void OnDisable()
	{
		id = 0;
	}
	
	public static int FetchID()
	{
		return id++;
	}
}
