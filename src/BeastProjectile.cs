using UnityEngine;

// A snowball or ice ball that Nanook holds (OnAttachToBeast: free to be thrown) and throws at the player (OnStartThrow):
// it flies to the player's point plus an offset and spread on the game clock (slowed with the game); on arrival it hits
// the player ("OnProjectileHit" to the battle, whose NanookPlayerThrowLogic acts for Tom) unless its collider was
// disabled (a correct QTE) or it was cut, then it is hidden.
public class BeastProjectile : MonoBehaviour
{
	public bool isIceBall;
	public Transform handTr;
	public float flightTime = 1f;

	[HideInInspector]
	public bool IsFree = true;

	protected Vector3 m_kStart;
	protected Vector3 m_kEnd;
	protected float m_fThrowStart = -1f;
	protected float m_fSpeed = 1f;
	protected bool m_bHarmless;

	void OnAttachToBeast()
	{
		IsFree = true;
		m_bHarmless = false;
		m_fSpeed = 1f;
		m_fThrowStart = -1f;
		if (handTr != null)
		{
			transform.parent = handTr;
			transform.localPosition = Vector3.zero;
		}
	}

	public void OnStartThrow(Vector3 kTargetOffset, Vector3 kSpread)
	{
		Transform pPlayer = GameManager.Instance.playerGO.transform;
		transform.parent = null;
		m_kStart = transform.position;
		m_kEnd = pPlayer.position + pPlayer.TransformDirection(kTargetOffset + kSpread);
		m_fThrowStart = TimeManager.Instance.MasterSource.TotalTime;
		IsFree = false;
	}

	void OnDoubleSpeed()
	{
		m_fSpeed = 2f;
	}

	void OnBeingCut()
	{
		m_bHarmless = true;
		Free();
	}

	void OnDisableCollider()
	{
		m_bHarmless = true;
	}

	protected void Free()
	{
		m_fThrowStart = -1f;
		gameObject.SetActive(false);
	}

	void Update()
	{
		if (m_fThrowStart < 0f)
		{
			return;
		}
		float t = (TimeManager.Instance.MasterSource.TotalTime - m_fThrowStart) * m_fSpeed / Mathf.Max(0.01f, flightTime);
		transform.position = Vector3.Lerp(m_kStart, m_kEnd, Mathf.Clamp01(t));
		if (t >= 1f)
		{
			if (!m_bHarmless)
			{
				GameManager.Instance.currentBattleGO.SendMessage("OnProjectileHit", isIceBall, SendMessageOptions.DontRequireReceiver);
			}
			Free();
		}
	}
}
