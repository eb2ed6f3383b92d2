/*
 * Stores a new, empty achievement table for the ARCTA world, replacing any table already under
 * that key.
 */
using System.Collections.Generic;

public class Achievements_Arcta
{
    public static void Create(ref Dictionary<WorldGame.WorldType, Dictionary<string, Achievement>> kWorldsAchies)
    {
        WorldGame.WorldType eWorld = WorldGame.WorldType.ARCTA;
        kWorldsAchies[eWorld] = new Dictionary<string, Achievement>();
    }
}
