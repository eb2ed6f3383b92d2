// Stand-in for UnityEngine.Purchasing.ConfigurationBuilder (Unity IAP): the products the store is set up with.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		internal List<string> m_pProductIds = new List<string>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_pProductIds.Add(id);
			return this;
		}
	}
}
