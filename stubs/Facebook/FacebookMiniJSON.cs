// Stand-in for the Facebook.MiniJSON namespace (Facebook SDK for Unity): src only imports it and calls nothing from it, so it holds a marker only.
namespace Facebook.MiniJSON
{
	internal static class FacebookMiniJSONMarker
	{
	}
}
