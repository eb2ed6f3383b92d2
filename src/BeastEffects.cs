/*
 * Its handlers have no Unity event names, so they run when the beast's object receives messages of
 * the same names: hit, flash start and stop, and hand trails on and off. A flash swaps every child
 * renderer's colour to flashColor and back to the colour cached in Awake. It ends on
 * OnStopBeastFlashEffect or when Update sees the master clock reach m_fFlashEnd.
 */
using UnityEngine;

// On a beast: hit effects and flash when the player hits it, the trails of its hands while it attacks.
// beastTr is the beast's body (its root if unset); handTrails are TrailRenderers switched on during attacks.
public class BeastEffects : MonoBehaviour
{
	public Transform beastTr;
	public TrailRenderer[] handTrails = new TrailRenderer[0];
	public Vector3 hitFxOffset = new Vector3(0f, 1.2f, 0f);
	public float flashDuration = 0.12f;
	public Color flashColor = Color.white;

	/// <summary>
	/// -1 means no flash is running; Update compares the clock only while it is positive.
	/// </summary>
	protected float m_fFlashEnd = -1f;
	protected Renderer[] m_pRenderers;
	protected Color[] m_kColors;

	void Awake()
	{
		if (beastTr == null)
		{
			beastTr = transform;
		}
		m_pRenderers = GetComponentsInChildren<Renderer>();
		// One cached colour per renderer at the same index, so SetFlash can restore each renderer
		// to its own colour.
		m_kColors = new Color[m_pRenderers.Length];
		for (int i = 0; i < m_pRenderers.Length; i++)
		{
			m_kColors[i] = m_pRenderers[i].material != null ? m_pRenderers[i].material.color : Color.white;
		}
	}

	void OnBeastHit(BeastFightLogic.MsgInfo kInfo)
	{
		// Critical or power-charged hits get the full-size effect and others the small one. The
		// effect is placed hitFxOffset from beastTr in the beast's axes, so (0, 1.2, 0) is 1.2
		// above an upright beast.
		GameObject pFx = kInfo.IsCritical || kInfo.PowerChargeLevel > 0 ? EffectsManager.Instance.FX_Hit01 : EffectsManager.Instance.FX_Hit01_small;
		Effects.AddCachedEffect(beastTr.position + beastTr.TransformDirection(hitFxOffset), pFx, 2f, true);
	}

	void OnStartBeastFlashEffect(int iId)
	{
		// A new flash only pushes the end out: a flash at 10.00 with 0.12 duration ends at 10.12.
		m_fFlashEnd = TimeManager.Instance.MasterSource.TotalTime + flashDuration;
		SetFlash(true);
	}

	void OnStopBeastFlashEffect()
	{
		m_fFlashEnd = -1f;
		SetFlash(false);
	}

	protected void SetFlash(bool bOn)
	{
		for (int i = 0; i < m_pRenderers.Length; i++)
		{
			if (m_pRenderers[i] != null && m_pRenderers[i].material != null)
			{
				m_pRenderers[i].material.color = bOn ? flashColor : m_kColors[i];
			}
		}
	}

	void EnableHandTrail(Character pCharacter)
	{
		SetTrails(true);
	}

	void DisableHandTrail()
	{
		SetTrails(false);
	}

	protected void SetTrails(bool bOn)
	{
		for (int i = 0; i < handTrails.Length; i++)
		{
			if (handTrails[i] != null)
			{
				handTrails[i].enabled = bOn;
			}
		}
	}

	void Update()
	{
		if (m_fFlashEnd > 0f && TimeManager.Instance.MasterSource.TotalTime >= m_fFlashEnd)
		{
			OnStopBeastFlashEffect();
		}
	}
}
