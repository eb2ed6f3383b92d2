// Stand-in for UnityEngine.Advertisements.ShowOptions (Unity Ads SDK): the callback told how a shown ad ended.
using System;

namespace UnityEngine.Advertisements
{
	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}
}
