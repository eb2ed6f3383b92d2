/*
 * Runs one section of the store popup (gems, coins, packs or helpers), whose buttons are listed in
 * SectionButtons. Awake sets up the buttons and routes each buy button's release to
 * Signal_SectionButtonRelease, which turns the pressed button into its array index. Coins are paid
 * for directly in gems. Other sections go through BeastQuest_InAppManager, whose success callback
 * grants the reward for that index from the static price and quantity tables. Helper buttons
 * mirror the unlock flags in GameData and are refreshed each time the object is enabled.
 */
using System;
using UnityEngine;

public class UIStoreSection : MonoBehaviour
{
    /// <summary>
    /// The static tables are parallel arrays indexed by a button's position in SectionButtons, so
    /// index 2 in the gems section grants 300 gems at a listed price of 9.99.
    /// </summary>
    public static int[] gemsQuantity = new int[]
    {
        20,
        100,
        300,
        850
    };

    public static float[] gemsCostsInMoney = new float[]
    {
        0.99f,
        3.99f,
        9.99f,
        24.99f
    };

    public static int[] coinsQuantity = new int[]
    {
        120,
        250,
        550,
        1250
    };

    /// <summary>
    /// Gem price of each coin bundle. For example, index 1 costs 2 gems and yields 250 coins from
    /// coinsQuantity.
    /// </summary>
    public static int[] coinsCostsInGems = new int[]
    {
        1,
        2,
        4,
        8
    };

    /// <summary>
    /// The packs tables pair each index with a price and a combined reward, so index 0 gives 15
    /// gems, 3 potions and 750 coins.
    /// </summary>
    public static float[] packsCostsInMoney = new float[]
    {
        1.29f,
        2.49f
    };

    public static int[] packsGemsPrize = new int[]
    {
        15,
        45
    };

    public static int[] packsPotionsPrize = new int[]
    {
        3,
        8
    };

    public static int[] packsCoinsPrize = new int[]
    {
        750,
        2000
    };

    /// <summary>
    /// The price is cast to int and charged in gems only when helperCurrencyType for that index is
    /// GEMS; otherwise this table is not read.
    /// </summary>
    public static float[] helperCosts = new float[]
    {
        2.99f,
        2.99f,
        2.99f,
        2.99f
    };

    public static BeastQuestDataLoader.CurrencyType[] helperCurrencyType = new BeastQuestDataLoader.CurrencyType[] 
    {
        BeastQuestDataLoader.CurrencyType.CASH,
        BeastQuestDataLoader.CurrencyType.CASH,
        BeastQuestDataLoader.CurrencyType.CASH
    };

    public UIStorePopup storePopup;
    public UIStoreButton[] SectionButtons;
    /// <summary>
    /// Selects the branch taken by SetupSectionButtons, Signal_SectionButtonRelease and
    /// PurchaseSuccessCallback, read at the moment each runs.
    /// </summary>
    public UIStorePopup.StoreTypes currentSectionType;

    public static int GetBehaviourID()
    {
        return 1938970742;
    }

    private void OnEnable()
    {
        // Running setup again on enable keeps helper buttons in line with GameData flags that may
        // have changed while the section was hidden.
        this.SetupSectionButtons();
    }

    private void Awake()
    {
        this.SetupSectionButtons();
        // Listeners are registered here rather than in OnEnable, so each is added once per object
        // instead of on every enable.
        for (int i = 0; i < (int)this.SectionButtons.Length; i++)
        {
            this.SectionButtons[i].btBuy.onReleaseEvent.AddTarget(base.gameObject, "Signal_SectionButtonRelease");
        }
    }

    private void SetupSectionButtons()
    {
        for (int num = 0; num < (int)this.SectionButtons.Length; num++)
        {
            // Only the helper section changes per-button state; gems, coins and packs buttons are
            // left untouched.
            switch (this.currentSectionType)
            {
                case UIStorePopup.StoreTypes.Gems:
                case UIStorePopup.StoreTypes.Coins:
                    {
                        break;
                    }

                case UIStorePopup.StoreTypes.Packs:
                    {
                        break;
                    }

                case UIStorePopup.StoreTypes.Helper:
                    {
                        // An owned helper hides its buy button, shows its check mark and dims the
                        // child named "BG" to half alpha; an unowned one gets full alpha.
                        this.SectionButtons[num].btBuy.gameObject.SetActive(!this.CheckHelperActiveById(num));
                        this.SectionButtons[num].activeCheck.SetActive(this.CheckHelperActiveById(num));
                        SpriteRenderer component = this.SectionButtons[num].transform.Find("BG").GetComponent<SpriteRenderer>();
                        float single = (this.CheckHelperActiveById(num) ? 0.5f : 1f);
                        component.color = new Color(component.color.r, component.color.g, component.color.b, single);
                        break;
                    }
            }
        }
        base.transform.localScale = Vector3.one;
    }

    private void AddGemsById(int id)
    {
        GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
        GameData.AddGems(UIStoreSection.gemsQuantity[id], false);
    }

