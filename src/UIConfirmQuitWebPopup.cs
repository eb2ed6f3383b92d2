/*
 * Asks the user to confirm quitting. OnShow localizes the question and the yes and no labels, and
 * sets the child BlockButton to input layer 10. Confirm removes any Options and Pause popups from
 * the stack, pops this popup and quits the game. Cancel only pops this popup.
 */
using UnityEngine;

public class UIConfirmQuitWebPopup : MonoBehaviour 
{
    public UITextField tfText;
    public UITextField tfYes;
    public UITextField tfNo;
    
    public UIButton btYes;
    public UIButton btNo;

    protected UIButton blockButton;


	public static int GetBehaviourID()
	{
		return -1988234633;
	}

    void OnShow(UIPopup popup)
    {
        tfText.text = LocalizationsManager.GetLocaleString("web_are_you_sure");
        tfYes.text = LocalizationsManager.GetLocaleString("yes");
        tfNo.text = LocalizationsManager.GetLocaleString("no");

        // The block button is looked up once and cached, so later showings only reset its input
        // layer.
        if (null == blockButton)
        {
            blockButton = transform.Find("BlockButton").GetComponent<UIButton>();
        }
        blockButton.inputLayer = 10;
    }

    void Signal_OnConfirm(UIButton button)
    {
        GameAudioManager.Instance.PlaySound("Interface/click");

        UIManager uiManager = Manager<UIManager>.Get();
        if (uiManager.IsPopupInStack("OptionsPopup"))
        {
            uiManager.RemovePopupFromStack("OptionsPopup");
        }

        if (uiManager.IsPopupInStack("PausePopup"))
        {
            uiManager.RemovePopupFromStack("PausePopup");
        }

        uiManager.PopPopup();

        GameManager.Instance.QuitGame();
    }

    void Signal_OnCancel(UIButton button)
    {
        GameAudioManager.Instance.PlaySound("Interface/click");
        UIManager.Instance.PopPopup();
    }
}
