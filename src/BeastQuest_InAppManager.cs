/*
 * Start registers money-priced catalogue rows with Unity IAP and initializes billing; the
 * controller arrives later in OnInitialized. PurchaseProduct keeps a single pending purchase, its
 * key and success callback, which ProcessPurchase or OnPurchaseFailed clears. Gem-priced products
 * skip billing and run the callback at once.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;

// Store purchases. Products priced in money (catalogue currency CASH) are bought through Unity IAP (billing); products priced
// in gems are paid by the store section itself, so their purchase succeeds at once.
public class BeastQuest_InAppManager : Manager<BeastQuest_InAppManager>, IStoreListener
{
	public static BeastQuest_InAppManager Instance { get { return Manager<BeastQuest_InAppManager>.Get(); } }

	/// <summary>
	/// Start indexes this by each StoreTypes value, so the enum's order must match these counts and
	/// it can have at most four values.
	/// </summary>
	private static readonly int[] k_aProductsCount = new int[] { 6, 4, 4, 2 };

	private IStoreController m_pController;
	private string m_strPendingProduct;
	private Action m_pPendingSuccess;

	private new void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		ConfigurationBuilder kBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		foreach (UIStorePopup.StoreTypes eType in Enum.GetValues(typeof(UIStorePopup.StoreTypes)))
		{
			for (int i = 0; i < k_aProductsCount[(int)eType]; i++)
			{
				string strKey = GetProductKey(eType, i);
				BeastQuestDataLoader.InappData kData = GetInappDataForShopProductKey(strKey);
				// Rows priced in gems, or at zero or less, are left out of billing. A key missing
				// from the catalogue comes back null after the loader logs an error.
				if (kData != null && kData.currencyType == BeastQuestDataLoader.CurrencyType.CASH && kData.price > 0f)
				{
					kBuilder.AddProduct(strKey, ProductType.Consumable);
				}
			}
		}
		UnityPurchasing.Initialize(this, kBuilder);
	}

	// "purchase_gems_0", "purchase_coins_2", "purchase_helper_1", "purchase_pack_0"...
	public static string GetProductKey(UIStorePopup.StoreTypes eType, int iIndex)
	{
		// Packs becomes "pack", and every other section uses its enum name in lower case, followed
		// by the index.
		string strSection = eType == UIStorePopup.StoreTypes.Packs ? "pack" : eType.ToString().ToLowerInvariant();
		return "purchase_" + strSection + "_" + iIndex;
	}

	public static BeastQuestDataLoader.InappData GetInappDataForShopProductKey(string strKey)
	{
		return BeastQuestDataLoader.Instance.GetInappData(strKey);
	}

	public string GetPriceForPurchaseButton(UIStorePopup.StoreTypes eType, int iIndex)
	{
		BeastQuestDataLoader.InappData kData = GetInappDataForShopProductKey(GetProductKey(eType, iIndex));
		// Always dollars with two decimals in the invariant culture, so 4.99 gives "$4.99",
		// whatever the platform store reports.
		return "$" + kData.price.ToString("0.00", CultureInfo.InvariantCulture);
	}

	public void PurchaseProduct(UIStorePopup.StoreTypes eType, int iIndex, Action onSuccess)
	{
		string strKey = GetProductKey(eType, iIndex);
		BeastQuestDataLoader.InappData kData = GetInappDataForShopProductKey(strKey);
		if (kData.currencyType == BeastQuestDataLoader.CurrencyType.GEMS)
		{
			onSuccess();
			return;
		}
		// Refused when billing has not initialized or another purchase is still pending; onSuccess
		// is then never called.
		if (m_pController == null || m_strPendingProduct != null)
		{
			Debug.LogWarning("PurchaseProduct - store not ready: " + strKey);
			return;
		}
		m_strPendingProduct = strKey;
		m_pPendingSuccess = onSuccess;
		m_pController.InitiatePurchase(strKey);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_pController = controller;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.LogWarning("InApp - billing not available: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		Action pSuccess = m_pPendingSuccess;
		// The pending state is cleared for any product that arrives. The callback runs only when
		// the product matches the one requested.
		bool bPending = e.purchasedProduct.definition.id == m_strPendingProduct;
		m_strPendingProduct = null;
		m_pPendingSuccess = null;
		if (bPending && pSuccess != null)
		{
			pSuccess();
		}
		// Complete tells Unity IAP that the purchase was handled, so it is not delivered again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("InApp - purchase failed: " + product.definition.id + " - " + reason);
		m_strPendingProduct = null;
		m_pPendingSuccess = null;
	}
}
