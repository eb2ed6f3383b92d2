/*
 * A store popup with four tabs: gems, coins, helpers and packs. currentStoreType picks which
 * section is shown. RefreshPopup hides all four sections, then fills the chosen one from the
 * in-app product data. Filling both sets the button texts and writes prices and quantities into
 * static arrays on UIStoreSection, which are sized per section. SetStoreType and
 * Signal_ChangeSection only choose the type and toggle, so RefreshPopup must run for the content
 * to change. Open and Close start scale animations, and Update then drives their time from the UI
 * time source. When the close animation ends, camera input is re-enabled and the popup is popped.
 */
using System;
using System.Collections;
using UnityEngine;

public class UIStorePopup : MonoBehaviour
{
    /// <summary>
    /// The order of these values matches the order of ToggleButtons used by SetStoreType: Gems 0,
    /// Coins 1, Helper 2, Packs 3.
    /// </summary>
    public enum StoreTypes
    {
        Gems,
        Coins,
        Helper,
        Packs
    }

    public UITextField tfPopupTitle;

    public GameObject CoinsSection;

    public GameObject GemsSection;

    public GameObject PacksSection;

    public GameObject BoostsSection;

    public UIButton[] ToggleButtons;

    public UIToggleButton SectionsToggle;

    public GameObject BlackBg;

    public Sprite free_en;

    public Sprite free_it;

    public Sprite free_es;

    public Sprite free_fr;

    public Sprite free_de;

    public SpriteRenderer FreeButtonSprite;

    /// <summary>
    /// Defaults to Gems, the first enum value, until a tab or SetStoreType sets it.
    /// </summary>
    protected UIStorePopup.StoreTypes currentStoreType;

    private Animation m_pAnim;

    private float m_fAnimTimer;

    private GameObject m_pMenu;

    /// <summary>
    /// UI time at which the current open or close animation started. Update measures elapsed
    /// animation time from this value.
    /// </summary>
    protected float animForcedTime;

    [HideInInspector]
    public bool IsClosing;

    public bool IsOpening;

    public static int GetBehaviourID()
    {
        return -1857955822;
    }

    /// <summary>
    /// Called when the popup is shown. Sets the localized title, then opens, and opening also
    /// refreshes the current section.
    /// </summary>
    private void OnShow(UIPopup popup)
    {
        this.tfPopupTitle.text = LocalizationsManager.GetLocaleString("store_popup_title");
        this.Open();
    }

    private void OnEnable()
    {
        // The black background is shown only when the active page is "WorldMapPage".
        this.BlackBg.SetActive(Manager<UIManager>.Get().ActivePageName.Equals("WorldMapPage"));
        // HUD buttons are hidden while the store is enabled, and only when a world game exists and
        // its HUD object is active. OnDisable restores them under the same condition.
        if (WorldGame.Instance == null || !WorldGame.Instance.HUD.gameObject.activeSelf)
        {
            return;
        }
        WorldGame.Instance.HUD.SetHUDButtonsVisibility(false);
    }

    private void OnDisable()
    {
        if (WorldGame.Instance == null || !WorldGame.Instance.HUD.gameObject.activeSelf)
        {
            return;
        }
        WorldGame.Instance.HUD.SetHUDButtonsVisibility(true);
    }

