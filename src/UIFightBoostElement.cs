using UnityEngine;

// One booster offered by the fight boost popup: its kind, how many are owned, its price in the popup's currency,
// and a buy button (Buy state) or the equipped mark (Equipped state).
public class UIFightBoostElement : MonoBehaviour
{
	public enum BoostElementStates
	{
		Buy,
		Equipped
	}

	public UIFightBoostPopup.BoostTypes Type;
	public BoostElementStates State = BoostElementStates.Buy;
	public UIButton btBuy;
	public UIButton btEquip;
	public GameObject equippedMark;
	public UITextField tfCost;
	public UITextField tfOwned;
	public SpriteRenderer currencyIcon;

	public void SetState(BoostElementStates eState)
	{
		State = eState;
		if (btBuy != null)
		{
			btBuy.gameObject.SetActive(eState == BoostElementStates.Buy);
		}
		if (equippedMark != null)
		{
			equippedMark.SetActive(eState == BoostElementStates.Equipped);
		}
	}

	public void SetBoost(UIFightBoostPopup.BoostTypes eType, int iOwned, int iCost)
	{
		Type = eType;
		if (tfCost != null)
		{
			tfCost.text = iCost.ToString();
		}
		if (tfOwned != null)
		{
			tfOwned.text = iOwned.ToString();
		}
		if (btEquip != null)
		{
			btEquip.gameObject.SetActive(iOwned > 0 && State == BoostElementStates.Buy);
		}
	}

	public void SetCurrency()
	{
		UIFightBoostPopup pPopup = GetComponentInParent<UIFightBoostPopup>();
		if (currencyIcon != null && pPopup != null)
		{
			currencyIcon.sprite = UIFightBoostPopup.currentCurrency == UIFightBoostPopup.CurrencyTypes.Gems ? pPopup.gemsIco : pPopup.goldIco;
		}
	}
}
