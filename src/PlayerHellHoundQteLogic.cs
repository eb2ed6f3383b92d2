/*
 * Runs the player's side of a single-stage kill quick-time event. A swipe is turned into an attack
 * type, and when it matches the battle's requested attack, it starts the strike. The strike queues
 * effects on the interpolated time source and schedules the beast kill. Swipes only count when the
 * minion is on the right; for a left minion OnSwipeRequest returns at once. OnEnable resets state,
 * ends pending attack, block, evade and hit-freeze states and moves the player into place. Update
 * then fires each pending timer once, with -1 meaning unset.
 */
using UnityEngine;

public class PlayerHellHoundQteLogic : Logic 
{
		// References
		protected Character characterComp;
		protected CharacterScriptedMovement charScriptedMovement;
		protected CharacterAnimator characterAnim;
		protected GameplaysManager gameplaysManager;
		protected CameraManager cameraManager;
		protected KillQteCamera qteCamera;
		protected MinionFightDirector minionFightDirector;
		protected PlayerFightLogic playerFightLogic;
		protected InterpolatedTimeEffects interpTimeEffects;
		protected BattleData currentBattleData;
		/// <summary>
		/// Either success or failure makes OnSwipeRequest drop swipes until OnEnable clears both.
		/// </summary>
		protected bool successQte;
		protected bool failedQte;
		protected bool qteStarted;

		// Fighting
		public HitData hitData;
		public MoveData playerLeftAttackData;
		public MoveData playerRightAttackData; 
		public Transform leftPos;
		public Transform rightPos;
		public Transform fightCameraSource;
		public Transform fightCameraTarget;
		public float fightCameraSkew;

		/// <summary>
		/// Pending due times, where -1 means none. Only beastKillTime is on the interpolated clock;
		/// the rest use the master clock.
		/// </summary>
		protected float hitUnfreezeTime = -1f;
		protected float attackUnFreezeTime = -1f;
		protected float stopBlockTime = -1f;
		protected float returnToCameraTime = -1f;
		protected float enabledTime = -1f;
		protected float beastKillTime = -1f;
	
		void OnInitBattle(BattleData battleData)
		{
			currentBattleData = battleData;
		}

		/// <summary>
		/// Sets and starts the side's attack move; OnKillQteSuccess does not change the move
		/// itself.
		/// </summary>
		void OnStartPlayerAnim()
		{
				// Start player anim
				if(minionFightDirector.IsLeftQteMinion)
				{
						characterComp.CurrentMove = playerLeftAttackData;
				}
				else
				{
						characterComp.CurrentMove = playerRightAttackData;
				}
				characterComp.SendMessage("OnStartNewMove");
		}

		void OnQteStarted()
		{
			qteStarted = true;
		}
	
		void OnQteFinished()
		{
			qteStarted = false;
		}
	
