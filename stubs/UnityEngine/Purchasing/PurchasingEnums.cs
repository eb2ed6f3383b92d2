// Stand-in for the enums of UnityEngine.Purchasing (Unity IAP): ProductType, InitializationFailureReason, PurchaseProcessingResult, PurchaseFailureReason (the values used).
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public enum PurchaseFailureReason
	{
		ProductUnavailable,
		PaymentDeclined
	}
}
