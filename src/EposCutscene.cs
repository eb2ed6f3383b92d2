/*
 * Plays a splash sound and the entrance animation when the object starts, then after four seconds
 * plays the cutscene animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EposCutscene : MonoBehaviour
{
	public Animation CutsceneAnim;
	public Animator EposAnim;
	
	public static int GetBehaviourID()
	{
		return -976701272;
	}
	
	IEnumerator Start()
	{
		GameAudioManager.Instance.PlaySound("big_splash_magma");
		EposAnim.Play("Epos_entrance_air2");
		yield return new WaitForSeconds(4f);
		CutsceneAnim.Play();
	}
}
