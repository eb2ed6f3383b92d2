// Stand-in for Facebook.Unity.FB (Facebook SDK for Unity): plain and logged out; nothing is shared, the callback hears back at once.
using System;

namespace Facebook.Unity
{
	public static class FB
	{
		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, FacebookDelegate<IShareResult> callback)
		{
			if (callback != null)
			{
				// Answers at once, unlike the SDK, whose share dialog answers later.
				callback(new StandInShareResult());
			}
		}
	}

	public delegate void FacebookDelegate<T>(T result);

	// Stand-in for Facebook.Unity.IShareResult: the answer to a share.
	public interface IShareResult
	{
	}

	// Stand-in internals: the answer of the logged-out stand-in (nothing shared).
	internal class StandInShareResult : IShareResult
	{
	}
}
