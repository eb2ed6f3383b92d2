// Stand-in for the KGFUtils namespace (Kolmich Game Framework, Unity Asset Store): src only imports it and calls nothing from it, so it holds a marker only.
namespace KGFUtils
{
	internal static class KGFUtilsMarker
	{
	}
}
