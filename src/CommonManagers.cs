namespace Assets.Scripts.Common.Managers
{
	// The namespace the game's files import (nothing in it is used by name); this marker makes it exist.
	internal static class CommonManagers
	{
	}
}
