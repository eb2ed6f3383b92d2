/*
 * Runs a beast opponent's side of a fight. It steps through the move sequences of the current
 * BattleData slice, schedules each move against TimeManager's master clock, and reacts to
 * animation and gameplay messages that arrive through Unity's SendMessage. Pending actions are
 * stored as float timestamps, with -1 meaning none; Update polls them every frame and fires block
 * end, move launch, attack start, attack return, stun end and tutorial prompts once their time has
 * passed. During an attack animation, CheckAttackCollision compares the animation's normalized
 * time with the move's hit windows and the player's evade state to choose between an evade, stun
 * damage or a hit on the player. OnNotifyHit works the other way: it computes the damage the
 * player deals to the beast and triggers the matching feedback.
 */
using System;
using UnityEngine;

public class BeastFightLogic : Logic
{
	/// <summary>
	/// The beast's own Character, taken from this GameObject in Awake; playerCharComp comes from
	/// GameManager's playerGO.
	/// </summary>
	protected Character characterComp;
	protected Character playerCharComp;
	protected CharacterAnimator characterAnim;
	
	protected GameplaysManager gameplaysManager;
	protected CameraManager cameraManager;
	protected InterpolatedTimeEffects interpTimeEffects;

	protected GameObject playerGO;
	
	protected FightCamera fightCamera;
	
	protected BeastEffects beastEffects;
	
	/// <summary>
	/// Position in CurrentSliceData.MoveSequences and in that sequence's moves array;
	/// CheckNextMoveSequence advances and wraps both, and SetNextMove reads them.
	/// </summary>
	protected int currentMoveSequenceIdx;
	protected int currentMoveSequenceMoveIdx;

	/// <summary>
	/// Each flag is set the first time its hit window is evaluated, so a zone resolves at most once
	/// per attack; OnStartAttack clears both.
	/// </summary>
	protected bool attackHasHitFirstZone;
	protected bool attackHasHitSecondZone;
	/// <summary>
	/// Set by OnCheckBlock on a plain block; the next SetNextMove then schedules with no delay and
	/// clears it.
	/// </summary>
	protected bool hasJustBlocked;
	/// <summary>
	/// Set when a stun ends; SetNextMove then waits only 0.1s, and a block launched by Update uses
	/// a fixed 0.95s loop instead of a random one.
	/// </summary>
	protected bool hasJustFinishedStun;

	/// <summary>
	/// Guards OnNotifyStun so its slow-motion effects are queued once per attack; OnAttackFinished
	/// also uses it to start the return at once. Cleared by OnStartAttack.
	/// </summary>
	protected bool rallentyStarted;
	/// <summary>
	/// Keeps DamageStunEnergy from being applied twice within one attack, whether it fires from the
	/// slow-motion window or from a correct evade.
	/// </summary>
	protected bool stunDamageDone;
	protected bool attackHasHitPlayer;
	protected bool attackHasBeenBlocked;
	/// <summary>
	/// Lets Update keep launching moves after the player dies, so a combo chain can finish; set
	/// when an attack with no return animation ends on a dead player, and cleared in
	/// OnAttackChargeReady.
	/// </summary>
	protected bool naturalComboException;
	protected bool justBrokenShield;
	/// <summary>
	/// When set, the next SetNextMove replaces whatever delay it computed with a random 0.5–2.0s
	/// and clears the flag.
	/// </summary>
	protected bool qteDone;
	
	protected BattleData currentBattleData;
	/// <summary>
	/// True once Update has launched an Attack move, and cleared whenever SetNextMove picks a new
	/// one. OnEnable reads it to decide between picking a fresh move and resuming an unlaunched
	/// one. OnInitBattle sets it so the first enable picks a fresh move.
	/// </summary>
	protected bool hasUsedLastAttack;
	/// <summary>
	/// Hit reactions sent to the beast when it is stunned or in the charged-attack tutorial; the
	/// player's hit direction chooses between them.
	/// </summary>
	public HitData hitGoToLeftData;
	public HitData hitGoToRightData;
	
	/// <summary>
	/// Move used by ForceBlock and ForceBlockSimple; when it is set, the end of a stun also forces
	/// a block.
	/// </summary>
	public MoveData blockMoveData;
	/// <summary>
	/// Tells OnBlockReturnFinished to replay the sequence slot that the forced block interrupted
	/// instead of advancing past it.
	/// </summary>
	protected bool forcedBlock;
	
	/// <summary>
	/// While true, Update never launches the scheduled move; toggled by OnStopBeastAttacking and
	/// OnRestartBeastAttacking.
	/// </summary>
	protected bool tutorialHasLockedAttacks;
	/// <summary>
	/// Makes the next OnAttackReturnFinished keep the current indices rather than advance them.
	/// </summary>
	protected bool justForcedSequence; // per attacco speciale di daily fish

	/// <summary>
	/// Toggled by OnNotifyUnhittable; while true, OnNotifyHit shows a miss and deals no damage.
	/// </summary>
	protected bool unhittable;
	
	/// <summary>
	/// Optional receiver for ground-hit and player-hit messages; every send to it checks for null.
	/// </summary>
	public GameObject levelObj;

	// vars to exec stuff after delay
	protected float animAttackStartTime = -1f; // time to start attack animation
	protected float animAttackReturnStartTime = -1f; // time to begin attack return animation

	/// <summary>
	/// All timers are in master-clock seconds. Update only acts on a timer that is greater than
	/// zero, so -1 keeps it inactive.
	/// </summary>
	protected float blockEndTime = -1f;
	protected float nextMoveExecutionTime = -1f;
	/// <summary>
	/// Set to the current time by OnHitStartFinished, so the next Update sends OnHitReturn and
	/// clears it.
	/// </summary>
	protected float hitUnfreezeTime = -1f;
	/// <summary>
	/// Set to the current time by OnNotifyStun to mark a pending stun; OnStartStun consumes it by
	/// resetting it to -1.
	/// </summary>
	protected float stunRequestTime = -1f;
	/// <summary>
	/// Four seconds after OnStartStun. Update then ends the stun and either forces a block or
	/// resumes the sequence.
	/// </summary>
	protected float stunEndTime = -1f;
	
	/// <summary>
	/// Armed by OnAttackChargeReady when tutorials are on; Update calls HandleEvadeTutorial once it
	/// has passed.
	/// </summary>
	protected float evadeTutorialTime = -1f;
	
	#region properties
	
	/// <summary>
	/// Read-only view of the flag that OnNotifyUnhittable sets.
	/// </summary>
	public bool Unhittable
	{
		get
		{
			return unhittable;
		}
	}
	
	#endregion

	#region events management

