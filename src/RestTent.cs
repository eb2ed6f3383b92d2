/*
 * Lets the player click this tent to pay for a full heal. Update watches for a click on the tent,
 * picks a gold cost from the player's level and opens a confirm popup that calls back Rest or
 * OnClose on this object. Rest charges the popup's currency, or opens the store and stops if funds
 * fall short, then runs the Sleep coroutine. Resting blocks new clicks while a popup or rest is in
 * progress, and Sleeping blocks a second Rest during the coroutine.
 */
using UnityEngine;
using System.Collections;

public class RestTent : MonoBehaviour
{
	public LayerMask Mask;

	bool Resting;
	bool Sleeping;

	static readonly int BASE_COST = 15;

	GameObject m_pGraphic;

	private float WaitTime = 1.8f;

	public static int GetBehaviourID() 
	{
		return -1643189241;
	}

	void Start()
	{
		// A child must carry a BillboardObject, and its object is the graphic that Update hides
		// while ElennaNPC is player-controlled.
		m_pGraphic = GetComponentInChildren<BillboardObject>().gameObject;
	}
	
	public void Rest(GameObject pSender)
	{
		if (Sleeping) return;
		Resting = true;

		UIConfirmPopup conf = pSender.GetComponent<UIConfirmPopup>();
		// The cost and currency come from the popup that sent the call, and any other currency is
		// not charged.
		if (conf.CostType == Item.ItemID.Gold)
		{
			if (GameData.Gold >= conf.Cost)
			{
                GameData.RemoveGold(conf.Cost);
				GameAudioManager.Instance.PlaySound("Interface/cash", false);
			}
			else
			{
				UIManager.Instance.PushPopup("StorePopup");
                UIManager.Instance.FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Coins);
				return;
			}
		}
		else if (conf.CostType == Item.ItemID.Gem)
		{
			if (GameData.Gems >= conf.Cost)
			{
				GameData.RemoveGems(conf.Cost, true);
			}
			else
			{
				UIManager.Instance.PushPopup("StorePopup");
				UIManager.Instance.FrontPopup.GetComponent<UIStorePopup>().SetStoreType(UIStorePopup.StoreTypes.Gems);
				return;
			}
		}

		UIRoot.Instance.ClosePopup("ConfirmPopup");
		StartCoroutine(Sleep());
	
	}

	/// <summary>
	/// It is named as the popup's cancel callback in Update, and it lets clicks on the tent work
	/// again.
	/// </summary>
	private void OnClose()
	{
		Resting = false;
	}

	IEnumerator Sleep()
	{
		WorldGame.Instance.HUD.gameObject.SetActive(false);
		Sleeping = true;
		UIRoot.Instance.FadeToBlack(WaitTime);
		// The sequence takes about 4.5 seconds: 1.8 to fade out, then healing and saving, 0.9 held
		// on black, then 1.8 to fade back.
		yield return new WaitForSeconds(WaitTime);

        int iHpWas = WorldGame.Instance.Player.Character.Hp;
        WorldGame.Instance.Player.Character.OnRestoreHealth();

		GameData.CurrentHP = WorldGame.Instance.Player.Character.Hp;
		GameData.CurrentShieldEnergy = WorldGame.Instance.Player.Character.ShieldEnergy;
		DataManager.SavePlayerData();

		yield return new WaitForSeconds(WaitTime/2);
		UIRoot.Instance.FadeToTransparent(WaitTime);
		yield return new WaitForSeconds(WaitTime);

		Resting = false;
		Sleeping = false;

		// This uses the health recorded before healing, so only rests started below 15 HP count
		// toward the achievement.
		if(iHpWas < 15)
			AchievementsManager.Instance.AddStep("Rest", 1);

		WorldGame.Instance.HUD.gameObject.SetActive(true);
	}

	void Update()
	{
		if (Resting) return;
		if (!WorldGame.Instance.Cam.InputEnabled) return;

		if(UIRoot.Instance.IsActive("ConfirmPopup")) return;
		if(WorldGame.Instance.AchievementMenu.gameObject.activeSelf) return;
		if(WorldGame.Instance.MagicChestHUD.gameObject.activeSelf || UIRoot.Instance.fader.fadeGo.activeSelf) return;

		if (Elenna.BowEnabled) return;

		if (WorldGame.Instance.ElennaNPC != null && WorldGame.Instance.ElennaNPC.IsControlledByPlayer()) 
		{
			m_pGraphic.SetActive(false);
			return;
		} 
		else 
		{
			if (!m_pGraphic.activeSelf) m_pGraphic.SetActive(true);
		}
	
		if (Input.GetMouseButtonUp(0) && !TimeManager.Instance.MasterSource.IsPaused)
		{
			if (!WorldGame.IsValidInput()) return;

			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			
			if (Physics.Raycast(ray, out hit, Collectable.COLLECT_DISTANCE * 2f, Mask)) 
			{
				RestTent t = hit.collider.gameObject.GetComponent<RestTent>();
				if (t != null )
				{
					if (t == this)
					{
						if(WorldGame.Instance.PlayerChar.Hp >= WorldGame.Instance.PlayerChar.HpMax)
						{
							DialogsManager.Instance.ShowDialog ("FullHealth", this.gameObject);
							return;
						}

						// Cost tiers by level: below 3 uses Rest_Cost_Level1, 3 to 6 uses
						// Rest_Cost_Level3, and 7 or more uses Rest_Cost_Level7, so a level 5
						// player pays the Level3 value.
						int restCost = (int)BeastQuestDataLoader.Instance.GetConfigValue("Rest_Cost_Level1");
						if(GameData.PlayerLevel >= 3)
							restCost = (int)BeastQuestDataLoader.Instance.GetConfigValue("Rest_Cost_Level3");

						if(GameData.PlayerLevel >= 7)
							restCost = (int)BeastQuestDataLoader.Instance.GetConfigValue("Rest_Cost_Level7");

						UIConfirmPopup popup = UIRoot.Instance.OpenPopup("ConfirmPopup").GetComponent<UIConfirmPopup>();
                        popup.Setup(LocalizationsManager.GetLocaleString("popup_rest_tent"), Item.ItemID.Gold, restCost, "Rest", "OnClose", this.gameObject);
					}
				}
			}
		}
	}
}
