/*
 * Builds a translation-only matrix: no rotation and unit scale.
 */
using UnityEngine;

public class Matrix4x4x
{
	public static Matrix4x4 Translate(Vector3 v)
	{
		return Matrix4x4.TRS(v, Quaternion.identity, Vector3.one);
	}
}
