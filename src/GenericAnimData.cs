/*
 * Stores one animation's speed and name, caching its Base Layer state hash in OnEnable.
 */
using UnityEngine;
public class GenericAnimData : MoveData
{
	public float animSpeed;
	public string animName;
	private int animInt;
	public int AnimInt
	{
		get
		{
			return this.animInt;
		}
	}
	private void OnEnable()
	{
		this.animInt = Animator.StringToHash("Base Layer." + this.animName);
	}
}
