/*
 * Shows a character's hit points as a fill bar that changes at once, plus a lagging "fake" bar
 * that shrinks down to the fill a moment after damage, with a light sprite at the fill's right
 * edge. InitBar stores the character and calls ResetBar, which snaps both bars to the current
 * ratio; UpdateBar is then called on each hp change and, on a drop, stamps fakeBarResizeTimer for
 * Update to read. Update waits timeBeforeResizeFakeBar, shrinks the fake bar a little more each
 * frame until it meets the fill, then hides the light. Awake scales the frame to the screen's
 * aspect ratio once and is guarded so ResetBar can call it safely again.
 */
using UnityEngine;
using DALTETEC.Math;

public class UIHealthBar : MonoBehaviour {

    public GameObject barDecoration;

    public UINineSlice barBG = null;
    public UINineSlice barFill = null;
    public UINineSlice barFake = null;
    public UITextField barText = null;
    public SpriteRenderer barLight;
    public UIButton barTextBG = null;
    public SpriteRenderer charIco;

    protected UINineSlice barFrame;
    protected float baseFrameWidth;
    protected float maxBarWidth;
    protected Character charRef;

    protected bool barIsUpdating;
    protected float dtAdder;
    protected bool awakeDone;
    protected bool charRefIsPlayer;

    /// <summary>
    /// Inset of the fill, background and fake bars inside the frame, subtracted from the frame
    /// width in Awake.
    /// </summary>
    protected const float widthDiff = 0.1f;
    protected static float barDecorationOffsetX = 0.05f;

    protected const float timeBeforeResizeFakeBar = 0.6f;
    protected float fakeBarResizeTimer = -1f; //This is to wait a bit after a damage has been done before starting the bar
                                              //resize animation of the fake bar. This way the damage is first shown on the
                                              //normal bar and only then shown on the fake one.
    protected float barLightScale = 1f;
    /// <summary>
    /// A value of -1 means no animation has started; once TotalTime passes about one second,
    /// nowTime + 1 exceeds both durations, so Update treats the animation as finished.
    /// </summary>
    protected float barLightStartScaleTime = -1f;
    protected float barLightStartAlphaTime = -1f;
    protected float barLightScaleTime = 0.3f;
    protected float barLightAlphaTime = 0.7f;

    #region Serialization - DALTETEC

    public static int GetBehaviourID() { return 1528248461; }

    #endregion


    void OnEnable() {
        maxBarWidth = barBG.transform.GetComponent<UINineSlice>().width;
        barFake.width = barFill.width; //Align bars with each other.
        SetBarLightAlpha(0f); //Hide the barLight
        SetBarLightPosition(barFill.transform.localPosition, barFill.width); //Set barLight position relative to barFill
        barLightStartScaleTime = -1f;
        barLightStartAlphaTime = -1f;
        barLightScale = 1f;
        barTextBG.State = UIButton.StateType.Disabled;
    }

    /// <summary>
    /// Cancels any pending or running fake-bar shrink; OnEnable then aligns the fake bar to the
    /// fill, so a re-enabled bar shows no leftover lag.
    /// </summary>
    void OnDisable() {
        fakeBarResizeTimer = -1f;
        barIsUpdating = false;
    }

    void Awake() {
        if (!awakeDone)
        {
            barFrame = transform.GetComponent<UINineSlice>();
            baseFrameWidth = barFrame.width;

            // Scales the frame by the screen's aspect ratio relative to 1.5, e.g. on 1920x1080 the
            // factor is 1.778 / 1.5 = 1.185, so a base width of 10 becomes 11.85 and the inner
            // bars 11.75.
            float screenAspectRatio = 1.5f;
            float referenceAR = (float)Screen.width / (float)Screen.height;
            float factor = referenceAR / screenAspectRatio;
            barFrame.width = baseFrameWidth * factor;
            barFill.width = barFrame.width - widthDiff;
            barBG.width = barFrame.width - widthDiff;
            barFake.width = barFrame.width - widthDiff;
            barDecoration.transform.localPosition = new Vector3(barFrame.width - widthDiff + barDecorationOffsetX, barDecoration.transform.localPosition.y, barDecoration.transform.localPosition.z);
            SetBarLightPosition(barFill.transform.localPosition, barFill.width);//Set barLight position relative to barFill

            barLight.gameObject.SetActive(true);
            // Read after the resize so hp ratios map onto the scaled bar width.
            maxBarWidth = barBG.transform.GetComponent<UINineSlice>().width;

            awakeDone = true;
        }
    }