		/// <summary>
		/// Uses the same swipe-to-attack mapping as the eternal QTE but has no second stage. A
		/// match notifies the director, shows the success flyer and runs OnKillQteSuccess.
		/// </summary>
		void OnSwipeRequest(PlayerInputs.SwipeDirections swipeDir)
		{
				// Checked even before enabled, so a left minion turns every swipe into a no-op.
				if(minionFightDirector.IsLeftQteMinion){	return;	}

				if(!enabled || successQte || failedQte || (!qteStarted)){return;}

				PlayerFightLogic.PlayerAttackTypes playerSwipeDir = PlayerFightLogic.PlayerAttackTypes.leftToRight;
				
				switch(swipeDir)
				{
						case PlayerInputs.SwipeDirections.Left:
								playerSwipeDir = PlayerFightLogic.PlayerAttackTypes.rightToLeft;
								break;
						
						case PlayerInputs.SwipeDirections.Right:
								playerSwipeDir = PlayerFightLogic.PlayerAttackTypes.leftToRight;
								break;
								
						case PlayerInputs.SwipeDirections.Down:
								playerSwipeDir = PlayerFightLogic.PlayerAttackTypes.UpDown;
								break;
								
						case PlayerInputs.SwipeDirections.Up:
								playerSwipeDir = PlayerFightLogic.PlayerAttackTypes.downUp;
								break;
								
						case PlayerInputs.SwipeDirections.ToUpLeft:
								playerSwipeDir = PlayerFightLogic.PlayerAttackTypes.rightToUp;
								break;
								
						case PlayerInputs.SwipeDirections.ToUpRight:
								playerSwipeDir = PlayerFightLogic.PlayerAttackTypes.leftToUp;
								break;
								
						case PlayerInputs.SwipeDirections.ToDownLeft:
								playerSwipeDir = PlayerFightLogic.PlayerAttackTypes.rightToDown;
								break;
								
						case PlayerInputs.SwipeDirections.ToDownRight:
								playerSwipeDir = PlayerFightLogic.PlayerAttackTypes.leftToDown;
								break;
				}
				
				if(playerSwipeDir == currentBattleData.CurrentQteRequest)
				{
						minionFightDirector.SendMessage("OnPlayerCorrectQte");

						// Show Text
						Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"), false);
						
						OnKillQteSuccess();
				}
		}
	
		/// <summary>
		/// Schedules exits from the player's current state on the master clock: an attack returns
		/// after 0.5 s, a block loop stops after 0.2 s, and other block states stop after 0.35 s.
		/// After resetting state, it slides the player to the side's slot over 0.2 s on either
		/// side.
		/// </summary>
		void OnEnable()
		{
			// Check if attack
			if(characterAnim.IsAttackAnim())
			{
					attackUnFreezeTime = TimeManager.Instance.MasterSource.TotalTime + 0.5f;
			}
			else
			{
					attackUnFreezeTime = -1f;
			}
		
			// Check if blocking
			if(characterComp.IsBlocking())
			{
					if(characterComp.IsBlockingLoop())
					{
							stopBlockTime = TimeManager.Instance.MasterSource.TotalTime + 0.2f;
					}
					else
					{
							stopBlockTime = TimeManager.Instance.MasterSource.TotalTime + 0.35f;
					}
			}

			// Check if evading
			if(characterComp.IsEvading())
			{
					characterComp.SendMessage("OnStopEvading");
			}
		
			// Check if hit frozen
			characterAnim.SendMessage("ForceStopFreeze");

			if(characterAnim.IsHitStart())
			{
					// Setting the due time to now lets the next Update send the hit return
					// straight away.
					hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;
			}

			enabledTime = TimeManager.Instance.MasterSource.TotalTime;
			successQte = false;
			failedQte = false;
			qteStarted = false;
			beastKillTime = -1f;

			// Position character
			if(minionFightDirector.IsLeftQteMinion)
			{
					charScriptedMovement.OnSetScriptedMovement(leftPos.position, leftPos.rotation,
					                                           CameraManager.EasingTypes.Lerp, 0.2f, true, 0f, false, 0f, true);
			}
			else
			{
					charScriptedMovement.OnSetScriptedMovement(rightPos.position, rightPos.rotation,
					                                           CameraManager.EasingTypes.Lerp, 0.2f, true, 0f, false, 0f, true);
			}
		}

		/// <summary>
		/// Deals the battle's normal beast damage, shakes the camera and plays the hit; failedQte
		/// then blocks later swipes.
		/// </summary>
		void OnKillQteFailed()
		{
			// Cause damage
			float damage = currentBattleData.BeastNormalDamage;
			characterComp.SendMessage("OnHealthDamage", damage);
			cameraManager.StartShake(CameraManager.ShakeTypes.Random,
			                         0.2f, 0.36f, 0f, 0.1f, true, true);
		
			// Play hit anim
			characterComp.SendMessage("OnHit", hitData);
			characterComp.SendMessage("PlayHitSuffer");
			failedQte = true;
		}
	
