using UnityEngine;

// One product button of a store section (UIStorePopup fills its texts from the in-app catalogue; UIStoreSection listens to btBuy).
public class UIStoreButton : MonoBehaviour
{
	public UIButton btBuy;
	public UITextField tfTitle;
	public UITextField tfDescription;
	public UITextField tfPrice;
	public UITextField tfQuantity;
	public UITextField tfIconText;
	/// <summary>
	/// Shown or hidden as objects rather than filled like the texts; nothing in this class toggles
	/// them.
	/// </summary>
	public GameObject bestValueBadge;
	public GameObject activeCheck;
}
