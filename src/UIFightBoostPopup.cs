/*
 * Runs the pre-fight boost popup, which offers up to three boosts (Shield, Armor, Sword), one per
 * slot, and charges gold for the first purchase and gems after that. OnEnable reads prices from
 * config based on player level and hides every slot. It then fills one slot per type, picks the
 * currency from whether any booster is already active, refreshes the slots and plays the open
 * animation. Buying or equipping goes through EquipBoost, which moves the shared static currency
 * and gem price forward and tells the gameplay manager to activate the booster. Close plays the
 * close animation and then hands control back to the in-game page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFightBoostPopup : MonoBehaviour
{
	public enum BoostTypes
	{
		Sword,
		Shield,
		Armor
	}

	public enum CurrencyTypes
	{
		Gold,
		Gems
	}

	/// <summary>
	/// Static, so it is shared by every instance and keeps its value between openings; OnEnable
	/// sets it again each time the popup opens.
	/// </summary>
	[NonSerialized]
	public static CurrencyTypes currentCurrency = CurrencyTypes.Gold;

	public UIFightBoostElement[] boostsElements;

	public UITextField tfTitle;

	public Sprite gemsIco;

	public Sprite goldIco;

	/// <summary>
	/// Starting value only; OnEnable always replaces it with a config value.
	/// </summary>
	protected int boostCostInGold = 200;

	/// <summary>
	/// Set to the second price on enable and raised to the third price after any gem purchase.
	/// </summary>
	protected int boostCostInGems;

	protected int secondBoostCostInGem = 4;

	protected int thirdBoostCostInGem = 5;

	protected List<BoostTypes> currentBoostsList = new List<BoostTypes>();

	protected GameplaysManager gameplayManager;

	protected UIIngamePage ingamePage;

	private Animation m_pAnim;

	private float m_fAnimTimer;

	private GameObject m_pMenu;

	/// <summary>
	/// True from Close until the delayed close coroutine finishes.
	/// </summary>
	[HideInInspector]
	public bool IsClosing;

	public static int GetBehaviourID()
	{
		return -267262913;
	}

	private void Signal_OnBtContinueRelease(UIButton button)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", false);
		Close();
	}

	/// <summary>
	/// Finds the slot whose buy button was pressed and charges its price in the current currency.
	/// If the player has too little, it opens the store on the matching tab instead of buying.
	/// UpdateBoosts runs afterwards in every case, so the remaining slots show the new currency and
	/// price after a purchase.
	/// </summary>
	private void Signal_OnBuyBoostRelease(UIButton button)
	{
		for (int i = 0; i < boostsElements.Length; i++)
		{
			// The casts make the comparison use UnityEngine.Object equality.
			if ((UnityEngine.Object)button == (UnityEngine.Object)boostsElements[i].btBuy)
			{
				int cost = GetBoostCostByType(boostsElements[i].Type);
				if (currentCurrency == CurrencyTypes.Gems)
				{
					if (GameData.Gems >= cost)
					{
						GameData.RemoveGems(cost, true);
						EquipBoost(boostsElements[i]);
					}
					else
					{
						Manager<UIManager>.Get().PushPopup("StorePopup");
						((Component)Manager<UIManager>.Get().FrontPopup).GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
					}
				}
				else if (GameData.Gold >= cost)
				{
					GameData.RemoveGold(cost);
					EquipBoost(boostsElements[i]);
				}
				else
				{
					Manager<UIManager>.Get().PushPopup("StorePopup");
					((Component)Manager<UIManager>.Get().FrontPopup).GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Coins);
				}
				break;
			}
		}
		UpdateBoosts();
	}

	/// <summary>
	/// Equips without any charge or funds check.
	/// </summary>
	private void Signal_OnEquipBoostRelease(UIButton button)
	{
		for (int i = 0; i < boostsElements.Length; i++)
		{
			if (button == boostsElements[i].btEquip)
			{
				EquipBoost(boostsElements[i]);
				break;
			}
		}
	}

	/// <summary>
	/// Every branch gives the same price for the current currency, so the boost type does not
	/// change the cost.
	/// </summary>
	public int GetBoostCostByType(BoostTypes t)
	{
		int cost = 0;
		switch (t)
		{
		case BoostTypes.Shield:
			cost = (currentCurrency == CurrencyTypes.Gems) ? boostCostInGems : boostCostInGold;
			break;
		case BoostTypes.Sword:
			cost = (currentCurrency == CurrencyTypes.Gems) ? boostCostInGems : boostCostInGold;
			break;
		default:
			cost = (currentCurrency == CurrencyTypes.Gems) ? boostCostInGems : boostCostInGold;
			break;
		}
		return cost;
	}

	/// <summary>
	/// activeInHierarchy is also false whenever the popup itself is inactive.
	/// </summary>
	public int GetActiveBoostsNumber()
	{
		int count = 0;
		for (int i = 0; i < boostsElements.Length; i++)
		{
			if (boostsElements[i].gameObject.activeInHierarchy)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Skips the type if three slots are already shown or the type is already shown. Otherwise it
	/// uses the active count as the next slot index, which assumes active slots fill the lowest
	/// indices. Example: once Shield and Armor are shown the count is 2, so Sword goes into
	/// boostsElements[2].
	/// </summary>
	public void AddBoostToPopup(BoostTypes t)
	{
		int activeBoostsNumber = GetActiveBoostsNumber();
		if (activeBoostsNumber == 3)
		{
			return;
		}
		for (int i = 0; i < boostsElements.Length; i++)
		{
			if (boostsElements[i].gameObject.activeInHierarchy && boostsElements[i].Type == t)
			{
				return;
			}
		}
		boostsElements[activeBoostsNumber].gameObject.SetActive(true);
		int cost = (currentCurrency == CurrencyTypes.Gems) ? boostCostInGems : boostCostInGold;
		boostsElements[activeBoostsNumber].SetState(UIFightBoostElement.BoostElementStates.Buy);
		boostsElements[activeBoostsNumber].SetBoost(t, 0, cost);
		boostsElements[activeBoostsNumber].SetCurrency();
	}

	/// <summary>
	/// Re-prices every visible slot that is not equipped, and marks a slot Equipped if the gameplay
	/// manager reports its booster as already active. The owned count is always passed as 0.
	/// </summary>
	public void UpdateBoosts()
	{
		for (int i = 0; i < boostsElements.Length; i++)
		{
			if (!boostsElements[i].gameObject.activeInHierarchy)
			{
				continue;
			}
			if (boostsElements[i].State == UIFightBoostElement.BoostElementStates.Equipped)
			{
				continue;
			}
			int owned = 0;
			int cost = (currentCurrency == CurrencyTypes.Gems) ? boostCostInGems : boostCostInGold;
			bool active = false;
			switch (boostsElements[i].Type)
			{
			case BoostTypes.Sword:
				active = gameplayManager.SwordBoosterActive();
				break;
			case BoostTypes.Armor:
				active = gameplayManager.ArmorBoosterActive();
				break;
			case BoostTypes.Shield:
				active = gameplayManager.ShieldBoosterActive();
				break;
			}
			if (active)
			{
				boostsElements[i].SetState(UIFightBoostElement.BoostElementStates.Equipped);
			}
			else
			{
				boostsElements[i].SetState(UIFightBoostElement.BoostElementStates.Buy);
			}
			boostsElements[i].SetBoost(boostsElements[i].Type, owned, cost);
			boostsElements[i].SetCurrency();
		}
	}

	/// <summary>
	/// The first equip while in gold switches the currency to gems, so later slots cost
	/// secondBoostCostInGem. A later equip while in gems raises the gem price to
	/// thirdBoostCostInGem. Example: gold buy, then the next slot costs the second price, then
	/// after that gem buy the last slot costs the third price.
	/// </summary>
	private void EquipBoost(UIFightBoostElement boost)
	{
		boost.SetState(UIFightBoostElement.BoostElementStates.Equipped);
		if (currentCurrency == CurrencyTypes.Gold)
		{
			currentCurrency = CurrencyTypes.Gems;
		}
		else
		{
			boostCostInGems = thirdBoostCostInGem;
		}
		switch (boost.Type)
		{
		case BoostTypes.Armor:
			// SendMessage calls the named method on components of the gameplay manager's
			// GameObject.
			gameplayManager.SendMessage("OnActivateArmorBooster");
			break;
		case BoostTypes.Shield:
			gameplayManager.SendMessage("OnActivateShieldBooster");
			break;
		case BoostTypes.Sword:
			gameplayManager.SendMessage("OnActivateSwordBooster");
			break;
		}
		GameAudioManager.Instance.PlaySound("Interface/boost_equip", false);
	}

	private void OnEnable()
	{
		// Levels below 6 use Cost1, levels 6 to 8 use Cost2, and level 9 and above use Cost3.
		if (GameData.PlayerLevel < 6)
		{
			boostCostInGold = (int)BeastQuestDataLoader.Instance.GetConfigValue("First_Blessing_Cost1");
		}
		else if (GameData.PlayerLevel < 9)
		{
			boostCostInGold = (int)BeastQuestDataLoader.Instance.GetConfigValue("First_Blessing_Cost2");
		}
		else
		{
			boostCostInGold = (int)BeastQuestDataLoader.Instance.GetConfigValue("First_Blessing_Cost3");
		}
		secondBoostCostInGem = (int)BeastQuestDataLoader.Instance.GetConfigValue("Second_Blessing_Cost");
		thirdBoostCostInGem = (int)BeastQuestDataLoader.Instance.GetConfigValue("Third_Blessing_Cost");
		ingamePage = Manager<UIRoot>.Get().transform.Find("IngamePage").GetComponent<UIIngamePage>();
		boostCostInGems = secondBoostCostInGem;
		if (ingamePage != null)
		{
			ingamePage.SetVisibilityForBoosters(false);
		}
		for (int i = 0; i < boostsElements.Length; i++)
		{
			boostsElements[i].gameObject.SetActive(false);
		}
		tfTitle.text = LocalizationsManager.GetLocaleString("fight_boost_popup_title");
		// These slots are set up with the currency left over from the previous opening;
		// UpdateBoosts below re-prices them once the currency is settled.
		AddBoostToPopup(BoostTypes.Shield);
		AddBoostToPopup(BoostTypes.Armor);
		AddBoostToPopup(BoostTypes.Sword);
		if (gameplayManager.ArmorBoosterActive() || gameplayManager.ShieldBoosterActive() || gameplayManager.SwordBoosterActive())
		{
			currentCurrency = CurrencyTypes.Gems;
		}
		else
		{
			currentCurrency = CurrencyTypes.Gold;
		}
		UpdateBoosts();
		Open();
	}

	private void OnDisable()
	{
		currentBoostsList.Clear();
		if (ingamePage != null)
		{
			ingamePage.SetVisibilityForBoosters(true);
		}
	}

	private void Awake()
	{
		// A zero scale keeps the menu invisible until the open animation plays. Moving the close
		// state's time to its clip length leaves that state at its end frame.
		m_pMenu = base.transform.Find("AnimatedObj").gameObject;
		m_pMenu.transform.localScale = Vector3.zero;
		m_pAnim = m_pMenu.GetComponent<Animation>();
		m_pAnim.clip = m_pAnim.GetClip("QuestMenuOpen@");
		m_pAnim["QuestMenuClose@"].time = m_pAnim.GetClip("QuestMenuClose@").length;
		gameplayManager = GameplaysManager.Instance;
	}

	public void Open()
	{
		WorldGame.Instance.HUD.RunButton.gameObject.SetActive(false);
		IsClosing = false;
		// Looks the menu up again if the reference is missing when Open is called.
		if (m_pMenu == null)
		{
			m_pMenu = base.transform.Find("AnimatedObj").gameObject;
			m_pMenu.transform.localScale = Vector3.zero;
			m_pAnim = m_pMenu.GetComponent<Animation>();
		}
		m_pAnim.clip = m_pAnim.GetClip("QuestMenuOpen@");
		m_pAnim.Rewind();
		m_pAnim.Play();
	}

	public void Close()
	{
		IsClosing = true;
		m_pAnim.clip = m_pAnim.GetClip("QuestMenuClose@");
		m_pAnim.Rewind();
		m_pAnim.Play();
		m_fAnimTimer = TimeManager.Instance.MasterSource.TotalTime;
		// Started on WorldGame rather than on this component, so it keeps running when the popup's
		// GameObject is deactivated.
		WorldGame.Instance.StartCoroutine(CloseDelayed());
	}

	private IEnumerator CloseDelayed()
	{
		// If the clip has not finished, it waits the full clip length, not just the time
		// remaining.
		if (TimeManager.time - m_fAnimTimer < m_pAnim.clip.length)
		{
			yield return new WaitForSeconds(m_pAnim.clip.length);
		}
		if (m_pMenu != null)
		{
			m_pMenu.transform.localScale = Vector3.zero;
		}
		// Tells gameplay the boost step is over, then pops this popup and returns to the in-game
		// page.
		gameplayManager.gameObject.SendMessage("OnBoosterSkip");
		Manager<UIManager>.Get().PopPopup();
		UIManager.Instance.GoToPage("IngamePage");
		IsClosing = false;
	}
}
