/*
 * Tappable beetle: a tap makes it fly up and away, plays sounds, notifies achievements and quests,
 * and grants one gem or some gold, plus experience. Update moves the fleeing beetle each frame.
 * Six seconds after the tap it destroys the beetle, or it hides it and restores its starting pose
 * after a random delay.
 */
using UnityEngine;
using System.Collections;

public class Beatle : MonoBehaviour
{
    public static int GetBehaviourID() { return -1283866159; }

    public Animator Anim;
    public GameObject GFXModel;
    [HideInInspector]
    public float Speed;
    public GameObject KillEffectPrefab;
    public bool Wander;
    public float RespawnTime;

    [System.NonSerialized]
    public bool Respawning;

    Vector3 m_kGotoPos;
	Vector3 m_kStartPos;
	Quaternion m_kStartRot;
	Quaternion m_kRotToReach;
    float m_fTappedTime;
    float m_fCullTimer;

    [HideInInspector]
    public bool Tapped;
    public static float CULL_DISTANCE = 60.0f;

	void Start()
    {
        // Units per second, because Update scales it by delta time in MoveTowards.
        Speed = UnityEngine.Random.Range(2.65f, 3.2f);

		// The start pose is captured once here, and Revive puts the beetle back into it on every
		// respawn.
		m_kStartPos = transform.position;
		m_kStartRot = transform.rotation;

        Revive();
	}

    void Revive()
    {
        transform.position = m_kStartPos;
        transform.rotation = m_kStartRot;
        m_kGotoPos = m_kStartPos;
        // The idle clip starts at a random normalized time, so separate beetles play out of phase.
        Anim.Play("Beatle_Stay", 0, UnityEngine.Random.Range(0.0f, 1.0f));
        Tapped = false;
        m_fTappedTime = -1.0f;
    }

	void OnTap()
	{
		// Taps are ignored while the beetle is already fleeing, so each life grants its reward
		// only once.
		if (Tapped)
			return;

		Escape();
	}

	void Escape()
	{
        GameAudioManager.Instance.PlaySound("fire_wham", 0.5f);
        GameAudioManager.Instance.PlaySound("beetle", 0.6f);
        AchievementsManager.Instance.AddStep("ScareBeetles", 1);
        QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.ScareBeetles);
        Tapped = true;
		// The flight target is 3 units ahead and 10 units up from where the beetle was tapped.
		m_kGotoPos = transform.position + transform.transform.forward * 3.0f + Vector3.up * 10.0f;
        m_fTappedTime = TimeManager.time;

        if (KillEffectPrefab != null)
            Destroy(Instantiate(KillEffectPrefab, transform.position, Quaternion.identity), 3.0f);

		Anim.Play("Beatle_Fly");
        // Random.Range with ints excludes the upper bound, so a configured value of 10 gives a 1
        // in 10 chance of rolling 1. A value of 1 or less never produces a gem.
        int probability = (int)BeastQuestDataLoader.Instance.GetConfigValue("Gem_Finding_Probability_Tapping");
        int gemOrCoin = UnityEngine.Random.Range(0, probability);
        bool gem = gemOrCoin == 1 && GameData.CheckCanWinBigMold();
        if (gem)
        {
            
            Vector3 kOffset = new Vector3(0.0f, 0.0f, 0.0f);
            EffectsManager.Instance.AddGemCoin(gameObject.transform.position + kOffset, 1, 0.5f);
            EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.008f, 0.11f);
            GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
            AchievementsManager.Instance.AddStep("TapTapGem", 1);
            GameData.AddGems(1);
        }
        else
        {
            GameAudioManager.Instance.PlaySound("World/money_rocks", 0.5f);
            EffectsManager.Instance.AddCoin(gameObject.transform.position, 1, 0.3f);

            // This gives 2 or 3 gold before the multiplier is applied.
            int gold = UnityEngine.Random.Range(2, 4);
            gold = GameData.ApplyCoinsMultiplier(gold);
            GameData.AddGold(gold);
        }
        // Every tap grants 3 to 5 experience, whichever reward was chosen.
        GameData.AddExp(UnityEngine.Random.Range(3, 6));
    }

	void RotateTowardsTarget()
	{
		Vector3 kDirection = transform.position - m_kGotoPos;

		// LookRotation needs a direction of nonzero length, so this step is skipped once the
		// beetle is at its target.
		if (kDirection.magnitude > 0.0f)
		{
			m_kRotToReach = Quaternion.LookRotation(kDirection);
		}

        transform.rotation = Quaternion.Slerp(transform.rotation, new Quaternion(0, transform.rotation.y, transform.rotation.z, transform.rotation.w), TimeManager.deltaTime * 4.0f);
	}

	void Update()
	{
        if (Respawning)
            return;

        WorldGame.HandleCulling(GetComponent<Rigidbody>(), GFXModel, CULL_DISTANCE, ref m_fCullTimer, 1.5f);

        if (Tapped)
        {
            if (transform.position != m_kGotoPos)
            {
                transform.position = Vector3.MoveTowards(transform.position, m_kGotoPos, TimeManager.deltaTime * Speed);

			    RotateTowardsTarget();
            }

            // Six seconds after the tap, the beetle is either recycled or removed, depending on
            // whether RespawnTime is positive.
            if (TimeManager.time - m_fTappedTime > 6.0f)
            {
                if (RespawnTime > 0.0f)
                    Respawn();
                else
                    Destroy(gameObject);
            }
        }
	}

    void Respawn()
    {
        // The coroutine runs on GameManager because deactivating this object would stop any
        // coroutine that it hosts itself.
        GameManager.Instance.StartCoroutine(RespawnTask());
    }

    IEnumerator RespawnTask()
    {
        gameObject.SetActive(false);
        Respawning = true;

        // The wait falls between half and all of RespawnTime, so a value of 20 waits 10 to 20
        // seconds.
        float fTimeToWait = UnityEngine.Random.Range(RespawnTime / 2.0f, RespawnTime);
        yield return new WaitForSeconds(fTimeToWait);

        gameObject.SetActive(true);
        Revive();
        Respawning = false;
    }
}
