/*
 * Runs a minion's side of a fight through SendMessage callbacks and timestamps read from the
 * master time source. OnMinionAttack picks a random attack and schedules it. Update then polls the
 * timestamps to start the charge, the attack animation and the return animation. While an attack
 * animation plays, it tests the hit windows against the player's evasion and sends either the
 * evade rewards or a hit to the player. Incoming player hits arrive through OnNotifyHit, which
 * applies damage and shakes the camera.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;

public class MinionFightLogic : Logic
{
	protected Character characterComp;
	protected Character playerCharComp;
	protected CharacterAnimator characterAnim;
	
	protected GameplaysManager gameplaysManager;
	
	protected CameraManager cameraManager;
	protected InterpolatedTimeEffects interpTimeEffects;
	
	protected GameObject playerGO;
	protected GameObject levelGO;
	
	protected FightCamera fightCamera;
	
	/// <summary>
	/// Absolute times on TimeManager's master clock; a value of zero or less means nothing is
	/// scheduled, and Update fires each one once curTime reaches it.
	/// </summary>
	protected float animAttackStartTime = -1;
	protected float animAttackReturnStartTime = -1;
	protected float nextMoveExecutionTime = -1;
	protected float hitUnfreezeTime = -1;	
	
	
	public AttackMoveData[] minionAttacks;
	
	public HitData hitGoToLeftData;
	public HitData hitGoToRightData;
	
	public MoveData blockMoveData;
	
	public GenericAnimData minionIdleData; 
	
	/// <summary>
	/// Each hit zone is resolved at most once per attack; OnStartAttack clears these flags.
	/// </summary>
	protected bool attackHasHitFirstZone;
	protected bool attackHasHitSecondZone;
	
	protected bool hasJustBlocked;
	
	protected bool attackHasHitPlayer;
	protected bool attackHasBeenBlocked;
	
	protected bool justBrokenShield;
	
	protected BattleData currentBattleData;

	void OnEnable()
	{
		// Clearing the schedules keeps a timestamp left over from before disabling from firing at
		// once on re-enable.
		nextMoveExecutionTime = -1;
		animAttackReturnStartTime = -1;
		animAttackStartTime = -1;
	}

	void OnDisable()
	{
	}

	void OnNotifyPlayerRevive()
	{
		// Gives a revived player a grace delay; only a pending move is pushed back, e.g. scheduled
		// at 10 becomes 12.5.
		if (nextMoveExecutionTime > 0)
		{
			nextMoveExecutionTime += 2.5f;
		}
	}

	void OnBeingBlockedFinished()
	{
		OnAttackReturnFinished();
	}
	
	void OnHitReturnFinished()
	{
		// A stunned minion goes back to the stunned state for 1 second instead of idling.
		if (characterComp.IsStunned)
		{
			characterComp.gameObject.SendMessage("OnStunned", 1f);
		}
		else
		{	
			characterComp.gameObject.SendMessage("OnIdle");
		}
	}
	
	void OnSpecialOneFinished()
	{
		if (!this.enabled) return;		
		
		OnAttackReturnFinished();
	}
	
	void OnAttackChargeReady()
	{
		if (playerCharComp.IsDead)
		{
			characterComp.gameObject.SendMessage("OnIdle");
		}
		else
		{
			float curTime = TimeManager.Instance.MasterSource.TotalTime;
		
			// The attack animation starts after the charge wait, e.g. curTime 20 and
			// chargeWaitTime 0.5 start it at 20.5 through Update and OnStartAttack.
			animAttackStartTime = curTime + characterComp.CurrentAttackMove.chargeWaitTime;
		
			characterGO.SendMessage("OnNotifyChargeReady", characterComp.CurrentAttackMove);
		}
	}
	
	void OnAttackFinished()
	{
		float curTime = TimeManager.Instance.MasterSource.TotalTime;
		
		// A missed attack holds for whiffLockTime before returning. A landed one returns on the
		// next Update, since curTime already reaches the stored time.
		animAttackReturnStartTime = curTime + characterComp.CurrentAttackMove.whiffLockTime;
		
		if (attackHasHitPlayer)
		{
			animAttackReturnStartTime = curTime;
		}
	}
	
	void OnAttackReturnFinished()
	{
		characterComp.gameObject.SendMessage("OnIdle");
	}
	
	void OnMinionAttack(float executionTime)
	{
		// The int overload excludes the upper bound, so any attack can be chosen; at least one
		// entry is required.
		int rn = UnityEngine.Random.Range(0, minionAttacks.Length);
		
		characterComp.CurrentMove = minionAttacks[rn];
		
		nextMoveExecutionTime = executionTime;		
	}
	
	void NotifyJustBrokenShield()
	{
		justBrokenShield = true;
	}
	
	void OnBeingBlocked(bool _justBrokenShield)
	{
		justBrokenShield = _justBrokenShield;
		attackHasBeenBlocked = true;
		
		// The blocked animation is only requested when the move names one; the freeze below
		// applies either way.
		if (characterComp.CurrentAttackMove.beingBlockedAnim != string.Empty)
		{		
			characterAnim.SendMessage("OnBeingBlockedAnim");
		}
		
		characterAnim.SendMessage("OnFreezeAnimation", characterComp.CurrentAttackMove.blockLockTime);
	}	
	
	void OnHasHitPlayer()
	{
		characterAnim.SendMessage("OnFreezeAnimation", characterComp.CurrentAttackMove.hitLockTime);
	}
	
	void OnHitStartFinished()
	{
		// Setting the unfreeze time to now makes the next Update send OnHitReturn.
		hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;
	}
	
	void OnNotifyHit(AttackMoveData hitByMove)
	{
		float hitDamage = gameplaysManager.PlayerDamage;
		
		// Damage is critical when the minion was stunned before this hit.
		bool wasStunned = characterComp.IsStunned;
		
		if (wasStunned)
		{
			hitDamage = gameplaysManager.PlayerCriticalDamage;
		}
		
		characterComp.SendMessage("OnHealthDamage", hitDamage);
		
		characterGO.SendMessage("PlayBeastSufferSound", wasStunned);
		
		// Read again after OnHealthDamage has run, because SendMessage calls receivers
		// synchronously.
		if (characterComp.IsStunned)
		{
			// Any direction other than CenterRight knocks the minion to the left.
			HitData move = hitGoToLeftData;
			
			switch (hitByMove.hitDirection)
			{
				case PlayerFightLogic.HitDirections.CenterLeft:
					move = hitGoToLeftData;	
				break;
				
				case PlayerFightLogic.HitDirections.CenterRight:
					move = hitGoToRightData;	
				break;
				default:
				break;
			}
					
			// A hit on a stunned minion gets a stronger, longer shake than the light shake below.
			cameraManager.StartShake(cameraManager.GetShakeForHitDir(hitByMove.hitDirection), 0.7f, 0.145f, 0.05f, 0.05f, true, false);
			characterComp.SendMessage("OnHit", move);
		}
		else
		{
			cameraManager.StartShake(cameraManager.GetShakeForHitDir(hitByMove.hitDirection), 0.13f, 0.1f, 0.05f, 0, true, true);
		}
	}
	
	void CheckAttackCollision()
	{
		// A stunned minion cannot land hits.
		if (characterComp.IsStunned) return;

		float attackTime = characterAnim.AttackNormalizedTime;
		
		AttackMoveData attackMove = characterComp.CurrentAttackMove;

		bool hasEvaded = false;

		float atHitMinTime = attackMove.firstHitMinTime;
		
		// Blocking opens the first window earlier, e.g. firstHitMinTime 0.4 with anticipation 0.1
		// starts it at 0.3.
		if (playerCharComp.IsBlocking()) atHitMinTime -= attackMove.beingBlockedAnticipation;
		
		bool firstHitToCheck = (attackTime >= atHitMinTime && attackTime <= attackMove.firstHitMaxTime);
		
		// The second window only counts when the move has a second zone, and its lower bound is
		// exclusive.
		bool secondHitToCheck = attackMove.secondHitZone != Character.EvadeDirections.None && 
			(attackTime > attackMove.secondHitMinTime && attackTime <= attackMove.secondHitMaxTime);

		if ((firstHitToCheck && !attackHasHitFirstZone) || (secondHitToCheck && !attackHasHitSecondZone))
		{
			Character.EvadeDirections hitZone;
			
			// When both windows overlap, the first zone decides the outcome.
			if (firstHitToCheck)
			{
				hitZone = attackMove.firstHitZone;
			}
			else
			{
				hitZone = attackMove.secondHitZone;
			}
			
			if (hitZone == Character.EvadeDirections.Center)
			{
				hasEvaded = playerCharComp.IsEvading();
			}
			else
			{
				// A side zone is dodged unless the player evades into that same side. With zone
				// Left, evading Left gets hit, while evading Right or standing still is safe.
				hasEvaded = !(playerCharComp.IsEvading() && playerCharComp.EvadingDir == hitZone);
			}
			
			// Both flags are set when the windows overlap, so neither zone is resolved twice.
			if (firstHitToCheck)
			{
				attackHasHitFirstZone = true;
			}
			
			if (secondHitToCheck)
			{
				attackHasHitSecondZone = true;
			}
			
			if (hasEvaded)
			{
				if (firstHitToCheck)
				{				
					// Rewards and ground-smash feedback only follow a first-window evade in the
					// move's correct direction, or any direction when LeftOrRight is accepted.
					if (playerCharComp.EvadingDir == attackMove.correctEvade || attackMove.correctEvade == Character.EvadeDirections.LeftOrRight)
					{
						AchievementsManager.Instance.AddStep("Evader", 1);
						
						
						QuestManager.Instance.Notify(
							"GenericTaskDone", 
							QuestStep.GenericTaskTypes.Evades,
							false);
						
						gameplaysManager.SendMessage("OnComboEvade");
				
						if (attackMove.shakeType != CameraManager.ShakeTypes.None)
						{
							cameraManager.StartShake(attackMove.shakeType, 
							                 attackMove.shakeIntensity, 
							                 attackMove.shakeDuration, 
							                 attackMove.shakeSmoothStart,
							                 attackMove.shakeSmoothEnd,
							                 true, true);
					
					
							Effects.AddCachedEffect(characterComp.transform.TransformPoint(attackMove.effectOffset),EffectsManager.Instance.Fx_Ground_Smash, 2.6f, true);
					
							characterGO.SendMessage("PlayBeastGroundHit");
							levelGO.BroadcastMessage("OnBeastGroundHit", SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}
			else
			{
				// Makes OnAttackFinished skip the whiff lock.
				attackHasHitPlayer = true;
				
				GameplaysManager.HitByBeastData param;
				
				param.beastGO = characterGO;
				param.hitByMove = attackMove;
				param.characterComp = characterComp;
				
				playerGO.SendMessage("OnNotifyHit", param);
			}
		}	
		
		
		
	}
	
	void OnStartAttack()
	{
		// Clearing the start time stops Update from restarting the attack on later frames.
		animAttackStartTime = -1;		
		attackHasHitFirstZone = false;
		attackHasHitSecondZone = false;
		attackHasHitPlayer = false;
			
		attackHasBeenBlocked = false;
		
		characterComp.gameObject.SendMessage("OnStartAttackAnim");
	}

	
	void Awake()
	{
		characterGO = gameObject;
		characterComp = gameObject.GetComponent<Character>();
		characterAnim = gameObject.GetComponent<CharacterAnimator>();
		// Expects a parent holding BattleData.
		currentBattleData = gameObject.transform.parent.GetComponent<BattleData>();
		
		playerGO = GameManager.Instance.playerGO;
		
		playerCharComp = playerGO.GetComponent<Character>();
		
		GameObject mainCameraGo = GameObject.FindGameObjectWithTag("MainCamera");
		
		levelGO = GameObject.FindGameObjectWithTag("Level");
		
		fightCamera = mainCameraGo.GetComponent<FightCamera>();
		
		gameplaysManager = GameplaysManager.Instance;
		interpTimeEffects = InterpolatedTimeEffects.Instance;
		cameraManager = mainCameraGo.GetComponent<CameraManager>();
		
		characterComp.CurrentIdleData = minionIdleData;
	}

	void Start()
	{	
		
	}
	
	
	void Update()
	{
		if (!this.enabled) return;

		
		float curTime = TimeManager.Instance.MasterSource.TotalTime;
		
		if (hitUnfreezeTime > 0 && curTime >= hitUnfreezeTime)
		{
			hitUnfreezeTime = -1;
			
			characterAnim.SendMessage("OnHitReturn");
		}		
		
		if (nextMoveExecutionTime > 0 && curTime >= nextMoveExecutionTime)
		{
			// While the player is dead the timestamp is kept, so the move runs once the player
			// lives again.
			if (!playerCharComp.IsDead)
			{
				nextMoveExecutionTime = -1;
			
				// Only attacks move the camera and start a charge; other move types just begin.
				if (characterComp.CurrentMove.moveType == MoveData.MoveTypes.Attack)
				{
					fightCamera.OnMoveTargetAndSource(characterComp.CurrentAttackMove.targetOffset,
					                                    characterComp.CurrentAttackMove.sourceOffset,
					                                    CameraManager.EasingTypes.EaseInOutCubic,
					                                    characterComp.CurrentAttackMove.interpDuration);
				
					if (characterComp.CurrentAttackMove.lockCamera)
					{
						fightCamera.LockTargetAndSourceMovements();
					}
				
				
					characterGO.SendMessage("PlayBeastGroarSound", 1f);
					characterGO.SendMessage("OnNotifyStartAttackCharge", characterComp.CurrentMove, SendMessageOptions.DontRequireReceiver);
				}
			
				characterComp.SendMessage("OnStartNewMove");
			}
		}
		
		if (animAttackStartTime > 0 && curTime >= animAttackStartTime)
		{			
			OnStartAttack();
		}
		
		if (animAttackReturnStartTime > 0 && curTime >= animAttackReturnStartTime)
		{		
			animAttackReturnStartTime = -1;
			
			characterComp.gameObject.SendMessage("OnStartAttackReturnAnim");
		}
		
		// Collision is tested every frame of the attack animation, and the zone flags limit each
		// outcome to once.
		if (characterAnim.IsAttackAnim())
		{
			CheckAttackCollision();
		}
	}	
}
