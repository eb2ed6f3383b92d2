/*
 * Makes a bird take off when an object whose name contains Player enters its trigger, then hides
 * it and may bring it back later. Awake stores the start position and picks a random speed,
 * OnTriggerEnter starts the flight through FlyAway, and Update moves the bird and ends the flight
 * after six seconds by disabling the object. A coroutine run on the WorldGame instance re-enables
 * it, and OnEnable then returns it to its start position.
 */
using UnityEngine;
using System.Collections;
using KGFUtils;

public class Crow : MonoBehaviour
{
	/// <summary>
	/// Squared distance, compared with SqrMagnitude so no square root is needed; it equals 70
	/// units.
	/// </summary>
	static float DISAPPEAR_DISTANCE = 70.0f * 70.0f;
	public float RespawnTime;
	public float FlySpeedAdd;

	public GameObject gfxMdl;

	Animator m_pAnimator;
	bool m_bFlying;
	Vector3 m_kStartPosition;
	Vector3 m_kFlyPosition;
	float m_fFlySpeed;
	float m_fStartFlyTime;
	float m_fNextRandomFly;

	bool canRespawn = true;

	public static int GetBehaviourID() { return -807438251; }


	void Awake()
	{
		m_pAnimator = GetComponentInChildren<Animator>();
		m_kStartPosition = transform.position;
		// Example: with FlySpeedAdd 2, the speed is drawn from 6 to 12 units per second.
		m_fFlySpeed = UnityEngine.Random.Range(4+FlySpeedAdd, 10+FlySpeedAdd);
		// Seconds after takeoff before the bird starts moving toward its target.
		m_fNextRandomFly = UnityEngine.Random.Range(0.3f, 0.5f);

	}

	void OnEnable()
	{
		m_pAnimator.Play("stay");
		transform.position = m_kStartPosition;
		canRespawn = true;
	}

	void OnTriggerEnter(Collider kCollider)
	{
		if (m_bFlying == true)
			return;
		
		if (kCollider.gameObject.name.Contains("Player") == false) 
			return;

		canRespawn = false;
		FlyAway();
		
	}

	void OnTriggerExit(Collider kCollider)
	{

		if (kCollider.gameObject.name.Contains("Player") == false) 
			return;
		
		canRespawn = true;
	}

	// Update is called once per frame
	void Update ()
	{
		
		float fDist = Vector3.SqrMagnitude(WorldGame.Instance.PlayerTransform.position - transform.position);
		if (fDist > DISAPPEAR_DISTANCE)
		{
			// The early return also stops flight movement while the player is far away.
			if (gfxMdl.activeSelf == true)
				gfxMdl.SetActive(false);

			return;
		}
		else
		{
			if (gfxMdl.activeSelf == false)
			{
				gfxMdl.SetActive(true);
				m_pAnimator.Play("stay");
			}
		}



		if (m_bFlying)
		{
			// The flight ends six seconds after takeoff; with RespawnTime 5 the bird returns after
			// a random 5 to 10 seconds, and with 0 or less it stays disabled.
			if (TimeManager.time - m_fStartFlyTime > 6.0f)
			{
				if(RespawnTime > 0)
					WorldGame.Instance.StartCoroutine(ReactivateCrowAfter(UnityEngine.Random.Range(RespawnTime, RespawnTime * 2.0f)));

				gameObject.SetActive(false);
				return;
			}

			if (TimeManager.time - m_fStartFlyTime > m_fNextRandomFly)
				transform.position = Vector3.MoveTowards(transform.position, m_kFlyPosition, TimeManager.deltaTime * m_fFlySpeed);
		}
		else
			return;

	}




	void FlyAway()
	{
		if (name.Contains("Crow")) {
			GameAudioManager.Instance.PlaySound ("World/crow_voice", 0.8f);
			GameAudioManager.Instance.PlaySoundRange ("World/crow_flight", 2);
			QuestManager.Instance.Notify ("GenericTaskDone", QuestStep.GenericTaskTypes.ScareCrow, false);
		}

		if (name.Contains ("Seagull")) {
			GameAudioManager.Instance.PlaySound ("seagull_single", 0.8f);
			QuestManager.Instance.Notify ("GenericTaskDone", QuestStep.GenericTaskTypes.ScareCrabs, false);
		}

		m_fStartFlyTime = TimeManager.time;

		m_bFlying = true;
		m_pAnimator.CrossFade("flyStart", 0.1f);
		// The target is 6 units ahead of the takeoff point and 12 units above it.
		m_kFlyPosition = transform.position + transform.forward * 6.0f;
		m_kFlyPosition += Vector3.up * 12.0f;


	}

	IEnumerator ReactivateCrowAfter(float fTime)
	{
		yield return new WaitForSeconds(fTime);

		// Clearing the flag first lets the bird be scared again once it is re-enabled.
		m_bFlying = false;
		gameObject.SetActive(true);

	}

}
