/*
 * Shows a looping credits scroller. Start localizes the section headings. Start, OnEnable and
 * closing each reset the scroller to DefaultScrollerPos with zero velocity. Update wraps the
 * offset between two limits so the text scrolls endlessly in either direction.
 */
using UnityEngine;

public class UICreditsPopup : MonoBehaviour
{
    public Transform TextObj;

    public UITextField tfDevelopedBy;
    public UITextField tfProduction;
    public UITextField tfProgramming;
    public UITextField tf3DArt;
    public UITextField tf2DArt;
    public UITextField tfSound;
    public UITextField tfQa;
    public UITextField tfSpecial;
    public UITextField tfLast;
	public UIScroller creditsScroller;
    /// <summary>
    /// Being static, this start offset is shared by every instance of the popup.
    /// </summary>
    public static float DefaultScrollerPos = -1.3f;

    public static int GetBehaviourID()
    {
        return 898836005;
    }

    void Start()
    {
        tfDevelopedBy.text = LocalizationsManager.GetLocaleString("credits_developedby");
        tfProduction.text = LocalizationsManager.GetLocaleString("credits_production_and_design");
        tfProgramming.text = LocalizationsManager.GetLocaleString("credits_programming");
        tf3DArt.text = LocalizationsManager.GetLocaleString("credits_3dart");
        tf2DArt.text = LocalizationsManager.GetLocaleString("credits_2dart");
        tfSound.text = LocalizationsManager.GetLocaleString("credits_sound");
        tfQa.text = LocalizationsManager.GetLocaleString("credits_qa");
        tfSpecial.text = LocalizationsManager.GetLocaleString("credits_specialthanks");
        tfLast.text = string.Empty;

        creditsScroller.OffsetVelocity = Vector3.zero;
		creditsScroller.Offset = new Vector2(0, DefaultScrollerPos);
		creditsScroller.UpdateScroller(0.0f, false);
    }

    void OnEnable()
    {
        creditsScroller.OffsetVelocity = Vector3.zero;
        creditsScroller.Offset = new Vector2(0, DefaultScrollerPos);
		creditsScroller.UpdateScroller(0.0f, false);
    }

    void Update()
    {
        // Each wrap lands one unit inside the opposite limit, so a wrapped offset is not
        // immediately wrapped back: for example, 22.3 becomes -7, which is neither above 22 nor
        // below -8.
        if (creditsScroller.Offset.y > 22.0f)
        {
            creditsScroller.Offset = new Vector2(0, -7.0f);
        }

        if (creditsScroller.Offset.y < -8.0f)
        {
            creditsScroller.Offset = new Vector2(0, 21.0f);
        }
    }

    void OnCloseClick(UIButton pButton)
	{
	    // The scroller is reset before the popup is popped, even though OnEnable also resets it on
	    // the next opening.
	    creditsScroller.OffsetVelocity = Vector3.zero;
	    creditsScroller.Offset = new Vector2(0, DefaultScrollerPos);
		creditsScroller.UpdateScroller(0.0f, false);
	    UIManager.Instance.PopPopup();
    }
}
