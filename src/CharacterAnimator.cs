/*
 * Turns fight commands, sent by name to this object, into Animator states. Each handler reads the
 * matching move, hit, idle or stun data from the Character and passes it to PlayState, which
 * records the logical state, clip, hash and speed before playing or crossfading. NormalizedTime
 * reads progress back by comparing the Animator's current and next state hashes with the recorded
 * one, and the queries combine that with the recorded state. Clip-end events fired on the player's
 * own object are forwarded to the battle under way.
 */
using UnityEngine;

// Plays a fighter's moves on the Animator of its object: each command ("OnStartAttackAnim", "OnHitStart"...) plays the
// state named by the character's current move, hit or idle data; the clips' timed events (sent to this object by the
// engine) tell the logics when a part ends. The queries answer from the state it played and the Animator's time.
// Chains a block or evade start into its loop when the start clip ends.
public class CharacterAnimator : MonoBehaviour
{
	/// <summary>
	/// The logical state last played; queries test this rather than the Animator, so it holds even
	/// when no clip could be played.
	/// </summary>
	protected enum AnimStates
	{
		None,
		Idle,
		AttackCharge,
		Attack,
		AttackReturn,
		BlockStart,
		BlockLoop,
		BlockReturn,
		EvadeStart,
		EvadeLoop,
		EvadeReturn,
		HitStart,
		HitReturn,
		BlockHitStart,
		BlockHitReturn,
		BeingBlocked,
		Stunned,
		Special,
		Resist
	}

	/// <summary>
	/// Passed as the transition duration to Animator.CrossFade whenever a command asks to
	/// crossfade.
	/// </summary>
	public float crossFadeDuration = 0.1f;
	public string defaultIdleAnim = "Idle";
	public string defaultBlockLoopAnim = "BlockLoop";

	/// <summary>
	/// Read only by the charge and attack commands; StartPowerAttackChargeAnim clears it so that
	/// the power charge starts at once.
	/// </summary>
	[HideInInspector]
	public bool MustCrossFade;
	/// <summary>
	/// Set from the stun data by OnStunned; PlayState clears it when any other state is played.
	/// </summary>
	[HideInInspector]
	public bool IsSpecialStunned;

	protected Animator m_pAnimator;
	protected Character m_pCharacter;
	protected AnimStates m_eState = AnimStates.None;
	protected string m_strClip = string.Empty;
	protected int m_iClipHash;
	/// <summary>
	/// The speed to restore after a freeze; PlayState turns zero or negative speeds into 1.
	/// </summary>
	protected float m_fSpeed = 1f;
	/// <summary>
	/// Master-clock time at which a freeze ends, or -1 when none is pending.
	/// </summary>
	protected float m_fUnfreezeTime = -1f;
	/// <summary>
	/// Set when a hit starts during an evade and cleared by idle or an evade return;
	/// IsHitDuringEvading reads it.
	/// </summary>
	protected bool m_bHitWhileEvading;
	protected bool m_bStateReached;	// the Animator has shown the state played (its time reads 0 until then)

	// Normalized time of the attack clip under way (what the logics check the hit windows against).
	public float AttackNormalizedTime
	{
		get { return IsIn(AnimStates.Attack) ? NormalizedTime() : 0f; }
	}

	protected Character Chr
	{
		get
		{
			if (m_pCharacter == null)
			{
				m_pCharacter = GetComponent<Character>();
			}
			return m_pCharacter;
		}
	}

	protected Animator Anim
	{
		get
		{
			if (m_pAnimator == null)
			{
				m_pAnimator = GetComponent<Animator>();
				if (m_pAnimator == null)
				{
					// The Animator may sit on a child object, as on a rigged model under the
					// character's root.
					m_pAnimator = GetComponentInChildren<Animator>();
				}
			}
			return m_pAnimator;
		}
	}

	void Update()
	{
		// Uses the master clock, so a freeze lasts as long as the game's own time does.
		if (m_fUnfreezeTime > 0f && TimeManager.Instance.MasterSource.TotalTime >= m_fUnfreezeTime)
		{
			ForceStopFreeze();
		}
		// Also true with no clip or once the Animator has left the state, so a block start with an
		// empty clip moves to the loop on the next frame.
		if (NormalizedTime() >= 1f)
		{
			if (m_eState == AnimStates.BlockStart)
			{
				OnStartBlockLoop();
			}
			else if (m_eState == AnimStates.EvadeStart && Chr.CurrentDefenseMove != null)
			{
				DefenseMoveData pMove = Chr.CurrentDefenseMove;
				PlayState(AnimStates.EvadeLoop, pMove.loopAnimName, pMove.animLoopSpeed, false);
			}
		}
	}

