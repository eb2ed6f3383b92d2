/*
 * Shows a generic confirm dialog with a message and a gold or gem cost. The caller passes method
 * names, and these are invoked on the caller object through SendMessage when the user confirms or
 * cancels. Setup must run before any button is pressed, because it stores the caller and both
 * handler names. Start wires the two buttons to OnConfirmClick and OnCancelClick. Confirm leaves
 * the popup open and hands this popup's GameObject to the caller's handler, while cancel notifies
 * the caller and then closes the popup named "ConfirmPopup".
 */
using UnityEngine;

public class UIConfirmPopup : MonoBehaviour
{
    public UITextField CostText;
    public GameObject GoldIcon;
    public GameObject GemsIcon;

    public UITextField InfoText;

    public UIButton ConfirmButton;
    public UIButton CancelButton;

    [HideInInspector]
    public int Cost;

    [HideInInspector]
    public Item.ItemID CostType;

    GameObject Caller;
    string ConfirmHandler;
    string CancelHandler;

    /// <summary>
    /// The stroke field is found once, from the "tfStroke" child of the cost text, the first time
    /// Setup runs, and is then reused on later calls.
    /// </summary>
    UITextField CostTextStroke = null;

    public static int GetBehaviourID()
    {
        return -544181617;
    }

    void OnEnable()
    {
        GameAudioManager.Instance.PlaySound("Interface/open_quest_popup");
    }

    void Start()
    {
        ConfirmButton.onPressedEvent.AddTarget(gameObject, "OnConfirmClick");
        CancelButton.onPressedEvent.AddTarget(gameObject, "OnCancelClick");
    }

    public void Setup(string strText, Item.ItemID eCostType, int iCost, string strConfirmHandler, string strCancelHandler, GameObject pCaller)
    {
        Caller = pCaller;
        ConfirmHandler = strConfirmHandler;
        CancelHandler = strCancelHandler;

        InfoText.text = strText;

        // For example, iCost 50 gives "x 50", left-aligned at a fixed x offset; a cost of 0 or
        // less replaces this further down.
        CostText.text = "x " + iCost;
        // Any ItemID other than Gold or Gem hides both icons.
        GoldIcon.SetActive(eCostType == Item.ItemID.Gold);
        GemsIcon.SetActive(eCostType == Item.ItemID.Gem);

        CostText.transform.localPosition = new Vector3(0.8717895f, CostText.transform.localPosition.y, CostText.transform.localPosition.z);
        CostText.alignment = TextAnchor.MiddleLeft;

	    if (CostTextStroke == null)
	    {
		    CostTextStroke = CostText.gameObject.transform.Find("tfStroke").GetComponent<UITextField>();
	    }
        CostTextStroke.alignment = TextAnchor.MiddleLeft;

        // IF NO COST, ONLY OK
        if (iCost <= 0)
        {
            // A zero or negative cost turns the cost label into a centered localized "ok" and
            // moves it to x 0.11; the icons keep the state chosen from eCostType.
            CostText.text = LocalizationsManager.GetLocaleString("ok");
            CostText.alignment = TextAnchor.MiddleCenter;
            CostTextStroke.alignment = TextAnchor.MiddleCenter;
            CostText.transform.localPosition = new Vector3(0.11f, CostText.transform.localPosition.y, CostText.transform.localPosition.z);
        }

        // Both fields are re-applied after all text and alignment changes, so the stroke layer
        // keeps the same alignment as the label.
        CostText.ApplyParameters();
        CostTextStroke.ApplyParameters();

        Cost = iCost;
        CostType = eCostType;
    }

    void OnConfirmClick(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound("Interface/click");
        // DontRequireReceiver means a caller without a matching method is skipped silently instead
        // of Unity logging an error.
        Caller.SendMessage(ConfirmHandler, gameObject, SendMessageOptions.DontRequireReceiver);
    }

    void OnCancelClick(UIButton pButton)
    {
        GameAudioManager.Instance.PlaySound("Interface/click");
	    Caller.SendMessage(CancelHandler, gameObject, SendMessageOptions.DontRequireReceiver);
		UIRoot.Instance.ClosePopup("ConfirmPopup");
    }

    void OnBackButtonAction()
    {
        // The back action cancels only when the cancel button is active and idle, matching what a
        // press could do.
        UIButton cancelButton = transform.Find("AnimatedObj/CancelButton").GetComponent<UIButton>();
        if (cancelButton != null && cancelButton.gameObject.activeInHierarchy && cancelButton.State == UIButton.StateType.Idle)
        {
            OnCancelClick(cancelButton);
        }
    }
}
