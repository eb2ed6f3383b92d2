/*
 * Shows the three equipment levels and their next-level costs, and handles upgrades. A click maps
 * its button to an item index, checks the level cap and gold, then charges, upgrades and redraws.
 * Indices 0, 1 and 2 tie together Items, GetLevel, the text and button arrays and the upgrade
 * call, so all of their orders must match.
 */
using UnityEngine;

// The equipment popup (popup "EquipmentPopup"): sword, shield and armor levels with their upgrade costs in gold
// (config "<Item>_Cost_Level<next level>"), upgrades refused (store opened) when gold is short; the amulets page.
public class UIEquipmentPopup : UIPopup
{
	public enum SubMenus
	{
		Equipment,
		Amulets
	}

	public const int MAX_LEVEL = 17;
	private static readonly string[] Items = { "Sword", "Shield", "Armor" };

	public GameObject EquipmentPanel;
	public GameObject AmuletsPanel;
	// One entry per item, in the order Sword, Shield, Armor.
	public UITextField[] LevelTexts = new UITextField[0];
	public UITextField[] CostTexts = new UITextField[0];
	public UIButton[] UpgradeButtons = new UIButton[0];

	void OnShow(UIPopup pPopup)
	{
		ShowMenu(SubMenus.Equipment);
	}

	public void ShowMenu(SubMenus eMenu)
	{
		EquipmentPanel.SetActive(eMenu == SubMenus.Equipment);
		AmuletsPanel.SetActive(eMenu == SubMenus.Amulets);
		Refresh();
	}

	static int GetLevel(int iItem)
	{
		return iItem == 0 ? GameData.SwordLevel : (iItem == 1 ? GameData.ShieldLevel : GameData.ArmorLevel);
	}

	/// <summary>
	/// Reads the cost of the next level: a sword at level 3 looks up "Sword_Cost_Level4". Callers
	/// here check MAX_LEVEL first, so no key past level 17 is read.
	/// </summary>
	public static int GetUpgradeCost(int iItem)
	{
		return (int)BeastQuestDataLoader.Instance.GetConfigValue(Items[iItem] + "_Cost_Level" + (GetLevel(iItem) + 1));
	}

	public static bool CanAffordAnyUpgrade()
	{
		for (int i = 0; i < Items.Length; ++i)
		{
			if (GetLevel(i) < MAX_LEVEL && GameData.Gold >= GetUpgradeCost(i))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Arrays shorter than three entries skip the missing items. A maxed item shows no cost and a
	/// Disabled button.
	/// </summary>
	void Refresh()
	{
		for (int i = 0; i < Items.Length; ++i)
		{
			bool bMax = GetLevel(i) >= MAX_LEVEL;
			if (i < LevelTexts.Length) LevelTexts[i].text = GetLevel(i).ToString();
			if (i < CostTexts.Length) CostTexts[i].text = bMax ? string.Empty : GetUpgradeCost(i).ToString();
			if (i < UpgradeButtons.Length) UpgradeButtons[i].State = bMax ? UIButton.StateType.Disabled : UIButton.StateType.Idle;
		}
	}

	void OnUpgradeClick(UIButton pButton)
	{
		// The button's position in UpgradeButtons gives the item. A button not in the array gives
		// -1 and is ignored.
		int iItem = System.Array.IndexOf(UpgradeButtons, pButton);
		if (iItem < 0 || GetLevel(iItem) >= MAX_LEVEL)
		{
			return;
		}

		int iCost = GetUpgradeCost(iItem);
		// When gold is short, nothing is spent. The pushed store is the newest popup, so
		// FrontPopup is the store, and it is set to its coins tab.
		if (GameData.Gold < iCost)
		{
			GameAudioManager.Instance.PlaySound("Interface/click", true);
			Manager<UIManager>.Get().PushPopup("StorePopup");
			Manager<UIManager>.Get().FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Coins);
			return;
		}

		GameAudioManager.Instance.PlaySound("boost_equip", true);
		GameData.RemoveGold(iCost);
		if (iItem == 0) GameData.UpgradeSword();
		else if (iItem == 1) GameData.UpgradeShield();
		else GameData.UpgradeAmor();

		Refresh();
		WorldGame.Instance.HUD.CheckForEquipmentReminder();
	}

	void OnAmuletsClick(UIButton pButton)
	{
		ShowMenu(SubMenus.Amulets);
	}

	void OnEquipmentClick(UIButton pButton)
	{
		ShowMenu(SubMenus.Equipment);
	}

	void OnCloseClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/close_quest_popup", true);
		UIRoot.Instance.ClosePopup("EquipmentPopup");
	}
}
