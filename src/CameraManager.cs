/*
 * Holds one camera shake at a time. StartShake stores the shake's settings and start time. Each
 * Update then sets Noise to a random offset along this camera's right and up axes, scaled by a
 * ramp-in, hold and ramp-out envelope, and clears it once the whole span has passed.
 * GetEasingValue turns elapsed game time into a 0..1 curve for other movers. GetShakeForHitDir
 * picks a shake shape for a fight hit.
 */
using UnityEngine;

// On the main camera: the shake (a noise the camera behaviours add to their position and look point) and the easing
// curves they share.
public class CameraManager : Manager<CameraManager>
{
	public static CameraManager Instance { get { return Manager<CameraManager>.Get(); } }

	public enum EasingTypes
	{
		None,
		Lerp,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseOutCubic,
		EaseInOutCubic,
		SmoothDamp
	}

	public enum ShakeTypes
	{
		None,
		Random,
		Horizontal,
		MoreDown,
		MoreUp
	}

	[HideInInspector]
	public Vector3 Noise = Vector3.zero;

	protected ShakeTypes m_eShakeType = ShakeTypes.None;
	protected float m_fIntensity;
	protected float m_fDuration;
	protected float m_fSmoothStart;
	protected float m_fSmoothEnd;
	/// <summary>
	/// -1 means no shake is running: Update skips its work, and the non-override check below
	/// ignores the stored intensity.
	/// </summary>
	protected float m_fShakeStart = -1f;
	protected bool m_bUnscaled;

	public void StartShake(ShakeTypes eType, float fIntensity, float fDuration, float fSmoothStart, float fSmoothEnd)
	{
		StartShake(eType, fIntensity, fDuration, fSmoothStart, fSmoothEnd, false, true);
	}

	// bUnscaled: the shake runs on real time (not slowed by slow motion); bOverride: replaces a stronger shake under way.
	public void StartShake(ShakeTypes eType, float fIntensity, float fDuration, float fSmoothStart, float fSmoothEnd, bool bUnscaled, bool bOverride)
	{
		if (eType == ShakeTypes.None)
		{
			return;
		}
		// Without override, a weaker shake is dropped while another runs; an equal or stronger one
		// replaces it.
		if (!bOverride && m_fShakeStart >= 0f && fIntensity < m_fIntensity)
		{
			return;
		}
		m_eShakeType = eType;
		m_fIntensity = fIntensity;
		m_fDuration = fDuration;
		m_fSmoothStart = fSmoothStart;
		m_fSmoothEnd = fSmoothEnd;
		m_bUnscaled = bUnscaled;
		// Taken after m_bUnscaled is set, because Now reads it; the start time and later elapsed
		// times then use the same clock.
		m_fShakeStart = Now();
	}

	public void EndShakeImmediately()
	{
		m_fShakeStart = -1f;
		Noise = Vector3.zero;
	}

	public ShakeTypes GetShakeForHitDir(PlayerFightLogic.HitDirections eDir)
	{
		switch (eDir)
		{
			case PlayerFightLogic.HitDirections.CenterLeft:
			case PlayerFightLogic.HitDirections.CenterRight:
			case PlayerFightLogic.HitDirections.LeftLeft:
			case PlayerFightLogic.HitDirections.RightRight:
				return ShakeTypes.Horizontal;
			case PlayerFightLogic.HitDirections.HeavyCenter:
			case PlayerFightLogic.HitDirections.HeavyLeft:
			case PlayerFightLogic.HitDirections.HeavyRight:
				return ShakeTypes.MoreDown;
		}
		return ShakeTypes.Random;
	}

	// 0..1 progress of an easing begun at fStartTime (game time) lasting fDuration.
	public float GetEasingValue(EasingTypes eType, float fStartTime, float fDuration)
	{
		// Example: started at 10 with duration 2, read at 11, gives t 0.5, so EaseInQuad returns
		// 0.25 and EaseOutQuad 0.75. A zero duration counts as finished (t 1).
		float t = fDuration > 0f ? Mathf.Clamp01((TimeManager.Instance.MasterSource.TotalTime - fStartTime) / fDuration) : 1f;
		switch (eType)
		{
			case EasingTypes.None:
				return 1f;
			case EasingTypes.EaseInQuad:
				return t * t;
			case EasingTypes.EaseOutQuad:
				return t * (2f - t);
			case EasingTypes.EaseInOutQuad:
				return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case EasingTypes.EaseOutCubic:
				t -= 1f;
				return t * t * t + 1f;
			case EasingTypes.EaseInOutCubic:
				return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
			case EasingTypes.SmoothDamp:
				return t * t * (3f - 2f * t);
		}
		return t;
	}

	void OnResetSmoothdamp()
	{
		Noise = Vector3.zero;
	}

	protected float Now()
	{
		return m_bUnscaled ? Time.unscaledTime : TimeManager.Instance.MasterSource.TotalTime;
	}

	void Update()
	{
		if (m_fShakeStart < 0f)
		{
			return;
		}
		float fElapsed = Now() - m_fShakeStart;
		// Example: a 0.2 ramp-in, 1 s hold and 0.3 ramp-out give 1.5 s in all; the envelope is 0.5
		// at 0.1 s and again at 1.35 s.
		float fTotal = m_fSmoothStart + m_fDuration + m_fSmoothEnd;
		if (fElapsed >= fTotal)
		{
			EndShakeImmediately();
			return;
		}
		float fEnvelope = 1f;
		if (fElapsed < m_fSmoothStart)
		{
			// Reached only when elapsed time is below the ramp-in, so m_fSmoothStart is above zero
			// here.
			fEnvelope = fElapsed / m_fSmoothStart;
		}
		else if (fElapsed > m_fSmoothStart + m_fDuration && m_fSmoothEnd > 0f)
		{
			fEnvelope = 1f - (fElapsed - m_fSmoothStart - m_fDuration) / m_fSmoothEnd;
		}
		// Intensity 1 at full envelope gives offsets of up to ±0.1 on each axis.
		float fAmp = m_fIntensity * fEnvelope * 0.1f;
		float fX = Random.Range(-1f, 1f) * fAmp;
		float fY = Random.Range(-1f, 1f) * fAmp;
		switch (m_eShakeType)
		{
			case ShakeTypes.Horizontal:
				fY *= 0.2f;
				break;
			case ShakeTypes.MoreDown:
				fX *= 0.3f;
				fY = -Mathf.Abs(fY);
				break;
			case ShakeTypes.MoreUp:
				fX *= 0.3f;
				fY = Mathf.Abs(fY);
				break;
		}
		// Built from this camera's own axes, so the offset always lies in the view plane.
		Noise = transform.right * fX + transform.up * fY;
	}
}
