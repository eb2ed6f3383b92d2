// Stand-in for UnityEngine.Purchasing.Product (Unity IAP): a store product.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		public ProductDefinition definition { get; private set; }

		internal Product(ProductDefinition pDefinition)
		{
			definition = pDefinition;
		}
	}
}
