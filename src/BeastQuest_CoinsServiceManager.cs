/*
 * Offers a rewarded video only when VideoAdsManager has one ready. The gems are granted in the
 * callback, and only when the ad reports a reward.
 */
using UnityEngine;

// Free gems for watching a video ad (the store's video button): the reward is the catalogue's "purchase_gems_4" quantity.
public class BeastQuest_CoinsServiceManager : Manager<BeastQuest_CoinsServiceManager>
{
	public enum SourceType
	{
		GemsStore
	}

	public static BeastQuest_CoinsServiceManager Instance { get { return Manager<BeastQuest_CoinsServiceManager>.Get(); } }

	public int NumGemsReward
	{
		// Read from the catalogue on every access, so the reward follows the loaded data.
		get { return BeastQuest_InAppManager.GetInappDataForShopProductKey("purchase_gems_4").quantity; }
	}

	private new void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}

	public bool IsFreeGemsVideoAvailable()
	{
		return VideoAdsManager.Instance != null && VideoAdsManager.Instance.AreVideoAdsAvailable();
	}

	public void OnFreeCoinsSelected(SourceType eSource)
	{
		if (!IsFreeGemsVideoAvailable())
		{
			return;
		}
		VideoAdsManager.Instance.RequestVideoAd(OnVideoFinished);
	}

	private void OnVideoFinished(bool bRewarded)
	{
		if (!bRewarded)
		{
			return;
		}
		GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
		GameData.AddGems(NumGemsReward, false);
	}
}
