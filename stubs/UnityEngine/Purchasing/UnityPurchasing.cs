// Stand-in for UnityEngine.Purchasing.UnityPurchasing (Unity IAP, billing): initialisation succeeds at once with a store whose purchases answer unpaid (see StandInBilling).
namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			listener.OnInitialized(new StandInStoreController(listener, builder), new StandInExtensionProvider());
		}
	}
}
