using UnityEngine;

// The exploring HUD (page "WorldHUD"): top status bar, run/quest/equipment/map/bow buttons, the current quest step,
// the daily quests timer and the notices (equipment upgrade affordable, new achievement).
public class UIWorldHUD : UIPage
{
	public static bool Cheats = false;

	public UITopStatusBar TopStatusBar;
	public UIButton RunButton;
	public UIButton questButton;
	public UIShieldStateButton shieldButton;

	// Buttons hidden while a web popup or share notice is over the HUD.
	public GameObject[] HUDButtons = new GameObject[0];
	// Shown only while Tom, or only while Elenna, is played.
	public GameObject[] TomOnlyObjects = new GameObject[0];
	public GameObject[] ElennaOnlyObjects = new GameObject[0];
	public GameObject BowButton;

	public GameObject QuestInfo;
	public UITextField QuestTitleText;
	public UITextField QuestStatusText;
	public UITextField QuestCountText;
	public GameObject QuestCompletedIcon;
	public UITextField DailyQuestsTimeText;

	public GameObject EquipmentReminder;
	public GameObject AchievementsFeedback;

	void OnShow(UIPage pPage)
	{
		TopStatusBar.RefreshData();
		CheckForEquipmentReminder();
		CheckElennaIcon();
		SetAsElennaHUD(WorldGame.Instance.ElennaNPC != null && WorldGame.Instance.ElennaNPC.IsControlledByPlayer());
	}

	public void ShowQuestInfo(QuestStep pStep, string strCount, bool bAnimate = true)
	{
		if (pStep == null)
		{
			QuestInfo.SetActive(false);
			return;
		}

		QuestInfo.SetActive(true);
		QuestTitleText.text = pStep.StepName;
		QuestStatusText.text = pStep.GetStatus();
		QuestCountText.text = strCount;
		QuestCompletedIcon.SetActive(pStep.IsCompleted);

		Animation pAnim = QuestInfo.GetComponent<Animation>();
		if (bAnimate && pAnim != null)
		{
			pAnim.Rewind();
			pAnim.Play();
		}
	}

	public void UpdateDailyQuestsTime(string strTime)
	{
		DailyQuestsTimeText.text = strTime;
	}

	public void SetHUDButtonsVisibility(bool bVisible)
	{
		for (int i = 0; i < HUDButtons.Length; ++i)
		{
			HUDButtons[i].SetActive(bVisible);
		}
	}

	// After a popup over the HUD closes: the world takes input again (not during a dialog).
	public void RefreshInput()
	{
		if (!DialogsManager.Instance.IsInDialog)
		{
			WorldGame.Instance.Cam.InputEnabled = true;
		}
	}

	public void ForceRunButtonReleaseIfPressed()
	{
		if (RunButton.State == UIButton.StateType.Pressed)
		{
			RunButton.Release(true);
		}
	}

	public void CheckForEquipmentReminder()
	{
		EquipmentReminder.SetActive(UIEquipmentPopup.CanAffordAnyUpgrade());
	}

	// The bow button shows once the bow is discovered, while Elenna may shoot.
	public void CheckElennaIcon()
	{
		BowButton.SetActive(WorldGame.Instance.ElennaNPC != null && Elenna.BowDiscovered && !Elenna.CannotShoot);
	}

	public void SetAsElennaHUD(bool bElenna)
	{
		for (int i = 0; i < TomOnlyObjects.Length; ++i)
		{
			TomOnlyObjects[i].SetActive(!bElenna);
		}
		for (int i = 0; i < ElennaOnlyObjects.Length; ++i)
		{
			ElennaOnlyObjects[i].SetActive(bElenna);
		}
	}

	public void UpdateFeedback()
	{
		AchievementsFeedback.SetActive(true);
	}

	void OnQuestClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		UIRoot.Instance.OpenPopup("QuestMenu");
	}

	void OnEquipmentClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		UIRoot.Instance.OpenPopup("EquipmentPopup");
	}

	void OnMapClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		UIManager.Instance.GoToPage("WorldMapPage");
	}

	void OnAchievementsClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		AchievementsFeedback.SetActive(false);
		UIRoot.Instance.OpenPopup("AchievementsMenu");
	}

	void OnBowClick(UIButton pButton)
	{
		if (Elenna.CannotShoot)
		{
			return;
		}
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		WorldGame.Instance.OpenBowSession();
	}
}
