using System;
using UnityEngine;

// One stage ("slice") of a battle: where the beast and the player stand, the beast's health, stun and move sequences,
// the delays between its moves, the cutscene at its end, and the condition that switches to a second gameplay.
[Serializable]
public class SliceData
{
	public Transform beastPosTr;
	public Transform playerPosTr;

	public float beastMaxHealth = 100f;
	public float beastMaxStun = 100f;
	public GenericAnimData beastIdleData;
	public GenericAnimData playerIdleData;

	public MoveSequence[] MoveSequences = new MoveSequence[0];
	public bool shuffleMoveSequences;
	public float newSequenceDelayMin = 1f;
	public float newSequenceDelayMax = 2f;
	public float moveGroupDelayMin = 0.5f;
	public float moveGroupDelayMax = 1f;
	public float percOfRandomCombo;
	public int randomBlocks;

	public Cutscene endSliceCutscene;

	public GameplaysManager.GameplayTypes secondGameplay = GameplaysManager.GameplayTypes.None;
	public GameplaysManager.GameplayChangeConditions changeCondition;
	public float[] changeConditionMin = new float[0];
	public float[] changeConditionMax = new float[0];
	public Cutscene changeCutscene;
}
