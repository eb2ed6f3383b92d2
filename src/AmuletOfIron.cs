// The Amulet of Iron: while its ability is on, each hit the player takes is value1 lower.
public static class AmuletOfIron
{
	public static bool EnabledAbility;
	public static float value1;
}