		/// <summary>
		/// Resets the master time multiplier and schedules the kill 0.4 s later on the interpolated
		/// clock; for example, interp time 5 gives 5.4. Both sides queue the same four effects,
		/// whose last two arguments run 1,1 then 1,0.1 then 0.1,0.1 then 0.1,1.
		/// </summary>
		void OnKillQteSuccess()
		{
			successQte = true;

			float currentTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
			TimeManager.Instance.MasterSource.TimeMultiplier = 1f;
		
			if(minionFightDirector.IsLeftQteMinion)
			{
					beastKillTime = currentTime + 0.4f;
					
					interpTimeEffects.AddInterpEffect(0.36f, 1f, 1f);
					interpTimeEffects.AddInterpEffect(0.1f, 1f, 0.1f);
					
					interpTimeEffects.AddInterpEffect(0.3f, 0.1f, 0.1f);
					interpTimeEffects.AddInterpEffect(0.1f, 0.1f, 1f);
			}
			else
			{
					beastKillTime = currentTime + 0.4f;
					
					interpTimeEffects.AddInterpEffect(0.36f, 1f, 1f);
					interpTimeEffects.AddInterpEffect(0.1f, 1f, 0.1f);
					
					interpTimeEffects.AddInterpEffect(0.3f, 0.1f, 0.1f);
					interpTimeEffects.AddInterpEffect(0.1f, 0.1f, 1f);
			}
			// Cleared so a return still pending from OnEnable cannot fire during the strike.
			attackUnFreezeTime = -1f;
			characterGO.SendMessage("PlaySwordSwish", true);
			GameAudioManager.Instance.PlaySoundDelayed("Player/sword_strikes0", 1f, 0.25f);
			GameAudioManager.Instance.PlaySoundDelayed("Player/hard_strike", 0.3f);
		}

		/// <summary>
		/// Drops any call within 0.5 s of OnEnable. Otherwise it schedules the attack return 0.15 s
		/// later, sends the kill notice, and sets returnToCameraTime 0.5 s later on the master
		/// clock.
		/// </summary>
		void OnAttackFinished()
		{
			if(!enabled){	return;	}
		
			float currentTime = TimeManager.Instance.MasterSource.TotalTime;

			if(currentTime - enabledTime < 0.5f)
			{
					return;
			}
			
			attackUnFreezeTime = currentTime + 0.15f;

			// Anim over, send message
			gameObject.SendMessage("OnKillQteBeast");
			EffectsManager.Instance.OnCriticalFlash();
			returnToCameraTime = currentTime + 0.50f;
		}

		void OnHitStartNotify()
		{
			if(!enabled){	return;	}

			Effects.AddCachedEffect(characterComp.transform.position + (Vector3.up * 1f),
			                        EffectsManager.Instance.FX_Hit01, 2f, true);
			
			var uiPage = UIManager.Instance.ActivePage.GetComponent<UIIngamePage>();
			uiPage.HitAnimation.SetActive(true);
			uiPage.HitAnimation.GetComponent<Animation>().Rewind();
			uiPage.HitAnimation.GetComponent<Animation>().Play();
		}
	
		void OnHitStartFinished()
		{
			if(!enabled){	return;	}
		
			hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;
		}
	
		void OnHitReturnFinished()
		{
			if(!enabled){	return;	}
			
			characterComp.CurrentHitData = null;
			
			// Return to idle
			characterComp.gameObject.SendMessage("OnIdle");
		}
	
		void OnSpecialOneFinished()
		{
			if(!enabled){	return;	}
			
			// Return to idle
			characterComp.gameObject.SendMessage("OnIdle");
		}
	
		/// <summary>
		/// Clearing stopBlockTime keeps Update from calling this again; block-loop entry and
		/// block-hit return route here too.
		/// </summary>
		void OnStopBlocking()
		{
			if(!enabled){	return;	}
		
			characterComp.SendMessage("OnStopBlockingChar");
			stopBlockTime = -1f;
		}
	
		void OnBlockLoopEntered()
		{
			OnStopBlocking();
		}
	
