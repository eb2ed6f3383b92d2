// Stand-in for UnityEngine.Purchasing.IExtensionProvider (Unity IAP): store-specific extensions (none used).
namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
	}
}