    void Update() {
        //Resize only one frame after we have waited enough time after the hp was modified.
        float nowTime = TimeManager.Instance.MasterSource.TotalTime;
        float dt = TimeManager.Instance.MasterSource.DeltaTime;

        // A positive timer means a drop is pending; the shrink begins on the first frame more than
        // 0.6 seconds after UpdateBar stamped it.
        if ((fakeBarResizeTimer > 0) && (nowTime - fakeBarResizeTimer > timeBeforeResizeFakeBar))
        {
            fakeBarResizeTimer = -1f;
            barIsUpdating = true;
            // The shrink per frame is dt + dtAdder, and dtAdder grows by 3% of dt each frame, so
            // the fake bar speeds up: with dt 0.02 it moves 0.04, then 0.0406, and so on.
            dtAdder = dt;
            SetBarLightAlpha(1f); //Show the fake bar light
            SetBarLightPosition(barFill.transform.localPosition, barFill.width); //Set barLight position relative to barFill
            barLightStartAlphaTime = nowTime; //When the alpha animation started
        }

        if (barIsUpdating)
        {
            // Once the fake bar reaches or passes the fill, it snaps to the fill width, which
            // corrects any overshoot from the last step.
            if (barFake.width <= barFill.width)
            {
                barIsUpdating = false;
                barFake.width = barFill.width;
                SetBarLightAlpha(0f); //Hide the fake bar light
            }
            else
            {
                barFake.width -= dt + dtAdder;
                dtAdder += dt * 0.03f;
            }
            barFake.width = Mathf.Clamp(barFake.width, 0f, maxBarWidth);
            barFake.gameObject.SetActive(barFake.width > 0f);
        }

        // Both light animations run only while the light is visible; at alpha 0 this block is
        // skipped.
        if (barLight.color.a > 0f) //If the bar light should be shown
        {
            //We start the scaling animation of the barLight at the bar position instantly, but it's only played during barLightScaleTime
            if (Mathf.Clamp(nowTime - barLightStartScaleTime, 0f, barLightScaleTime) < barLightScaleTime)
            {
                // The scale start time is set in UpdateBar when damage lands, while the alpha
                // start time is set above when the shrink begins, so the pulse and the fade start
                // at different moments.
                barLightScale = DALTETECEasing.EaseInOutCirc(nowTime - barLightStartScaleTime, 1f, 1f, barLightScaleTime);
            }
            else
            {
                // After barLightScaleTime the light returns to its normal size.
                barLightScale = 1f;
            }
            barLight.transform.localScale = barLightScale * Vector3.one;

            //We start the alpha animation of the barLight at the bar position instantly, but it's only played during barLightAlphaTime
            if (Mathf.Clamp(nowTime - barLightStartAlphaTime, 0f, barLightAlphaTime) < barLightAlphaTime)
            {
                float barLightalpha = DALTETECEasing.EaseInCubic(nowTime - barLightStartAlphaTime, 1f, -1f, barLightAlphaTime);
                SetBarLightAlpha(barLightalpha);
            }
        }
    }

    /// <summary>
    /// Finds the bar parts by the child names BarBG, BarFill, BarFake and BarText, and takes the
    /// maximum width from BarBG.
    /// </summary>
    void SetReferences() {
        barFrame = transform.GetComponent<UINineSlice>();
        barBG = transform.Find("BarBG").GetComponent<UINineSlice>();
        barFill = transform.Find("BarFill").GetComponent<UINineSlice>();
        barFake = transform.Find("BarFake").GetComponent<UINineSlice>();
        barText = transform.Find("BarText").GetComponent<UITextField>();
        maxBarWidth = barBG.transform.GetComponent<UINineSlice>().width;
    }