	// called when enabling the component
	void OnEnable()
	{
		// reset timers
		nextMoveExecutionTime = -1.0f;
		// Clearing these timers keeps a schedule left over from before the disable from firing as
		// soon as the component is enabled again.
		animAttackReturnStartTime = -1.0f;
		
		evadeTutorialTime = -1f;

		stunEndTime = -1f;
		hasJustFinishedStun = false;
		justBrokenShield = false;
		
		naturalComboException = false;
		
		tutorialHasLockedAttacks = false;

		unhittable = false;
		
		// The last chosen attack was already launched, or there is none, so a new move is picked.
		// An attack with no return animation, or one that is the second half of a combo, has its
		// index bumped here and again inside CheckNextMoveSequence, which skips one slot. Example:
		// index 1 in a three-move sequence goes to 2, then 3, which rolls over to the next
		// sequence at index 0.
		if( hasUsedLastAttack || characterComp.CurrentAttackMove == null )
		{
			if(  characterComp.CurrentAttackMove != null ) {
				if(( characterComp.CurrentAttackMove.attackReturnAnim == string.Empty || characterComp.CurrentAttackMove.isSecondPartOfCombo ) ) {
					Debug.Log( "skip second" );
					currentMoveSequenceMoveIdx++;
					CheckNextMoveSequence( false );
				} else {
					// Reschedules the move at the current indices without advancing them.
					SetNextMove( false );
				}
			} else {
				SetNextMove( false );
			}
		}
		else if( !hasUsedLastAttack ) // second part of combo move
		{
			// Resume case: an attack was chosen but never launched. A first-half move is picked
			// again in place (usePrevMove true); a second-half move is skipped by advancing one
			// slot.
			bool isMoveSequenceMoveIdxReset = true;
			if( characterComp.CurrentAttackMove.isSecondPartOfCombo )
			{
				isMoveSequenceMoveIdxReset = false;		
			}
		
			CheckNextMoveSequence( isMoveSequenceMoveIdxReset );

			// This random 0.38–1.15s delay overrides the timing that SetNextMove just computed.
			float delay = UnityEngine.Random.Range( 0.38f, 1.15f);

			nextMoveExecutionTime = TimeManager.Instance.MasterSource.TotalTime + delay;
		}
	}

	/// <summary>
	/// Message handler that sets the flag read by OnNotifyHit.
	/// </summary>
	private void OnNotifyUnhittable(bool isUnhittable)
	{
		unhittable = isUnhittable;
	}

	void OnDisable()
	{
		// Ends any stun on the beast and cancels the stun and block timers, so they cannot fire
		// after the component is disabled.
		if( characterComp != null ) {
			characterComp.gameObject.SendMessage( "OnEndStunned", SendMessageOptions.DontRequireReceiver );
		}
	
		stunEndTime = -1;
		blockEndTime = -1;
		
		if (beastEffects != null) {
			beastEffects.SendMessage ("DisableHandTrail",SendMessageOptions.DontRequireReceiver);
		}
	
	}

	void OnNotifyPlayerRevive()
	{
		// Pushes the next attack to at least 2.5s after the revive; it has no effect if nothing is
		// scheduled.
		OnDelayNextAttack( TimeManager.Instance.MasterSource.TotalTime + 2.5f );
	}
	
	void OnRevive()
	{
		beastEffects.SendMessage("OnStopBeastFlashEffect");
	}
	
	void OnStopBeastAttacking()
	{
		// Drops the pending move and locks launching; OnRestartBeastAttacking unlocks it and
		// advances one slot.
		nextMoveExecutionTime = -1f;
		tutorialHasLockedAttacks = true;
	}
	
	void OnRestartBeastAttacking()
	{
		tutorialHasLockedAttacks = false;
		CheckNextMoveSequence(false);
	}
	
	void OnStartStun()
	{
		// Starts the stun now: the pending request is consumed, and Update ends the stun 4s later.
		float time = TimeManager.Instance.MasterSource.TotalTime;
	
		characterComp.gameObject.SendMessage( "OnStunned", (double)1.25f );
		// Start stun immediately
		stunRequestTime = -1f;
		stunEndTime = time + 4.0f;
	}
	
	// called when we need to delay the next attack
	void OnDelayNextAttack( float minNextExecutionTime )
	{
		// A negative time means nothing is scheduled, so returning here keeps it unscheduled
		// instead of creating a new schedule.
		if (nextMoveExecutionTime < 0) {
			return;
		}
	
		// The time can only move later. Scheduled at 10.0 with a minimum of 12.5 gives 12.5;
		// scheduled at 13.0 stays 13.0.
		nextMoveExecutionTime = Mathf.Max( nextMoveExecutionTime, minNextExecutionTime );
	}

	void OnAnticipateNextAttack( float nextExecutionTime )
	{
		if (nextMoveExecutionTime < 0) {
			return;
		}
	
		// Unlike OnDelayNextAttack, this sets the time outright, earlier or later, but again only
		// when a move is already scheduled.
		nextMoveExecutionTime = nextExecutionTime;
	}
	
	void OnNotifyQte()
	{
		qteDone = true;
	}
	
	void OnBlockReturnFinished()
	{
		characterComp.gameObject.SendMessage("OnIdle");
		// ForceBlock replaced CurrentMove but left the indices on the interrupted move, so
		// usePrevMove true picks that move again. An ordinary block, or a current attack that is a
		// combo's second half, advances instead.
		if( !forcedBlock || characterComp.CurrentAttackMove.isSecondPartOfCombo ) {
			CheckNextMoveSequence(false);
		} else {
			CheckNextMoveSequence(true);
		}
		forcedBlock = false;
	}

	void OnBeingBlockedFinished()
	{
		OnAttackReturnFinished();
	}

	void OnHitReturnFinished()
	{
		// Goes back to the stunned pose if the stun still holds, otherwise to idle.
		if (characterComp.IsStunned) {
			characterComp.gameObject.SendMessage("OnStunned", 1.0f );
		} else {
			characterComp.gameObject.SendMessage("OnIdle");
		}
	}
	
	void OnSpecialOneFinished()
	{
		// Ignored while disabled, so a disabled beast does not advance its sequence.
		if( enabled == false ) {
			return;
		}
		OnAttackReturnFinished();
	}

