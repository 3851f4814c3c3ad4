// Replacement of the outside noise scripts the project used (Perlin, FractalNoise): small gradient
// noise written for this project from the way LightningEmitter and SmoothRandom call it.
using System;

public class Perlin
{
	int[] perm = new int[512];

	public Perlin()
	{
		int[] p = new int[256];
		for (int i = 0; i < 256; i++) p[i] = i;
		System.Random rng = new System.Random(0);
		for (int i = 255; i > 0; i--)
		{
			int j = rng.Next(i + 1);
			int t = p[i]; p[i] = p[j]; p[j] = t;
		}
		for (int i = 0; i < 512; i++) perm[i] = p[i & 255];
	}

	static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
	static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

	// Dot product of the offset with one of twelve edge directions of a cube.
	static float Grad(int hash, float x, float y, float z)
	{
		int h = hash % 12;
		float u = h < 8 ? x : y, v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}

	/// <summary>Smooth noise, about -1 to 1, 0 at whole coordinates.</summary>
	public float Noise(float x, float y, float z)
	{
		int X = (int)Math.Floor(x) & 255, Y = (int)Math.Floor(y) & 255, Z = (int)Math.Floor(z) & 255;
		x -= (float)Math.Floor(x); y -= (float)Math.Floor(y); z -= (float)Math.Floor(z);
		float u = Fade(x), v = Fade(y), w = Fade(z);
		int a = perm[X] + Y, aa = perm[a] + Z, ab = perm[a + 1] + Z;
		int b = perm[X + 1] + Y, ba = perm[b] + Z, bb = perm[b + 1] + Z;
		return Lerp(
			Lerp(Lerp(Grad(perm[aa], x, y, z), Grad(perm[ba], x - 1, y, z), u),
				Lerp(Grad(perm[ab], x, y - 1, z), Grad(perm[bb], x - 1, y - 1, z), u), v),
			Lerp(Lerp(Grad(perm[aa + 1], x, y, z - 1), Grad(perm[ba + 1], x - 1, y, z - 1), u),
				Lerp(Grad(perm[ab + 1], x, y - 1, z - 1), Grad(perm[bb + 1], x - 1, y - 1, z - 1), u), v), w);
	}
}

public class FractalNoise
{
	Perlin noise = new Perlin();
	float lacunarity;
	float octaves;
	float[] weights;

	/// <summary>h: how fast finer octaves fade; lacunarity: how much finer each octave is.</summary>
	public FractalNoise(float h, float lacunarity, float octaves)
	{
		this.lacunarity = lacunarity;
		this.octaves = octaves;
		weights = new float[(int)octaves + 1];
		for (int i = 0; i < weights.Length; i++) weights[i] = (float)Math.Pow(lacunarity, -i * h);
	}

	/// <summary>
	/// Octaves summed, each weighted by those before it plus offset, so rough parts stay rough and calm
	/// parts calm; spread around 0.5, within 0 to 1.
	/// </summary>
	public float HybridMultifractal(float x, float y, float offset)
	{
		float signal = noise.Noise(x, y, 0);
		float result = signal * weights[0], total = weights[0], weight = 1;
		for (int i = 1; i <= (int)octaves; i++)
		{
			weight = Math.Min(Math.Max(weight * (signal + offset), 0), 1);
			// The last octave counts by the fraction of octaves past the whole ones.
			float share = i < (int)octaves ? 1 : octaves - (int)octaves;
			x *= lacunarity;
			y *= lacunarity;
			signal = noise.Noise(x, y, 0);
			result += share * weight * signal * weights[i];
			total += share * weights[i];
		}
		return Math.Min(Math.Max(0.5f + 0.5f * result / total, 0), 1);
	}
}
