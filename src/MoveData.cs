using UnityEngine;

// A fight move (asset): its kind, which CharacterAnimator turns into the state it plays, and the sounds Character plays when it starts.
public class MoveData : ScriptableObject
{
	public enum MoveTypes
	{
		Attack,
		Block,
		Evade,
		Taunt,
		Other,
		SpecialOne,
		SpecialTwo,
		SpecialThree
	}

	// A sound a logic asks the character to play for its move (OnPlayMoveCustomSound).
	public class CustomSoundData
	{
		public AudioClip audioclip;
		public float volume = 1f;
	}

	public MoveTypes moveType;

	public string customSoundName = string.Empty;
	public float customSoundVolume = 1f;
	public float customSoundDelay;

	public string customSoundNameTwo = string.Empty;
	public float customSoundVolumeTwo = 1f;
	public float customSoundDelayTwo;
}