	void OnAttackChargeReady()
	{
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
	
		// If the player died and no combo is being finished, the charged attack is dropped: the
		// beast idles and the sequence moves on.
		if( playerCharComp.IsDead && !naturalComboException ) {
			characterComp.gameObject.SendMessage("OnIdle");
			CheckNextMoveSequence(false);
			return;
		}
	
		// Update calls OnStartAttack once chargeWaitTime has elapsed.
		animAttackStartTime = currentTime + characterComp.CurrentAttackMove.chargeWaitTime;
		
		naturalComboException = false;

		characterGO.SendMessage( "OnNotifyChargeReady", characterComp.CurrentAttackMove );

		beastEffects.SendMessage( "EnableHandTrail", characterComp );


		// The first charge arms the prompt 0.2s ahead, and a side evade adds another 0.2s.
		// Example: a charge at t=10 needing Left gives 10.4; Center gives 10.2. A value that is
		// already armed is only extended.
		if( TutorialsManager.TutorialsEnabled ) {
			if( evadeTutorialTime < 0f ) {
				evadeTutorialTime = currentTime + 0.2f;
			}
		
		
			Character.EvadeDirections correctEvade = characterComp.CurrentAttackMove.correctEvade;

			if( correctEvade == Character.EvadeDirections.Left ) {
				evadeTutorialTime += 0.2f;
				TutorialsManager.Instance.NotifyTutorial( "Evade_Tutorial", "FreezeWarnEvadeLeft" );
			} else if( correctEvade == Character.EvadeDirections.Right ) {
				evadeTutorialTime += 0.2f;
				TutorialsManager.Instance.NotifyTutorial( "Evade_Tutorial", "FreezeWarnEvadeRight" );
			} else { // EvadeDirections.Center
				TutorialsManager.Instance.NotifyTutorial( "Evade_Tutorial", "FreezeWarnEvadeCenter" );
			}
		}
		
		// Per player veloci come Gogol, bisogna forzare un update immediatamente per non fargli perdere una mossa
		if( characterComp.CurrentAttackMove.chargeWaitTime <= 0f ) {
			// With a zero wait, animAttackStartTime equals the current time, so this Update starts
			// the attack within the same frame.
			Update();
		}
	}
	
	void HandleEvadeTutorial()
	{
		// Disarming first makes the prompt show once per arming.
		evadeTutorialTime = -1f;
		TutorialsManager.Instance.ShowTutorial( "UseShield_Tutorial" );
	}
	
	void OnAttackFinished()
	{
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
	
		// A whiffed attack lingers for whiffLockTime before its return; ending at 5.0 with 0.6
		// gives 5.6. A hit on the player or an active slow motion overrides this to return at
		// once.
		animAttackReturnStartTime = currentTime + characterComp.CurrentAttackMove.whiffLockTime;
		
		if( attackHasHitPlayer ) {
			animAttackReturnStartTime = currentTime;
		}
		
		if( rallentyStarted ) {
			animAttackReturnStartTime = currentTime;
		
			interpTimeEffects.AddInterpEffect( 0.1f, 0.3f, 1.0f );
		}
		
		beastEffects.SendMessage ("DisableHandTrail",SendMessageOptions.DontRequireReceiver);
		
		// Only heavy attacks that actually connected notify the level of a ground hit.
		if( levelObj != null && attackHasHitPlayer && (characterComp.CurrentAttackMove.hitType == PlayerFightLogic.HitTypes.Heavy) ) {
			levelObj.SendMessage("OnBeastGroundHit", SendMessageOptions.DontRequireReceiver );
		}
	}

	void OnAttackReturnFinished()
	{
		characterComp.gameObject.SendMessage("OnIdle");
		// After TutorialForcedSequence, the indices are kept once so the current slot is picked
		// again rather than advanced.
		if( justForcedSequence ) {
			justForcedSequence = false;
			CheckNextMoveSequence(true);
		} else {
			CheckNextMoveSequence(false);
		}
	}

	/// <summary>
	/// Restarts at the first move of the first sequence; SetNextMove(true) applies the new-sequence
	/// delay.
	/// </summary>
	void ForceNewSequence()
	{
		// dopo cambio slice, mosse speciali etc. ci sara' un delay casuale prima della nuova sequenza
		currentMoveSequenceIdx = 0;
		currentMoveSequenceMoveIdx = 0;
		nextMoveExecutionTime = -1f;
		SetNextMove( true );
	}

	void TutorialForcedSequence()
	{
		// dopo cambio slice, mosse speciali etc. ci sara' un delay casuale prima della nuova sequenza
		currentMoveSequenceIdx = 0;
		currentMoveSequenceMoveIdx = 0;
		nextMoveExecutionTime = -1f;
		justForcedSequence = true;
		SetNextMove( true );

	}


	/// <summary>
	/// Example with sequence lengths [2,3]. From (0,1) with usePrevMove false: the move index
	/// becomes 2, which is past the end, so it goes to (1,0) as a new sequence. From (1,2): the
	/// sequence index becomes 2, which wraps to 0. With usePrevMove true and the index in range,
	/// the same move is rescheduled as part of the current sequence.
	/// </summary>
	void CheckNextMoveSequence( bool usePrevMove )
	{
		if( !usePrevMove ) {
			// aumenta per motivi di blocco animazioni, stun etc
			++currentMoveSequenceMoveIdx;

		}


		bool isNewSequence = false;


		if (currentMoveSequenceMoveIdx > currentBattleData.CurrentSliceData.MoveSequences [currentMoveSequenceIdx].moves.Length - 1) {

			++currentMoveSequenceIdx;

			if (currentMoveSequenceIdx > currentBattleData.CurrentSliceData.MoveSequences.Length - 1) {


				currentMoveSequenceIdx = 0;


				// The shuffle is requested only when every sequence has been used. SendMessage
				// runs synchronously, so the new order is in place before SetNextMove reads it.
				if( currentBattleData.CurrentSliceData.shuffleMoveSequences ) {
					currentBattleData.SendMessage("OnShuffleMoveSequence");

				}
				
			}

			currentMoveSequenceMoveIdx = 0;

			isNewSequence = true;

		} 

		SetNextMove( isNewSequence );
	}

	

