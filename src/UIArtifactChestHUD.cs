using System.Collections;
using UnityEngine;

// The ancient artifacts chest HUD (page "ArtifactChestHUD"): open the chest or leave; ChestReward gains an artifact
// (ArtifactsManager) shown in the artifact-collected menu, or a gem when none is left to drop.
public class UIArtifactChestHUD : UIPage
{
	public static bool rewarding = false;

	public UITopStatusBar TopStatusBar;

	void OnShow(UIPage pPage)
	{
		TopStatusBar.RefreshData();
	}

	void OnOpenClick(UIButton pButton)
	{
		if (ArtifactsChest.Opening || rewarding || WorldGame.Instance.CurrentArtifactsChest == null)
		{
			return;
		}
		WorldGame.Instance.CurrentArtifactsChest.Open();
	}

	void OnCloseClick(UIButton pButton)
	{
		if (ArtifactsChest.Opening || rewarding || WorldGame.Instance.CurrentArtifactsChest == null)
		{
			return;
		}
		WorldGame.Instance.CurrentArtifactsChest.DisableArtifactsChest();
	}

	public IEnumerator ChestReward(Vector3 kPos)
	{
		rewarding = true;

		Artifact.ArtifactTypes eArtifact = ArtifactsManager.Instance.DropArtifactTapping();
		if (eArtifact == Artifact.ArtifactTypes.None)
		{
			EffectsManager.Instance.AddGemCoin(kPos, 1, 0.3f);
			GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
			GameData.AddGems(1);
		}
		else
		{
			WorldGame.Instance.GenericHUD.CollectedArtifact(eArtifact);
			yield return null;

			while (FindObjectOfType<UIArtifactCollectedMenu>() != null)
			{
				yield return null;
			}
		}

		rewarding = false;
	}
}
