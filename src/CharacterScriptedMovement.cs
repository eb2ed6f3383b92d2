using UnityEngine;

// Moves its character along a scripted path: from where it is to a position over a duration with an easing, facing
// the way it goes and/or turning to a final rotation between two points of the move, optionally kept on the ground.
public class CharacterScriptedMovement : MonoBehaviour
{
	public LayerMask groundMask = 1;

	protected Vector3 m_kStartPos;
	protected Vector3 m_kEndPos;
	protected Quaternion m_kStartRot;
	protected Quaternion m_kEndRot;
	protected CameraManager.EasingTypes m_eEasing;
	protected float m_fDuration;
	protected float m_fStartTime = -1f;
	protected bool m_bFaceMovement;
	protected float m_fRotStart;
	protected bool m_bRotateToEnd;
	protected float m_fRotEnd;
	protected bool m_bStickToGround;

	// Moves to kPos; bFaceMovement: faces the way it goes; bRotateToEnd: turns to kRot between fRotStart and fRotEnd (0..1 of the move);
	// bStickToGround: keeps on the ground below.
	public void OnSetScriptedMovement(Vector3 kPos, Quaternion kRot, CameraManager.EasingTypes eEasing, float fDuration, bool bFaceMovement, float fRotStart, bool bRotateToEnd, float fRotEnd, bool bStickToGround)
	{
		m_kStartPos = transform.position;
		m_kStartRot = transform.rotation;
		m_kEndPos = kPos;
		m_kEndRot = kRot;
		m_eEasing = eEasing;
		m_fDuration = fDuration;
		m_bFaceMovement = bFaceMovement;
		m_fRotStart = fRotStart;
		m_bRotateToEnd = bRotateToEnd;
		m_fRotEnd = fRotEnd;
		m_bStickToGround = bStickToGround;
		m_fStartTime = TimeManager.Instance.MasterSource.TotalTime;
		Vector3 kDir = kPos - m_kStartPos;
		kDir.y = 0f;
		if (bFaceMovement && kDir.sqrMagnitude > 0.0001f)
		{
			m_kStartRot = Quaternion.LookRotation(kDir);
			transform.rotation = m_kStartRot;
		}
		if (eEasing == CameraManager.EasingTypes.None || fDuration <= 0f)
		{
			Apply(1f);
			m_fStartTime = -1f;
		}
	}

	// Puts pObject where pDestination is, at once.
	public void OnSetScriptedMovement(Transform pObject, Transform pDestination)
	{
		pObject.position = pDestination.position;
		pObject.rotation = pDestination.rotation;
	}

	void OnStopImmediately()
	{
		m_fStartTime = -1f;
	}

	protected void Apply(float t)
	{
		float fEased = CameraManager.Instance != null ? EasedValue(t) : t;
		Vector3 kPos = Vector3.Lerp(m_kStartPos, m_kEndPos, fEased);
		if (m_bStickToGround)
		{
			RaycastHit kHit;
			if (Physics.Raycast(kPos + Vector3.up * 2f, Vector3.down, out kHit, 4f, groundMask))
			{
				kPos.y = kHit.point.y;
			}
		}
		transform.position = kPos;
		if (m_bRotateToEnd)
		{
			float fRot = m_fRotEnd > m_fRotStart ? Mathf.Clamp01((t - m_fRotStart) / (m_fRotEnd - m_fRotStart)) : (t >= m_fRotStart ? 1f : 0f);
			transform.rotation = Quaternion.Slerp(m_kStartRot, m_kEndRot, fRot);
		}
	}

	protected float EasedValue(float t)
	{
		float fStart = TimeManager.Instance.MasterSource.TotalTime - t * m_fDuration;
		return CameraManager.Instance.GetEasingValue(m_eEasing, fStart, m_fDuration);
	}

	void Update()
	{
		if (m_fStartTime < 0f)
		{
			return;
		}
		float t = Mathf.Clamp01((TimeManager.Instance.MasterSource.TotalTime - m_fStartTime) / m_fDuration);
		Apply(t);
		if (t >= 1f)
		{
			m_fStartTime = -1f;
		}
	}
}