	// imposta la prossima mossa e il tempo di esecuzione
	void SetNextMove( bool isNewSequence )
	{
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;

		// Cleared here so that OnEnable can tell this move has not been launched yet.
		hasUsedLastAttack = false;

		BattleData.SequenceItem currentMoveData = currentBattleData.CurrentSliceData.MoveSequences[ currentMoveSequenceIdx ].moves[ currentMoveSequenceMoveIdx ];
		// Only selects the move; Update launches it when nextMoveExecutionTime is reached.
		characterComp.CurrentMove = currentMoveData.move;

		bool isEqualToPreviousMove = false;


		// The first move of a sequence has no previous one, so it never counts as a repeat.
		if( currentMoveSequenceMoveIdx > 0 ) {
			BattleData.SequenceItem prevMoveData = currentBattleData.CurrentSliceData.MoveSequences[ currentMoveSequenceIdx ].moves[ currentMoveSequenceMoveIdx - 1 ];

			isEqualToPreviousMove = currentMoveData.index == prevMoveData.index;
			
		}

		if( isEqualToPreviousMove || hasJustBlocked || hasJustFinishedStun ) { // valore fisso per rendere scorrevole la sequenza di mosse uguali
			// Both flags are cleared here even when only one of them caused the immediate timing.
			nextMoveExecutionTime = currentTime;
			hasJustBlocked = false;
			
			if( hasJustFinishedStun ) {
				nextMoveExecutionTime = currentTime + 0.1f;
			}
			hasJustFinishedStun = false;
		} else if( isNewSequence ) {

			// The delay is MoveDelayCoeff times a random value in the slice's range. Example:
			// coefficient 1.5, range 1–2, random value 1.4 gives 2.1s.
			nextMoveExecutionTime = currentTime + currentBattleData.MoveDelayCoeff * UnityEngine.Random.Range( currentBattleData.CurrentSliceData.newSequenceDelayMin, currentBattleData.CurrentSliceData.newSequenceDelayMax );

			// A sequence with a single move may fire at once with a chance of percOfRandomCombo
			// percent, but only while no minion is active.
			if( currentBattleData.CurrentSliceData.percOfRandomCombo > 0f && UnityEngine.Random.Range(0f, 100f) <= currentBattleData.CurrentSliceData.percOfRandomCombo && currentBattleData.CurrentSliceData.MoveSequences[ currentMoveSequenceIdx ].moves.Length == 1 ) {
				
				bool hasMinionSpawned = ( currentBattleData.minionLeft != null && currentBattleData.minionLeft.activeSelf ) || ( currentBattleData.minionRight != null && currentBattleData.minionRight.activeSelf );
				
				if( !hasMinionSpawned ) {
					nextMoveExecutionTime = currentTime; // no delay, combo on single
				}
			}
			
		} else {
			// Moves within the same sequence use the shorter move-group range, scaled the same
			// way.
			nextMoveExecutionTime = currentTime + currentBattleData.MoveDelayCoeff * UnityEngine.Random.Range( currentBattleData.CurrentSliceData.moveGroupDelayMin, currentBattleData.CurrentSliceData.moveGroupDelayMax );
		}
		
		if( qteDone ) {
			// A finished QTE overrides every case above.
			nextMoveExecutionTime = currentTime + UnityEngine.Random.Range(0.5f, 2.0f );
			qteDone = false;
		}
	}


	void OnSliceChanged()
	{
		// The indices are reset before the new slice's idle data is installed and the first
		// sequence is forced.
		currentMoveSequenceIdx = 0;
		currentMoveSequenceMoveIdx = 0;
		
		characterComp.CurrentIdleData = currentBattleData.CurrentSliceData.beastIdleData;
		
		characterAnim.SendMessage("OnIdle");


		ForceNewSequence ();
	}

	void OnNotifyPlayerStartAttack()
	{
		// giusto per far parare in modo casuale, anche al player veloce
		if (currentBattleData.CurrentSliceData.randomBlocks > 0 && characterComp.IsNearIdle(0.72f) && UnityEngine.Random.Range(0, currentBattleData.CurrentSliceData.randomBlocks+2) == 0 ) {
			// Integer Random.Range excludes its maximum, so randomBlocks 3 draws from 0–4, a
			// 1-in-5 chance. A non-positive randomBlocks never blocks.
			ForceBlock();
		}
	}

	void OnNotifyStun()
	{
		// Marks the stun as pending. Update or CheckAttackCollision starts it through OnStartStun.
		stunRequestTime = TimeManager.Instance.MasterSource.TotalTime;

		characterComp.WillBeStunned = true;
		
		// The stun flyer is skipped when the stun comes from a broken shield; that flag is
		// consumed here.
		if( justBrokenShield == false ) {
			Manager<UIRoot>.Get().LaunchFightFeedbackFlyer( LocalizationsManager.GetLocaleString( "beast_stunned" ), false );
		}
		justBrokenShield = false;
			
		playerCharComp.SendMessage( "OnPlayRallentySound" );
	
		cameraManager.EndShakeImmediately();
		characterAnim.SendMessage("ForceStopFreeze");
		
		//inizia rallentatore
		bool res = !rallentyStarted;
		// The three slow-motion effects are queued only once per attack, until OnStartAttack
		// clears rallentyStarted.
		if( res ) {
			rallentyStarted = true;
			
			// Effetto: rallentamento

			interpTimeEffects.AddInterpEffect( 0.16f, 0.8f, 0.1f );
			interpTimeEffects.AddInterpEffect( 0.51f, 0.1f, 0.1f );
			interpTimeEffects.AddInterpEffect( 0.16f, 0.1f, 0.3f );
		}
	}

	void NotifyJustBrokenShield()
	{
		justBrokenShield = true;
	}

