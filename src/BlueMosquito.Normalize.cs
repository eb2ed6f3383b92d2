using UnityEngine;

public partial class BlueMosquito
{
	// Scales the quaternion to unit length (identity when it has none), so that the rotation handed to the rigidbody stays valid.
	static void Normalize(ref Quaternion q, out Quaternion result)
	{
		float fMag = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
		result = fMag > 0f ? new Quaternion(q.x / fMag, q.y / fMag, q.z / fMag, q.w / fMag) : Quaternion.identity;
	}
}
