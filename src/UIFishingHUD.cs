using System.Collections;
using UnityEngine;

// The fishing HUD (page "FishingHUD", opened by FishingSpot): the line waits a few seconds, a fish bites (splash,
// "pull now" shown) and Pull must be tapped within the spot's FishHookTimeWindow. Caught: a fish from the spot's
// pools is shown on the line, XP and gold by its weight, quests get CatchFish (and the Fishing tasks); either way
// the spot loses a chance. Exit leaves the spot.
public class UIFishingHUD : UIPage
{
	public GameObject PullNowText;
	public UITextField FishText;
	public float MinBiteWait = 2f;
	public float MaxBiteWait = 6f;
	public float BigFishPounds = 20f;

	[HideInInspector]
	public float animStartTime;

	private enum FishingStates
	{
		Waiting,
		Biting,
		Reeling
	}

	private FishingStates m_eState;
	private float m_fBiteTime;

	void OnEnable()
	{
		PullNowText.SetActive(false);
		FishText.text = string.Empty;
		WaitForBite();
	}

	void WaitForBite()
	{
		m_eState = FishingStates.Waiting;
		m_fBiteTime = TimeManager.time + Random.Range(MinBiteWait, MaxBiteWait);
	}

	void Update()
	{
		FishingSpot pSpot = WorldGame.Instance.CurrentFishingSpot;
		if (pSpot == null || !pSpot.Enabled)
		{
			return;
		}

		if (m_eState == FishingStates.Waiting && TimeManager.time >= m_fBiteTime)
		{
			m_eState = FishingStates.Biting;
			animStartTime = TimeManager.time;
			PullNowText.SetActive(false);
			PullNowText.SetActive(true);
			WorldGame.Instance.Player.State = WorldPlayer.States.FISHING_HURRY;
			pSpot.SetActiveCam();
		}
		else if (m_eState == FishingStates.Biting && TimeManager.time - animStartTime > pSpot.FishHookTimeWindow)
		{
			// The fish got away.
			PullNowText.SetActive(false);
			WorldGame.Instance.Player.State = WorldPlayer.States.FISHING_IDLE;
			pSpot.SetIdleCam();
			pSpot.RemoveChance();
			WaitForBite();
		}
	}

	void OnPullClick(UIButton pButton)
	{
		if (m_eState != FishingStates.Biting)
		{
			return;
		}

		PullNowText.SetActive(false);
		StartCoroutine(CatchFish(WorldGame.Instance.CurrentFishingSpot));
	}

	IEnumerator CatchFish(FishingSpot pSpot)
	{
		m_eState = FishingStates.Reeling;

		FishData pFish = pSpot.GetFish();
		if (pFish.FishType == FishData.FishTypes.Rare)
		{
			// No other rare one for the next two minutes (FishingSpot.GetFish).
			pSpot.lastRareTime = TimeManager.Instance.MasterSource.TotalTime;
		}
		pSpot.AddFish(pFish.gameObject);
		pSpot.RetrieveBobber();
		WorldGame.Instance.Player.State = WorldPlayer.States.FISHING_REWARD;
		GameAudioManager.Instance.PlaySound("water_splash", true);

		int iXp = Mathf.RoundToInt(pFish.FishPounds * 2f);
		int iGold = GameData.ApplyCoinsMultiplier(Mathf.RoundToInt(pFish.FishPounds));
		pSpot.totalXpEarned += iXp;
		pSpot.totalCoinsEarned += iGold;
		FishText.text = FishData.GetLocaleString(pFish.FishType) + " " + pFish.FishPounds + " lb";

		GameData.AddExp(iXp);
		GameData.AddGold(iGold);
		AchievementsManager.Instance.AddStep("CatchFish", 1);
		QuestManager.Instance.Notify("CatchFish", pFish.FishType, false);
		QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.Fishing, false);
		if (pFish.FishPounds >= BigFishPounds)
		{
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.FishingBig, false);
		}

		yield return new WaitForSeconds(3f);

		pSpot.RemoveFish();
		FishText.text = string.Empty;
		if (pSpot.Enabled)
		{
			WorldGame.Instance.Player.State = WorldPlayer.States.FISHING_IDLE;
			pSpot.SetIdleCam();
		}
		pSpot.RemoveChance();
		WaitForBite();
	}

	void OnExitClick(UIButton pButton)
	{
		FishingSpot pSpot = WorldGame.Instance.CurrentFishingSpot;
		if (pSpot != null && m_eState != FishingStates.Reeling)
		{
			pSpot.DisableSpot();
		}
	}
}
