/*
 * Plays the animation clip matching the State field each time the component is enabled; with NONE
 * the animator is left untouched.
 */
using UnityEngine;
using KGFUtils;

public class Brendan : MonoBehaviour
{
	public enum States
	{
		NONE = 0,
		SIT,
		SCARED
	};

	public Animator BrendanAnimator;
	public States State;
	


	// ------------------------------------------------------------------------

	public static int GetBehaviourID() { return -884317028; }

	// ------------------------------------------------------------------------

	void OnEnable()
	{
		if (State == States.SIT)
			BrendanAnimator.Play ("Brendan_Idle_Sit");
		else if (State == States.SCARED)
			BrendanAnimator.Play ("Brendan_Scared");
	}

}
