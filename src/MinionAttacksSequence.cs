using System;

// The order in which the minions of a battle attack (MinionFightDirector).
[Serializable]
public class MinionAttacksSequence
{
	public GameplaysManager.MinionAttackTypes[] attacks = new GameplaysManager.MinionAttackTypes[0];
}