    private void AddCoinsById(int id)
    {
        // If the balance is short, nothing is granted and the popup switches to the gems section,
        // so with 3 gems bundle index 2 (4 gems) redirects.
        if (UIStoreSection.coinsCostsInGems[id] <= GameData.Gems)
        {
            GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
            // Gold is added before gems are removed, and both happen only after the balance check
            // passes.
            GameData.AddGold(UIStoreSection.coinsQuantity[id], false, true);
            GameData.RemoveGems(UIStoreSection.coinsCostsInGems[id], true);
        }
        else
        {
            this.storePopup.SetStoreType(UIStorePopup.StoreTypes.Gems);
        }
    }

    private void AddPackById(int id)
    {
        GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
        GameData.AddGems(UIStoreSection.packsGemsPrize[id], false);
        GameData.AddGold(UIStoreSection.packsCoinsPrize[id], false, true);
        GameData.AddPotions(UIStoreSection.packsPotionsPrize[id]);
    }

    private void AddHelperById(int id)
    {
        Debug.Log(string.Concat(new object[] { "AddHelperById - ", id, " - ", (int)UIStoreSection.helperCurrencyType.Length }));
        // Only gem-priced helpers are checked and charged here; any other currency is granted
        // without a balance check.
        if (UIStoreSection.helperCurrencyType[id] == BeastQuestDataLoader.CurrencyType.GEMS)
        {
            int num = (int)UIStoreSection.helperCosts[id];
            if (num > GameData.Gems)
            {
                this.storePopup.SetStoreType(UIStorePopup.StoreTypes.Gems);
                return;
            }
            GameData.RemoveGems((int)UIStoreSection.helperCosts[id], true);
        }
        GameAudioManager.Instance.PlaySound("Interface/cash_completed", true);
        // Applies the same owned appearance as SetupSectionButtons, then records the unlock in
        // GameData.
        this.SectionButtons[id].btBuy.gameObject.SetActive(false);
        this.SectionButtons[id].activeCheck.SetActive(true);
        SpriteRenderer component = this.SectionButtons[id].transform.Find("BG").GetComponent<SpriteRenderer>();
        component.color = new Color(component.color.r, component.color.g, component.color.b, 0.5f);
        UIStoreSection.UnlockCoinsHelper(id);
    }

    /// <summary>
    /// Maps a helper index to its GameData unlock: 0 doubler, 1 coins protection, 2 cartographer, 3
    /// collector; any other id does nothing.
    /// </summary>
    public static void UnlockCoinsHelper(int id)
    {
        if (id == 0)
        {
            GameData.ActivateCoinsDoubler();
            Debug.Log("COINS DOUBLER ACTIVE");
        }
        else if (id == 1)
        {
            GameData.ActivateCoinsProtection();
            Debug.Log("COINS PROTECTION ACTIVE");
        }
        else if (id == 2)
        {
            GameData.ActivateCartographer();
            Debug.Log("MASTER CARTOGRAPHER ACTIVE");
        }
        else if (id == 3)
        {
            GameData.ActivateCollector();
            Debug.Log("MASTER COLLECTOR ACTIVE");
        }
    }

    private bool CheckHelperActiveById(int id)
    {
        // Indices outside 0–3 fall through to the default branch and report the coins doubler
        // flag.
        switch (id)
        {
            case 0:
            default:
            {
                return GameData.HasCoinsDoubler;
            }

            case 1:
            {
                return GameData.HasCoinsProtection;
            }

            case 2:
            {
                return GameData.HasCartographer;
            }

            case 3:
            {
                return GameData.HasCollector;
            }
        }
    }

    private void ShowVideo()
    {
        BeastQuest_CoinsServiceManager.Instance.OnFreeCoinsSelected(BeastQuest_CoinsServiceManager.SourceType.GemsStore);
    }

    private void Signal_SectionButtonRelease(UIButton button)
    {
        // The released UIButton's parent carries the UIStoreButton, so its position in
        // SectionButtons becomes the product index, or -1 if it is not in the array.
        int num = Array.IndexOf<UIStoreButton>(this.SectionButtons, button.transform.parent.GetComponent<UIStoreButton>());
        // Index 4 starts the free-coins video in every section before any purchase logic runs.
        if (num == 4)
        {
            this.ShowVideo();
            return;
        }
        // Coins cost gems and skip the store transaction; all other sections request a purchase
        // and grant the reward only when the success callback runs.
        if (this.currentSectionType != UIStorePopup.StoreTypes.Coins)
        {
            BeastQuest_InAppManager.Instance.PurchaseProduct(this.currentSectionType, num, () => this.PurchaseSuccessCallback(this.currentSectionType, num));
        }
        else
        {
            this.AddCoinsById(num);
        }
    }

    private void PurchaseSuccessCallback(UIStorePopup.StoreTypes sectionType, int buttonIndex)
    {
        // Dispatches on currentSectionType to the matching grant method, passing the button index.
        switch (this.currentSectionType)
        {
            case UIStorePopup.StoreTypes.Gems:
            {
                this.AddGemsById(buttonIndex);
                break;
            }

            case UIStorePopup.StoreTypes.Coins:
            {
                this.AddCoinsById(buttonIndex);
                break;
            }

            case UIStorePopup.StoreTypes.Packs:
            {
                this.AddPackById(buttonIndex);
                break;
            }

            case UIStorePopup.StoreTypes.Helper:
            {
                this.AddHelperById(buttonIndex);
                break;
            }
        }
    }
}
