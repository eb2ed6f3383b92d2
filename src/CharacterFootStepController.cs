using UnityEngine;

// Plays a footstep sound while its character walks (moves on the ground faster than a step speed), one every stepInterval.
public class CharacterFootStepController : MonoBehaviour
{
	public string stepSound = "footstep";
	public float stepInterval = 0.35f;
	public float minSpeed = 0.5f;
	public float volume = 0.4f;

	protected Vector3 m_kLastPos;
	protected float m_fNextStep;

	void OnEnable()
	{
		m_kLastPos = transform.position;
	}

	void Update()
	{
		float fDt = Time.deltaTime;
		Vector3 kMove = transform.position - m_kLastPos;
		// The last position is taken before any early return, so a pause in walking never adds up
		// into one long move on the next frame.
		m_kLastPos = transform.position;
		// Only horizontal movement counts, so falling or jumping alone never plays steps.
		kMove.y = 0f;
		CharacterController pController = GetComponent<CharacterController>();
		// A zero frame time is left before dividing; with no CharacterController the character
		// counts as grounded.
		if (fDt <= 0f || kMove.magnitude / fDt < minSpeed || (pController != null && !pController.isGrounded))
		{
			return;
		}
		if (Time.time >= m_fNextStep)
		{
			m_fNextStep = Time.time + stepInterval;
			GameAudioManager.Instance.PlaySound(stepSound, volume);
		}
	}
}
