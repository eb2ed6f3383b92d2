// Stand-in for Tapdaq.TDAdEvent (Tapdaq Unity SDK, ad mediation): the event an ad callback carries.
namespace Tapdaq
{
	public class TDAdEvent
	{
		public string adType;
		public string tag;
	}
}
