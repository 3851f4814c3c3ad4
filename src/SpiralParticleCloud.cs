/*
 * Animates particles that circle the Z axis while drifting back and forth along Z, so their fading
 * trails trace spirals. Start makes one SpinningParticle per amount, optionally pre-steps them,
 * emits amount*trailLength legacy particles, and then loops as a coroutine. On each updateInterval
 * every particle steps once, and its trail is copied into one reused array that is written back to
 * the emitter.
 */
using UnityEngine;
using System.Collections;

public class SpiralParticleCloud : MonoBehaviour {
	
	public Range radius;
	public Range radiansPerSecondOfRotation;
	public int amount = 20;
	public int trailLength = 20;
	public float updateInterval = .0166f;
	public bool fullTrailAtStart;
	public Gradient color;
	public float spiralLength = 1f;
	public Range spiralSpeed;

	
	private SpinningParticle[] particles;
	
	// Use this for initialization
	IEnumerator Start () {
		particles = new SpinningParticle[amount];
		for (int i = 0; i < amount; i++) {
			// Depth starts at a random value in [0.01, spiralLength], and spiralLength is also the
			// bounce ceiling.
			particles[i] = new SpinningParticle(radius.random, radiansPerSecondOfRotation.random, trailLength, color.random, Random.Range(.01f, spiralLength), spiralSpeed.random, spiralLength);
		}
		
		if (fullTrailAtStart) {
			// trailLength-1 steps leave each trail one point short, and the loop's first step
			// completes it.
			for (int j = 0; j < trailLength-1; j++) {
				for (int i = 0; i < particles.Length; i++) {
					particles[i].Update(updateInterval);
				}
			}
		}
		
		particleEmitter.Emit(amount * trailLength);
		
		// The array is fetched once; while trails are still growing, slots past the filled points
		// keep their emitted state.
		Particle[] temp = particleEmitter.particles;
		while (true) {
			yield return new WaitForSeconds(updateInterval);
			
			
			int k = 0;
			for (int i = 0; i < particles.Length; i++) {
				SpinningParticle p = particles[i];
				p.Update(updateInterval);
				for (int j = 0; j < p.data.Count; j++) {
					temp[k].position = ((SpinningParticle.Data)p.data[j]).position;
					temp[k].velocity = ((SpinningParticle.Data)p.data[j]).velocity;
					temp[k].energy = 1;
					// Alpha climbs from 0 at the oldest point, so with 20 points the newest gets
					// 0.95.
					temp[k].color = new Color(p.color.r, p.color.g, p.color.b, (float)j/(float)p.data.Count);
					k++;
				}
			}
			
			particleEmitter.particles = temp;
			
		}
		
	}
	
	
	public class SpinningParticle {
		
		public Color color;
		private Quaternion rotation;
		public ArrayList data;
		private float theta;
		private float radiansPerSecond;
		private float radius;
		private int trailLength;
		private float depth;
		private float depthSpeed;
		private float maxDepth;
		
		public SpinningParticle(float radius, float radiansPerSecond, int trailLength, Color color, float depth, float depthSpeed, float maxDepth) {
			// The identity rotation keeps every circle in the XY plane, so depth is plain Z.
			rotation = Quaternion.identity;
			data = new ArrayList(trailLength);
			this.theta = Random.Range(0, Mathf.PI * 2);
			this.color = color;
			this.radiansPerSecond = radiansPerSecond;
			this.trailLength = trailLength;
			this.radius = radius;
			this.depth = depth;
			// A coin flip sends about half of the particles toward smaller depth first.
			this.depthSpeed = depthSpeed * (Random.value < .5f ? 1f : -1f);
			this.maxDepth = maxDepth;
		}
		
		public void Update (float delta) {

			theta = Mathf.Repeat(theta + delta * radiansPerSecond, Mathf.PI * 2);
			
			depth += delta * depthSpeed;
			
			// Depth reflects at the ends: a depth of 0.95 stepping by 0.1 with a max of 1 clamps
			// to 1 and turns back.
			if (depth > maxDepth) {
				depthSpeed *= -1f;
				depth = maxDepth;
			}
			if (depth < 0) {
				depthSpeed *= -1f;
				depth = 0;
			}
			

			Vector3 pos = rotation * new Vector3(Mathf.Cos(theta) * radius, Mathf.Sin(theta) * radius, depth);
			Data newData;
			
			// Velocity is the step between the two latest stored points, so it lags pos by one
			// step; the first two entries get zero.
			if (data.Count > 1) {
				newData = 
					new Data( 
							 pos,
					         ((Data)data[data.Count-1]).position - ((Data)data[data.Count-2]).position
					         );
			} else {
				newData = new Data(pos, Vector3.zero);
			}
			
			data.Add(newData);

			if (data.Count > trailLength) {
				data.RemoveAt(0);
			}
		}
		
		
		public struct Data {
			public Vector3 position;
			public Vector3 velocity;
			
			public Data (Vector3 position, Vector3 velocity) {
				this.position = position;
				this.velocity = velocity;
			}
		}
		
	}
	

	
}
