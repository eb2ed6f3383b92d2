/*
 * A hovering enemy that holds the rigidbody pose it starts with and, when Wander is set, drifts
 * between random points around that pose. An OnHit message kills it: it plays effects, awards one
 * gem, records achievement and quest progress, saves its persistent status and destroys itself.
 * Start restores saved status and destroys the object if that leaves it inactive. Every frame
 * Update runs distance culling on the model before any wandering.
 */
using UnityEngine;

public partial class BlueMosquito : MonoBehaviour
{
    public static int GetBehaviourID() { return -209594626; }

    public Animator Anim;
    public GameObject GFXModel;
	public bool Wander;
	public float WanderSpeed;
	public float WanderFrequency;
	public float WanderRadius;
	public float RotationSpeed;
    public GameObject KillEffectPrefab;
	Vector3 m_kWanderPos;
	Vector3 m_kStartPos;
	Quaternion m_kStartRot;
	Quaternion m_kRotToReach;
	float m_fFallTimer;
	float m_fWanderTimer;
	float m_fNextWander;
    float m_fCullTimer;
    /// <summary>
    /// Static, so one culling distance is shared by every mosquito.
    /// </summary>
    public static float CULL_DISTANCE = 120f;

    [HideInInspector]
    public bool Dead;
    [HideInInspector]
    public bool Falling;
    [HideInInspector]
    public bool Fallen;

	void Start()
	{
		// Captured before Revive, which moves the body back to these values.
		m_kStartPos = GetComponent<Rigidbody>().position;
		m_kStartRot = GetComponent<Rigidbody>().rotation;

        Revive();

        GameUtils.LoadPersistentStatus(gameObject);
        if (!gameObject.activeInHierarchy)
        {
            Destroy(gameObject);
        }
    }

    void OnHit()
    {
        Die();
    }

    void Revive()
	{
        GetComponent<Rigidbody>().position = m_kStartPos;
        GetComponent<Rigidbody>().rotation = m_kStartRot;
        // A random start point in the idle clip keeps mosquitoes from animating in step.
        Anim.Play("stay", 0, UnityEngine.Random.Range(0.0f, 1.0f));
        Dead = false;
        Falling = false;
        Fallen = false;
        GetComponent<Rigidbody>().useGravity = false;
        // Kinematic and without gravity, the body is placed directly by Update rather than by
        // physics.
        GetComponent<Rigidbody>().isKinematic = true;
		m_fWanderTimer = TimeManager.time;
		// The wander target starts at home, and the first new target is chosen one second after
		// reviving.
		m_fNextWander = 1.0f;
		m_kWanderPos = m_kStartPos;
	}

    void Die()
    {
        GameAudioManager.Instance.PlaySoundWithPitch("mosquito_death", 1.0f, UnityEngine.Random.Range(0.4f, 1.3f));
        AchievementsManager.Instance.AddStep("KillBlueMosquitos", 1);
        QuestManager.Instance.Notify("KilledEnemy", Character.ID.BlueMosquito);

        if (KillEffectPrefab != null)
            Destroy(Instantiate(KillEffectPrefab, GetComponent<Rigidbody>().position, Quaternion.identity), 3.0f);

        Dead = true;
        GameAudioManager.Instance.PlaySound("get_diamond", 0.75f);
        EffectsManager.Instance.AddGemCoin(gameObject.transform.position, 1, 0.3f);
        GameData.AddGems(1);
        // The object is made inactive before its status is saved, the same state Start checks
        // after loading to destroy it.
        gameObject.SetActive(false);
        GameUtils.SavePersistentStatus(gameObject);
        Destroy(gameObject);
    }

	void RotateTowardsTarget()
	{
        Vector3 kDirection = GetComponent<Rigidbody>().position - m_kWanderPos;
        Quaternion kTarget = Quaternion.identity;
        // LookRotation needs a nonzero vector; at zero length the previous target rotation is
        // kept.
        if (kDirection.magnitude > 0.0f)
        {
            m_kRotToReach = Quaternion.LookRotation(kDirection);
        }
        Quaternion kCurrent = GetComponent<Rigidbody>().rotation;
        // Dropping x and z limits turning to the vertical axis; the slerped result goes through
        // Normalize before it is assigned.
        Quaternion kToReachNoX = new Quaternion(0, m_kRotToReach.y, 0, m_kRotToReach.w);
        Quaternion kNew = Quaternion.Slerp(kCurrent, kToReachNoX, TimeManager.deltaTime * RotationSpeed);
        Normalize(ref kNew, out kTarget);

        GetComponent<Rigidbody>().rotation = kTarget;
	}

	void Update()
	{
        WorldGame.HandleCulling(GetComponent<Rigidbody>(), GFXModel, CULL_DISTANCE, ref m_fCullTimer, 1.5f);

        if (Wander && !Falling && !Dead )
		{
			if (TimeManager.time - m_fWanderTimer > m_fNextWander)
			{
			    m_fWanderTimer = TimeManager.time;
				// The next interval lies between WanderFrequency and 1.5 times it; at 2 that is 2
				// to 3 seconds.
				m_fNextWander = UnityEngine.Random.Range(WanderFrequency, WanderFrequency * 1.5f);
				// Targets are offset from the start position rather than the current one, so the
				// mosquito stays within ±WanderRadius horizontally and ±1 vertically of home.
				m_kWanderPos = m_kStartPos + new Vector3(UnityEngine.Random.Range(-WanderRadius, WanderRadius),
					UnityEngine.Random.Range(-1f, 1f),
					UnityEngine.Random.Range(-WanderRadius, WanderRadius));
			}

			if (GetComponent<Rigidbody>().position != m_kWanderPos)
			{
				// MoveTowards moves at most WanderSpeed×deltaTime and lands exactly on the target,
				// so the inequality check stops movement; at speed 2 and deltaTime 0.02 a step is
				// 0.04.
				GetComponent<Rigidbody>().position = Vector3.MoveTowards(GetComponent<Rigidbody>().position, m_kWanderPos, TimeManager.deltaTime * WanderSpeed);
				RotateTowardsTarget();
			}
        }
	}
}