	protected void PlayState(AnimStates eState, string strClip, float fSpeed, bool bCrossFade)
	{
		if (eState != AnimStates.Stunned)
		{
			IsSpecialStunned = false;
		}
		m_eState = eState;
		m_strClip = strClip;
		// Compared with the full-path nameHash, so the state must sit on the base layer under the
		// same name as the clip.
		m_iClipHash = Animator.StringToHash("Base Layer." + strClip);
		m_fSpeed = fSpeed > 0f ? fSpeed : 1f;
		// Any new state cancels a pending unfreeze; the Animator speed is set again below.
		m_fUnfreezeTime = -1f;
		// Reset so that, until the Animator shows the new state, NormalizedTime reads 0 and Update
		// does not chain a start clip too early.
		m_bStateReached = false;
		if (Anim == null || string.IsNullOrEmpty(strClip))
		{
			return;
		}
		Anim.speed = m_fSpeed;
		if (bCrossFade)
		{
			Anim.CrossFade(strClip, crossFadeDuration);
		}
		else
		{
			// Play restarts from time 0 even when the same state is already running.
			Anim.Play(strClip, 0, 0f);
		}
	}

	// Time of the state played, 0..1 (also while crossfading into it; 0 before the Animator has reached it; 1 when it has
	// no clip or the Animator left it).
	protected float NormalizedTime()
	{
		if (Anim == null || string.IsNullOrEmpty(m_strClip))
		{
			return 1f;
		}
		AnimatorStateInfo kInfo = Anim.GetCurrentAnimatorStateInfo(0);
		// For example, during a crossfade from Idle into Attack the current state is Idle and the
		// next is Attack, so the next state's time is returned; once the Animator moves on to some
		// unrelated state, the result is 1 because the state was reached.
		if (kInfo.nameHash == m_iClipHash)
		{
			m_bStateReached = true;
			// Looping clips count past 1 with each loop, so the checks against 1 are already true
			// after the first pass.
			return kInfo.normalizedTime;
		}
		AnimatorStateInfo kNext = Anim.GetNextAnimatorStateInfo(0);
		m_bStateReached |= kNext.nameHash == m_iClipHash;
		return kNext.nameHash == m_iClipHash ? kNext.normalizedTime : (m_bStateReached ? 1f : 0f);
	}

	protected bool IsIn(AnimStates eState)
	{
		return m_eState == eState;
	}

	//---- commands ----

	void OnIdle()
	{
		PlayIdle(true);
	}

	void OnIstantIdle()
	{
		PlayIdle(false);
	}

	protected void PlayIdle(bool bCrossFade)
	{
		m_bHitWhileEvading = false;
		GenericAnimData pIdle = Chr != null ? Chr.CurrentIdleData : null;
		if (pIdle != null && !string.IsNullOrEmpty(pIdle.animName))
		{
			PlayState(AnimStates.Idle, pIdle.animName, pIdle.animSpeed, bCrossFade);
		}
		else
		{
			PlayState(AnimStates.Idle, defaultIdleAnim, 1f, bCrossFade);
		}
	}

	void OnStartChargeAnim()
	{
		AttackMoveData pMove = Chr.CurrentAttackMove;
		PlayState(AnimStates.AttackCharge, pMove.chargeAnim, pMove.chargeAnimSpeed, MustCrossFade);
	}

	public void StartPowerAttackChargeAnim()
	{
		MustCrossFade = false;
		OnStartChargeAnim();
	}

	void OnStartAttackAnim()
	{
		AttackMoveData pMove = Chr.CurrentAttackMove;
		PlayState(AnimStates.Attack, pMove.attackAnim, pMove.attackAnimSpeed, MustCrossFade);
	}

	void OnStartAttackReturnAnim()
	{
		AttackMoveData pMove = Chr.CurrentAttackMove;
		PlayState(AnimStates.AttackReturn, pMove.attackReturnAnim, pMove.attackReturnAnimSpeed, true);
	}

	void OnBeingBlockedAnim()
	{
		AttackMoveData pMove = Chr.CurrentAttackMove;
		if (pMove != null && !string.IsNullOrEmpty(pMove.beingBlockedAnim))
		{
			PlayState(AnimStates.BeingBlocked, pMove.beingBlockedAnim, 1f, true);
		}
		else if (Chr.beingBlockedData != null)
		{
			PlayState(AnimStates.BeingBlocked, Chr.beingBlockedData.animName, Chr.beingBlockedData.animSpeed, true);
		}
	}

	void OnStartBlockAnim()
	{
		DefenseMoveData pMove = Chr.CurrentDefenseMove;
		PlayState(AnimStates.BlockStart, pMove.startAnimName, pMove.animStartSpeed, true);
	}

