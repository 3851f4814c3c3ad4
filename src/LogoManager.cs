/*
 * Draws the logo texture each GUI pass, scaled to screen height and placed with
 * Screenx.AdjustPosition.
 */
using UnityEngine;

public class LogoManager : MonoBehaviour
{
	public Rect logoRectWide;
	public Rect logoRectNarrow;
	public Texture logo;
	
	void OnGUI()
	{
		Screenx.ScaleGUIToHeight();
		Rect logoRect = Screenx.AdjustPosition(logoRectWide, logoRectNarrow);
		GUI.DrawTexture(logoRect, logo);
	}
}