    /// <summary>
    /// Fills six gem products. Slot 4 is reused for the free-gems video reward instead of a paid
    /// quantity.
    /// </summary>
    private void FillGemsSection()
    {
        this.GemsSection.SetActive(true);
        string strLanguage = LocalizationsManager.Instance.GetCurrentLanguage();
        // Only these five language codes swap the free-button sprite. Any other language keeps
        // whatever sprite is already assigned.
        if (strLanguage == "en")
        {
            this.FreeButtonSprite.sprite = this.free_en;
        }
        else if (strLanguage == "it")
        {
            this.FreeButtonSprite.sprite = this.free_it;
        }
        else if (strLanguage == "es")
        {
            this.FreeButtonSprite.sprite = this.free_es;
        }
        else if (strLanguage == "fr")
        {
            this.FreeButtonSprite.sprite = this.free_fr;
        }
        else if (strLanguage == "de")
        {
            this.FreeButtonSprite.sprite = this.free_de;
        }
        // These arrays are replaced on every fill, so they always hold the data of the most recent
        // gems refresh.
        UIStoreSection.gemsQuantity = new int[6];
        UIStoreSection.gemsCostsInMoney = new float[6];
        for (int i = 0; i < 6; i++)
        {
            // Loop index i maps to child "SectionButton(i+1)" and product key "purchase_gems_i".
            // For example, i = 0 gives SectionButton1 and purchase_gems_0.
            UIStoreButton component = this.GemsSection.transform.Find(string.Concat("SectionButton", (i + 1))).gameObject.GetComponent<UIStoreButton>();
            BeastQuestDataLoader.InappData inappDataForShopProductKey = BeastQuest_InAppManager.GetInappDataForShopProductKey(string.Concat("purchase_gems_", i));
            component.tfPrice.text = BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Gems, i);
            Debug.Log(string.Concat("Button price: ", BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Gems, i)));
            component.tfQuantity.text = inappDataForShopProductKey.quantity.ToString();
            component.tfTitle.text = LocalizationsManager.GetLocaleString(string.Concat(new object[] { "purchase_gems_", i, "_title" }));
            // The raw product price is stored here as money, while the button shows the formatted
            // string from GetPriceForPurchaseButton.
            UIStoreSection.gemsCostsInMoney[i] = inappDataForShopProductKey.price;
            UIStoreSection.gemsQuantity[i] = inappDataForShopProductKey.quantity;
            // Slot 4 shows "+" followed by the video gem reward, overriding the quantity set just
            // above. Its buy button is usable only when a free video is available.
            if (i == 4)
            {
                component.tfQuantity.text = string.Concat("+", BeastQuest_CoinsServiceManager.Instance.NumGemsReward.ToString());
                float fAlpha = 1f;
                if (BeastQuest_CoinsServiceManager.Instance.IsFreeGemsVideoAvailable())
                {
                    component.btBuy.State = UIButton.StateType.STATE_INACTIVE;
                }
                else
                {
                    component.btBuy.State = UIButton.StateType.STATE_DISABLED;
                    // When no video is available, the background and video icon are dimmed to 35%
                    // alpha.
                    fAlpha = 0.35f;
                }
                component.transform.Find("BG").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, fAlpha);
                component.transform.Find("Icons/VideoIcon").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, fAlpha);
                // The 0.9 threshold only separates the two possible alphas, 1 and 0.35. At full
                // alpha, the gems text and glow are shown and the particle effect plays. At 0.35
                // they are hidden and the effect stops.
                component.transform.Find("Icons/tfGems").gameObject.SetActive(fAlpha > 0.9f);
                component.transform.Find("Icons/Glow").gameObject.SetActive(fAlpha > 0.9f);
                if (fAlpha > 0.9f)
                {
                    component.transform.Find("Icons/Fx_Gem_Brightness_shop").GetComponent<ParticleSystem>().Play(true);
                }
                else
                {
                    component.transform.Find("Icons/Fx_Gem_Brightness_shop").GetComponent<ParticleSystem>().Stop(true);
                }
            }
            // Not every button has a best-value badge. Where one exists, it is shown only for
            // products flagged bestValue.
            if (component.bestValueBadge != null)
            {
                component.bestValueBadge.transform.Find("tfBest").gameObject.GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("purchase_best_value");
                component.bestValueBadge.SetActive(inappDataForShopProductKey.bestValue);
            }
        }
    }

    /// <summary>
    /// Fills four coin products that are bought with gems rather than money.
    /// </summary>
    private void FillCoinsSection()
    {
        this.CoinsSection.SetActive(true);
        UIStoreSection.coinsQuantity = new int[4];
        UIStoreSection.coinsCostsInGems = new int[4];
        for (int i = 0; i < 4; i++)
        {
            UIStoreButton component = this.CoinsSection.transform.Find(string.Concat("SectionButton", (i + 1))).gameObject.GetComponent<UIStoreButton>();
            BeastQuestDataLoader.InappData inappDataForShopProductKey = BeastQuest_InAppManager.GetInappDataForShopProductKey(string.Concat("purchase_coins_", i));
            // The price is shown as "x" followed by the gem count, so a price of 50 reads "x50".
            component.tfPrice.text = string.Concat("x", inappDataForShopProductKey.price);
            component.tfQuantity.text = inappDataForShopProductKey.quantity.ToString();
            component.tfTitle.text = LocalizationsManager.GetLocaleString(string.Concat(new object[] { "purchase_coins_", i, "_title" }));
            // The cast truncates any fraction, so a price of 12.7 would be stored as 12 gems.
            UIStoreSection.coinsCostsInGems[i] = (int)inappDataForShopProductKey.price;
            UIStoreSection.coinsQuantity[i] = inappDataForShopProductKey.quantity;
            if (component.bestValueBadge != null)
            {
                component.bestValueBadge.transform.Find("tfBest").gameObject.GetComponent<UITextField>().text = LocalizationsManager.GetLocaleString("purchase_best_value");
                component.bestValueBadge.SetActive(inappDataForShopProductKey.bestValue);
            }
        }
    }

    /// <summary>
    /// This runs as a coroutine started on UIRoot, so it is tied to UIRoot's lifetime. The section
    /// is activated first, and the rest waits until the end of that frame. As a result, helper
    /// content appears one frame after RefreshPopup returns.
    /// </summary>
    private IEnumerator FillHelperSection()
    {
        this.BoostsSection.SetActive(true);
        yield return new WaitForEndOfFrame();
        UIStoreSection.helperCosts = new float[4];
        UIStoreSection.helperCurrencyType = new BeastQuestDataLoader.CurrencyType[4];
        for (int i = 0; i < 4; i++)
        {
            // FindChildRecursive is used here rather than a direct child lookup, so the buttons
            // can sit deeper in the section's hierarchy.
            UIStoreButton storeButton = GameUtils.FindChildRecursive(this.BoostsSection.transform, string.Concat("SectionButton", (i + 1))).gameObject.GetComponent<UIStoreButton>();
            BeastQuestDataLoader.InappData inappDataForShopProductKey = BeastQuest_InAppManager.GetInappDataForShopProductKey(string.Concat("purchase_helper_", i));
            // Cash-priced helpers center the price at x = 0, use the store's formatted price and
            // hide the currency icon. Other currencies left-align the price at x = 0.25, show "x"
            // plus the amount and show the icon.
            if (inappDataForShopProductKey.currencyType == BeastQuestDataLoader.CurrencyType.CASH)
            {
                storeButton.tfPrice.alignment = TextAnchor.UpperCenter;
                storeButton.tfPrice.transform.localPosition = new Vector3(0f, storeButton.tfPrice.transform.localPosition.y, storeButton.tfPrice.transform.localPosition.z);
                storeButton.tfPrice.text = BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Helper, i);
                storeButton.btBuy.transform.Find("Icon").gameObject.SetActive(false);
            }
            else
            {
                storeButton.tfPrice.alignment = TextAnchor.UpperLeft;
                storeButton.tfPrice.transform.localPosition = new Vector3(0.25f, storeButton.tfPrice.transform.localPosition.y, storeButton.tfPrice.transform.localPosition.z);
                storeButton.tfPrice.text = string.Concat("x", inappDataForShopProductKey.price);
                storeButton.btBuy.transform.Find("Icon").gameObject.SetActive(true);
            }
            storeButton.tfTitle.text = LocalizationsManager.GetLocaleString(string.Concat(new object[] { "purchase_helper_", i, "_title" }));
            storeButton.tfDescription.text = LocalizationsManager.GetLocaleString(string.Concat(new object[] { "purchase_helper_", i, "_descr" }));
            // Only slots 0 and 3 get percentage icon text. Slots 1 and 2 keep their existing text.
            if (storeButton.tfIconText != null)
            {
                int iPerc = 0;
                if (i == 0)
                {
                    // The config fraction becomes a whole percent with truncation. For example,
                    // 0.5 gives 50 and the text "+50%". A value of exactly 100% leaves the text
                    // empty.
                    iPerc = (int)(BeastQuestDataLoader.Instance.GetConfigValue("Coins_Doubler_Perc") * 100f);
                    storeButton.tfIconText.text = (iPerc != 100 ? string.Concat("+", iPerc, "%") : string.Empty);
                }
                else if (i == 3)
                {
                    iPerc = (int)(BeastQuestDataLoader.Instance.GetConfigValue("Master_Collector_Perc_Shown") * 100f);
                    storeButton.tfIconText.text = (iPerc != 100 ? string.Concat("+", iPerc, "%") : string.Empty);
                }
            }
            UIStoreSection.helperCosts[i] = inappDataForShopProductKey.price;
            UIStoreSection.helperCurrencyType[i] = inappDataForShopProductKey.currencyType;
        }
        // A second pass sets every helper button to 0.85 scale and places it at a fixed y with a
        // per-slot x. Sorted by x, the on-screen order left to right is slot 0, slot 1, slot 3,
        // slot 2.
        for (int j = 0; j < 4; j++)
        {
            UIStoreButton storeButton = GameUtils.FindChildRecursive(this.BoostsSection.transform, string.Concat("SectionButton", (j + 1))).gameObject.GetComponent<UIStoreButton>();
            storeButton.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
            float fX = 0f;
            float fY = 0.6428051f;
            switch (j)
            {
                case 0:
                {
                    fX = -1.799854f;
                    break;
                }

                case 1:
                {
                    fX = 0.3898057f;
                    break;
                }

                case 2:
                {
                    fX = 4.757605f;
                    break;
                }

                case 3:
                {
                    fX = 2.590993f;
                    break;
                }
            }
            storeButton.transform.localPosition = new Vector3(fX, fY, 1f);
        }
    }

    /// <summary>
    /// Fills the two pack buttons with the same steps, once for "purchase_pack_0" and once for
    /// "purchase_pack_1". Each pack shows its gem, potion and coin rewards as "+N" and stores them
    /// by index 0 or 1.
    /// </summary>
    private void FillPacksSection()
    {
        this.PacksSection.SetActive(true);
        UIStoreSection.packsCostsInMoney = new float[2];
        UIStoreSection.packsGemsPrize = new int[2];
        UIStoreSection.packsPotionsPrize = new int[2];
        UIStoreSection.packsCoinsPrize = new int[2];
        UIStoreButton component = this.PacksSection.transform.Find("SectionButton1").gameObject.GetComponent<UIStoreButton>();
        BeastQuestDataLoader.InappData inappDataForShopProductKey = BeastQuest_InAppManager.GetInappDataForShopProductKey("purchase_pack_0");
        component.tfPrice.text = BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Packs, 0);
        component.tfTitle.text = LocalizationsManager.GetLocaleString("purchase_pack_0_title");
        component.tfDescription.text = LocalizationsManager.GetLocaleString("purchase_pack_0_descr");
        component.transform.Find("Icons/tfGems").gameObject.GetComponent<UIBitmapTextField>().text = string.Concat("+", inappDataForShopProductKey.gems);
        component.transform.Find("Icons/tfPotions").gameObject.GetComponent<UIBitmapTextField>().text = string.Concat("+", inappDataForShopProductKey.potions);
        component.transform.Find("Icons/tfCoins").gameObject.GetComponent<UIBitmapTextField>().text = string.Concat("+", inappDataForShopProductKey.coins);
        UIStoreSection.packsCostsInMoney[0] = inappDataForShopProductKey.price;
        UIStoreSection.packsGemsPrize[0] = inappDataForShopProductKey.gems;
        UIStoreSection.packsPotionsPrize[0] = inappDataForShopProductKey.potions;
        UIStoreSection.packsCoinsPrize[0] = inappDataForShopProductKey.coins;
        component = this.PacksSection.transform.Find("SectionButton2").gameObject.GetComponent<UIStoreButton>();
        inappDataForShopProductKey = BeastQuest_InAppManager.GetInappDataForShopProductKey("purchase_pack_1");
        component.tfPrice.text = BeastQuest_InAppManager.Instance.GetPriceForPurchaseButton(UIStorePopup.StoreTypes.Packs, 1);
        component.tfTitle.text = LocalizationsManager.GetLocaleString("purchase_pack_1_title");
        component.tfDescription.text = LocalizationsManager.GetLocaleString("purchase_pack_1_descr");
        component.transform.Find("Icons/tfGems").gameObject.GetComponent<UIBitmapTextField>().text = string.Concat("+", inappDataForShopProductKey.gems);
        component.transform.Find("Icons/tfPotions").gameObject.GetComponent<UIBitmapTextField>().text = string.Concat("+", inappDataForShopProductKey.potions);
        component.transform.Find("Icons/tfCoins").gameObject.GetComponent<UIBitmapTextField>().text = string.Concat("+", inappDataForShopProductKey.coins);
        UIStoreSection.packsCostsInMoney[1] = inappDataForShopProductKey.price;
        UIStoreSection.packsGemsPrize[1] = inappDataForShopProductKey.gems;
        UIStoreSection.packsPotionsPrize[1] = inappDataForShopProductKey.potions;
        UIStoreSection.packsCoinsPrize[1] = inappDataForShopProductKey.coins;
    }

    /// <summary>
    /// All sections are hidden first so that only the chosen one stays active. An enum value
    /// outside the four cases leaves every section hidden.
    /// </summary>
    public void RefreshPopup()
    {
        this.GemsSection.SetActive(false);
        this.CoinsSection.SetActive(false);
        this.BoostsSection.SetActive(false);
        this.PacksSection.SetActive(false);
        switch (this.currentStoreType)
        {
            case UIStorePopup.StoreTypes.Gems:
            {
                this.FillGemsSection();
                break;
            }

            case UIStorePopup.StoreTypes.Coins:
            {
                this.FillCoinsSection();
                break;
            }

            case UIStorePopup.StoreTypes.Helper:
            {
                UIRoot.Instance.StartCoroutine(this.FillHelperSection());
                break;
            }

            case UIStorePopup.StoreTypes.Packs:
            {
                this.FillPacksSection();
                break;
            }
        }
    }

    /// <summary>
    /// Only records the type and highlights the matching toggle. ToggleButtons needs at least four
    /// entries. Content is not refilled until RefreshPopup runs.
    /// </summary>
    public void SetStoreType(UIStorePopup.StoreTypes t)
    {
        this.currentStoreType = t;
        switch (t)
        {
            case UIStorePopup.StoreTypes.Gems:
            {
                this.SectionsToggle.SetActiveButton(this.ToggleButtons[0]);
                break;
            }

            case UIStorePopup.StoreTypes.Coins:
            {
                this.SectionsToggle.SetActiveButton(this.ToggleButtons[1]);
                break;
            }

            case UIStorePopup.StoreTypes.Helper:
            {
                this.SectionsToggle.SetActiveButton(this.ToggleButtons[2]);
                break;
            }

            case UIStorePopup.StoreTypes.Packs:
            {
                this.SectionsToggle.SetActiveButton(this.ToggleButtons[3]);
                break;
            }
        }
    }

    /// <summary>
    /// After 0.2 seconds, switches to the Helper tab and refills it. The coroutine runs on UIRoot
    /// rather than on this popup.
    /// </summary>
    public void FixScroller()
    {
        UIRoot.Instance.StartCoroutine(this.Fix());
    }

    private IEnumerator Fix()
    {
        yield return new WaitForSeconds(0.2f);
        this.SetStoreType(UIStorePopup.StoreTypes.Helper);
        this.RefreshPopup();
    }

    /// <summary>
    /// Camera input is re-enabled here at once, before the close animation ends. Update sets it
    /// again when the popup is popped.
    /// </summary>
    private void Signal_OnBtCloseRelease(UIButton button)
    {
        GameAudioManager.Instance.PlaySound("Interface/click", true);
        this.Close();
        WorldGame.Instance.Cam.InputEnabled = true;
    }

    /// <summary>
    /// The tab is chosen by button name. "Tab2", "Tab3" and "Tab4" select coins, helpers and packs,
    /// and any other name falls back to gems.
    /// </summary>
    private void Signal_ChangeSection(UIButton button)
    {
        GameAudioManager.Instance.PlaySound("Interface/click", true);
        switch (button.name)
        {
            case "Tab2":
            {
                this.currentStoreType = UIStorePopup.StoreTypes.Coins;
                break;
            }

            case "Tab3":
            {
                this.currentStoreType = UIStorePopup.StoreTypes.Helper;
                break;
            }

            case "Tab4":
            {
                this.currentStoreType = UIStorePopup.StoreTypes.Packs;
                break;
            }

            default:
            {
                this.currentStoreType = UIStorePopup.StoreTypes.Gems;
                break;
            }
        }
        this.RefreshPopup();
    }

    /// <summary>
    /// The menu starts at zero scale, so nothing shows before Open plays its animation.
    /// </summary>
    private void Awake()
    {
        this.m_pMenu = base.transform.Find("AnimatedObj").gameObject;
        this.m_pMenu.transform.localScale = Vector3.zero;
        this.m_pAnim = this.m_pMenu.GetComponent<Animation>();
    }

    /// <summary>
    /// Blocks camera input while the store is open and stamps the start time used by Update.
    /// </summary>
    public void Open()
    {
        WorldGame.Instance.Cam.InputEnabled = false;
        this.IsOpening = true;
        this.IsClosing = false;
        this.animForcedTime = Manager<UIManager>.Get().UITimeSource.TotalTime;
        // Covers a call to Open that happens before Awake has cached the menu and its Animation.
        if (this.m_pMenu == null)
        {
            this.m_pMenu = base.transform.Find("AnimatedObj").gameObject;
            this.m_pMenu.transform.localScale = Vector3.zero;
            this.m_pAnim = this.m_pMenu.GetComponent<Animation>();
        }
        // Rewinding the clip to 0 before playing makes a reopen start from the beginning.
        this.m_pAnim["QuestMenuOpen@"].time = 0f;
        this.m_pAnim.Play("QuestMenuOpen@");
        this.RefreshPopup();
    }

    /// <summary>
    /// Stamps a new start time and plays the close clip. Setting IsOpening false stops Update from
    /// driving the open clip any further.
    /// </summary>
    public void Close()
    {
        this.IsOpening = false;
        this.IsClosing = true;
        this.animForcedTime = Manager<UIManager>.Get().UITimeSource.TotalTime;
        this.m_pAnim["QuestMenuClose@"].time = 0f;
        this.m_pAnim.Play("QuestMenuClose@");
    }

    private IEnumerator CloseDelayed()
    {
        if (TimeManager.time - this.m_fAnimTimer < this.m_pAnim.clip.length)
        {
            yield return new WaitForSeconds(this.m_pAnim.clip.length);
        }
        if (this.m_pMenu != null)
        {
            this.m_pMenu.transform.localScale = Vector3.zero;
        }
        WorldGame.Instance.Cam.InputEnabled = true;
        Manager<UIManager>.Get().PopPopup();
        this.IsClosing = false;
    }

    /// <summary>
    /// Each frame, the active clip's time is set to the UI time elapsed since animForcedTime, so
    /// playback follows the UI time source. For example, 0.3 s after Open the open clip sits at
    /// 0.3.
    /// </summary>
    private void Update()
    {
        if (this.IsOpening)
        {
            this.m_pAnim["QuestMenuOpen@"].time = UIManager.Instance.UITimeSource.TotalTime - this.animForcedTime;
            if (this.m_pAnim["QuestMenuOpen@"].time >= this.m_pAnim["QuestMenuOpen@"].length)
            {
                this.IsOpening = false;
            }
        }
        if (this.IsClosing)
        {
            this.m_pAnim["QuestMenuClose@"].time = UIManager.Instance.UITimeSource.TotalTime - this.animForcedTime;
            // IsClosing is cleared before PopPopup, so the popup is popped only once per close.
            if (this.m_pAnim["QuestMenuClose@"].time >= this.m_pAnim["QuestMenuClose@"].length)
            {
                this.IsClosing = false;
                WorldGame.Instance.Cam.InputEnabled = true;
                Manager<UIManager>.Get().PopPopup();
            }
        }
    }

    /// <summary>
    /// Closes only when the close button is found under "AnimatedObj/btClose", is active in the
    /// hierarchy and its State is STATE_INACTIVE.
    /// </summary>
    private void OnBackButtonAction()
    {
        UIButton closeButton = base.transform.Find("AnimatedObj/btClose").GetComponent<UIButton>();
        if (closeButton != null && closeButton.gameObject.activeInHierarchy && closeButton.State == UIButton.StateType.STATE_INACTIVE)
        {
            this.Signal_OnBtCloseRelease(closeButton);
        }
    }
}