	void OnBeingBlocked( bool _justBrokenShield )
	{
		justBrokenShield = _justBrokenShield;

		// Don't damage player when shield is broken
		if( playerCharComp.IsShieldBroken() == false && characterComp.CurrentAttackMove.rallentyMinCheckTime >= 0f ) {
			characterComp.SendMessage( "OnStunDamage", gameplaysManager.blockStunDamage );
		}

		attackHasBeenBlocked = true;

		// A beast that is about to be stunned skips the being-blocked animation and freeze, so the
		// stun can take over.
		if( characterComp.WillBeStunned == false ) {
			if( characterComp.CurrentAttackMove.beingBlockedAnim != string.Empty ) {
				characterAnim.SendMessage("OnBeingBlockedAnim");
				fightCamera.OnMoveTargetAndSource( new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), CameraManager.EasingTypes.EaseOutCubic, 0.85f );
			}
			
			characterAnim.SendMessage("OnFreezeAnimation", characterComp.CurrentAttackMove.blockLockTime );
		}
	}

	void OnHasHitPlayer()
	{
		// Landing a hit restores 20 stun energy and briefly freezes the animation for the move's
		// hitLockTime.
		characterComp.SendMessage("OnStunRestore", 20f);
		characterAnim.SendMessage("OnFreezeAnimation", characterComp.CurrentAttackMove.hitLockTime );
	}

	void OnHitStartFinished()
	{
		// Timestamping now makes the next Update send OnHitReturn.
		hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;
	}

	void OnCheckBlock()
	{
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
	
		if( characterComp.CurrentDefenseMove == null ) {
			return; // timer blocco missed or bad move data
		}
	
		// A plain block lasts another 0.22s and makes the next move immediate. A defense with a
		// counter move instead cancels the block timer and switches straight to the counter, but
		// only while in the block loop.
		if( characterComp.CurrentDefenseMove.counterMoveData == null ) {
			if( characterComp.IsBlocking() ) {
	
				blockEndTime = currentTime + 0.22f;
				
				hasJustBlocked = true;
				
				playerGO.SendMessage("OnBeingBlocked");			
				characterComp.SendMessage("OnPlayBeastBlockSound");
			}

		} else {
			
			if( characterComp.IsBlockingLoop() ) {
				hasJustBlocked = false;
				blockEndTime = -1;
				
				playerGO.SendMessage("OnBeingBlocked");	
				characterComp.CurrentMove = characterComp.CurrentDefenseMove.counterMoveData;
				characterComp.SendMessage("OnStartNewMove");
			}

		}
	}

	/// <summary>
	/// Payload for the OnBeastHit message sent to BeastEffects.
	/// </summary>
	public struct MsgInfo
	{
		public bool IsCritical;
		public int PowerChargeLevel;

		public MsgInfo(bool bCrit, int Pow)
		{
			IsCritical = bCrit;
			PowerChargeLevel = Pow;
		}
	}
	
	void OnNotifyHit( AttackMoveData hitByMove )
	{
		// Hits that arrive while the component is disabled are ignored.
		if (enabled == false) { // come sul player, per il secondo colpo di san valentino 2018
			return;
		}
	
		if( unhittable ) {
			Manager<UIRoot>.Get().LaunchFightFeedbackFlyer( LocalizationsManager.GetLocaleString( "miss" ), true );
			playerCharComp.transform.SendMessage("DisableSwordChargeFX", SendMessageOptions.DontRequireReceiver );
			return;
		}
	
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
		
		float originalDamage = gameplaysManager.PlayerDamage;
	
		float dmgShowLowY = -1.2f;
		float dmgShow_XOffset = 0.5f;
		if( characterComp.id == Character.ID.Nanook ) {
			dmgShowLowY = 0.8f;
			dmgShow_XOffset = 1.5f;
		}
		
		// Damage text is placed at an offset from the beast; Nanook uses its own offsets, and the
		// fish types below use the beast's local right axis instead of the world one.
		Vector3 dmgShowPos = transform.position + Vector3.up * dmgShowLowY + Vector3.right * dmgShow_XOffset;
		
		if( characterComp.id == Character.ID.FishPirate ||
			characterComp.id == Character.ID.FishCorsair ||
			characterComp.id == Character.ID.DailyFishPirate ||
			characterComp.id == Character.ID.FishPirateCaptain )
		{
			dmgShowLowY = -0.7f;
			dmgShow_XOffset = -0.4f;
			
			dmgShowPos = transform.position + Vector3.up * dmgShowLowY + transform.right * dmgShow_XOffset;
		}


		// Calculate damage
		int currentComboBonusDamage = gameplaysManager.CheckCombo();
		
		// Example: PlayerDamage 10, combo 2, fighter 3, fencer 0, rune total 4. The text shows
		// 13±1, plus a separate 2 for the combo; the health damage applied is 10+2+3+4=19, with no
		// random part.
		originalDamage += currentComboBonusDamage;
		
		// Taken before the damage is applied, so critical means the beast was already stunned when
		// hit.
		bool isCritical = characterComp.IsStunned;

		
		int bonusRuneLeech = 0;
		bonusRuneLeech += RuneOfLeech.CheckActivation( characterComp, playerCharComp.PowerChargeLevel );


		int bonusRuneFire = RuneOfFire.CheckActivation( characterComp, playerCharComp.PowerChargeLevel, dmgShowPos + Vector3.up * 0.3f + Vector3.right * 0.3f  );
		bonusRuneLeech += bonusRuneFire;

		bonusRuneLeech += RuneOfIce.CheckActivation( characterComp, playerCharComp.PowerChargeLevel, dmgShowPos + Vector3.up * 0.3f + Vector3.right * 0.3f  );
		
		
		originalDamage += RuneOfTheFighter.CheckActivation( characterComp, playerCharComp.PowerChargeLevel );
		originalDamage += RuneOfTheFencer.CheckActivation( characterComp, playerCharComp.PowerChargeLevel );
	
		// Integer Random.Range(-1, 2) yields -1, 0 or 1; this variation affects only the displayed
		// number and the achievement, not the health damage.
		float damage = originalDamage - currentComboBonusDamage + UnityEngine.Random.Range( -1, 2 );
		
		AchievementsManager.Instance.AddStep( "BigDamage", ((int)(damage) + currentComboBonusDamage + bonusRuneLeech) );
		
		// power attack
		if( playerCharComp.PowerChargeLevel > 0 ) {
			AchievementsManager.Instance.AddStep( "StrongAttack", 1 );
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.PowerAttacksAnyLevel );
			
			float[] landingPitches = { 0.70f, 0.85f, 1.00f };
			// Charge levels 1–3 select rising pitches from this array.
			GameAudioManager.Instance.PlaySound("beast_landing", landingPitches[playerCharComp.PowerChargeLevel - 1]);
		}
		
		
		playerCharComp.transform.SendMessage("DisableSwordChargeFX", SendMessageOptions.DontRequireReceiver );
		
		if( currentComboBonusDamage > 0 ) {
			EffectsManager.Instance.AddDamageText( transform.position + Vector3.up * dmgShowLowY + Vector3.right * dmgShow_XOffset, currentComboBonusDamage, true ); // x to match hitGO on player
		}

		// Charged hits show their damage below the beast, whatever the evade position.
		if( playerCharComp.PowerChargeLevel <= 0 ) {
			EffectsManager.Instance.AddDamageText( dmgShowPos, ( (int)damage ) ); // x to match hitGO on player
		} else {
			// Mostra danni indipendentemente dalla posizione evasione
			EffectsManager.Instance.AddDamageText( characterComp.transform.position + Vector3.down * 0.25f, ( (int)damage ), false, false, true ); // sotto bestia
		}
		
		originalDamage += bonusRuneLeech;

		if( playerCharComp.PowerChargeLevel > 0 ) {
		
			float extraHpCoeff = 0.0f;

			switch( playerCharComp.PowerChargeLevel ) {
			case 1: extraHpCoeff = 0.015f; break;
			case 2: extraHpCoeff = 0.03f; break;
			case 3: extraHpCoeff = 0.04f; break;
			}

			// Power kill: if the health left after this hit is positive and at most extraHpCoeff
			// of HpMax, that remainder is added. Example: HpMax 1000, Hp 50, damage 25 at level 2
			// leaves 25, which is 0.025 of HpMax and not above 0.03, so 50 damage is applied.
			float beforeDmgHp =  characterComp.Hp - originalDamage;

			if( beforeDmgHp > 0f && ( beforeDmgHp / characterComp.HpMax ) <= extraHpCoeff ) {
				originalDamage += beforeDmgHp; // ensure power kill on low remaining health
			}

		}

		characterComp.SendMessage("OnHealthDamage", originalDamage);
	
		characterGO.SendMessage( "PlayBeastSufferSound", isCritical );


		// OnHealthDamage is sent synchronously, so IsDead already reflects this hit.
		if( characterComp.IsDead && bonusRuneFire > 0 ) {
			if( characterComp.id == Character.ID.HellHound || characterComp.id == Character.ID.DailyHellHound ) {
				AchievementsManager.Instance.AddStep( "KillWithFire", 1 );
			}
		}

		BeastFightLogic.MsgInfo msgInfo = new BeastFightLogic.MsgInfo();
		msgInfo.IsCritical = isCritical;
		msgInfo.PowerChargeLevel = playerCharComp.PowerChargeLevel;
		beastEffects.SendMessage("OnBeastHit", msgInfo );
		beastEffects.SendMessage("OnStartBeastFlashEffect", beastEffects.GetInstanceID());
		
		
		// Particular handling for hit position
		bool hasChargedAttackOnTutorial = TutorialsManager.Instance.ActiveTutorialName == "ChargedAttack_Tutorial" && playerCharComp.PowerChargeLevel > 0;
		// Stunned beasts, and tutorial charged hits, get a scripted hit reaction chosen by hit
		// direction, defaulting to the left data, with a fixed shake.
		if( ( hasChargedAttackOnTutorial || characterComp.IsStunned ) && hitGoToLeftData != null ) { // for tutorial, when player actually hit a heavy charged attack or (the game forces all hits on the same pos when the beast is stunned )

			HitData hitData = hitGoToLeftData;

			switch( hitByMove.hitDirection ) {
			case PlayerFightLogic.HitDirections.CenterLeft:
				hitData = hitGoToLeftData;
				break;
			case PlayerFightLogic.HitDirections.CenterRight:
				hitData = hitGoToRightData;
				break;
			}
			
			cameraManager.StartShake( cameraManager.GetShakeForHitDir( hitByMove.hitDirection ), 0.7f, 0.145f, 0.05f, 0.05f, true, false );
			characterComp.SendMessage("OnHit", hitData);
		} else {

			float shakeIntensity = 0.13f;
			float shakeTime = 0.1f;
			float shakeSmooth = 0.05f;
			
			switch( playerCharComp.PowerChargeLevel ) {
			case 1: shakeIntensity = 0.3f; shakeTime = 0.25f; shakeSmooth = 0f; break;
			case 2: shakeIntensity = 0.4f; shakeTime = 0.35f; shakeSmooth = 0f; break;
			case 3: shakeIntensity = 0.45f; shakeTime = 0.39f; shakeSmooth = 0f; break;
			}

			// A finishing charged hit damps the shake. At level 2: 0.4×0.51=0.204 intensity and
			// 0.35×0.75=0.2625 duration.
			if( characterComp.Hp <= 0 && playerCharComp.PowerChargeLevel > 0 ) {
				shakeIntensity *= 0.51f;
				shakeTime *= 0.75f;
			}
			
			cameraManager.StartShake( cameraManager.GetShakeForHitDir( hitByMove.hitDirection ), shakeIntensity, shakeTime, shakeSmooth, 0f, true, true );
		}
	}

	void DamageStunEnergy()
	{
		// Applies evade stun damage, tells the player, and marks it done for this attack.
		characterComp.SendMessage("OnStunDamage", gameplaysManager.evadeStunDamage );
		
		
		playerGO.SendMessage("OnHasDoneStunDamage");
		stunDamageDone = true;
		
		
		// The time slowdown is added only when no stun is pending, because OnNotifyStun queues its
		// own effects.
		if( stunRequestTime < 0f ) {
			interpTimeEffects.AddInterpEffect(0.16f, 0.8f, 0.55f );
			interpTimeEffects.AddInterpEffect( 0.5f, 0.55f, 1.0f ); // allunga neutralita'
		}
	}

	void CheckAttackCollision()
	{

		// Called every frame during an attack animation; a stunned beast resolves no hit zones.
		if( characterComp.IsStunned ) {
			return;		
		}
		
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
	
		float attackNormTime = characterAnim.AttackNormalizedTime;

		AttackMoveData moveData = characterComp.CurrentAttackMove;

		bool isMoveWhiff = ( moveData.correctEvade == Character.EvadeDirections.None );
		bool hitByPlayer = false;

		// Example: firstHitMinTime 0.5 with anticipation 0.1 against a blocking player opens the
		// first window at 0.4. The second window excludes its start and includes its end.
		float firstMinCheckTime = moveData.firstHitMinTime;
		if( playerCharComp.IsBlocking() ) {
			firstMinCheckTime -= moveData.beingBlockedAnticipation;
		}


		bool checkFirstHit = attackNormTime >= firstMinCheckTime && attackNormTime <= moveData.firstHitMaxTime;
		bool checkSecondHit = moveData.secondHitZone != Character.EvadeDirections.None && ( attackNormTime > moveData.secondHitMinTime && attackNormTime <= moveData.secondHitMaxTime );

		bool MoveHasReturnAnim = moveData.attackReturnAnim != string.Empty;


		bool isRallentyCheck = moveData.rallentyMinCheckTime >= 0f;
		// Before the first zone resolves, a strict evade in the correct direction (any side for
		// LeftOrRight) during the slow-motion window deals stun damage early; only moves with a
		// return animation qualify.
		if( isRallentyCheck && !attackHasHitFirstZone && attackNormTime >= moveData.rallentyMinCheckTime  && attackNormTime <= moveData.rallentyMaxCheckTime ) {
		
		
			// controlla se ci riesce, in caso DIFFICILE_EVADE
			if( !isMoveWhiff ) {
				bool canDamageStun = MoveHasReturnAnim && !stunDamageDone && playerCharComp.IsEvadingStrict() && ( playerCharComp.EvadingDir == moveData.correctEvade || moveData.correctEvade == Character.EvadeDirections.LeftOrRight );
			
				if( canDamageStun ) {
					DamageStunEnergy();
				}
			}
			
		}
		
		// Normally a second hit is skipped once stun damage is done; a single long move instead
		// skips it once the player has been hit.
		bool secondHitNotDone = checkSecondHit && !attackHasHitSecondZone && !stunDamageDone;
		if( moveData.singleLongMove ) {
			secondHitNotDone = checkSecondHit && !attackHasHitSecondZone && !attackHasHitPlayer; // succede quando è una move unica con due hit (spostato per poter fare danni da qte senza "correctEvade=None")
		}

		if( ( checkFirstHit && !attackHasHitFirstZone ) || secondHitNotDone ) {
		
			Character.EvadeDirections hitPosDir;
			// If both windows are open, the first zone takes priority.
			if( checkFirstHit ) {		
				hitPosDir = moveData.firstHitZone;
			} else { // checkSecondHit
				hitPosDir = moveData.secondHitZone;
			}


			// With correctEvade None no evade can count, so the player is always notified of the
			// hit.
			if( isMoveWhiff ) {
				hitByPlayer = false;
			} else {
				// A center zone is avoided only by evading. A side zone is avoided unless the
				// player evades into that same side. A pending stun makes either counted as
				// avoided.
				if( hitPosDir == Character.EvadeDirections.Center ) {
					hitByPlayer = playerCharComp.IsEvadingStrict() || playerCharComp.IsHitDuringEvading(); // when hit pos is center, be sure the player is evading on center)
				} else {
					hitByPlayer = !( playerCharComp.IsEvading() && playerCharComp.EvadingDir == hitPosDir ); // avoided if player is not evading on hit pos
				} 
			
				hitByPlayer = hitByPlayer || stunRequestTime > 0; // Either if he was in position or not, the beast is stunned and will not hit
			}


		
			// The flags are set whether or not the player was hit, so each window resolves once.
			if( checkFirstHit ) {
				attackHasHitFirstZone = true;
			}
			if( checkSecondHit ) {
				attackHasHitSecondZone = true;
			}
			
			if( hitByPlayer ) {
			
				// A correct evade counts only on the first zone, or on the second for single long
				// moves.
				bool hasEvadedCorrectDir = (checkFirstHit && ( ( playerCharComp.EvadingDir == moveData.correctEvade || moveData.correctEvade == Character.EvadeDirections.LeftOrRight )) );
			
				if( moveData.singleLongMove ) { // succede quando è una move unica con due hit (ad esempio Zampatona di Beefy Skippy)
					hasEvadedCorrectDir = (checkSecondHit && ( ( playerCharComp.EvadingDir == moveData.correctEvade || moveData.correctEvade == Character.EvadeDirections.LeftOrRight )) );
				}
			
				if( hasEvadedCorrectDir )
				{
					AchievementsManager.Instance.AddStep("Evader", 1);
					QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.Evades );
					
					TutorialsManager.Instance.NotifyTutorial( "Evade_Tutorial", "EvadedInTutorial" ); // se lo havessi schivato correttamente e solo se c'e tutorial in corso

					if( !stunDamageDone && MoveHasReturnAnim ) { // se non ha chiamato damageStun oppure non danneggiadibile (non ritornante/senza animazioneReturn)
						DamageStunEnergy();
					}

					gameplaysManager.SendMessage("OnComboEvade");

				
					// A correctly evaded move with a shake type also plays its ground-smash
					// feedback.
					if( moveData.shakeType != CameraManager.ShakeTypes.None ) {
						cameraManager.StartShake( moveData.shakeType, moveData.shakeIntensity, moveData.shakeDuration, moveData.shakeSmoothStart, moveData.shakeSmoothEnd, true, true );
						
						if( moveData.groundSmashFx != null ) {
							Effects.AddCachedEffect(characterComp.transform.TransformPoint(moveData.effectOffset), moveData.groundSmashFx, 2.6f);
						}
						
						characterGO.SendMessage( "PlayBeastGroundHit" );
					
						if( levelObj != null ) {
							levelObj.SendMessage("OnBeastGroundHit", SendMessageOptions.DontRequireReceiver );
						}
					}
				}
			} else {
				attackHasHitPlayer = true;

				// A pending stun starts the moment the attack connects.
				if( stunRequestTime >= 0f ) {
					OnStartStun();
					
					characterAnim.SendMessage("OnStunned", 1.55f);
					characterAnim.SendMessage("OnFreezeAnimation", 0.08f );

					beastEffects.SendMessage("DisableHandTrail", SendMessageOptions.DontRequireReceiver );

					interpTimeEffects.AddInterpEffect(0.5f, 0.3f, 1.0f );
				}

				GameplaysManager.HitByBeastData beastData;
				beastData.beastGO = characterGO;
				beastData.hitByMove = moveData;
				beastData.characterComp = characterComp;
				playerGO.SendMessage( "OnNotifyHit", beastData );

				if( levelObj != null ) {
					levelObj.SendMessage("OnPlayerHit", moveData.hitDirection, SendMessageOptions.DontRequireReceiver );
				}
			}
		}
	}

	void OnStartAttack()
	{
		// Clearing the timer makes Update start the attack only once; the per-attack flags are
		// cleared before any collision check.
		animAttackStartTime = -1.0f;
		
		attackHasHitFirstZone = false;
		attackHasHitSecondZone = false;
		
		rallentyStarted = false;
		stunDamageDone = false;
		attackHasHitPlayer = false;
		attackHasBeenBlocked = false;
		
		// A locking move is unlocked first so the attack offset can still be applied, then locked
		// again.
		if( characterComp.CurrentAttackMove.lockCamera ) {
			fightCamera.ForceUnlockTargetAndSourceMovements();
		}
		fightCamera.OnMoveTargetAndSource( characterComp.CurrentAttackMove.targetOffsetAttack, characterComp.CurrentAttackMove.sourceOffsetAttack, CameraManager.EasingTypes.EaseOutCubic, characterComp.CurrentAttackMove.interpDurationAttack );
		if( characterComp.CurrentAttackMove.lockCamera ) {
			fightCamera.LockTargetAndSourceMovements();
		}

		characterComp.gameObject.SendMessage("OnStartAttackAnim");


	}
	
	void ForceBlock()
	{
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
	
		// Takes effect in the current or next Update, since the time is set to now.
		// OnBlockReturnFinished will replay the interrupted slot.
		characterComp.CurrentMove = blockMoveData;
		nextMoveExecutionTime = currentTime;
		
		forcedBlock = true;
	}
	
	void ForceBlockSimple()
	{
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;
	
		// Same as ForceBlock, except the sequence advances after the block instead of replaying
		// the slot.
		characterComp.CurrentMove = blockMoveData;
		nextMoveExecutionTime = currentTime;
		
		forcedBlock = false;
	}

	void OnInitBattle( BattleData battleData )
	{
		currentBattleData = battleData;
		
		qteDone = false; // ok per QteTest

		justForcedSequence = false;

		// Makes the next OnEnable pick a new move instead of resuming one.
		hasUsedLastAttack = true;
	}

	void Awake()
	{
		// Caches the components and singletons used everywhere else; it needs GameManager's
		// playerGO and a MainCamera-tagged object with FightCamera and CameraManager.
		characterGO = gameObject;
		characterComp = gameObject.GetComponent<Character>();
		characterAnim = gameObject.GetComponent<CharacterAnimator>();

		playerGO = GameManager.Instance.playerGO;
		playerCharComp = playerGO.GetComponent<Character>();

		GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		fightCamera = mainCamera.GetComponent<FightCamera>();
		
		gameplaysManager = GameplaysManager.Instance;
		
		interpTimeEffects = InterpolatedTimeEffects.Instance;
		cameraManager = mainCamera.GetComponent<CameraManager>();
		
		beastEffects = gameObject.GetComponent<BeastEffects>();
	}

	void Update()
	{
		// Checks run in a fixed order: hit return, block end, move launch, attack start, attack
		// return, collision, stun end, tutorial.
		float currentTime = TimeManager.Instance.MasterSource.TotalTime;

		// EXECUTED FUNCTIONS
		
		// neutral to idle anim
		if( hitUnfreezeTime > 0f && currentTime >= hitUnfreezeTime ) {
			// reset time
			hitUnfreezeTime = -1f;

			characterAnim.SendMessage("OnHitReturn");
		}


		// block
		if( blockEndTime > 0.0f && currentTime >= blockEndTime  ) {
			// reset time
			blockEndTime = -1.0f;
			
			characterComp.SendMessage("OnStopBlockingChar");

			if( currentBattleData != null ) {
				currentBattleData.SendMessage("OnNotifyStopBlocking", SendMessageOptions.DontRequireReceiver );
			}
		}

		// start the execution of the states
		if( nextMoveExecutionTime > 0 && currentTime >= nextMoveExecutionTime  ) {
			
			if( !playerCharComp.IsDead || naturalComboException ) { // serve per completare la combo
				if( !tutorialHasLockedAttacks ) {
					// Cleared before launching, so the move fires once.
					nextMoveExecutionTime = -1;
	
	
					// check if hp went under a tot percentage, in case we do a brusque change
					if( currentBattleData.CurrentSliceData.changeCondition == GameplaysManager.GameplayChangeConditions.BeastHealthUnderPercAndAttack ) {
						// Thresholds are percentages of HpMax. Example: HpMax 800 with threshold
						// 40 gives 320, so Hp of 320 or less forces the gameplay change and ends
						// this frame early. A combo's second half is exempt.
						bool isSecondPartOfCombo = characterComp.CurrentAttackMove.isSecondPartOfCombo;
						
						if( !isSecondPartOfCombo && currentBattleData.ChangeCondIdx < currentBattleData.CurrentSliceData.changeConditionMin.Length && characterComp.Hp <= (characterComp.HpMax * currentBattleData.CurrentSliceData.changeConditionMin[ currentBattleData.ChangeCondIdx ]) * 0.01f ) {
						
							currentBattleData.SendMessage("OnForceChangeGameplay");
							return;
						}
					}
					


					// block start loop anim
					if( characterComp.CurrentMove.moveType == MoveData.MoveTypes.Block ) {
				
						// The block loop ends after a random duration from the defense move, or
						// after a fixed 0.95s right after a stun.
						blockEndTime = currentTime + UnityEngine.Random.Range( characterComp.CurrentDefenseMove.minLoopDuration, characterComp.CurrentDefenseMove.maxLoopDuration );
						if( hasJustFinishedStun ) {
							blockEndTime = currentTime + 0.95f;
						}
						
						if( characterComp.CurrentDefenseMove.counterMoveData != null ) {
							Manager<UIRoot>.Get().LaunchFightFeedbackFlyer( LocalizationsManager.GetLocaleString("dont_attack"), true );
						}
	            
					}
	
	
	
					// enable camera movement on attack
					if( characterComp.CurrentMove.moveType == MoveData.MoveTypes.Attack ) {
						// Marks the chosen attack as launched, which OnEnable reads.
						hasUsedLastAttack = true;
	
						fightCamera.OnMoveTargetAndSource( characterComp.CurrentAttackMove.targetOffset, characterComp.CurrentAttackMove.sourceOffset, CameraManager.EasingTypes.EaseInOutCubic, characterComp.CurrentAttackMove.interpDuration );
	
						characterGO.SendMessage( "PlayBeastGroarSound", 1.0f );
						
						if( characterComp.CurrentAttackMove.correctEvade == Character.EvadeDirections.None ) { // move is WHIFF
							Manager<UIRoot>.Get().LaunchFightFeedbackFlyer( LocalizationsManager.GetLocaleString( "prepare_to_block" ), false );
						}
					}
					
					// Every move type, attack or block, is started by this message.
					characterComp.SendMessage("OnStartNewMove");
				}
			}
		}

		// attack start 
		if( animAttackStartTime > 0f && currentTime >= animAttackStartTime ) {
			OnStartAttack();
		}
		
		// attack return
		if( animAttackReturnStartTime > 0f && currentTime >= animAttackReturnStartTime ) {
			animAttackReturnStartTime = -1f;

			// With a return animation, the camera eases back and the return plays, or a pending
			// stun starts instead. Without one, the sequence advances directly and Update runs
			// again so that a zero-delay next move launches this frame; the timer is already
			// cleared, so this path does not repeat.
			bool hasReturn = characterComp.CurrentAttackMove.attackReturnAnim != string.Empty;
			if( hasReturn ) {
				fightCamera.OnMoveTargetAndSource( new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f), CameraManager.EasingTypes.EaseOutCubic, characterComp.CurrentAttackMove.interpDurationReturn );

				if( stunRequestTime > 0f ) { // Rolling attacks will trigger here
					OnStartStun();
				} else {
					characterComp.gameObject.SendMessage("OnStartAttackReturnAnim");
				}
			} else {
				if( playerCharComp.IsDead ) {
					naturalComboException = true;
				}
				
				CheckNextMoveSequence( false );
				Update();
			}
		}
	
		// check attack collision if currently running attack state (either if sync happen straight here, or during attack anim)
		if( characterAnim.IsAttackAnim() ) {
			// Runs every frame of the attack animation, including a frame in which OnStartAttack
			// just fired.
			CheckAttackCollision();
		}

		if( stunEndTime > 0f && currentTime >= stunEndTime ) {
		
			characterComp.gameObject.SendMessage("OnEndStunned");
		
			hasJustFinishedStun = true;

			// After a stun, the beast blocks if blockMoveData is set; otherwise it resumes the
			// sequence unless it is in a special stun.
			if( blockMoveData != null ) {
				ForceBlock();
			} else if( characterAnim.IsSpecialStunned ) {
				Debug.Log("special stunned");
			} else {
				OnAttackReturnFinished();	
			}

			stunEndTime = -1f;
		}

		if( evadeTutorialTime > 0f && currentTime > evadeTutorialTime ) { // for correct timing with TDT stretch
			HandleEvadeTutorial();
		}
	}

	#endregion
}
