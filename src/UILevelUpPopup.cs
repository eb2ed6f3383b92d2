using UnityEngine;

// The level-up popup (popup "LevelUpPopup", opened by GameData after a level up): the new level and max health;
// while it is open the pause popup is held back.
public class UILevelUpPopup : UIPopup
{
	public static bool ShowAnim = false;
	public static bool CanShowPausePopup = true;

	public UITextField LevelText;
	public UITextField HealthText;

	void OnShow(UIPopup pPopup)
	{
		LevelText.text = GameData.PlayerLevel.ToString();
		HealthText.text = GameplaysManager.Instance.MaxPlayerHealthBasedOnRank().ToString();

		Animation pAnim = GetComponent<Animation>();
		if (ShowAnim && pAnim != null)
		{
			pAnim.Rewind();
			pAnim.Play();
		}
		ShowAnim = false;

		GameAudioManager.Instance.PlaySound("Interface/level_up", true);
	}

	void OnCloseClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		CanShowPausePopup = true;
		UIRoot.Instance.ClosePopup("LevelUpPopup");
	}
}
