using System;

// A group of beast moves played one after the other (BeastFightLogic).
[Serializable]
public class MoveSequence
{
	public BattleData.SequenceItem[] moves = new BattleData.SequenceItem[0];
}
