/*
 * Breaks after RequiredTaps calls to OnTapSecretWall. It then moves its child named reward out
 * into the wall's parent, shows it, saves the wall's inactive status and destroys the wall. Update
 * runs every 0.15 seconds, shows Particles near the player and chimes a bell whose volume and pan
 * follow distance and camera side.
 */
using System;
using UnityEngine;

public class SecretWall : MonoBehaviour
{
    private int m_iCurrentTaps;
    private GameObject m_pReward;

    public int RequiredTaps;

    public GameObject TapEffect;
    public float EffectDestroyTime;

    public GameObject Particles;

    public static int GetBehaviourID()
    {
        return -280023091;
    }

    private void Start()
    {
        this.m_pReward = base.transform.Find("reward").gameObject;
        this.m_pReward.SetActive(false);

        GameUtils.LoadPersistentStatus(base.gameObject);
        if (!base.gameObject.activeSelf)
        {
            // The reward is still a child here, so a wall cleared earlier is removed together with
            // its hidden reward.
            Destroy(base.gameObject);
        }
    }

    private void OnTapSecretWall()
    {
        this.m_iCurrentTaps++;

        if(TapEffect != null)
        {
            Effects.AddCachedEffect(base.transform.position + new Vector3(UnityEngine.Random.Range(0.01f, 0.05f), UnityEngine.Random.Range(0.01f, 0.05f), UnityEngine.Random.Range(0.01f, 0.05f)), TapEffect, EffectDestroyTime, true);
        }
        
        if (this.m_iCurrentTaps >= this.RequiredTaps)
        {
            this.PlaceReward();

            AchievementsManager.Instance.AddStep("SecretWall", 1);

			base.gameObject.SetActive(false);
			GameUtils.SavePersistentStatus(base.gameObject);

            GameAudioManager.Instance.PlaySound("rock_collect", false);

            Destroy(base.gameObject);
        }

        // This plays on every tap, the breaking one too, and the integer range gives suffixes 1 to
        // 3.
        GameAudioManager.Instance.PlaySound("snowball_impact0" + UnityEngine.Random.Range(1, 4), false);
    }

    private void PlaceReward()
    {
        // Reparenting keeps the reward alive when the wall is destroyed.
        this.m_pReward.transform.parent = base.gameObject.transform.parent;
        this.m_pReward.SetActive(true);
    }

    float m_fUpdateTimer = -1.0f;

    float nextDingTime = -1.0f;

    private void Update()
    {
		float kNow = TimeManager.Instance.MasterSource.TotalTime;

		if (kNow - this.m_fUpdateTimer > 0.15f)
        {
			this.m_fUpdateTimer = kNow;
			
			Vector3 kAway = WorldGame.Instance.PlayerTransform.position - this.transform.position;

			float kDist = kAway.sqrMagnitude;

			// Distances are squared: 5000 is about 70.7 units, and 300 is about 17.3.
			Particles.SetActive(kDist < 5000.0f);

			if (kDist < 300.0f)
			{
				if (kNow > nextDingTime && GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.OpenWorld)
				{
					float kSoundAtten = 1000.0f;

					// Gain falls from 0.3 toward zero: a squared distance of 100 gives 0.2.
					float gain = 0.3f - kDist * 1.0f / kSoundAtten;
					gain = Mathf.Clamp01(gain);

					Vector3 pCamToTarget = WorldGame.Instance.Cam.GetComponent<Camera>().transform.position - transform.position;

					// Because of the negation, a positive pan means the wall sits to the camera's
					// right.
					float pan = Vector3.Dot(WorldGame.Instance.Cam.GetComponent<Camera>().transform.right, pCamToTarget.normalized);
					GameAudioManager.Instance.PlaySound("little_bell0" + UnityEngine.Random.Range(0, 3), gain, pan * -1.0f);

					nextDingTime = kNow + 0.25f + UnityEngine.Random.Range(0, 2.6f);
				}
			}
        }
    }
}
