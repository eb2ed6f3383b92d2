using UnityEngine;

// Sepron's side of the resist (PlayerSepronResistLogic on the battle drives it): the beast leans on Tom's shield, its
// resist pose held along the struggle's value as it comes; Tom giving way, it strikes.
public class SepronResistLogic : Logic
{
	public SpecialMoveData resistWonMove;

	protected Character characterComp;
	protected CharacterAnimator characterAnim;

	void OnEnable()
	{
		characterAnim.SendMessage("OnResist");
		characterAnim.SendMessage("SetResistValue", 0.5f);
	}

	void OnUpdateResistValue(float resistValue)
	{
		if (!enabled)
		{
			return;
		}
		characterAnim.SendMessage("SetResistValue", resistValue);
	}

	void OnResistFailed()
	{
		if (!enabled)
		{
			return;
		}
		characterComp.CurrentMove = resistWonMove;
		characterComp.SendMessage("OnStartNewMove");
	}

	void OnSpecialOneFinished()
	{
		if (!enabled || characterComp.IsDead)
		{
			return;
		}
		characterComp.gameObject.SendMessage("OnIdle");
	}

	void Awake()
	{
		characterGO = gameObject;
		characterComp = gameObject.GetComponent<Character>();
		characterAnim = gameObject.GetComponent<CharacterAnimator>();
	}
}
