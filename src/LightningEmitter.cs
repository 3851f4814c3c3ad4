/*
 * Draws a lightning bolt from a fixed pool of particles: Start emits zigs particles once with
 * continuous emission off and keeps their array, and each shootLightning call lays them along the
 * line from origin to target, displaces them with Perlin noise, writes them back and moves the
 * optional lights onto the first and last particle.
 */
using UnityEngine;

public class LightningEmitter : MonoBehaviour {
	public int zigs=100;
	public float speed=1f;
	public float scale=1f;
	public Light startLight;
	public Light endLight;
	/// <summary>
	/// Shared by all emitters and created on the first shot.
	/// </summary>
	private static Perlin noise;
	private float oneOverZigs;
	private Particle[] particles;
	protected ParticleRenderer particleRender;
	
	public void Start () {
		oneOverZigs = 1f/zigs;
		particleEmitter.emit = false;
		// shootLightning works on this cached array, so it depends on Start having run first.
		particleEmitter.Emit (zigs);
		particles = particleEmitter.particles;
		particleRender = GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
	}	

	public void SetEnabled(bool b){
		particleRender.enabled = b;
	}
	
	public void shootLightning(Vector3 originPoint,Vector3 targetPosition, float fade, float fadeMax){
		particleRender.enabled = true;
		if (noise == null) noise = new Perlin();
		// Distinct multipliers give each axis its own time base, so the three noise samples
		// differ.
		float timex = Time.time * speed * 0.1365143f;
		float timey = Time.time * speed * 1.21688f;
		float timez = Time.time * speed * 2.5564f;
		for (int i=0; i<particles.Length; i++)
		{
			// The fraction runs from 0 to (zigs-1)/zigs, so with 100 zigs the last particle sits
			// at 0.99 of the way.
			Vector3 position = Vector3.Lerp (originPoint, targetPosition, oneOverZigs*i);
			Vector3 offset = new Vector3 (noise.Noise (timex + position.x, timex + position.y, timex + position.z),noise.Noise (timey + position.x, timey + position.y, timey + position.z),noise.Noise (timez + position.x, timez + position.y, timez + position.z));
			// Scaling by i/zigs keeps the origin end steady and lets the far end wander most;
			// fadeMax/fade enlarges the offset as fade drops below fadeMax.
			position += (offset*scale*(i*oneOverZigs))*(fadeMax/fade);
			particles[i].position = position;
			particles[i].color = Color.white;
			particles[i].energy = 1.0f;
		}
		particleEmitter.particles = particles;
		// The lights are placed only once at least two particles exist.
		if(particleEmitter.particleCount >= 2)
		{
			if(startLight)
				startLight.transform.position = particles[0].position;
			if(endLight)
				endLight.transform.position = particles[particles.Length-1].position;
		}
	}
}
