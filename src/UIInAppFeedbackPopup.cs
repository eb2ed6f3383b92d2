/*
 * A message popup with an optional OK button. Pressing OK removes it from the UI manager's popup
 * stack under the name "InAppFeedbackPopup". The back action does the same, but only while the
 * button is active in the hierarchy and its State is STATE_INACTIVE.
 */
using UnityEngine;

public class UIInAppFeedbackPopup : MonoBehaviour
{
    public UITextField InfoText;

    public UITextField ConfirmText;

    public UIButton ConfirmButton;

    private GameObject Caller;

    private string ConfirmHandler;

    private string CancelHandler;

    public static int GetBehaviourID()
    {
        return 1690734769;
    }

    private void Start()
    {
        this.ConfirmButton.onPressedEvent.AddTarget(base.gameObject, "OnConfirmClick");
        this.ConfirmText.text = LocalizationsManager.GetLocaleString("ok");
    }

    /// <summary>
    /// The OK button is hidden when okButtonIsVisible is false. A hidden button also stops the back
    /// action from closing the popup.
    /// </summary>
    public void Setup(string text, bool okButtonIsVisible)
    {
        this.InfoText.text = text;
        this.ConfirmButton.gameObject.SetActive(okButtonIsVisible);
    }

    private void OnConfirmClick(UIButton pButton)
    {
        // The stack check means a repeated press does nothing once the popup has been removed.
        if (Manager<UIManager>.Get().IsPopupInStack("InAppFeedbackPopup"))
        {
            Manager<UIManager>.Get().RemovePopupFromStack("InAppFeedbackPopup");
        }
    }

    private void OnBackButtonAction()
    {
        UIButton confirmButton = base.transform.Find("AnimatedObj/ConfirmButton").GetComponent<UIButton>();
        if (confirmButton != null && confirmButton.gameObject.activeInHierarchy && confirmButton.State == UIButton.StateType.STATE_INACTIVE)
        {
            this.OnConfirmClick(confirmButton);
        }
    }
}