		/// <summary>
		/// Only a Block move is cleared; any other current move stays while the player idles.
		/// </summary>
		void OnBlockReturnFinished()
		{
			if(!enabled){	return;	}

			if(characterComp.CurrentMove.moveType == MoveData.MoveTypes.Block)
			{
					characterComp.CurrentMove = null;
			}
			characterComp.gameObject.SendMessage("OnIdle");
		}
	
		void OnBlockHitStartFinished()
		{
			if(!enabled){	return;	}
		
			characterAnim.SendMessage("OnBlockHitReturn");
		}
	
		void OnBlockHitReturnFinished()
		{
			if(!enabled){	return;	}
		
			OnStopBlocking();
		}

		void Awake()
		{
				characterGO = GameManager.Instance.playerGO;
				playerFightLogic = characterGO.GetComponent<PlayerFightLogic>();
				characterComp = characterGO.GetComponent<Character>();
				characterAnim = characterGO.GetComponent<CharacterAnimator>();
				charScriptedMovement = characterGO.GetComponent<CharacterScriptedMovement>();
				
				gameplaysManager = GameplaysManager.Instance;
				
				// Innate components
				minionFightDirector = gameObject.GetComponent<MinionFightDirector>();
				cameraManager = CameraManager.Instance;
				qteCamera = gameObject.GetComponent<KillQteCamera>();

				interpTimeEffects = InterpolatedTimeEffects.Instance;
		}

		// Use this for initialization
		void Start () 
		{
		}
	
		/// <summary>
		/// Once the timer is due and the player is alive, sends the block-hit or normal hit return
		/// based on the current hit's direction; CurrentHitData must be set whenever the timer is
		/// armed.
		/// </summary>
		void CheckHitUnFreeze()
		{
			float currentTime = TimeManager.Instance.MasterSource.TotalTime;
	
			if(hitUnfreezeTime > 0f && currentTime >= hitUnfreezeTime
			   && !characterComp.IsDead)
			{
					hitUnfreezeTime = -1f;
					
					if(characterComp.CurrentHitData.hitDirection ==
					   PlayerFightLogic.HitDirections.BlockHit)
					{
							characterAnim.SendMessage("OnBlockHitReturn");
					}
					else
					{
							characterAnim.SendMessage("OnHitReturn");
					}
			}
		}

		// Update is called once per frame
		void Update () 
		{
				// Each due timer is reset to -1 so it fires only once.
				if(!enabled){	return;	}

				float currentTime = TimeManager.Instance.MasterSource.TotalTime;
				float interpTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		
				// Hit anim
				CheckHitUnFreeze();

				// Hurt beast
				if(beastKillTime > 0f && interpTime >= beastKillTime)
				{
						beastKillTime = -1f;
						gameObject.SendMessage("OnKillQteBeast");
						EffectsManager.Instance.OnCriticalFlash();
						// The hit effect sits 1.3 units up, one unit forward and half a unit
						// toward the player's left.
						Effects.AddCachedEffect(characterComp.transform.position + (Vector3.up * 1.3f)
						                        + characterComp.transform.forward + characterComp.transform.right*-0.5f,
						                        EffectsManager.Instance.FX_Hit01, 2f, true);

						cameraManager.StartShake(CameraManager.ShakeTypes.Random,
						                         0.2f, 0.3f, 0f, 0.1f, true, true);
				}
		
				// Attack anim
				if(attackUnFreezeTime > 0f && currentTime >= attackUnFreezeTime)
				{
						characterAnim.SendMessage("OnStartAttackReturnAnim");
						attackUnFreezeTime = -1f;
				}
		
				// Block loop
				if(stopBlockTime > 0f && currentTime >= stopBlockTime)
				{
						OnStopBlocking();
				}

				// Return to camera
				if(returnToCameraTime > 0f && currentTime >= returnToCameraTime)
				{
						// The return timer is cleared here once the master clock passes it.
						returnToCameraTime = -1f;
				}
		}
}
