// Stand-ins of the outside image-effect scripts the project used (ImageEffects, ColorCorrectionEffect,
// GlowEffect). They post-process what a camera renders, and nothing is rendered here: they keep their values.
using UnityEngine;

public class ImageEffects
{
	public static void Blit(RenderTexture source, RenderTexture dest) { }
}

public class ColorCorrectionEffect : MonoBehaviour
{
	public float saturation = 1;
}

public class GlowEffect : MonoBehaviour
{
	public float glowIntensity = 1.5f;
	public int blurIterations = 3;
}
