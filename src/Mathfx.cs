using UnityEngine;

public class Mathfx
{
	/// <summary>
	/// Eases in and out: slow at both ends.
	/// </summary>
	public static float Hermite(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		return Mathf.Lerp(start, end, value * value * (3 - 2 * value));
	}

	/// <summary>
	/// Goes past end and swings back to settle on it.
	/// </summary>
	public static float Berp(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		value += Mathf.Sin(value * Mathf.PI * 2.5f) * (1 - value) * 0.5f;
		return start + (end - start) * value;
	}
}