	void OnStartBlockLoop()
	{
		DefenseMoveData pMove = Chr.CurrentDefenseMove;
		if (pMove != null)
		{
			PlayState(AnimStates.BlockLoop, pMove.loopAnimName, pMove.animLoopSpeed, false);
		}
		else
		{
			PlayState(AnimStates.BlockLoop, defaultBlockLoopAnim, 1f, false);
		}
	}

	void OnStartBlockReturnAnim()
	{
		DefenseMoveData pMove = Chr.CurrentDefenseMove;
		PlayState(AnimStates.BlockReturn, pMove.endAnimName, pMove.animEndSpeed, true);
	}

	void OnStartEvadeAnim()
	{
		DefenseMoveData pMove = Chr.CurrentDefenseMove;
		PlayState(AnimStates.EvadeStart, pMove.startAnimName, pMove.animStartSpeed, true);
	}

	void OnStartEvadeReturnAnim()
	{
		m_bHitWhileEvading = false;
		DefenseMoveData pMove = Chr.CurrentDefenseMove;
		PlayState(AnimStates.EvadeReturn, pMove.endAnimName, pMove.animEndSpeed, true);
	}

	void OnSpecialOne()
	{
		PlaySpecial();
	}

	void OnSpecialTwo()
	{
		PlaySpecial();
	}

	void OnSpecialThree()
	{
		PlaySpecial();
	}

	protected void PlaySpecial()
	{
		SpecialMoveData pMove = Chr.CurrentSpecialMove;
		PlayState(AnimStates.Special, pMove.animName, pMove.animSpeed, true);
	}

	void OnHitStart()
	{
		// Must be read before PlayState replaces the evade state with the hit.
		m_bHitWhileEvading = IsEvadeAnim();
		HitData pHit = Chr.CurrentHitData;
		PlayState(AnimStates.HitStart, pHit.startAnimName, pHit.animStartSpeed, false);
	}

	void OnHitReturn()
	{
		HitData pHit = Chr.CurrentHitData;
		if (pHit != null)
		{
			PlayState(AnimStates.HitReturn, pHit.returnAnimName, pHit.animEndSpeed, true);
		}
	}

	void OnBlockHitStart()
	{
		HitData pHit = Chr.CurrentHitData;
		PlayState(AnimStates.BlockHitStart, pHit.startAnimName, pHit.animStartSpeed, false);
	}

	void OnBlockHitReturn()
	{
		HitData pHit = Chr.CurrentHitData;
		if (pHit != null)
		{
			PlayState(AnimStates.BlockHitReturn, pHit.returnAnimName, pHit.animEndSpeed, true);
		}
	}

	/// <summary>
	/// fSpeed scales the stun clip's own speed; IsSpecialStunned is set after PlayState so it is
	/// not cleared.
	/// </summary>
	void OnStunned(float fSpeed)
	{
		StunAnimData pStun = Chr.stunAnimData;
		if (pStun == null)
		{
			return;
		}
		PlayState(AnimStates.Stunned, pStun.stunAnimName, pStun.stunAnimSpeed * fSpeed, true);
		IsSpecialStunned = pStun.specialStun;
	}

	void OnResist()
	{
		PlayState(AnimStates.Resist, "Resist", 1f, true);
		// Held at speed 0 so that SetResistValue alone moves the pose; ForceStopFreeze leaves the
		// speed at 0 in this state.
		Anim.speed = 0f;
	}

	// The resist pose follows the struggle: 0..1 along the resist clip.
	void SetResistValue(float fValue)
	{
		if (m_eState == AnimStates.Resist && Anim != null)
		{
			// With the speed at 0, this jumps to that fraction of the clip and stays there, e.g.
			// 0.5 shows its middle frame.
			Anim.Play(m_strClip, 0, Mathf.Clamp01(fValue));
		}
	}

	void OnFreezeAnimation(float fDuration)
	{
		if (Anim != null)
		{
			Anim.speed = 0f;
		}
		m_fUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime + fDuration;
	}

	void ForceStopFreeze()
	{
		m_fUnfreezeTime = -1f;
		if (Anim != null && m_eState != AnimStates.Resist)
		{
			Anim.speed = m_fSpeed;
		}
	}

	void OnForceAnimSpeed(float fSpeed)
	{
		// Kept as the speed to restore after a freeze, until the next PlayState sets its own.
		m_fSpeed = fSpeed;
		if (Anim != null)
		{
			Anim.speed = fSpeed;
		}
	}

	//---- the player's clip events, heard also by the battle under way ----
	// The battle's player QTE logics (PlayerQteLogic, PlayerGoblinQteLogic...) act for Tom: they hear the ends of his clips.

