// The game's bridge to the platform: the app's version string (the one the title page shows).
public static class PluginsUtils
{
	public static string GetVersionString()
	{
		return UIStartPage.VERSION;
	}
}
