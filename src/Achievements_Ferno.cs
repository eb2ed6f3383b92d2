/*
 * Stores a new, empty achievement table for the FERNO world, replacing any table already under
 * that key.
 */
using System.Collections.Generic;

public class Achievements_Ferno
{
    public static void Create(ref Dictionary<WorldGame.WorldType, Dictionary<string, Achievement>> kWorldsAchies)
    {
        WorldGame.WorldType eWorld = WorldGame.WorldType.FERNO;
        kWorldsAchies[eWorld] = new Dictionary<string, Achievement>();
    }
}
