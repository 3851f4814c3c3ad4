/*
 * Gives smooth, time-driven pseudo-random values from one lazily built FractalNoise. GetVector3
 * samples three fixed offsets, one for each axis. Get(speed) slows time by a further factor of one
 * hundred.
 */
using UnityEngine;

public class SmoothRandom
{
	static FractalNoise s_Noise = null;
	
	public static Vector3 GetVector3 (float speed)
	{
		float s = (Time.time * 0.01f) * speed;
		Vector3 offset = new Vector3 (Get().HybridMultifractal (s, 15.73f, 0.58f), 
			Get().HybridMultifractal (s, 63.94f, 0.58f), Get().HybridMultifractal (s, 0.2f, 0.58f));
		return offset;
	}
	
	public static float Get (float speed)
	{
		float s = (Time.time * 0.01f) * speed;
		return Get().HybridMultifractal (s*0.01f, 15.7f, 0.65f);
	}
	
	/// <summary>
	/// Builds the shared noise on first use and then reuses it.
	/// </summary>
	static FractalNoise Get ()
	{
		if (s_Noise == null)
		{
			s_Noise = new FractalNoise (1.27f, 2.04f, 8.36f);
		}
		return s_Noise;
	}

}
