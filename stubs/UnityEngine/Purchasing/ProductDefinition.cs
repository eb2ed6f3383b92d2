// Stand-in for UnityEngine.Purchasing.ProductDefinition (Unity IAP): a product's identity.
namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public string id { get; private set; }

		internal ProductDefinition(string strId)
		{
			id = strId;
		}
	}
}
