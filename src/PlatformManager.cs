/*
 * Draws one platform texture scaled to screen height and placed with Screenx.AdjustPosition,
 * against a 1024 by 558 reference size set in Start.
 */
using UnityEngine;

public class PlatformManager : MonoBehaviour 
{
	public GUISkin skin;
	public Texture platform;
	public Rect platformRectWide;
	public Rect platformRectNarrow;
	
	void Start()
	{
		Screenx.baseWidth = 1024;
		Screenx.baseHeight = 558;
	}
	
	void OnGUI()
	{
		GUI.skin = skin;
		Screenx.ScaleGUIToHeight();
		
		Rect platformRect = Screenx.AdjustPosition(platformRectWide, platformRectNarrow);
		
		GUI.DrawTexture(platformRect, platform);
	}
}
