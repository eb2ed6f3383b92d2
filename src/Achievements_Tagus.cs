/*
 * Registers a new, empty achievement table for the TAGUS world in the shared per-world dictionary,
 * replacing any entry already there.
 */
using System.Collections.Generic;

public class Achievements_Tagus
{
    public static void Create(ref Dictionary<WorldGame.WorldType, Dictionary<string, Achievement>> kWorldsAchies)
    {
        WorldGame.WorldType eWorld = WorldGame.WorldType.TAGUS;
        kWorldsAchies[eWorld] = new Dictionary<string, Achievement>();
    }
}
