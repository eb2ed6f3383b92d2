// Stand-in for UnityEngine.Purchasing.IStoreController (Unity IAP): starts purchases.
namespace UnityEngine.Purchasing
{
	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}
}
