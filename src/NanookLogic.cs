/*
 * Plays a camera shake and spawns an effect at a local offset when the double attack lands.
 */
using UnityEngine;

public class NanookLogic : MonoBehaviour {

	public GameObject effectPrefab;

	public Vector3 effectLocalOffset;
	
	public float shakeIntensity;
	public float shakeDuration;
	public float shakeSmoothStart;
	public float shakeSmoothEnd;
	public CameraManager.ShakeTypes shakeType = CameraManager.ShakeTypes.None;

	public static int GetBehaviourID() {
		return -729288401;
	}

	void OnDoubleAttackImpact() {
		CameraManager.Instance.StartShake(shakeType, shakeIntensity, shakeDuration, shakeSmoothStart, shakeSmoothEnd, true, true);
		GameObject effectGO = Effects.AddCachedEffect(Vector3.zero, effectPrefab, 2.25f, true);
		// The effect spawns at the origin and is then moved to the offset, which this object's
		// transform carries into world space.
		effectGO.transform.position = transform.TransformPoint(effectLocalOffset);
	}
}
