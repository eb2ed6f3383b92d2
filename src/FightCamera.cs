/*
 * Places the camera each LateUpdate from the player and the current battle's main beast. It adds
 * two independently eased offset pairs: one pair for shifts asked for by the beast, one for the
 * player. Each shift starts from the offsets as they stand, so a new shift continues smoothly from
 * an unfinished one. The camera's shake noise is added last. Nothing happens while either the
 * player or the beast is missing.
 */
using UnityEngine;

// On the main camera, for the Fight gameplay: the camera stands behind the player looking at the beast of the current
// battle; the beast's moves and the player's moves shift where it stands and looks (each eased), a locked camera
// ignores the beast's shifts until unlocked; the shake noise is added.
public class FightCamera : CameraType
{
	public Vector3 sourceBase = new Vector3(0.4f, 1.7f, -2.4f);
	public float targetHeight = 1.4f;
	public float skew;

	protected CameraManager cameraManager;
	protected GameObject playerGO;
	protected GameObject beastGO;

	protected Vector3 targetOffset;
	protected Vector3 sourceOffset;
	protected Vector3 startTargetOffset;
	protected Vector3 startSourceOffset;
	protected Vector3 targetOffsetTo;
	protected Vector3 sourceOffsetTo;
	protected CameraManager.EasingTypes easingType;
	protected float easingDuration;
	/// <summary>
	/// A negative start time means no beast shift is under way; the offsets then stay where they
	/// are.
	/// </summary>
	protected float easingStartTime = -1f;

	protected Vector3 playerTargetOffset;
	protected Vector3 playerSourceOffset;
	protected Vector3 playerStartTargetOffset;
	protected Vector3 playerStartSourceOffset;
	protected Vector3 playerTargetOffsetTo;
	protected Vector3 playerSourceOffsetTo;
	protected CameraManager.EasingTypes playerEasingType;
	protected float playerEasingDuration;
	protected float playerEasingStartTime = -1f;

	protected bool locked;

	void Awake()
	{
		cameraManager = GetComponent<CameraManager>();
	}

	void OnEnable()
	{
		// Each enable starts with no offsets, no shifts under way and the camera unlocked.
		targetOffset = sourceOffset = Vector3.zero;
		playerTargetOffset = playerSourceOffset = Vector3.zero;
		easingStartTime = playerEasingStartTime = -1f;
		locked = false;
	}

	public void OnMoveTargetAndSource(Vector3 newTargetOffset, Vector3 newSourceOffset, CameraManager.EasingTypes easeType, float duration)
	{
		if (locked)
		{
			return;
		}
		startTargetOffset = targetOffset;
		startSourceOffset = sourceOffset;
		// The offsets are given in the beast's local frame and turned into world directions once,
		// at call time. They do not follow the beast if it later turns. The camera's own frame is
		// used before any beast is known.
		Transform pRef = beastGO != null ? beastGO.transform : transform;
		targetOffsetTo = pRef.TransformDirection(newTargetOffset);
		sourceOffsetTo = pRef.TransformDirection(newSourceOffset);
		easingType = easeType;
		easingDuration = duration;
		easingStartTime = TimeManager.Instance.MasterSource.TotalTime;
	}

	/// <summary>
	/// Player shifts ignore the lock, unlike beast shifts.
	/// </summary>
	public void OnMoveTargetAndSourcePlayer(Vector3 newTargetOffset, Vector3 newSourceOffset, CameraManager.EasingTypes easeType, float duration)
	{
		playerStartTargetOffset = playerTargetOffset;
		playerStartSourceOffset = playerSourceOffset;
		Transform pRef = playerGO != null ? playerGO.transform : transform;
		playerTargetOffsetTo = pRef.TransformDirection(newTargetOffset);
		playerSourceOffsetTo = pRef.TransformDirection(newSourceOffset);
		playerEasingType = easeType;
		playerEasingDuration = duration;
		playerEasingStartTime = TimeManager.Instance.MasterSource.TotalTime;
	}

	public void OnResetPlayerTargetSource(CameraManager.EasingTypes easeType, float duration)
	{
		OnMoveTargetAndSourcePlayer(Vector3.zero, Vector3.zero, easeType, duration);
	}

	public void LockTargetAndSourceMovements()
	{
		locked = true;
	}

	public void UnlockTargetAndSourceMovements()
	{
		locked = false;
	}

	// Unlocks and ends the shift under way where it is.
	public void ForceUnlockTargetAndSourceMovements()
	{
		locked = false;
		// Clearing the start time stops the easing, leaving the offsets at their current values.
		easingStartTime = -1f;
	}

	void LateUpdate()
	{
		// Refetched every frame, so a new battle or player is picked up without any call.
		playerGO = GameManager.Instance.playerGO;
		GameObject pBattle = GameManager.Instance.currentBattleGO;
		BattleData pData = pBattle != null ? pBattle.GetComponent<BattleData>() : null;
		beastGO = pData != null ? pData.mainBeastGO : null;
		if (playerGO == null || beastGO == null)
		{
			return;
		}

		if (easingStartTime >= 0f)
		{
			float fValue = cameraManager.GetEasingValue(easingType, easingStartTime, easingDuration);
			targetOffset = Vector3.Lerp(startTargetOffset, targetOffsetTo, fValue);
			sourceOffset = Vector3.Lerp(startSourceOffset, sourceOffsetTo, fValue);
			// Once the easing value reaches 1, the shift is finished and its start time is
			// cleared.
			if (fValue >= 1f)
			{
				easingStartTime = -1f;
			}
		}
		if (playerEasingStartTime >= 0f)
		{
			float fValue = cameraManager.GetEasingValue(playerEasingType, playerEasingStartTime, playerEasingDuration);
			playerTargetOffset = Vector3.Lerp(playerStartTargetOffset, playerTargetOffsetTo, fValue);
			playerSourceOffset = Vector3.Lerp(playerStartSourceOffset, playerSourceOffsetTo, fValue);
			if (fValue >= 1f)
			{
				playerEasingStartTime = -1f;
			}
		}

		Transform pPlayerTr = playerGO.transform;
		// sourceBase is in the player's local frame. The default (0.4, 1.7, -2.4) puts the camera
		// 0.4 to the side, 1.7 up and 2.4 behind along the player's axes.
		Vector3 kSource = pPlayerTr.position + pPlayerTr.TransformDirection(sourceBase) + sourceOffset + playerSourceOffset;
		Vector3 kTarget = beastGO.transform.position + Vector3.up * targetHeight + targetOffset + playerTargetOffset;
		transform.position = kSource + cameraManager.Noise;
		// The same noise is added to the position and the look point, so the shake moves the view
		// sideways rather than swinging its aim.
		transform.LookAt(kTarget + cameraManager.Noise);
		if (skew != 0f)
		{
			// Rolls the view by skew degrees about its forward axis after LookAt, which would
			// otherwise discard the roll.
			transform.rotation *= Quaternion.AngleAxis(skew, Vector3.forward);
		}
	}
}
