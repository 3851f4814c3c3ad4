using UnityEngine;
using System;

public class SkinnedMesh : MonoBehaviour
{
  internal Mesh mesh;
  internal SkinnedMeshRenderer skin;
  internal int vertexCount;

  // these two arrays give us easy access to our results
  internal Vector3[] vertices;
  internal Vector3[] normals;
  public Action<SkinnedMesh> OnResultsReady;

  void Start()
  {
    skin = GetComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
    mesh = skin.sharedMesh;
    vertexCount = mesh.vertexCount;
    vertices = new Vector3[vertexCount];
    normals = new Vector3[vertexCount];
  }

  void LateUpdate()
  {
    // an array of matrices indicating the present position of each bone
    Matrix4x4[] boneMatrices = new Matrix4x4[skin.bones.Length];
    // calculate bone matrices
    for (int b = 0; b < boneMatrices.Length; b++)
    {
      // The bind pose maps a mesh-space vertex into the bone's local space, and the bone's
      // localToWorldMatrix then gives its world position. This relies on bindposes[b] belonging to
      // bones[b].
      boneMatrices[b] = skin.bones[b].localToWorldMatrix * mesh.bindposes[b];
    }

    // deform each vertex based on bone associations and weights
    for (int i = 0; i < mesh.vertexCount; i++)
    {
      BoneWeight weight = mesh.boneWeights[i];

      Matrix4x4 m0 = boneMatrices[weight.boneIndex0];
      Matrix4x4 m1 = boneMatrices[weight.boneIndex1];
      Matrix4x4 m2 = boneMatrices[weight.boneIndex2];
      Matrix4x4 m3 = boneMatrices[weight.boneIndex3];

      Matrix4x4 combinedMatrix = new Matrix4x4();
      for (int x = 0; x < 16; x++)
      {
        // Blending the 16 entries by the four weights gives one matrix per vertex. With weights
        // summing to 1 this stays a weighted average of the bone transforms.
        combinedMatrix[x] = m0[x] * weight.weight0 + m1[x] * weight.weight1 + m2[x] * weight.weight2 + m3[x] * weight.weight3;
      }

      // The results are in world space, not mesh space, because the bone matrices use
      // localToWorldMatrix.
      vertices[i] = combinedMatrix.MultiplyPoint3x4(mesh.vertices[i]);
      normals[i] = combinedMatrix.MultiplyVector(mesh.normals[i]);
    }

    // Subscribers read vertices and normals here. The same arrays are overwritten on the next
    // LateUpdate.
    if (OnResultsReady != null)
    {
      OnResultsReady(this);
    }
  }
}
