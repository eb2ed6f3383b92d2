/*
 * Refresh rebuilds the whole view from QuestManager each time the popup shows and after each
 * selection change. Only one of the two panels is active: the daily panel when the manager has
 * active daily quests, else the normal panel. Select moves SelectedQuestIndex around the active
 * quests with wrap-around and keeps the HUD's quest info in step. Collecting pays a completed
 * step's rewards once, closes the popup, then has the manager advance and save. NewQuests drives
 * its label every frame and is cleared when the popup is disabled.
 */
using UnityEngine;

// The quest menu (popup "QuestMenu"): the selected active quest's current step (title, description, progress,
// rewards) with previous/next, collect (pays the step's rewards, then the next quests start) and, with daily quests,
// the three daily items. The skip buttons are wired to QuestManager's SkipFirst/SkipSecond/SkipThird.
public class UIQuestMenu : UIAnimatedPopup
{
	/// <summary>
	/// Set from outside; since OnDisable clears it, the "new quests" label lasts for one opening of
	/// the popup.
	/// </summary>
	[HideInInspector]
	public bool NewQuests;

	public GameObject NormalQuestPanel;
	public UITextField TitleText;
	public UITextField DescriptionText;
	public UITextField StatusText;
	public UITextField RewardText;
	public UITextField PageText;
	public UITextField SkipCostText;
	public UIButton CollectButton;
	public GameObject NewQuestsLabel;

	public GameObject DailyQuestPanel;
	public UIDailyQuestItem[] DailyItems = new UIDailyQuestItem[0];

	void OnShow(UIPopup pPopup)
	{
		Refresh();
	}

	void Update()
	{
		NewQuestsLabel.SetActive(NewQuests);
	}

	void OnDisable()
	{
		NewQuests = false;
	}

	public void Refresh()
	{
		QuestManager pManager = QuestManager.Instance;
		bool bDaily = pManager.HasActiveDailyQuests();

		NormalQuestPanel.SetActive(!bDaily);
		DailyQuestPanel.SetActive(bDaily);

		if (bDaily)
		{
			// Bounded by both lengths: with fewer daily quests than items, the extra items keep
			// whatever they last showed.
			for (int i = 0; i < DailyItems.Length && i < pManager.CurrentDailyQuests.Count; ++i)
			{
				Quest pQuest = pManager.CurrentDailyQuests[i];
				// Falls back to the quest's backup step when it has no current step, so an item
				// always gets a step.
				DailyItems[i].Setup(pQuest.GetCurrentStep() != null ? pQuest.GetCurrentStep() : pQuest.GetBackupStep());
			}
		}

		// This also runs in daily mode, where the normal panel is hidden anyway; with no active
		// quests, every field is blanked and collect is disabled.
		if (pManager.ActiveQuests.Count == 0)
		{
			TitleText.text = string.Empty;
			DescriptionText.text = string.Empty;
			StatusText.text = string.Empty;
			RewardText.text = string.Empty;
			PageText.text = string.Empty;
			SkipCostText.text = string.Empty;
			CollectButton.State = UIButton.StateType.Disabled;
			return;
		}

		// Relies on SelectedQuestIndex being within ActiveQuests; Select only ever stores wrapped
		// values.
		Quest pSelected = pManager.ActiveQuests[pManager.SelectedQuestIndex];
		QuestStep pStep = pSelected.GetCurrentStep();

		TitleText.text = pStep.StepName;
		DescriptionText.text = pStep.StepDescription;
		StatusText.text = pStep.IsCompleted ? LocalizationsManager.GetLocaleString("quest_step_completed") : pStep.GetStatus();
		RewardText.text = GetRewardsText(pStep);
		// A zero-based index shown one-based, e.g. index 0 of 3 quests gives "1/3".
		PageText.text = (pManager.SelectedQuestIndex + 1) + "/" + pManager.ActiveQuests.Count;
		SkipCostText.text = pSelected.SkipCost.ToString();
		CollectButton.State = pStep.IsCompleted ? UIButton.StateType.Idle : UIButton.StateType.Disabled;
	}

	static string GetRewardsText(QuestStep pStep)
	{
		string strText = string.Empty;
		if (pStep.ExpReward > 0) strText += pStep.ExpReward + " " + LocalizationsManager.GetLocaleString("xp_short") + " ";
		if (pStep.GoldReward > 0) strText += pStep.GoldReward + " " + LocalizationsManager.GetLocaleString("gold") + " ";
		if (pStep.GemsReward > 0) strText += pStep.GemsReward + " " + LocalizationsManager.GetLocaleString("gems") + " ";
		if (pStep.PotionsReward > 0) strText += pStep.PotionsReward + " " + LocalizationsManager.GetLocaleString("potions");
		// Each part ends in a space except potions; Trim drops the trailing one, e.g. 50 XP and 10
		// gems gives "50 <xp_short> 10 <gems>".
		return strText.Trim();
	}

	void OnCollectClick(UIButton pButton)
	{
		QuestManager pManager = QuestManager.Instance;
		if (pManager.ActiveQuests.Count == 0)
		{
			return;
		}

		QuestStep pStep = pManager.GetCurrentActiveStep();
		if (pStep == null || !pStep.IsCompleted)
		{
			return;
		}

		GameAudioManager.Instance.PlaySound("Interface/get_xp", true);

		if (pStep.HasRewards)
		{
			// Cleared before paying, so collecting the same step again pays nothing.
			pStep.HasRewards = false;
			if (pStep.GoldReward > 0) GameData.AddGold(pStep.GoldReward);
			if (pStep.GemsReward > 0) GameData.AddGems(pStep.GemsReward);
			if (pStep.PotionsReward > 0) GameData.AddPotions(pStep.PotionsReward);
			if (pStep.ExpReward > 0) GameData.AddExp(pStep.ExpReward);
		}

		// Rewards are paid and the popup closed before the manager advances the quests and saves.
		UIRoot.Instance.ClosePopup("QuestMenu");
		pManager.CollectReward();
		pManager.SaveActiveQuests();
	}

	void OnNextClick(UIButton pButton)
	{
		Select(1);
	}

	void OnPrevClick(UIButton pButton)
	{
		Select(-1);
	}

	void Select(int iStep)
	{
		QuestManager pManager = QuestManager.Instance;
		if (pManager.ActiveQuests.Count == 0)
		{
			return;
		}

		GameAudioManager.Instance.PlaySound("Interface/click", true);
		// Adding Count keeps the left operand non-negative, because C#'s % keeps the sign: index
		// 0, step -1, 3 quests gives (0-1+3)%3 = 2.
		pManager.SelectedQuestIndex = (pManager.SelectedQuestIndex + iStep + pManager.ActiveQuests.Count) % pManager.ActiveQuests.Count;
		pManager.UpdateHUDQuestInfo();
		Refresh();
	}

	void OnCloseClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/close_quest_popup", true);
		UIRoot.Instance.ClosePopup("QuestMenu");
	}
}
