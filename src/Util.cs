using UnityEngine;

public class Util
{
	/// <summary>
	/// The GameObject named name at any depth below root, or null when there is none.
	/// </summary>
	public static GameObject Find(Transform root, string name)
	{
		foreach (Component t in root.GetComponentsInChildren(typeof(Transform)))
		{
			if (t != root && t.gameObject.name == name)
				return t.gameObject;
		}
		return null;
	}

	/// <summary>
	/// v less its part along normal.
	/// </summary>
	public static Vector3 ProjectOntoPlane(Vector3 v, Vector3 normal)
	{
		Vector3 n = normal.normalized;
		return v - n * Vector3.Dot(v, n);
	}

	/// <summary>
	/// Turns from toward to by at most maxDegrees, keeping the length of from.
	/// </summary>
	public static Vector3 ConstantSlerp(Vector3 from, Vector3 to, float maxDegrees)
	{
		float angle = Vector3.Angle(from, to);
		if (angle < 0.001f)
			return from;
		float t = Mathf.Min(1, maxDegrees / angle);
		Vector3 axis = Vector3.Cross(from, to);
		if (axis.sqrMagnitude < 1e-8f)
			axis = Vector3.up;
		return Quaternion.AngleAxis(angle * t, axis) * from;
	}
}
