using UnityEngine;

// The battle reward page ("RewardPage"): the experience, gold and gems won; its continue button
// (Signal_OnContinueRelease) returns to the open world.
public class UIRewardPage : UIPage
{
	public UITextField tfExperience;
	public UITextField tfGold;
	public UITextField tfGems;

	public void Setup(int iExperience, int iGold, int iGems)
	{
		if (tfExperience != null)
		{
			tfExperience.text = "+" + iExperience;
		}
		if (tfGold != null)
		{
			tfGold.text = "+" + iGold;
		}
		if (tfGems != null)
		{
			tfGems.text = "+" + iGems;
		}
	}

	void Signal_OnContinueRelease(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", false);
		GameplaysManager.Instance.ReturnToWorld();
	}
}
