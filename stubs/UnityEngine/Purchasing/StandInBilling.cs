// Stand-in control (not Unity IAP): whether the billing stand-in answers purchases as paid.
namespace UnityEngine.Purchasing
{
	public static class StandInBilling
	{
		// Test-only: false (the default) makes every purchase fail as unpaid; only a test may set it true. Host.Reset sets it back to false.
		public static bool Paid;

		static StandInBilling()
		{
			FrameHooks.Reset += () => Paid = false;
		}
	}
}
