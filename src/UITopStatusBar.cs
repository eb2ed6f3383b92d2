using UnityEngine;

// The bar at the top of the world HUDs (world, magic chest, artifacts chest, bow): level, XP, gold, gems and potions
// read from GameData, with the gold gain/loss feedback and the gold/gem effects.
public class UITopStatusBar : MonoBehaviour
{
	public UITextField LevelText;
	public UITextField GoldText;
	public UITextField GemsText;
	public UIExpBar ExpBar;
	public UIPotions Potions;
	public ParticleSystem FxAddGold;
	public ParticleSystem FxAddGems;
	public GameObject GoldFeedback;
	public UITextField GoldFeedbackText;
	public GameObject GoldLoss;
	public UITextField GoldLossText;

	public void RefreshData()
	{
		LevelText.text = GameData.PlayerLevel.ToString();
		GoldText.text = GameData.Gold.ToString();
		GemsText.text = GameData.Gems.ToString();

		if (ExpBar != null)
		{
			ExpBar.Init(GameData.PlayerExp, GameData.PlayerExpNext);
		}

		if (Potions != null)
		{
			Potions.UpdatePotions();
		}
	}

	public void ShowGoldFeedback(int iValue)
	{
		GoldFeedbackText.text = "+" + iValue;
		GoldFeedback.SetActive(false);
		GoldFeedback.SetActive(true);
	}

	public void ShowGoldLoss(int iValue, bool bPlaySound)
	{
		GoldLossText.text = "-" + iValue;
		GoldLoss.SetActive(false);
		GoldLoss.SetActive(true);

		if (bPlaySound)
		{
			GameAudioManager.Instance.PlaySound("Interface/lose_gold", true);
		}
	}
}
