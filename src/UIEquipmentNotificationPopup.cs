/*
 * Fills the new-equipment popup with localized text each time it is enabled, and shows one icon
 * chosen by the loaded scene's name. The back-button action reuses the OK handler, which plays a
 * click sound and closes the popup.
 */
using UnityEngine;

public class UIEquipmentNotificationPopup : MonoBehaviour 
{
	public UITextField popupTitle;
	public UITextField popupLevel;
	public UITextField okButtonText;

	public static int GetBehaviourID()
	{
		return -564431901;
	}
	
	void Signals_BtCloseRelease(UIButton button)
	{
        GameAudioManager.Instance.PlaySound("click");
		UIRoot.Instance.ClosePopup("NewEquipmentPopup");
	}

	void OnEnable()
	{
		popupTitle.text = LocalizationsManager.GetLocaleString("new_equipment");

		// Reset icons.
		Transform iconsTransform = transform.Find("AnimatedObj/Menu/Icons");
		// Hides every direct child first, so only the icon chosen below stays visible.
		foreach (Transform child in iconsTransform)
		{
			if(child != iconsTransform)
				child.gameObject.SetActive(false);
		}

		// Activate proper icon and text.
		if(Application.loadedLevelName.Contains("Sepron"))
		{
			popupLevel.text = LocalizationsManager.GetLocaleString("sepron_equipment");
			iconsTransform.Find("summer_icon").gameObject.SetActive(true);
		}
		else if(Application.loadedLevelName.Contains("Epos"))
        {
			popupLevel.text = LocalizationsManager.GetLocaleString("epos_equipment");
			iconsTransform.Find("flames_icon").gameObject.SetActive(true);
		}

		okButtonText.text = LocalizationsManager.GetLocaleString("ok");
	}

    void OnBackButtonAction()
    {
        UIButton okButton = transform.Find("AnimatedObj/Menu/btOk").GetComponent<UIButton>();
        // Forwards only when the OK button is visible and in its Idle state.
        if (okButton != null && okButton.gameObject.activeInHierarchy && okButton.State == UIButton.StateType.Idle)
        {
            Signals_BtCloseRelease(okButton);
        }
    }
}
