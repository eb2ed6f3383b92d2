// Identifiers of the game's scripts (GetBehaviourID of the scripts that name one here).
public static class GameInfoMono
{
	public enum scriptIDs
	{
		DataManager = 1,
		LookPlayer = 2,
		UIShiedState = 3
	}
}
