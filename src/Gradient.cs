using UnityEngine;

/// <summary>
/// A span of colours; random picks one between the two ends.
/// </summary>
[System.Serializable]
public class Gradient
{
	public Color start = Color.white;
	public Color end = Color.white;

	public Color random
	{
		get { return Color.Lerp(start, end, Random.value); }
	}
}
