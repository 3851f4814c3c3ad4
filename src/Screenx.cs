using UnityEngine;

/// <summary>
/// GUI layout against a base resolution of baseWidth × baseHeight units.
/// </summary>
public class Screenx
{
	public static float baseWidth = 1024;
	public static float baseHeight = 558;

	// The narrowest and widest screen shapes the narrow and wide layouts are made for.
	const float narrowAspect = 4f / 3f;
	const float wideAspect = 16f / 9f;

	static float aspect { get { return (float)Screen.width / Screen.height; } }

	/// <summary>
	/// Scales GUI.matrix so that baseHeight units fill the screen height.
	/// </summary>
	public static void ScaleGUIToHeight()
	{
		float s = Screen.height / baseHeight;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(s, s, 1));
	}

	/// <summary>
	/// Scales GUI.matrix so that baseWidth units fill the screen width.
	/// </summary>
	public static void ScaleGUIToWidth()
	{
		float s = Screen.width / baseWidth;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(s, s, 1));
	}

	/// <summary>
	/// The layout for this screen's shape, between the narrow one and the wide one.
	/// </summary>
	public static Rect AdjustPosition(Rect wide, Rect narrow)
	{
		return LerpRect(narrow, wide, (aspect - narrowAspect) / (wideAspect - narrowAspect));
	}

	public static Rect LerpRect(Rect a, Rect b, float t)
	{
		return new Rect(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.width, b.width, t), Mathf.Lerp(a.height, b.height, t));
	}

	// How much wider than baseWidth the screen is, in base units once scaled to the height.
	static float extraWidth { get { return Screen.width * baseHeight / Screen.height - baseWidth; } }

	/// <summary>
	/// The x of r kept at the same distance from the right edge.
	/// </summary>
	public static float LeftOrientation(Rect r)
	{
		return r.x + extraWidth;
	}

	/// <summary>
	/// The x of r kept at the same place relative to the centre.
	/// </summary>
	public static float CenterOrientation(Rect r)
	{
		return r.x + extraWidth / 2;
	}
}
