/*
 * Describes a hit reaction's direction, type, freeze time and start and return animations, caching
 * both animations' Base Layer state hashes.
 */
using UnityEngine;
public class HitData : ScriptableObject
{
	public PlayerFightLogic.HitDirections hitDirection;
	public PlayerFightLogic.HitTypes hitType;
	public float animStartSpeed;
	public float animEndSpeed;
	public float freezeTime;
	public string startAnimName;
	public string returnAnimName;
	private int animStartInt;
	private int animEndInt;
	public int AnimStartInt
	{
		get
		{
			return this.animStartInt;
		}
	}
	public int AnimEndInt
	{
		get
		{
			return this.animEndInt;
		}
	}
	private void OnEnable()
	{
		this.animStartInt = Animator.StringToHash("Base Layer." + this.startAnimName);
		// AnimEndInt is built from returnAnimName; there is no separate end name.
		this.animEndInt = Animator.StringToHash("Base Layer." + this.returnAnimName);
	}
}
