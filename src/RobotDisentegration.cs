using UnityEngine;

/// <summary>
/// Breaks a skinned mesh into particles at its current pose and may drop eye objects. It acts only
/// once.
/// </summary>
public class RobotDisentegration : MonoBehaviour {
	
	public ParticleEmitter particlePrefab;
	public Transform leftEye;
	public Transform rightEye;
	public float chanceOfEyes = 1.0f;
	public GameObject eyePrefab;
	
	internal Mesh mesh;
	internal SkinnedMeshRenderer skin;
	internal int vertexCount;
	internal Vector3[] vertices;
	private bool complete = false;
	
	void Start() {
		skin = GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
		mesh = skin.sharedMesh;
		
		// hard-code a number of samples
		vertexCount = 70;
		
		// create our samples array
		vertices = new Vector3[vertexCount];
	}
	
	/// <summary>
	/// Each bone's world matrix is multiplied by its bind pose, so the sampled vertices come out in
	/// world space and in the current pose.
	/// </summary>
	void CalculateSkinnedMesh() {
		// compute our transformation matrices
		Matrix4x4[] matrices = new Matrix4x4[skin.bones.Length];
		for(int i = 0; i < matrices.Length; ++i)
			matrices[i] = skin.bones[i].localToWorldMatrix * mesh.bindposes[i];
		
		
		// sample random vertices of the mesh
		System.Random random = new System.Random();
		for(int i = 0; i < vertexCount; ++i) {
			// pick a random vertex to skin
			int randomVert = random.Next(mesh.vertexCount);
			BoneWeight weight = mesh.boneWeights[randomVert];
			
			// compute the transformation matrix for this vertex
			Matrix4x4 m0 = matrices[weight.boneIndex0];
			Matrix4x4 m1 = matrices[weight.boneIndex1];
			Matrix4x4 m2 = matrices[weight.boneIndex2];
			Matrix4x4 m3 = matrices[weight.boneIndex3];
			
			Matrix4x4 transformMatrix = new Matrix4x4();
			// Blend all 16 elements by the four bone weights, then apply the blend to the
			// bind-pose vertex.
			for(int n = 0; n < 16; ++n)
				transformMatrix[n] = m0[n] * weight.weight0 + 
					m1[n] * weight.weight1 +
						m2[n] * weight.weight2 +
							m3[n] * weight.weight3;
			
			// compute the final vertex position in the hierarchy
			vertices[i] = transformMatrix.MultiplyPoint3x4(mesh.vertices[randomVert]);
		}
	}
	
	void Disintegrate () {
		// Once complete is set, later calls do nothing.
		if(!complete) {
			//eye instantiating
			if(Random.value < chanceOfEyes && leftEye && rightEye && eyePrefab) {
				// Both eyes spawn together, and only when both eye transforms and the prefab are
				// set.
				Instantiate(eyePrefab, leftEye.position, leftEye.rotation);
				Instantiate(eyePrefab, rightEye.position, rightEye.rotation);
			}
			
			
			
			// This must run before the loop below, which reads vertices.
			CalculateSkinnedMesh();
		
			ParticleEmitter emitter = Instantiate (particlePrefab) as ParticleEmitter;
			
			Particle[] particles = new Particle[vertexCount];
			for(int i = 0; i < vertexCount; ++i) {
				// Place the particle near a sampled vertex.
				particles[i].position = vertices[i] + Random.insideUnitSphere * 0.1F;
			
				// Randomize energy, size and color, and assign to the particle object
				particles[i].energy = Random.Range (emitter.minEnergy, emitter.maxEnergy);
				particles[i].size = Random.Range (emitter.minSize, emitter.maxSize);
				particles[i].color = Color.white;
			}
		
			// Emit the particles from the emitter in the scene
			emitter.particles = particles;
			
			complete = true;
		}
	}
	
}
