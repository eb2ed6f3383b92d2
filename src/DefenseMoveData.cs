/*
 * Configures a defensive move's start, loop and end animation phases and caches each phase's
 * Animator state hash.
 */
using UnityEngine;

public class DefenseMoveData : MoveData
{
	public float animStartSpeed;
	public float animLoopSpeed;
	public float animEndSpeed;
	public float minLoopDuration;
	public float maxLoopDuration;
	public Character.EvadeDirections evadeDir;
	public string startAnimName;
	public string loopAnimName;
	public string endAnimName;
	public MoveData counterMoveData;
	private int animStartInt;
	private int animLoopInt;
	private int animEndInt;
	public int AnimStartInt
	{
		get
		{
			return this.animStartInt;
		}
	}
	public int AnimLoopInt
	{
		get
		{
			return this.animLoopInt;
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
		// Prefixing "Base Layer." makes each hash a full state path, so the names must match
		// states on that layer; until OnEnable runs the getters return 0.
		this.animStartInt = Animator.StringToHash("Base Layer." + this.startAnimName);
		this.animLoopInt = Animator.StringToHash("Base Layer." + this.loopAnimName);
		this.animEndInt = Animator.StringToHash("Base Layer." + this.endAnimName);
	}
}
