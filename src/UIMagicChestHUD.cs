/*
 * Opening charges the gem cost and counts an attempt before the chest's Open runs. ChestReward
 * then turns one roll in [0, 100) into the prize, and the NoWins counter makes gems certain once
 * enough attempts come up empty.
 */
using System.Collections;
using UnityEngine;

// Aduro's magic chest HUD (page "MagicChestHUD"): open the chest for Aduro_Chest_Cost gems (store when short) or
// leave; ChestReward pays what the chest gives: gems after Aduro_Chest_NoWins_Max empty-handed attempts (or by
// Aduro_Chest_Gem_Prob %), else a potion (Aduro_Chest_Potion_Prob %), else gold.
public class UIMagicChestHUD : UIPage
{
	public UITopStatusBar TopStatusBar;
	public UITextField CostText;

	void OnShow(UIPage pPage)
	{
		TopStatusBar.RefreshData();
		CostText.text = GetCost().ToString();
	}

	static int GetCost()
	{
		return (int)BeastQuestDataLoader.Instance.GetConfigValue("Aduro_Chest_Cost");
	}

	void OnOpenClick(UIButton pButton)
	{
		// Ignored while a chest opening is under way or there is no current chest.
		if (AduroMagicChest.Opening || WorldGame.Instance.CurrentMagicChest == null)
		{
			return;
		}

		int iCost = GetCost();
		if (GameData.Gems < iCost)
		{
			Manager<UIManager>.Get().PushPopup("StorePopup");
			Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
			return;
		}

		GameData.RemoveGems(iCost);
		GameData.AduroAttempts++;
		WorldGame.Instance.CurrentMagicChest.Open();
	}

	void OnCloseClick(UIButton pButton)
	{
		if (AduroMagicChest.Opening || WorldGame.Instance.CurrentMagicChest == null)
		{
			return;
		}
		WorldGame.Instance.CurrentMagicChest.DisableMagicChest();
	}

	public IEnumerator ChestReward(Vector3 kPos)
	{
		BeastQuestDataLoader pData = BeastQuestDataLoader.Instance;
		float fRoll = Random.Range(0f, 100f);

		// One roll picks every prize. With Gem_Prob 10 and Potion_Prob 30, a roll of 7 gives gems,
		// 25 gives a potion (under 40) and 55 gives gold.
		if (GameData.AduroNoWins >= (int)pData.GetConfigValue("Aduro_Chest_NoWins_Max") || fRoll < pData.GetConfigValue("Aduro_Chest_Gem_Prob"))
		{
			// Only gems reset the counter; potions and gold both count as empty-handed.
			GameData.AduroNoWins = 0;
			// Integer ranges exclude the top value: 1 to 3 gems here, and 20 to 100 gold below
			// before the multiplier.
			int iGems = Random.Range(1, 4);
			EffectsManager.Instance.AddGemCoin(kPos, iGems, 0.3f);
			GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
			GameData.AddGems(iGems);
		}
		else
		{
			GameData.AduroNoWins++;
			if (fRoll < pData.GetConfigValue("Aduro_Chest_Gem_Prob") + pData.GetConfigValue("Aduro_Chest_Potion_Prob"))
			{
				GameData.AddPotions(1);
			}
			else
			{
				GameData.AddGold(GameData.ApplyCoinsMultiplier(Random.Range(20, 101)));
			}
		}

		DataManager.SaveGlobalData();
		// Nothing is awaited; the coroutine ends on its first step.
		yield break;
	}
}
