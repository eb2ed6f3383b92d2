using System.Collections.Generic;
using UnityEngine;

// A bow challenge: hit every target named in TargetNames within ChallengeTime seconds. Won: gold, the quests'
// WinBowChallenge task; either way Elenna is rewarded/reset and the bow session closes.
public class BowChallengesManager : MonoBehaviour
{
	public static BowChallengesManager Instance = null;

	public string[] TargetNames = new string[0];
	public float ChallengeTime = 30f;
	public int GoldReward;

	[HideInInspector]
	public bool IsInChallenge;

	private bool m_bGameplayActive;
	private float m_fStartTime;
	private List<string> m_kTargetsHit = new List<string>();

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void StartChallenge()
	{
		m_kTargetsHit.Clear();
		m_fStartTime = TimeManager.time;
		IsInChallenge = true;
		m_bGameplayActive = true;
		// Elenna shows the shoot button only outside a challenge (Elenna.EnableBow): the challenge shows it.
		WorldGame.Instance.BowHUD.ShootButton.gameObject.SetActive(true);
	}

	public bool IsBowChallengeGameplayActive()
	{
		return IsInChallenge && m_bGameplayActive;
	}

	public void NotifyTargetHit(string strName)
	{
		if (!IsBowChallengeGameplayActive())
		{
			return;
		}

		if (System.Array.IndexOf(TargetNames, strName) < 0 || m_kTargetsHit.Contains(strName))
		{
			return;
		}

		m_kTargetsHit.Add(strName);

		if (m_kTargetsHit.Count >= TargetNames.Length)
		{
			EndChallenge(true);
		}
	}

	void Update()
	{
		if (IsBowChallengeGameplayActive() && TimeManager.time - m_fStartTime > ChallengeTime)
		{
			EndChallenge(false);
		}
	}

	void EndChallenge(bool bSuccess)
	{
		m_bGameplayActive = false;

		if (bSuccess)
		{
			GameData.AddGold(GoldReward);
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.WinBowChallenge, false);
		}

		WorldGame.Instance.ElennaNPC.RewardBowChallenge(bSuccess);
		IsInChallenge = false;
		WorldGame.Instance.CloseBowSession();
	}
}
