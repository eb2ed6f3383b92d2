/*
 * Fills a help popup's labels with localized text when it is shown, replays its opening animation
 * from the first frame, plays a click sound and hides the world HUD buttons while it is up.
 * Closing pops the popup from the UI manager's stack. When the component is disabled, the HUD
 * buttons come back, HUD input is refreshed and the UI root is told that a pause popup closed. The
 * back button goes through the same close path.
 */
using UnityEngine;

public class UIHelpWebPopup : MonoBehaviour
{
	public UITextField tfTitle;

	public UITextField tfMovementsTitle;

	public UITextField tfRun;

	public UITextField tfCamera;

	public UITextField tfCombatTitle;

	public UITextField tfEvade;

	public UITextField tfBlock;

	public UITextField tfAttack;

	public UITextField tfHoldToCharge;

	private Animation anim;

	public static int GetBehaviourID()
	{
		return -745839606;
	}

	private void OnShow(UIPopup popup)
	{
		this.tfTitle.text = LocalizationsManager.GetLocaleString("web_help_title");
		this.tfMovementsTitle.text = LocalizationsManager.GetLocaleString("web_help_movements");
		this.tfRun.text = LocalizationsManager.GetLocaleString("web_help_run");
		this.tfCamera.text = LocalizationsManager.GetLocaleString("web_help_camera");
		this.tfCombatTitle.text = LocalizationsManager.GetLocaleString("web_help_combat");
		this.tfEvade.text = LocalizationsManager.GetLocaleString("web_help_evade");
		this.tfBlock.text = LocalizationsManager.GetLocaleString("web_help_block");
		this.tfAttack.text = LocalizationsManager.GetLocaleString("web_help_attack");
		this.tfHoldToCharge.text = LocalizationsManager.GetLocaleString("web_help_charged_attack");
		// Rewinding to zero and sampling before Play applies the first frame at once, so the popup
		// does not show its last pose for a frame.
		this.anim["QuestMenuOpen@"].time = 0f;
		this.anim.Sample();
		this.anim.Play("QuestMenuOpen@");
		GameAudioManager.Instance.PlaySound("Interface/click", true);
		// The hide applies only while the HUD object is active; OnDisable restores it under the
		// same check.
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
		}
	}

	private void OnCloseClick(UIButton pButton)
	{
		Manager<UIManager>.Get().PopPopup();
		GameAudioManager.Instance.PlaySound("Interface/close_quest_popup", true);
	}

	private void Awake()
	{
		// Caches the Animation on the "AnimatedObj" child, which OnShow needs.
		this.anim = base.transform.Find("AnimatedObj").GetComponent<Animation>();
	}

	private void OnDisable()
	{
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
			WorldGame.Instance.HUD.RefreshInput();
		}
		UIRoot.Instance.PausePopupClosed();
	}

	private void OnBackButtonAction()
	{
		UIButton closeButton = base.transform.Find("AnimatedObj/Menu/btClose").GetComponent<UIButton>();
		// Closes only when the close button exists, is visible in the hierarchy and is in its
		// Normal state.
		if (closeButton != null && closeButton.gameObject.activeInHierarchy && closeButton.State == UIButton.StateType.Normal)
		{
			this.OnCloseClick(closeButton);
		}
	}
}
