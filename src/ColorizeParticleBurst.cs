/*
 * Emits one burst at start and tints its particles by cycling through the colors array.
 */
using UnityEngine;

public class ColorizeParticleBurst : MonoBehaviour {

	public Color[] colors;
	
	void Start()
	{
		ParticleEmitter emitter = GetComponent<ParticleEmitter>();
		emitter.Emit();
		
		Particle[] particles = emitter.particles;
		
		int count = emitter.particleCount;
		
		int startIndex = 0;
		
		int colorCount = colors.Length;
		
		for( int i = 0; i < count; i++ )
		{
			particles[i].color = colors[startIndex];
			// Wraps the index: with three colors, particles get colors 0, 1, 2, 0, and so on.
			startIndex = (startIndex + 1) % colorCount;
		}
		
		emitter.particles = particles;	
	}	
	
}
