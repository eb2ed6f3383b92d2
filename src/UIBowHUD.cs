using UnityEngine;

// The bow HUD (page "BowHUD", WorldGame.OpenBowSession): top status bar, shoot button (wired to Elenna), the arrows
// toggle once explosive arrows are discovered, and exit (closes the bow session; hidden while a quest needs the bow).
public class UIBowHUD : UIPage
{
	public UITopStatusBar TopStatusBar;
	public UIButton ShootButton;
	public GameObject ArrowsToggleGo;
	public UIButton ExitButton;
	public GameObject ExplosiveTutorial;

	[HideInInspector]
	public bool ShowTutorialExplosive;

	void OnShow(UIPage pPage)
	{
		TopStatusBar.RefreshData();
		ArrowsToggleGo.SetActive(Elenna.BowExplosiveDiscovered);
		ExitButton.gameObject.SetActive(true);

		ExplosiveTutorial.SetActive(ShowTutorialExplosive);
		ShowTutorialExplosive = false;
	}

	// The bow is part of a quest (the bats at Raymond's): no leaving until it is done.
	public void SetupForQuest()
	{
		ExitButton.gameObject.SetActive(false);
	}

	void OnExitClick(UIButton pButton)
	{
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		WorldGame.Instance.CloseBowSession();
	}
}
