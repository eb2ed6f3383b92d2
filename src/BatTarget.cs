/*
 * Drives a bat enemy that hovers at its spawn point and can wander to random nearby spots with
 * flap sounds. When hit, it pays rewards, drops to the ground and removes itself. Start records
 * the rigidbody pose and calls Revive. OnHit leads to Die, which starts the fall, and Update ends
 * the fall through EndFall, which destroys the GameObject. A spawner set through SetSpawner is
 * told when the bat dies.
 */
using UnityEngine;

public partial class BatTarget : MonoBehaviour {

    public Animator Anim;
	public LayerMask GroundLayer;
	public Character.ID BatID;
	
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
    
    float m_fFlapTimer;
    float m_fNextFlap;

    EnemySpawner m_pCurrentEnemySpawner;

    [HideInInspector]
	public bool Dead;
	[HideInInspector]
	public bool Falling;
    [HideInInspector]
    public bool Fallen;

    /// <summary>
    /// This value is kept when no ground is found below the bat; the fall then ends only by the
    /// time limit in Update.
    /// </summary>
    Vector3 m_kFallDestination = new Vector3(999,999,999);

    SphereCollider m_pNonTriggerCollider;

	void Start()
    {
        m_kStartPos = GetComponent<Rigidbody>().position;
        m_kStartRot = GetComponent<Rigidbody>().rotation;
		Revive();
	}

  	void OnHitWithExplosiveArrow()
	{
		if (BatID == Character.ID.FlameBat)
		{
			AchievementsManager.Instance.AddStep("KillFlameBatsExplosiveArrow", 1);
		}
	}

	void OnHit()
	{
		Die();
	}

	void Revive()
	{
        SetNonTriggerColliderActive(true);
        GetComponent<Rigidbody>().position = m_kStartPos;
		GetComponent<Rigidbody>().rotation = m_kStartRot;
		// Starting the idle loop at a random point keeps several bats from flapping in step.
		Anim.Play("stay", 0, Random.Range(0.0f, 1.0f));
		Dead = false;
		Falling = false;
        Fallen = false;
		GetComponent<Rigidbody>().useGravity = false;
		// With the body kinematic and gravity off, the bat moves only when Update sets its
		// rigidbody position.
		GetComponent<Rigidbody>().isKinematic = true;

		// An m_fNextWander of 1 means the first wander target is picked about one second after
		// revival.
		m_fWanderTimer = TimeManager.time;
		m_fNextWander = 1.0f;
	}

    /// <summary>
    /// The first call searches the SphereColliders, sets every non-trigger one and caches the last
    /// of them. Later calls change only the cached collider, and if none is found the search runs
    /// again next time.
    /// </summary>
    void SetNonTriggerColliderActive(bool bValue)
    {
        if (m_pNonTriggerCollider != null)
        {
            m_pNonTriggerCollider.enabled = bValue;
        }
        else
        {
            SphereCollider[] colliders = GetComponents<SphereCollider>();
            for (int i = 0; i < colliders.Length; ++i)
            {
                if (!colliders[i].isTrigger)
                {
                    m_pNonTriggerCollider = colliders[i];
                    m_pNonTriggerCollider.enabled = bValue;
                }
            }
        }
    }

    void StartFall()
	{
		Falling = true;
        SetNonTriggerColliderActive(false);
        m_kFallDestination = new Vector3(999, 999, 999);
        RaycastHit hitInfo;
        // Casts up to 100 units down on GroundLayer. The destination keeps the bat's x and z, so
        // the later distance check effectively compares height.
        if (Physics.Raycast(GetComponent<Rigidbody>().position, Vector3.down, out hitInfo, 100.0f, GroundLayer))
        {
            m_kFallDestination = new Vector3(GetComponent<Rigidbody>().position.x, hitInfo.point.y, GetComponent<Rigidbody>().position.z);
			WorldGame.Instance.AddDebugSphere(m_kFallDestination, 5);
        }
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Rigidbody>().isKinematic = false;
		// A random yaw impulse of up to 8 in either direction spins the bat as it drops.
		GetComponent<Rigidbody>().AddTorque(new Vector3(0f, Random.Range(-8.0f, 8.0f), 0.0f), ForceMode.Impulse);
		m_fFallTimer = TimeManager.time;
	}

	void EndFall()
	{
        GameAudioManager.Instance.PlaySound("bat_ground", 0.7f);
		Falling = false;
        Fallen = true;
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = true;
		if (FallEffectPrefab != null)
		{
			GameObject effect = GameObject.Instantiate(FallEffectPrefab, GetComponent<Rigidbody>().position, Quaternion.identity) as GameObject;
			GameObject.Destroy(effect, 3.0f);
		}
        GameObject.Destroy(this.gameObject);
	}

