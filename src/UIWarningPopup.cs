/*
 * Runs a confirmation popup for deleting saved data. On show it fills the message and both button
 * labels from localized strings and sets the block button's input layer. Either handler plays a
 * click sound, detaches every release-event target from both buttons and pops the popup; confirm
 * also clears data and saves to the cloud.
 */
using UnityEngine;

public class UIWarningPopup : MonoBehaviour
{
    public UITextField tfText;
    public UITextField tfYes;
    public UITextField tfNo;
    public UIButton btYes;
    public UIButton btNo;
    protected UIButton blockButton;

    void OnShow(UIPopup popup)
    {
        tfText.text = LocalizationsManager.GetLocaleString("delete_data_confirm");
        tfYes.text = LocalizationsManager.GetLocaleString("yes");
        tfNo.text = LocalizationsManager.GetLocaleString("no");
        // The child is found by name once and cached in the field, so later shows skip the lookup.
        if (null == blockButton)
        {
            blockButton = this.transform.Find("BlockButton").GetComponent<UIButton>();
        }
        blockButton.inputLayer = 10;
    }

    public void FreeTargetsFromEvents()
    {
        btYes.onReleaseEvent.RemoveAllTargets();
        btNo.onReleaseEvent.RemoveAllTargets();
    }

    void Signal_OnConfirmClearData(UIButton button)
    {
        GameAudioManager.Instance.PlaySound("Interface/click");
        FreeTargetsFromEvents();

        UIManager uiManager = Manager<UIManager>.Get();
        // Each removal is guarded by a stack check, so an options or pause popup that is not open
        // is simply skipped.
        if (uiManager.IsPopupInStack("OptionsPopup"))
            uiManager.RemovePopupFromStack("OptionsPopup");
        
        if (uiManager.IsPopupInStack("PausePopup"))
            uiManager.RemovePopupFromStack("PausePopup");
        uiManager.PopPopup();
        DataManager.Clear();
        WorldGame.Instance.BeastQuestDB.SaveToCloud();
    }
    void Signal_OnCancel(UIButton button)
    {
        GameAudioManager.Instance.PlaySound("Interface/click");
        FreeTargetsFromEvents();
        UIManager.Instance.PopPopup();
    }
}
