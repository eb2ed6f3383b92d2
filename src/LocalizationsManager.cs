// The game's texts by key. No string table ships with the game, so a key stands for its own text.
public class LocalizationsManager
{
	public static LocalizationsManager Instance = new LocalizationsManager();

	public static string GetLocaleString(string strKey)
	{
		return strKey;
	}

	public static string GetLocaleStringWithLocale(string strLocale, string strKey)
	{
		return strKey;
	}

	// The texts are shown as their keys, which are English.
	public string GetCurrentLanguage()
	{
		return "en";
	}
}