	void Die()
	{
        GameAudioManager.Instance.PlaySoundRange("bat_death", 2, 0.7f);
		AchievementsManager.Instance.AddStep("KillBats", 1);
		// Kills of bats used in a bow challenge are not reported to quests.
		if(!GetComponent<ArrowTarget>().UsedInBowChallenge)
		{
			QuestManager.Instance.Notify("KilledEnemy", BatID);
		}
		if (KillEffectPrefab != null)
		{
			GameObject effect = GameObject.Instantiate(KillEffectPrefab, GetComponent<Rigidbody>().position, Quaternion.identity) as GameObject;
			GameObject.Destroy(effect, 3.0f);	
		}
		Dead = true;		
		Anim.Play("kill_hit");		
		StartFall();

        // Two kills in three give gold. The value starts at 1 or 2; a one-in-four chance doubles
        // it to 2 or 4 and adds a second coin. The result then goes through the coins multiplier.
        if (GiveGoldReward && Random.Range(0,3) > 0)
		{
			GameAudioManager.Instance.PlaySound("World/money_rocks", 0.5f);
			EffectsManager.Instance.AddCoin(gameObject.transform.position, 1, 0.3f);
			int nStoneValue = Random.Range(1, 3);
			if (Random.Range(0, 4) == 0)
			{
				EffectsManager.Instance.AddCoin(gameObject.transform.position + new Vector3(0.0f, 0.25f, 0.0f), 1, 0.3f);
				nStoneValue = nStoneValue * 2;
			}
			nStoneValue = GameData.ApplyCoinsMultiplier(nStoneValue);
			GameData.AddGold(nStoneValue, true, true);

		}
        if (m_pCurrentEnemySpawner != null)
        {
            m_pCurrentEnemySpawner.EnemyDied(gameObject);
        }
	}

    void SetSpawner(EnemySpawner pSpawner)
    {
        m_pCurrentEnemySpawner = pSpawner;
        if (pSpawner.UsedInBowChallenge)
        {
            GiveGoldReward = false;
        }
    }

    void RotateTowardsTarget()
    {
        Vector3 direction = (GetComponent<Rigidbody>().position- m_kWanderPos);
        Quaternion result = Quaternion.identity;
        if (direction.sqrMagnitude > 0)
        {
            m_kRotToReach = Quaternion.LookRotation(direction);
        }
        Quaternion current = GetComponent<Rigidbody>().rotation;
        // Keeping only the y and w parts turns the target into a turn about the vertical axis; the
        // blend goes through Normalize before it is applied.
        Quaternion trueTarget = new Quaternion(0, m_kRotToReach.y, 0, m_kRotToReach.w);
        Quaternion slerp = Quaternion.Slerp(current, trueTarget, TimeManager.deltaTime * RotationSpeed);
        Normalize(ref slerp, out result);
        GetComponent<Rigidbody>().rotation = result;
    }
    void Update()
    {
        float time = TimeManager.time;
        if (Falling)
		{
            float sqrMag = Vector3.SqrMagnitude(GetComponent<Rigidbody>().position - m_kFallDestination);
            // The fall ends within 0.4 units of the ground point (using squared distances) or more
            // than 5 seconds after StartFall, which also covers a raycast miss.
            if (sqrMag < 0.4f * 0.4f)
			{
                EndFall();
                return;
			}
            else if (time - m_fFallTimer > 0.5f && time-m_fFallTimer > 5.0f)
            {
                EndFall();
            }
		}
		if (Wander && !Falling && !Dead)
		{

            // Flaps play at random gaps of 0.4 to 1.75 seconds with a random pitch, and only when
            // an AudioSource exists.
            if (time - m_fFlapTimer > m_fNextFlap)
            {
                m_fFlapTimer = time;
                m_fNextFlap = Random.Range(0.4f, 1.75f);
                if (GetComponent<AudioSource>() != null)
                {
                    GetComponent<AudioSource>().pitch = Random.Range(0.6f, 1.5f);
                    GameAudioManager.Instance.Play3DSound(GetComponent<AudioSource>());
                }
            }
			if (time - m_fWanderTimer > m_fNextWander)
			{			
				m_fWanderTimer = time;
				// A new target comes every 1 to 1.5 times WanderFrequency seconds, inside a cube
				// of half-size WanderRadius around the start position rather than the current one.
				m_fNextWander = Random.Range(WanderFrequency, WanderFrequency * 1.5f);
				m_kWanderPos = m_kStartPos + new Vector3(Random.Range(-WanderRadius, WanderRadius), Random.Range(-WanderRadius, WanderRadius), Random.Range(-WanderRadius, WanderRadius));
			}
            // Movement is capped at WanderSpeed units per second and stops exactly on the target,
            // so the bat holds still there until the next pick.
            if (GetComponent<Rigidbody>().position != m_kWanderPos)
            {
                GetComponent<Rigidbody>().position = Vector3.MoveTowards(GetComponent<Rigidbody>().position, m_kWanderPos, TimeManager.deltaTime * WanderSpeed);
                RotateTowardsTarget();
            }			
		}
    }
}
