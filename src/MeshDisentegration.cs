using UnityEngine;

public class MeshDisentegration : MonoBehaviour
{
		/*
		The particle prefab associated with this mesh.
		*/
		public ParticleEmitter particlePrefab;

		/*
		Reference to the mesh.
		*/
		internal Mesh mesh;

		/*
		On start, get mesh component and save locally.
		*/
		void Start ()
		{
				mesh = (GetComponent (typeof(MeshFilter)) as MeshFilter).mesh;
		}

		/*
		Dissolve the mesh into particles.
		*/
		void Disintegrate ()
		{
				ParticleEmitter emitter = Instantiate (particlePrefab) as ParticleEmitter;

				// How many particles to generate?
				// The int cast truncates, so an emission range of 10 to 20 gives 10 to 19
				// particles, and 20 only on an exact maximum.
				int emission = (int)Random.Range (emitter.minEmission, emitter.maxEmission);

				// Create the particle array
				Particle[] particles = new Particle[emission];

				// How many vertices the mesh has
				int vertexCount = mesh.vertices.Length;
				Transform t = transform;

				// For each particle, generate a randomized particle based off its own properties
				for (int i = 0; i < emission; i++) {
						// Generate a vertex in the machine at random.
						// Indices use the int Random.Range, which excludes its upper bound. The 0.1 jitter
						// is added in local space before TransformPoint, so it scales with the object.
						particles [i].position = t.TransformPoint (mesh.vertices [Random.Range (0, vertexCount)] + Random.insideUnitSphere * 0.1F);
					
						// Randomize energy, size and color, and assign to the particle object
						particles [i].energy = Random.Range (emitter.minEnergy, emitter.maxEnergy);
						particles [i].size = Random.Range (emitter.minSize, emitter.maxSize);
						particles [i].color = Color.white;
				}

				// Emit the particles from the emitter in the scene
				emitter.particles = particles;
		}
}
