/*
 * Drives an on-screen combo counter and a combo prize popup. ResetCombos clears every text field
 * and hides both the hit panel and the bonus panel; it runs whenever the component is enabled and
 * again when combos expire. Hit shows the hit panel with the current count and replays its two
 * animations from the start. MaxCombo reuses Hit and then swaps the number for a max-combo label.
 * PrizeWon shows the bonus panel and picks the text fields and icon that fit the prize type.
 */
using UnityEngine;

public class UICombos : MonoBehaviour 
{
    public GameObject HitObj;
    public GameObject BonusObj;
    
    public Animation numHitAnim;
	public Animation lightHitAnim;
    public Animation bonusEnterAnim;    
    
    public UIBitmapTextField btfHitNum;
	public UITextField       tfHitLabel;
	public UITextField       tfMaxComboLabel;
	public UITextField       tfBonusLabel;
	public UITextField       tfGreenText;
    public UITextField       tfBrownText;
    public UIBitmapTextField tfBonusNum;
    
    public SpriteRenderer BonusIcon;
    public Animation      BonusAnim;
    
    /// <summary>
    /// GetIconSprite searches these sprites by name, so any prize whose icon name has no match here
    /// ends up with a null sprite.
    /// </summary>
    public Sprite[] icons;

    protected Color green = new Color(75.000f/255.000f, 255.000f/255.000f,  9.000f/255.000f);
    protected Color brown = new Color(73.000f/255.000f, 12.000f/255.000f,  0.000f/255.000f);

    public enum ComboPrizeTypes : int
    {
        Gem = 0,
        Shield,
        CriticalHit,
        Heal,
        Gold,
        Potion,
        Xp
    }

	public static int           GetBehaviourID()						{ return -718239470; }

    void OnEnable()
    {
        ResetCombos();
    }

    /// <summary>
    /// Turns the number and hit label back on because MaxCombo hides them; without this they would
    /// stay hidden after a max combo.
    /// </summary>
    public void ResetCombos()
    {
        tfBonusNum.text  = string.Empty;
        tfBonusLabel.text = string.Empty;
        tfGreenText.text = string.Empty;
        btfHitNum.gameObject.SetActive(true);
        tfHitLabel.gameObject.SetActive(true);
        
        btfHitNum.text   = "0";
        tfHitLabel.text  = LocalizationsManager.GetLocaleString("hit");
        tfMaxComboLabel.text = LocalizationsManager.GetLocaleString("max_hit");
        tfMaxComboLabel.gameObject.SetActive(false);
        
        HitObj.SetActive(false);
        BonusObj.SetActive(false);
    }
    
    public void Hit(int num)
    {
        if (!HitObj.activeSelf)
        {
            HitObj.SetActive(true);
        }

        btfHitNum.text   = num.ToString();
        tfHitLabel.text  = LocalizationsManager.GetLocaleString("hit");
        
        // Resetting time to zero and sampling before Play restarts the clip from its first frame
        // even if an earlier hit left it mid-play.
        lightHitAnim["LightHit"].time = 0.0f;
        lightHitAnim.Sample();
        lightHitAnim.Play("LightHit");
        
        numHitAnim["hit_num_anim"].time = 0.0f;
        numHitAnim.Sample();
        numHitAnim.Play("hit_num_anim");
    }
    
    public void MaxCombo()
    {
        // Calls Hit(0) to show the panel and replay the animations, then hides the number so the 0
        // is never seen.
        Hit(0);
        btfHitNum.gameObject.SetActive(false);
        tfHitLabel.gameObject.SetActive(false);
        tfMaxComboLabel.gameObject.SetActive(true);
    }   
    
    public void PrizeWon(ComboPrizeTypes t, int num)
    {
        BonusObj.SetActive(true);
            
        BonusAnim["combo_bonus_anim"].time = 0.0f;
        BonusAnim.Sample();
        BonusAnim.Play("combo_bonus_anim");
        
        // CriticalHit shows only the localized label, with no number or icon. Heal shows "+num"
        // next to green hp text, and Xp shows "+num" next to brown xp text.
        tfBonusLabel.gameObject.SetActive((t == ComboPrizeTypes.CriticalHit));
        
        tfGreenText.text = (t == ComboPrizeTypes.Heal) ? LocalizationsManager.GetLocaleString("hp_short") : string.Empty;
        tfGreenText.gameObject.SetActive((t == ComboPrizeTypes.Heal));
        
        tfBrownText.text = (t == ComboPrizeTypes.Xp) ? LocalizationsManager.GetLocaleString("xp_short") : string.Empty;
        tfBrownText.gameObject.SetActive((t == ComboPrizeTypes.Xp));

        tfBonusNum.gameObject.SetActive(t != ComboPrizeTypes.CriticalHit);
        tfBonusNum.text  = (t != ComboPrizeTypes.CriticalHit) ? "+" + num.ToString() : string.Empty;
        
        tfBonusLabel.text = (t == ComboPrizeTypes.CriticalHit) ? LocalizationsManager.GetLocaleString("critical_hit") : string.Empty;        
        
        // For example, with t = Gold and num = 50, the number reads "+50" and the icon is the
        // sprite named icon_coins. Heal, Xp and CriticalHit clear the icon instead.
        switch(t)
        {
            case ComboPrizeTypes.Gem:
                BonusIcon.sprite = GetIconSprite("icon_gem");
                break;
            case ComboPrizeTypes.CriticalHit: //Specific UI
                BonusIcon.sprite = null;
                break;
            case ComboPrizeTypes.Gold:
                BonusIcon.sprite = GetIconSprite("icon_coins");
                break;
            case ComboPrizeTypes.Heal:
            case ComboPrizeTypes.Xp: //Specific UI
                BonusIcon.sprite = null;
                break;
            case ComboPrizeTypes.Potion:
                BonusIcon.sprite = GetIconSprite("icon_potion");
                break;
            case ComboPrizeTypes.Shield:    
                BonusIcon.sprite = GetIconSprite("icon_shield_small");
                break;
        }
    }
    public void CombosExpired()
    {
        ResetCombos();
    }
    /// <summary>
    /// Does a linear scan and returns the first sprite whose name matches, or null if none does.
    /// </summary>
    private Sprite GetIconSprite(string name)
    {
        foreach(Sprite s in icons)
        {
            if(s.name == name)
            {
                return s;
            }
        }
        
        return null;
    }
}
