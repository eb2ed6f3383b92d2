using UnityEngine;

// The potions counter (top status bar, battle HUD): shows GameData.Potions.
public class UIPotions : MonoBehaviour
{
	public UITextField PotionsText;
	public ParticleSystem FxCollect;

	void OnEnable()
	{
		UpdatePotions();
	}

	public void UpdatePotions()
	{
		PotionsText.text = GameData.Potions.ToString();
	}

	public void PlayCollectFX()
	{
		UpdatePotions();
		if (FxCollect != null)
		{
			FxCollect.Play();
		}
	}
}
