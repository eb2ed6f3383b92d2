/*
 * Shows a combat tutorial popup. OnShow fills six text fields with localized strings, restarts the
 * open animation from its first frame, plays a click sound, records when it was shown and hides
 * the HUD buttons if the HUD is active. The popup closes through OnCloseClick, either from the
 * close button or when Space is pressed while that button is idle and active. Closing pops the
 * popup, stores and saves a flag that the tutorial was watched, and restores the HUD buttons and
 * input. Awake caches the Animation component that OnShow drives.
 */
using UnityEngine;

public class UICombatTutorialWebPopup : MonoBehaviour 
{
	// TRANSLATIONS
    public UITextField tfTitle;
    public UITextField tfCombatTitle;
    public UITextField tfEvade;
    public UITextField tfBlock;
    public UITextField tfAttack;
    public UITextField tfHoldToCharge;

	// ANIMATIONS
	private Animation anim;
	public float duration = 4.0f;

	// DURATION CONTROL
	private float showStartTime = -1.0f;
	
	public static int GetBehaviourID()
	{
		return 983644678;
	}

	void OnShow(UIPopup popup)
	{
        tfTitle.text = LocalizationsManager.GetLocaleString("web_tutorial_title");
        tfCombatTitle.text = LocalizationsManager.GetLocaleString("web_help_combat");
        tfEvade.text = LocalizationsManager.GetLocaleString("web_help_evade");
        tfBlock.text = LocalizationsManager.GetLocaleString("web_help_block");
        tfAttack.text = LocalizationsManager.GetLocaleString("web_help_attack");
        tfHoldToCharge.text = LocalizationsManager.GetLocaleString("web_help_charged_attack");

		// Setting the clip time to 0 and sampling before Play applies the first frame of the open
		// clip at once, so each showing starts from the same pose.
		anim["QuestMenuOpen@"].time = 0;
        anim.Sample();
        anim.Play("QuestMenuOpen@");
        
        GameAudioManager.Instance.PlaySound("Interface/click", true);

        // realtimeSinceStartup is not affected by Time.timeScale, so the recorded moment holds
        // even while the game is paused or slowed.
        showStartTime = Time.realtimeSinceStartup;

        // HUD
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
		}
	}

    void OnCloseClick(UIButton pButton)
    {
		// POP POPUP FROM STACK
        Manager<UIManager>.Get().PopPopup();

		GameAudioManager.Instance.PlaySound("Interface/close_quest_popup", true);
		// The watched flag is written and then saved straight away, so it is stored as soon as the
		// popup closes.
		DataManager.SetGenericData("Combat_TutorialWebPopupWatched", true);
		DataManager.SavePlayerData();

		// HUD
		if (WorldGame.Instance != null && WorldGame.Instance.HUD.gameObject.activeSelf)
		{
			WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
			WorldGame.Instance.HUD.RefreshInput();
		}
	}

	void Awake()
	{
		anim = transform.Find("AnimatedObj").GetComponent<Animation>();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Space))
		{
			GameObject closeGameObject = transform.Find("AnimatedObj/btClose").gameObject;
			if (closeGameObject != null)
			{
				UIButton closeButton = closeGameObject.GetComponent<UIButton>();
				// Space acts only when the close button is idle and active in the hierarchy, which
				// are the conditions under which it could also be clicked.
				if (closeButton.State == UIButton.StateType.Idle && closeGameObject.activeInHierarchy)
				{
					OnCloseClick(closeButton);
				}
			}
		}
	}
}
