// Stand-in internals (not Unity IAP): the store controller UnityPurchasing.Initialize hands out; answers each purchase at once.
namespace UnityEngine.Purchasing
{
	internal class StandInStoreController : IStoreController
	{
		private IStoreListener m_pListener;
		private ConfigurationBuilder m_pBuilder;

		internal StandInStoreController(IStoreListener pListener, ConfigurationBuilder pBuilder)
		{
			m_pListener = pListener;
			m_pBuilder = pBuilder;
		}

		public void InitiatePurchase(string productId)
		{
			Product pProduct = new Product(new ProductDefinition(productId));
			if (!m_pBuilder.m_pProductIds.Contains(productId))
			{
				m_pListener.OnPurchaseFailed(pProduct, PurchaseFailureReason.ProductUnavailable);
			}
			else if (!StandInBilling.Paid)
			{
				m_pListener.OnPurchaseFailed(pProduct, PurchaseFailureReason.PaymentDeclined);
			}
			else
			{
				// ProcessPurchase's result is ignored here, while Unity IAP keeps the transaction
				// open when the listener returns Pending until it is confirmed.
				m_pListener.ProcessPurchase(new PurchaseEventArgs(pProduct));
			}
		}
	}

	internal class StandInExtensionProvider : IExtensionProvider
	{
	}
}
