using System.Collections;
using UnityEngine;

// The world map (page "WorldMapPage", opened by Play on the start page and by the HUD's map button): each world's
// quests and equipment completion, the wallet; a world button (unlocked worlds only) loads that world through the
// loading scene.
public class UIWorldMapPage : UIPage
{
	public static bool IsFading = false;

	public static readonly string[] Worlds = { "Nanook", "Sepron", "Epos" };
	private static readonly WorldGame.WorldType[] WorldTypes = { WorldGame.WorldType.NANOOK, WorldGame.WorldType.SEPRON, WorldGame.WorldType.EPOS };

	// One entry per world, in the order of Worlds.
	public UIButton[] WorldButtons = new UIButton[0];
	public UITextField[] QuestsPercentTexts = new UITextField[0];
	public UITextField[] EquipPercentTexts = new UITextField[0];

	public UITextField GoldText;
	public UITextField GemsText;
	public ParticleSystem FxAddGold;
	public ParticleSystem FxAddGems;

	void OnShow(UIPage pPage)
	{
		RefreshMap();
		RefreshCompletion();
	}

	public static bool IsWorldUnlocked(int iWorld)
	{
		switch (iWorld)
		{
			case 0:
				return true;
			case 1:
				return GameData.UnlockedStageSepron;
			default:
				return GameData.UnlockedStageEpos;
		}
	}

	// The wallet and which worlds are open (GameData refreshes it when gold or gems change).
	public void RefreshMap()
	{
		GoldText.text = GameData.Gold.ToString();
		GemsText.text = GameData.Gems.ToString();

		for (int i = 0; i < Worlds.Length; ++i)
		{
			bool bUnlocked = IsWorldUnlocked(i);

			if (i < WorldButtons.Length)
			{
				WorldButtons[i].State = bUnlocked ? UIButton.StateType.Idle : UIButton.StateType.Disabled;
			}
		}
	}

	// Each world's completion (quests, equipment): it changes only out of the map, so it is read when the map shows.
	void RefreshCompletion()
	{
		for (int i = 0; i < Worlds.Length; ++i)
		{
			bool bUnlocked = IsWorldUnlocked(i);
			if (i < QuestsPercentTexts.Length)
			{
				QuestsPercentTexts[i].text = bUnlocked ? QuestManager.Instance.GetCompletedQuestsPercent(Worlds[i]) + "%" : string.Empty;
			}
			if (i < EquipPercentTexts.Length)
			{
				EquipPercentTexts[i].text = bUnlocked ? GameData.GetCompletedEquipPercent(WorldTypes[i]) + "%" : string.Empty;
			}
		}
	}

	void OnWorldClick(UIButton pButton)
	{
		int iWorld = System.Array.IndexOf(WorldButtons, pButton);
		if (iWorld < 0 || IsFading || !IsWorldUnlocked(iWorld))
		{
			return;
		}

		GameAudioManager.Instance.PlaySound("Interface/click", true);
		GameManager.Instance.StartCoroutine(TravelTo(Worlds[iWorld]));
	}

	void OnBackClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		UIManager.Instance.GoToPage("WorldHUD");
	}

	IEnumerator TravelTo(string strWorld)
	{
		IsFading = true;
		UIRoot.Instance.FadeToBlack(0.5f);
		yield return new WaitForSeconds(0.5f);

		DataManager.SaveGlobalData();
		DataManager.SavePlayerData();

		IsFading = false;
		LoadingScreen.LevelToLoad = strWorld;
		UIStartPage.ChangedScene = true;
		Application.LoadLevel("loading");
	}
}
