/*
 * Animates particles that each circle a randomly tilted orbit and leave a fading trail. Start
 * makes one SpinningParticle per amount, optionally pre-steps them, emits amount*trailLength
 * legacy particles, and then loops as a coroutine. On each updateInterval every orbit steps once,
 * and its trail is copied, particle by particle, into one reused array that is written back to the
 * emitter.
 */
using UnityEngine;
using System.Collections;

public class SpinningParticleCloud : MonoBehaviour {
	
	public Range radius;
	public Range radiansPerSecondOfRotation;
	public int amount = 20;
	public int trailLength = 20;
	public float updateInterval = .0166f;
	public bool fullTrailAtStart;
	public Gradient color;

	
	private SpinningParticle[] particles;
	
	// Use this for initialization
	IEnumerator Start () {
		particles = new SpinningParticle[amount];
		for (int i = 0; i < amount; i++) {
			particles[i] = new SpinningParticle(radius.random, radiansPerSecondOfRotation.random, trailLength, color.random);
		}
		
		if (fullTrailAtStart) {
			// trailLength-1 steps leave each trail one point short, so the loop's first step fills
			// it.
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
					// Resetting energy on every tick keeps the particles from expiring.
					temp[k].energy = 1;
					// Alpha climbs from 0 at the oldest point, so with 20 points the newest gets
					// 19/20 = 0.95.
					temp[k].color = new Color(p.color.r, p.color.g, p.color.b, (float)j/(float)p.data.Count);
					k++;
				}
			}
			
			particleEmitter.particles = temp;
			
		}
		
	}
	
	
	/// <summary>
	/// One orbiting point; data holds its recent Data entries oldest first, capped at trailLength.
	/// </summary>
	public class SpinningParticle {
		
		public Color color;
		private Quaternion rotation;
		public ArrayList data;
		private float theta;
		private float radiansPerSecond;
		private float radius;
		private int trailLength;
		
		public SpinningParticle(float radius, float radiansPerSecond, int trailLength, Color color) {
			rotation = Random.rotation;
			data = new ArrayList(trailLength);
			this.theta = Random.Range(0, Mathf.PI * 2);
			this.color = color;
			this.radiansPerSecond = radiansPerSecond;
			this.trailLength = trailLength;
			this.radius = radius;
		}
		
		public void Update (float delta) {

			theta = Mathf.Repeat(theta + delta * radiansPerSecond, Mathf.PI * 2);

			Vector3 pos = rotation * new Vector3(Mathf.Cos(theta) * radius, Mathf.Sin(theta) * radius);
			Data newData;
			
			// Velocity copies the step between the two latest stored points, so it lags pos by one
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
