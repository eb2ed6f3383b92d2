/*
 * Runs a spectral attack as a chain of timestamps on the master clock, each fired once by Update
 * and then reset to -1. OnSpectralAttack hides the body, then schedules a reappear effect at +0.5
 * s and the attack at +0.8 s on a random left or right spot. When the animator reports the attack
 * return or a block, Update schedules a side puff, a hide, a center puff and finally
 * OnSpectralReset, which restores the center slot and hittability. None of this runs unless
 * isASpectralAttack is set.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;


public class SpecterLogic : Logic
{
	protected Character characterComp;
	protected CharacterAnimator characterAnim;
	
	protected BattleData currentBattleData;
	
	protected float spectralVanishTime = -1;
	protected float spectralReapperTime = -1;
	protected float spectralReapperFxTime = -1;
	
	protected float afterAttackDisappearFxTime = -1;
	protected float afterAttackDisappearTime = -1;
	
	protected float finalReappearTime = -1;
	protected float finalReappearPuffTime = -1;
	
	protected bool hasSpectralReset;
	protected bool useLeft;
	protected bool isASpectralAttack;


	public AttackMoveData spectralLeftAttack;
	public AttackMoveData spectralrightAttack;
	public AttackMoveData spectralcenterAttack;

	public Transform spectralLeftTr, spectralCenterTr, spectralRightTr;
	
	public GameObject vanishFX;
	public GameObject reapperFX;
	
	public Transform reappearFxLeftTr, reapperFxRightTr, reapperFxCenterTr;
	
	public Transform disappearFxLeftPos, disappearFxRightPos;
	
	
	protected bool playerAnimStarted;
	
	/// <summary>
	/// The near-zero animation speed and the unhittable flag cover the time the body is hidden.
	/// Later timers are cleared so a previous sequence cannot fire into this one.
	/// </summary>
	void OnSpectralAttack()
	{		
		UnityEngine.Debug.Log("spectral zap zap");
		
		characterAnim.SendMessage("OnForceAnimSpeed", 0.01f);

		characterComp.SendMessage("OnNotifyUnhittable", true);
			
		spectralReapperTime = -1;
		spectralReapperFxTime = -1;
		
		afterAttackDisappearTime = -1;
		afterAttackDisappearFxTime = -1;
		
		afterAttackDisappearTime = -1;
		finalReappearTime = -1;
		finalReappearPuffTime = -1;
		
		hasSpectralReset = false;
		
		isASpectralAttack = true;		

		bool lastUseLeft = useLeft;
		
		// If the roll repeats the last side, it is flipped one time in three. So the same side
		// comes up with probability 1/2 × 2/3 = 1/3, and a switch with probability 2/3.
		useLeft = UnityEngine.Random.Range(0, 2) == 0;
		
		if (useLeft == lastUseLeft)
		{
			if (UnityEngine.Random.Range(0, 3) == 0) useLeft = !useLeft;
		}
		
		OnSpectralVanish();

	}
	
	void OnSpectralVanish()
	{
		UnityEngine.Debug.Log("spectral vanish");
		// Turning the effect off and on runs its enable again, so it replays even if it is still
		// active from before.
		vanishFX.SetActive(false);
		vanishFX.SetActive(true);
		
		GameAudioManager.Instance.PlaySound("helldog_disappear", false);
		
		// Only the visual root is hidden; this component keeps running the timers.
		characterComp.rootTr.gameObject.SetActive(false);
		spectralReapperFxTime = TimeManager.Instance.MasterSource.TotalTime + 0.5f;
		spectralReapperTime = TimeManager.Instance.MasterSource.TotalTime + 0.8f;
		
		
	}
	
	void OnSpectralReappearFx()
	{
		if (useLeft)
		{
			reapperFX.transform.position = reappearFxLeftTr.transform.position;
		}
		else
		{
			reapperFX.transform.position = reapperFxRightTr.transform.position;
		}
		
		GameAudioManager.Instance.PlaySound("helldog_appear", false);
		reapperFX.SetActive(false);
		reapperFX.SetActive(true);
		
	}
	
	void OnSpectralReappear()
	{
		UnityEngine.Debug.Log("spectral reappear");

		if (useLeft)
		{
			characterComp.CurrentMove = spectralLeftAttack;
			// Overwrites the slice's beastPosTr with the chosen side spot, and the body is moved
			// there before it is shown.
			currentBattleData.CurrentSliceData.beastPosTr = spectralLeftTr;
		}
		else
		{
			characterComp.CurrentMove = spectralrightAttack;
			currentBattleData.CurrentSliceData.beastPosTr = spectralRightTr;
		}
		
		characterComp.transform.position = currentBattleData.CurrentSliceData.beastPosTr.position;
		characterComp.transform.rotation = currentBattleData.CurrentSliceData.beastPosTr.rotation;

		characterComp.rootTr.gameObject.SetActive(true);
		
		GameAudioManager.Instance.PlaySound("beast_swish0", false);
		// A random int from 0 to 6 is appended to pick one of seven growl sounds.
		GameAudioManager.Instance.PlaySound("helldog_growl0" + UnityEngine.Random.Range(0, 7), false);


		characterComp.SendMessage("OnStartAttack");
	}
	
	void OnSpectralReset()
	{
		// Restores the center transform as the slice position, undoing the side spot set in
		// OnSpectralReappear.
		currentBattleData.CurrentSliceData.beastPosTr = spectralCenterTr;
		characterComp.transform.position = currentBattleData.CurrentSliceData.beastPosTr.position;
		characterComp.transform.rotation = currentBattleData.CurrentSliceData.beastPosTr.rotation;
		
		SendMessage("OnAttackReturnFinished");
		SendMessage("OnIstantIdle");
		characterComp.SendMessage("OnNotifyUnhittable", false);
		
		characterComp.rootTr.gameObject.SetActive(true);
		
		isASpectralAttack = false;
	}
	
	
	void Awake()
	{
		characterComp = gameObject.GetComponent<Character>();
		characterAnim = gameObject.GetComponent<CharacterAnimator>();
		// Requires BattleData on the direct parent; the attack repositions its current slice.
		currentBattleData = gameObject.transform.parent.GetComponent<BattleData>();
	}
	
	/// <summary>
	/// Each enable starts outside any sequence with a freshly rolled side.
	/// </summary>
	void OnEnable()
	{
		spectralVanishTime = -1;
		spectralReapperTime = -1;
		isASpectralAttack = false;
		useLeft = UnityEngine.Random.Range(0, 2) == 0;
		
		spectralReapperTime = -1;
		spectralReapperFxTime = -1;
		
		afterAttackDisappearTime = -1;
		afterAttackDisappearFxTime = -1;
	
		hasSpectralReset = false;
	}

	
	void Update()
	{
		if (!this.enabled) return;
		if (characterComp.IsDead) return;

		if (!isASpectralAttack) return;
		
		float curTime = TimeManager.Instance.MasterSource.TotalTime;
		
		if (spectralReapperFxTime > 0 && curTime >= spectralReapperFxTime)
		{
			spectralReapperFxTime = -1;
			OnSpectralReappearFx();
		}
		
		if (spectralReapperTime > 0 && curTime >= spectralReapperTime)
		{
			spectralReapperTime = -1;
			OnSpectralReappear();
		}
		
		
		// hasSpectralReset makes this run once per sequence. A left attack puffs at +0.2 s and
		// hides at +0.3 s, a right attack 0.1 s later, and a block adds 0.2 s to both. For
		// example, a blocked right attack puffs at +0.5 s and hides at +0.6 s.
		if (characterAnim.IsAttackReturnAnim() || characterAnim.IsBeingBlockedAnim())
		{
			if (!hasSpectralReset)
			{
				hasSpectralReset = true;
				
				if (useLeft)
				{
					afterAttackDisappearFxTime = curTime + 0.2f;
					afterAttackDisappearTime = curTime + 0.3f;
				}
				else
				{
					afterAttackDisappearFxTime = curTime + 0.3f;
					afterAttackDisappearTime = curTime + 0.4f;
				}
				
				if (characterAnim.IsBeingBlockedAnim())
				{
					afterAttackDisappearFxTime += 0.2f;
					afterAttackDisappearTime += 0.2f;
				}
				
			}
		}
		
		if (afterAttackDisappearTime > 0 && curTime >= afterAttackDisappearTime)
		{
			afterAttackDisappearTime = -1;
			
			characterAnim.SendMessage("OnForceAnimSpeed", 0.01f);
			characterComp.rootTr.gameObject.SetActive(false);			
		}
		
		// The final timing counts from this puff. For an unblocked left attack whose return starts
		// at t: puff at t+0.2, hide at t+0.3, center puff at t+0.6, reset at t+1.0.
		if (afterAttackDisappearFxTime > 0 && curTime >= afterAttackDisappearFxTime)
		{
			afterAttackDisappearFxTime = -1;
			finalReappearTime = curTime + 0.8f;
			finalReappearPuffTime = curTime + 0.4f;
			
			
			// After a block, the puff uses the opposite side's marker from the one used after a
			// normal return.
			if (characterAnim.IsBeingBlockedAnim())
			{
				if (useLeft)
				{
					reapperFX.transform.position = disappearFxRightPos.position;
				}
				else
				{
					reapperFX.transform.position = disappearFxLeftPos.position;
				}
				
			}
			else
			{
				if (useLeft)
				{
					reapperFX.transform.position = disappearFxLeftPos.position;
				}
				else
				{
					reapperFX.transform.position = disappearFxRightPos.position;
				}
			}
			
			
			reapperFX.SetActive(false);
			reapperFX.SetActive(true);
			GameAudioManager.Instance.PlaySound("helldog_disappear", false);
			
			UnityEngine.Debug.Log("puff");
		}
		
		if (finalReappearPuffTime > 0 && curTime >= finalReappearPuffTime)
		{
			reapperFX.transform.position = reapperFxCenterTr.position;
			
			reapperFX.SetActive(false);
			reapperFX.SetActive(true);
			
			GameAudioManager.Instance.PlaySound("helldog_appear", false);
			
			finalReappearPuffTime = -1;
		}
		
		// The reset shows the body at the center and idles it. It also clears isASpectralAttack,
		// so Update does nothing more until the next OnSpectralAttack.
		if (finalReappearTime > 0 && curTime >= finalReappearTime)
		{
			finalReappearTime = -1;
			OnSpectralReset();
		}
	}
	
}
