// Stand-in for UnityEngine.Purchasing.StandardPurchasingModule (Unity IAP): the platform store module (none here).
namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}
}
