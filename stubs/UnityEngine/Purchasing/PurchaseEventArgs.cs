// Stand-in for UnityEngine.Purchasing.PurchaseEventArgs (Unity IAP): a completed purchase.
namespace UnityEngine.Purchasing
{
	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product pProduct)
		{
			purchasedProduct = pProduct;
		}
	}
}
