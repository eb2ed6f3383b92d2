/*
 * Drives a mosquito enemy. Revive puts it back at its start pose as a kinematic body without
 * gravity. Update then, when Wander is on, moves it toward random points near the start and turns
 * it as it goes. An OnHit message kills it: it plays sounds, records achievement and quest
 * progress, may drop gold, destroys the object and reports to the spawner set through SetSpawner.
 */
using UnityEngine;

public partial class Mosquito : MonoBehaviour
{
	public Animator Anim;
	public LayerMask GroundLayer;
	public bool Wander;
	public float WanderSpeed;
	public float WanderFrequency;
	public float WanderRadius;
	public float RotationSpeed;
	public GameObject KillEffectPrefab;
	public GameObject FallEffectPrefab;
	public bool GiveGoldReward = true;

	Vector3 m_kWanderPos;
	Vector3 m_kStartPos;
	Quaternion m_kStartRot;
	Quaternion m_kRotToReach;
	float m_fFallTimer;

	float m_fWanderTimer;
	float m_fNextWander;

	EnemySpawner m_pCurrentEnemySpawner;
	
	[HideInInspector]
	public bool Dead;

	[HideInInspector]
	public bool Falling;

	[HideInInspector]
	public bool Fallen;

	public static int GetBehaviourID() { return -646161081; }

	// Use this for initialization
	void Start()
	{
		m_kStartPos = GetComponent<Rigidbody>().position;
		m_kStartRot = GetComponent<Rigidbody>().rotation;
		Revive();
	}

	void OnHit()
	{
		Die();
	}

	void Revive()
	{
		GetComponent<Rigidbody>().position = m_kStartPos;
		GetComponent<Rigidbody>().rotation = m_kStartRot;
		// A random start phase stops nearby mosquitoes from flapping in sync.
		Anim.Play("stay", 0, Random.Range(0f, 1f));
		Dead = false;
		Falling = false;
		Fallen = false;

		GetComponent<Rigidbody>().useGravity = false;
		// Movement is done by setting the position directly, so physics must not pull it down.
		GetComponent<Rigidbody>().isKinematic = true;
		m_fWanderTimer = TimeManager.time;
		// The first wander target is chosen one second after reviving.
		m_fNextWander = 1.0f;
		m_kWanderPos = m_kStartPos;
	}

	void Die()
	{
		AchievementsManager.Instance.AddStep("KillMosquitos", 1);

		GameAudioManager.Instance.PlaySoundWithPitch("mosquito_death", 1f, Random.Range(0.4f, 1.3f));

		GameAudioManager.Instance.PlaySoundRange ("mosquito_die", 2);

		// Bow-challenge targets do not count toward the killed-enemy quest.
		if (GetComponent<ArrowTarget> ().UsedInBowChallenge == false)
			QuestManager.Instance.Notify("KilledEnemy", Character.ID.Mosquito, false);

		if (KillEffectPrefab != null) 
		{
			Destroy(Instantiate(KillEffectPrefab, GetComponent<Rigidbody>().position, Quaternion.identity), 3);
		}

		//reward 
		Dead = true;
		// Range(0, 3) > 0 pays out two times in three. The base reward is 1 or 2, doubled to 2 or
		// 4 one time in four, and then the coin multiplier is applied.
		if (GiveGoldReward && Random.Range(0, 3) > 0) {

				GameAudioManager.Instance.PlaySound ("World/money_rocks", 0.5f);
				EffectsManager.Instance.AddCoin(gameObject.transform.position, 1, 0.3f);
				int reward = UnityEngine.Random.Range (1, 3);
				if (UnityEngine.Random.Range (0, 4) == 0) {
					EffectsManager.Instance.AddCoin(gameObject.transform.position + new Vector3 (0, 0.25f, 0), 1, 0.3f);
					reward *= 2 ;
				}

			//Bonus
			reward = GameData.ApplyCoinsMultiplier(reward);

				GameData.AddGold (reward, true, true);

		}



		Destroy(gameObject);
		if(m_pCurrentEnemySpawner != null)
		{
			m_pCurrentEnemySpawner.EnemyDied(gameObject);
		}
	}

	void SetSpawner(EnemySpawner pSpawner)
	{
		m_pCurrentEnemySpawner = pSpawner;

		//Se lo spawner attuale usa Bow Challenge, non deve dare gold
		if (pSpawner.UsedInBowChallenge == true)
			GiveGoldReward = false;
	}

	void RotateTowardsTarget()
	{
		// Points from the wander target to the mosquito; at zero length the previous m_kRotToReach
		// is kept.
		Vector3 vTarget = GetComponent<Rigidbody>().position - m_kWanderPos;

		Quaternion newRot = Quaternion.identity;
		if(vTarget.magnitude > 0.0f)
		{
			m_kRotToReach = Quaternion.LookRotation(vTarget);
		}

		Quaternion currentRot  = GetComponent<Rigidbody>().rotation;
		// Only the y and w components are kept, and the slerped result is passed through Normalize
		// before use.
		Quaternion dest = new Quaternion(0f, m_kRotToReach.y, 0f, m_kRotToReach.w);
		Quaternion tilt = Quaternion.Slerp(currentRot, dest, TimeManager.deltaTime * RotationSpeed);
		Normalize(ref tilt, out newRot);
		GetComponent<Rigidbody>().rotation = newRot;
	}

	// Update is called once per frame
	void Update()
	{

		if (Wander && !Falling && !Dead)
		{
			if (TimeManager.time - m_fWanderTimer > m_fNextWander)
			{
				m_fWanderTimer = TimeManager.time;
				// Each target is held for WanderFrequency to 1.5 times that many seconds.
				m_fNextWander = Random.Range(WanderFrequency, WanderFrequency * 1.5f);
				// Targets fall inside a cube of half-size WanderRadius centred on the start
				// position.
				m_kWanderPos = m_kStartPos + new Vector3(Random.Range(-WanderRadius,WanderRadius), Random.Range(-WanderRadius,WanderRadius), Random.Range(-WanderRadius,WanderRadius));
			}

			if(GetComponent<Rigidbody>().position != m_kWanderPos)
			{
				// Steps WanderSpeed units per second toward the target without overshooting it.
				GetComponent<Rigidbody>().position = Vector3.MoveTowards(GetComponent<Rigidbody>().position, m_kWanderPos, TimeManager.deltaTime * WanderSpeed);
				RotateTowardsTarget();
			}
		}

	}

}
