/*
 * LateUpdate runs each frame: a mouse drag turns yaw and pitch, a running Restore blend then
 * overrides both, and the damping is chosen (ramped when SetDampProgressive was called). The
 * current distance then eases toward Distance + DistanceAdjust. Place then moves the camera part
 * of the way toward its orbit point and aims it at the target's head height. A value of -1 marks
 * three pieces of state as off or unset: the current distance, the restore start and the damping
 * start.
 */
using UnityEngine;

// On the main camera, for the OpenWorld gameplay: orbits its target (the player, or Elenna) at Distance, turned by
// dragging the mouse while InputEnabled, following it with Damping; Restore puts it back behind the target.
public class WorldCamera : CameraType
{
	public Transform target;
	public bool InputEnabled = true;
	public float Distance = 5f;
	public float DistanceAdjust;
	public float MinY = -20f;
	public float MaxY = 60f;
	public float SpeedX = 8f;
	public float SpeedY = 6f;
	public float Damping = 6f;
	public float NextDistInterpCoeff = 2f;
	public float height = 1.5f;
	public float defaultPitch = 15f;
	public int groundLayer = 1;

	protected float m_fYaw;
	protected float m_fPitch;
	/// <summary>
	/// -1 makes the first LateUpdate snap straight to the desired distance instead of easing out
	/// from zero.
	/// </summary>
	protected float m_fCurDistance = -1f;
	protected float m_fSavedYaw;
	protected float m_fSavedPitch;
	protected float m_fRestoreStart = -1f;
	protected float m_fRestoreDuration;
	protected float m_fRestoreFromYaw;
	protected float m_fRestoreFromPitch;
	protected float m_fRestoreToYaw;
	protected float m_fDampFrom = -1f;
	protected float m_fDampStart;
	protected float m_fDampDuration;
	/// <summary>
	/// Reset in OnEnable so a drag is not measured against a position from before the camera was
	/// disabled.
	/// </summary>
	protected Vector3 m_kLastMouse;

	public void SetCameraTarget(Transform pTarget)
	{
		target = pTarget;
	}

	public void Restore()
	{
		Restore(0f, true);
	}

	// Turns back behind the target over fDuration (at once when bImmediate).
	public void Restore(float fDuration, bool bImmediate)
	{
		if (target == null)
		{
			return;
		}
		// The target's facing, so the camera ends up behind it.
		m_fRestoreToYaw = target.eulerAngles.y;
		if (bImmediate || fDuration <= 0f)
		{
			m_fYaw = m_fRestoreToYaw;
			m_fPitch = defaultPitch;
			m_fRestoreStart = -1f;
			m_fCurDistance = Distance + DistanceAdjust;
			// A blend of 1 places the camera at once, with no damping lag.
			Place(1f);
			return;
		}
		m_fRestoreFromYaw = m_fYaw;
		m_fRestoreFromPitch = m_fPitch;
		m_fRestoreDuration = fDuration;
		m_fRestoreStart = Time.time;
	}

	public void SaveRot()
	{
		m_fSavedYaw = m_fYaw;
		m_fSavedPitch = m_fPitch;
	}

	public void RestoreLastRot()
	{
		m_fYaw = m_fSavedYaw;
		m_fPitch = m_fSavedPitch;
	}

	// Damping grows from fFrom to its value over fDuration seconds.
	public void SetDampProgressive(float fFrom, float fDuration)
	{
		m_fDampFrom = fFrom;
		m_fDampStart = Time.time;
		m_fDampDuration = fDuration;
	}

	void OnEnable()
	{
		if (target == null && GameManager.Instance != null && GameManager.Instance.playerGO != null)
		{
			target = GameManager.Instance.playerGO.transform;
		}
		m_kLastMouse = Input.mousePosition;
	}

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		Vector3 kMouse = Input.mousePosition;
		// The press frame is skipped because the pointer may jump there, which would turn the
		// camera sharply.
		if (InputEnabled && Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
		{
			Vector3 kDelta = kMouse - m_kLastMouse;
			// For example, a 10-pixel move right with SpeedX 8 turns yaw by 1.6 degrees.
			m_fYaw += kDelta.x * SpeedX * 0.02f;
			m_fPitch = Mathf.Clamp(m_fPitch - kDelta.y * SpeedY * 0.02f, MinY, MaxY);
		}
		m_kLastMouse = kMouse;

		if (m_fRestoreStart >= 0f)
		{
			// Restore starts a blend only when fDuration > 0, so this never divides by zero.
			float t = Mathf.Clamp01((Time.time - m_fRestoreStart) / m_fRestoreDuration);
			// Gives the shortest signed turn, in [-180, 180): from 350 to 10, (-340 % 360 + 540) %
			// 360 - 180 = 20, so the camera turns 20 degrees rather than back by 340.
			float fTurn = ((m_fRestoreToYaw - m_fRestoreFromYaw) % 360f + 540f) % 360f - 180f;
			m_fYaw = m_fRestoreFromYaw + fTurn * t;
			m_fPitch = Mathf.Lerp(m_fRestoreFromPitch, defaultPitch, t);
			if (t >= 1f)
			{
				m_fRestoreStart = -1f;
			}
		}

		float fDamping = Damping;
		if (m_fDampFrom >= 0f)
		{
			// A zero duration jumps straight to Damping.
			float t = m_fDampDuration > 0f ? Mathf.Clamp01((Time.time - m_fDampStart) / m_fDampDuration) : 1f;
			fDamping = Mathf.Lerp(m_fDampFrom, Damping, t);
			if (t >= 1f)
			{
				m_fDampFrom = -1f;
			}
		}
		float fDesired = Distance + DistanceAdjust;
		m_fCurDistance = m_fCurDistance < 0f ? fDesired : Mathf.Lerp(m_fCurDistance, fDesired, Mathf.Clamp01(NextDistInterpCoeff * Time.deltaTime));
		// With Damping 6 at 60 fps, the blend is about 0.1 per frame; a damping of zero or less
		// snaps the camera.
		Place(fDamping > 0f ? Mathf.Clamp01(fDamping * Time.deltaTime) : 1f);
	}

	protected void Place(float fBlend)
	{
		Quaternion kRot = Quaternion.Euler(m_fPitch, m_fYaw, 0f);
		Vector3 kLookAt = target.position + Vector3.up * height;
		Vector3 kPos = kLookAt - kRot * Vector3.forward * m_fCurDistance;
		transform.position = Vector3.Lerp(transform.position, kPos, fBlend);
		// Aimed after the lerp, so the camera faces the target even while its position lags
		// behind.
		transform.LookAt(kLookAt);
	}
}
