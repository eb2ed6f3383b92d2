/*
 * Delays an uppercut's camera shake and visual effect. OnUpperCutStart stores a due time on the
 * master time source, and Update fires both once that time is reached. A value of -1 means nothing
 * is pending. Enabling, disabling or the character's death clears it.
 */
using UnityEngine;

public class IceGolemLogic : MonoBehaviour {

	public float uppercutFxDelay;

	public GameObject effectPrefab;

	public Vector3 effectLocalOffset;
	
	public float shakeIntensity;
	public float shakeDuration;
	public float shakeSmoothStart;
	public float shakeSmoothEnd;
	public CameraManager.ShakeTypes shakeType = CameraManager.ShakeTypes.None;

	protected Character characterComp;
	/// <summary>
	/// Update acts only on values above zero, so -1 means no uppercut effect is pending.
	/// </summary>
	protected float upperCutStartTime = -1;

	public static int GetBehaviourID() {
		return 964978568;
	}

	void OnUpperCutStart() {
		// For example, TotalTime 10 and uppercutFxDelay 0.3 make the effect due on the first frame
		// at or after 10.3.
		upperCutStartTime = TimeManager.Instance.MasterSource.TotalTime + uppercutFxDelay;
	}

	// Use this for initialization
	void Awake () {
		characterComp = transform.gameObject.GetComponent<Character>();
	}

	void OnEnable() {
		upperCutStartTime = -1;
	}

	void OnDisable() {
		upperCutStartTime = -1;
	}

	// Update is called once per frame
	void Update () {
		if(characterComp.IsDead) {
			upperCutStartTime = -1;
			return;
		}

		if(upperCutStartTime > 0) {
			float t = TimeManager.Instance.MasterSource.TotalTime;
			if(upperCutStartTime <= t) {
				// If the character is not in the attacking-return state when the time arrives,
				// nothing plays, but the timer is still cleared, so each start fires at most once.
				if(characterComp.IsAttackingReturn) {
					CameraManager.Instance.StartShake(shakeType, shakeIntensity, shakeDuration, shakeSmoothStart, shakeSmoothEnd, true, true);
					GameObject effectGO = Effects.AddCachedEffect(Vector3.zero, effectPrefab, 2.25f, true);
					effectGO.transform.position = transform.TransformPoint(effectLocalOffset);
				}
				upperCutStartTime = -1;
			}
		}
	}
}
