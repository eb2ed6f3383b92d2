// Nanook's battle effects: the goblin daggers that MinionProjectilesManager throws (the fields of GoblinDaggerManager).
public class NanookEffects : GoblinDaggerManager
{
}
