// Stand-in for Tapdaq.TDCallbacks (Tapdaq Unity SDK, ad mediation): the SDK's events.
using System;

namespace Tapdaq
{
	public static class TDCallbacks
	{
		public static event Action TapdaqConfigLoaded;
		public static event Action<TDAdEvent> AdAvailable;

		internal static void RaiseTapdaqConfigLoaded()
		{
			if (TapdaqConfigLoaded != null)
			{
				TapdaqConfigLoaded();
			}
		}

		internal static void RaiseAdAvailable(TDAdEvent e)
		{
			if (AdAvailable != null)
			{
				AdAvailable(e);
			}
		}
	}
}