    void SetBarLightAlpha(float alpha) {
        barLight.color = new Color( barLight.color.r,
                                    barLight.color.g,
                                    barLight.color.b,
                                    alpha);
    }

    void SetBarLightPosition(Vector3 pos, float offsetX) {
        // A NaN coordinate, which comes from a NaN fill width, rebuilds the bar through ResetBar
        // instead of moving the light.
        if(float.IsNaN(pos.x + offsetX))
        {
            ResetBar();
            return;
        }
        barLight.transform.localPosition = new Vector3( pos.x + offsetX,
                                                        pos.y,
                                                        0f);
    }

    public void ResetBar() {
        fakeBarResizeTimer = -1f;
        barIsUpdating = false;

        // Defaults to a full bar when no character is set.
        float hpRatioWidth = maxBarWidth;
        if (charRef != null)
        {
            // Makes sure the frame scaling and maxBarWidth exist even if ResetBar runs before
            // Unity calls Awake; the awakeDone guard prevents a second scaling.
            Awake();
            hpRatioWidth = maxBarWidth * charRef.Hp / charRef.HpMax;
        }

        if (barFill.gameObject.activeInHierarchy)
        {
            SetBarLightPosition(barFill.transform.localPosition, barFill.width);//Set barLight position relative to barFill
        }
        barFill.width = hpRatioWidth;
        barFake.width = hpRatioWidth;

        // Zero-width bars are deactivated so no empty sprite is drawn.
        barFill.gameObject.SetActive(barFill.width > 0);
        barFake.gameObject.SetActive(barFake.width > 0);


        // Enemies show their name and icon, while the player shows hp as text such as "35/100".
        if (!charRefIsPlayer)
        {
            barText.text = charRef.CharacterName;
            charIco.sprite = Manager<UIRoot>.Get().GetEnemyIco(charRef.id);
        }
        else
        {
            barText.text = charRef.Hp.ToString() + "/" + charRef.HpMax.ToString();
        }
    }

    public void UpdateBar() {
        if (charRef != null)
        {
            // For example, a maxBarWidth of 11.75 with Hp 40 and HpMax 100 gives 4.7.
            float hpRatioWidth = maxBarWidth * charRef.Hp / charRef.HpMax;
            barFill.width = Mathf.Clamp(hpRatioWidth, 0f, maxBarWidth);
            barFill.gameObject.SetActive(barFill.width > 0);
            if (barFill.gameObject.activeInHierarchy)
            {
                SetBarLightPosition(barFill.transform.localPosition, barFill.width);//Set barLight position relative to barFill
            }

            // On a drop the fake bar keeps its old width as a marker of the lost hp; clearing
            // barIsUpdating stops any shrink already running, so it restarts after a fresh delay.
            if (barFake.width > hpRatioWidth)
            {
                fakeBarResizeTimer = TimeManager.Instance.MasterSource.TotalTime;
                SetBarLightAlpha(1f); //Show the fake bar light
                barLightStartScaleTime = fakeBarResizeTimer;
                barIsUpdating = false;
            }
            else
            {
                // On a heal or no change, the fake bar snaps to the fill without animation.
                barFake.width = Mathf.Clamp(hpRatioWidth, 0f, maxBarWidth );
            }
            barFake.gameObject.SetActive(barFake.width > 0);

         	// Only the player's text tracks hp; an enemy's name, set in ResetBar, does not change.
         	if (charRefIsPlayer)
            {
                barText.text = charRef.Hp.ToString() + "/" + charRef.HpMax.ToString();
            }
        }
    }

    /// <summary>
    /// UpdateBar does nothing until this has set charRef.
    /// </summary>
    public void InitBar(Character ch, bool refIsPlayer)
    {
        charRef = ch;
        charRefIsPlayer = refIsPlayer;
        ResetBar();
    }
}
