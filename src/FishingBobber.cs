using UnityEngine;

// The float of a fishing spot's line: Retrieve reels it in towards the player; Reset puts it back where it was cast.
public class FishingBobber : MonoBehaviour
{
	public float RetrieveSpeed = 4f;

	private Vector3 m_kCastLocalPos;
	private bool m_bRetrieving;

	void Awake()
	{
		m_kCastLocalPos = transform.localPosition;
	}

	public void Reset()
	{
		m_bRetrieving = false;
		transform.localPosition = m_kCastLocalPos;
	}

	public void Retrieve()
	{
		m_bRetrieving = true;
	}

	void Update()
	{
		if (!m_bRetrieving)
		{
			return;
		}

		Vector3 kTarget = WorldGame.Instance.Player.transform.position;
		transform.position = Vector3.MoveTowards(transform.position, kTarget, RetrieveSpeed * TimeManager.deltaTime);
		if (transform.position == kTarget)
		{
			m_bRetrieving = false;
		}
	}
}
