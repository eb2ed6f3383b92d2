using UnityEngine;

// The battle HUD page ("IngamePage"): health bars of the player and the beast, the stage dots, the combo counter,
// the shield state, gold and gems, the hit flash (HitAnimation), the boosters strip, and the revive menu shown when
// the player falls with potions left (its buttons: Signal_OnReviveRelease, Signal_OnSurrenderRelease).
public class UIIngamePage : UIPage
{
	public UIHealthBar playerBar;
	public UIHealthBar beastBar;
	public UISlicesBar slicesBar;
	public UICombos combos;
	public UIShieldStateButton shieldState;
	public UITextField tfGold;
	public UITextField tfGems;
	public GameObject HitAnimation;
	public Animation FxAddGold;
	public Animation FxAddGems;
	public GameObject boostersRoot;
	public GameObject reviveMenu;

	void OnShow(UIPage pPage)
	{
		GameObject pBattle = GameManager.Instance.currentBattleGO;
		Character pPlayer = GameManager.Instance.playerGO.GetComponent<Character>();
		if (playerBar != null)
		{
			playerBar.InitBar(pPlayer, true);
		}
		if (pBattle != null)
		{
			BattleData pData = pBattle.GetComponent<BattleData>();
			if (beastBar != null && pData.mainBeastGO != null)
			{
				beastBar.InitBar(pData.mainBeastGO.GetComponent<Character>(), false);
			}
			if (slicesBar != null)
			{
				slicesBar.IngameStarted();
			}
		}
		if (reviveMenu != null)
		{
			reviveMenu.SetActive(false);
		}
		UpdateGold();
		UpdateGems();
		UpdateShieldUI();
	}

	void UpdateHealthBars(Character pCharacter)
	{
		if (playerBar != null)
		{
			playerBar.UpdateBar();
		}
		if (beastBar != null)
		{
			beastBar.UpdateBar();
		}
		if (slicesBar != null)
		{
			slicesBar.UpdateCurrentDot();
		}
	}

	void UpdateShieldUI()
	{
		if (shieldState != null)
		{
			shieldState.UpdateShieldUI();
		}
	}

	public void UpdateGold()
	{
		if (tfGold != null)
		{
			tfGold.text = GameData.Gold.ToString();
		}
	}

	public void UpdateGems()
	{
		if (tfGems != null)
		{
			tfGems.text = GameData.Gems.ToString();
		}
	}

	public void SetVisibilityForBoosters(bool bVisible)
	{
		if (boostersRoot != null)
		{
			boostersRoot.SetActive(bVisible);
		}
	}

	public void ShowReviveMenu(bool bShow)
	{
		if (reviveMenu != null)
		{
			reviveMenu.SetActive(bShow);
		}
	}

	void Signal_OnReviveRelease(UIButton pButton)
	{
		ShowReviveMenu(false);
		GameplaysManager.Instance.OnPlayerRevive();
	}

	void Signal_OnSurrenderRelease(UIButton pButton)
	{
		ShowReviveMenu(false);
		GameplaysManager.Instance.OnPlayerSurrender();
	}
}
