/*
 * Shows a quest-completion popup. On enable it plays a sound, shows each character icon whose name
 * appears in the loaded level's name and localizes the texts. Both the continue button and the
 * back button close the popup named "CongratulationsPopup".
 */
using UnityEngine;

public class UICongratulationsPopup : MonoBehaviour 
{
    public GameObject NanookIcon;
    public GameObject SepronIcon;
    public GameObject EposIcon;
    
    public UITextField titleTextField;
    public UITextField textTextField;
    public UITextField buttonTextField;

    public static int GetBehaviourID()
	{
		return 954903838;
	}

    void OnEnable()
    {
        GameAudioManager.Instance.PlaySound("Interface/quest_completed");

        // Contains is case-sensitive and each check is independent, so a level name may show
        // several icons, or none if it contains none of the three words.
        NanookIcon.SetActive(Application.loadedLevelName.Contains("Nanook"));
        SepronIcon.SetActive(Application.loadedLevelName.Contains("Sepron"));
        EposIcon.SetActive(Application.loadedLevelName.Contains("Epos"));

        titleTextField.text = LocalizationsManager.GetLocaleString("main_quest_completed_title");
        textTextField.text = LocalizationsManager.GetLocaleString("main_quest_completed_text");
        buttonTextField.text = LocalizationsManager.GetLocaleString("continue");
    }

    void OnClose(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound("Interface/click");
        UIRoot.Instance.ClosePopup("CongratulationsPopup");
    }

    void OnBackButtonAction()
    {
        UIButton confirmButton = transform.Find("AnimatedObj/Menu/ConfirmButton").GetComponent<UIButton>();
        // The back action closes the popup only when the confirm button is active and idle, as a
        // press would require.
        if (confirmButton != null && confirmButton.gameObject.activeInHierarchy && confirmButton.State == UIButton.StateType.Idle)
        {
            OnClose(confirmButton);
        }
    }
}