	void OnAttackFinished() { RelayToBattle("OnAttackFinished"); }
	void OnHitStartFinished() { RelayToBattle("OnHitStartFinished"); }
	void OnHitReturnFinished() { RelayToBattle("OnHitReturnFinished"); }
	void OnSpecialOneFinished() { RelayToBattle("OnSpecialOneFinished"); }
	void OnPirateJumpLoop() { RelayToBattle("OnPirateJumpLoop"); }

	protected void RelayToBattle(string strMessage)
	{
		GameManager pGame = GameManager.Instance;
		// Only the player's animator relays, so clip events from monsters never reach the battle.
		if (pGame != null && pGame.playerGO == gameObject && pGame.currentBattleGO != null)
		{
			pGame.currentBattleGO.SendMessage(strMessage, SendMessageOptions.DontRequireReceiver);
		}
	}

	//---- queries ----

	public bool IsIdle() { return IsIn(AnimStates.Idle); }
	public bool IsAttackAnim() { return IsIn(AnimStates.Attack); }
	public bool IsAttackReturnAnim() { return IsIn(AnimStates.AttackReturn); }
	public bool IsAttackChargeAnim() { return IsIn(AnimStates.AttackCharge); }
	public bool IsBeingBlockedAnim() { return IsIn(AnimStates.BeingBlocked); }
	public bool IsBlockingLoop() { return IsIn(AnimStates.BlockLoop); }
	public bool IsHitStart() { return IsIn(AnimStates.HitStart) || IsIn(AnimStates.BlockHitStart); }
	public bool IsEndingHit() { return IsIn(AnimStates.HitReturn); }
	public bool IsEndingBlock() { return IsIn(AnimStates.BlockReturn); }
	public bool IsBlockHitAnim() { return IsIn(AnimStates.BlockHitStart) || IsIn(AnimStates.BlockHitReturn); }
	public bool IsBlockHitReturnFinished() { return IsIn(AnimStates.BlockHitReturn) && NormalizedTime() >= 1f; }

	public bool IsBlockingAnim()
	{
		return IsIn(AnimStates.BlockStart) || IsIn(AnimStates.BlockLoop) || IsBlockHitAnim();
	}

	public bool IsEvadeAnim()
	{
		// The first half of an evade return still counts as evading.
		return IsIn(AnimStates.EvadeStart) || IsIn(AnimStates.EvadeLoop) || (IsIn(AnimStates.EvadeReturn) && NormalizedTime() < 0.5f);
	}

	public bool IsEvadeAnimAroundMax()
	{
		// The 0.5 threshold is stricter than the 0.3 used by IsEvadingStrict below.
		return IsIn(AnimStates.EvadeLoop) || (IsIn(AnimStates.EvadeStart) && NormalizedTime() >= 0.5f);
	}

	public bool IsEvadingStrict()
	{
		return IsIn(AnimStates.EvadeLoop) || (IsIn(AnimStates.EvadeStart) && NormalizedTime() >= 0.3f);
	}

	public bool IsHitDuringEvading()
	{
		return m_bHitWhileEvading && (IsIn(AnimStates.HitStart) || IsIn(AnimStates.HitReturn));
	}

	public bool IsHitHeavy()
	{
		HitData pHit = Chr.CurrentHitData;
		return (IsIn(AnimStates.HitStart) || IsIn(AnimStates.HitReturn)) && pHit != null && pHit.hitType == PlayerFightLogic.HitTypes.Heavy;
	}

	// In a return, block or the last part of an evade: can start something new once past fTolerance of it.
	public bool IsNearIdle(float fTolerance)
	{
		if (IsIn(AnimStates.Idle))
		{
			return true;
		}
		bool bEnding = IsIn(AnimStates.EvadeReturn) || IsIn(AnimStates.BlockReturn) || IsIn(AnimStates.HitReturn)
			|| IsIn(AnimStates.BlockHitReturn) || IsIn(AnimStates.AttackReturn) || IsIn(AnimStates.BeingBlocked);
		// With a tolerance of 0.8, a hit return counts from 80% of its clip; idle always counts.
		return bEnding && NormalizedTime() >= fTolerance;
	}

	public bool IsEndingAttack(float fTolerance)
	{
		// With a tolerance of 0.2, true from 0.8 of the attack clip onwards.
		return IsIn(AnimStates.Attack) && NormalizedTime() >= 1f - fTolerance;
	}

	public bool IsJustAttacking()
	{
		// True only in the first quarter of the attack clip.
		return IsIn(AnimStates.Attack) && NormalizedTime() < 0.25f;
	}
}
