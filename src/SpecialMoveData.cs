using UnityEngine;

// A special move (taunt, entrance, escape, throw, death...): one clip that CharacterAnimator plays.
public class SpecialMoveData : MoveData
{
	public string animName = string.Empty;
	public float animSpeed = 1f;
}
