/*
 * Runs the player's side of a two-stage kill quick-time event. While enabled, it turns swipes into
 * attack types and checks them against the battle's requested attack. It drives moves, camera,
 * effects and timing mostly through SendMessage. A first correct swipe plays a duck and schedules
 * a second random request; a second correct swipe plays the attack and schedules the kill and the
 * camera return. Update fires each pending timer once its clock passes it, with -1 meaning unset.
 * OnInitBattle must have run before swipes or either stage, since they all read currentBattleData.
 */
using UnityEngine;

public class PlayerEternalQteLogic : Logic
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
		/// successQte is set by the second correct swipe and failedQte by OnKillQteFailed; either
		/// one makes OnSwipeRequest drop every swipe until OnEnable clears both.
		/// </summary>
		protected bool successQte;
		protected bool failedQte;
		/// <summary>
		/// Toggled by OnQteStarted and OnQteFinished; swipes only count while it is true.
		/// </summary>
		protected bool qteStarted;

		// Fighting
		public HitData hitData;
		/// <summary>
		/// One set of moves per side, chosen by minionFightDirector.IsLeftQteMinion: the duck
		/// follows the first correct swipe, the attack follows the second, and the return is played
		/// when part two fails.
		/// </summary>
		public MoveData playerLeftDuckData;
		public MoveData playerLeftAttackData;
		public MoveData playerLeftReturnData;

		public MoveData playerRightDuckData;
		public MoveData playerRightAttackData; 
		public MoveData playerRightReturnData;

		public Transform leftPos;
		public Transform rightPos;
		/// <summary>
		/// Handed to qteCamera when the view goes back to gameplay, both on part-two failure and
		/// after a successful kill.
		/// </summary>
		public Transform fightCameraSource;
		public Transform fightCameraTarget;
		public float fightCameraSkew;

		/// <summary>
		/// Pending timers, where a value above zero is a due time. hitUnfreeze, attackUnFreeze and
		/// stopBlock use the master clock; beastKill, returnToCamera and secondPartStart use the
		/// interpolated clock, and Update compares each against the clock it was set from.
		/// </summary>
		protected float hitUnfreezeTime = -1f;
		protected float attackUnFreezeTime = -1f;
		protected float stopBlockTime = -1f;
		protected float returnToCameraTime = -1f;
		protected float enabledTime = -1f;
		protected float beastKillTime = -1f;
		/// <summary>
		/// True until the first correct swipe; it decides which success handler the next correct
		/// swipe runs.
		/// </summary>
		protected bool firstQtePart = true;
		protected float secondPartStartTime = -1f;
	
		void OnInitBattle(BattleData battleData)
		{
			currentBattleData = battleData;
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
		/// Maps the swipe to an attack type and advances the event on a match; a wrong swipe does
		/// nothing here. Example: ToUpLeft becomes rightToUp, and if CurrentQteRequest is rightToUp
		/// while firstQtePart is true, the director gets OnPlayerCorrectQte and part one runs.
		/// </summary>
		void OnSwipeRequest(PlayerInputs.SwipeDirections swipeDir)
		{
			if(!enabled || successQte || failedQte || (!qteStarted)){return;}

			// Swipes are dropped between part one and the second request, so the part-one request
			// cannot be matched again before OnStartSecondQte replaces it.
			if(secondPartStartTime > 0){return;}

			// Any swipe value not listed below keeps this default.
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
					Manager<UIRoot>.Get().HideSwipeArrow();

					if(firstQtePart)
					{
							minionFightDirector.SendMessage("OnPlayerCorrectQte");
							OnKillQteSuccessPartOne();
					}
					else
					{
							minionFightDirector.SendMessage("OnPlayerCorrectQteTwo");
							OnKillQteSuccessPartTwo();
							Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"), false);
					}
			}
		}
	
		/// <summary>
		/// Restarts at part one and slides the player to the side's slot, over 0.5 s on the left
		/// and 0.2 s on the right. It also schedules exits from the player's current state on the
		/// master clock: an attack returns after 0.5 s, a block loop stops after 0.2 s, and other
		/// block states stop after 0.35 s.
		/// </summary>
		void OnEnable()
		{
			Debug.Log("enable eternal qte logic");
			firstQtePart = true;
			secondPartStartTime = -1f;

			// Position character
			if(minionFightDirector.IsLeftQteMinion)
			{
					charScriptedMovement.OnSetScriptedMovement(leftPos.position, leftPos.rotation,
					                                           CameraManager.EasingTypes.Lerp, 0.5f, true, 0f, false, 0f, true);
			}
			else
			{
					charScriptedMovement.OnSetScriptedMovement(rightPos.position, rightPos.rotation,
					                                           CameraManager.EasingTypes.Lerp, 0.2f, true, 0f, false, 0f, true);
			}
		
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

			// Setting the due time to now makes the next Update's CheckHitUnFreeze send the return
			// animation at once.
			if(characterAnim.IsHitStart())
			{
					hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;
			}

			enabledTime = TimeManager.Instance.MasterSource.TotalTime;
			successQte = false;
			failedQte = false;
			qteStarted = false;
			beastKillTime = -1f;
		}

		/// <summary>
		/// Stage-one failure: deals the battle's normal beast damage, shakes the camera and plays
		/// the hit; failedQte then blocks further swipes.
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
		/// Stage-two failure: plays the side's return move, slides the player back to
		/// firstPlayerPos over 0.3 s and eases the camera back over 0.5 s. It leaves failedQte
		/// unchanged.
		/// </summary>
		void OnKillQteFailedPartTwo()
		{
			Debug.Log("kill failed two");

			// Play return anim
			if(minionFightDirector.IsLeftQteMinion)
			{
					characterComp.CurrentMove = playerLeftReturnData;
			}
			else
			{
					characterComp.CurrentMove = playerRightReturnData;
			}
			characterComp.SendMessage("OnStartNewMove");

			// Move character
			charScriptedMovement.OnSetScriptedMovement
			(currentBattleData.firstPlayerPos.transform.position,
					 currentBattleData.firstPlayerPos.transform.rotation,
					 CameraManager.EasingTypes.Lerp,
					 0.3f, true, 0f, false, 0f, true);

			// Move camera
			qteCamera.OnSetToGameplayCamera(fightCameraSource, fightCameraTarget,
			                                CameraManager.EasingTypes.EaseOutQuad, 0.5f, fightCameraSkew);
		}
	
		/// <summary>
		/// Plays the duck and queues three effects on the interpolated time source; both sides
		/// queue the same three. It also sets the second request to start 0.5 s later on that same
		/// clock. Clearing firstQtePart sends the next correct swipe to part two.
		/// </summary>
		void OnKillQteSuccessPartOne()
		{
			float currentTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
			float slowTime = 0.95f;
			secondPartStartTime = currentTime + 0.5f;

			firstQtePart = false;
			
			// Start player anim
			if(minionFightDirector.IsLeftQteMinion)
			{
					characterComp.CurrentMove = playerLeftDuckData;
					
					interpTimeEffects.AddInterpEffect(0.05f, 0.075f, slowTime);
					interpTimeEffects.AddInterpEffect(0.3f, slowTime, slowTime);
					interpTimeEffects.AddInterpEffect(0.1f, slowTime, 0.06f);
			}
			else
			{
					characterComp.CurrentMove = playerRightDuckData;

					interpTimeEffects.AddInterpEffect(0.05f, 0.075f, slowTime);
					interpTimeEffects.AddInterpEffect(0.3f, slowTime, slowTime);
					interpTimeEffects.AddInterpEffect(0.1f, slowTime, 0.06f);
			}
			characterComp.SendMessage("OnStartNewMove");
		}
	
		/// <summary>
		/// Resets the master time multiplier to 1, plays the attack, and schedules the kill and
		/// camera return on the interpolated clock. Example: at interp time 10, a left minion gets
		/// the kill at 10.28 and the return at 10.79; a right minion gets 10.35 and 10.84.
		/// </summary>
		void OnKillQteSuccessPartTwo()
		{
			successQte = true;
			
			float currentTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
			TimeManager.Instance.MasterSource.TimeMultiplier = 1f;

			// Start player anim
			if(minionFightDirector.IsLeftQteMinion)
			{
					characterComp.CurrentMove = playerLeftAttackData;

					beastKillTime = currentTime + 0.28f;
					returnToCameraTime = currentTime + 0.50f + 0.29f;
			}
			else
			{
					characterComp.CurrentMove = playerRightAttackData;

					beastKillTime = currentTime + 0.35f;
					returnToCameraTime = currentTime + 0.50f + 0.34f;
			}
			// Cleared so a return still pending from OnEnable cannot fire during the strike.
			attackUnFreezeTime = -1f;
			characterGO.SendMessage("PlaySwordSwish", true);
			GameAudioManager.Instance.PlaySoundDelayed("Player/hard_strike", 0.3f);
			GameAudioManager.Instance.PlaySoundDelayed("hit_shield", 0.3f);
			characterComp.SendMessage("OnStartNewMove");
		}

		/// <summary>
		/// Drops any call within 0.5 s of OnEnable. Otherwise it schedules the attack return 0.15 s
		/// later and tells this object the beast was killed.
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
		/// block-hit return also route here.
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
		/// Only a Block move is cleared; any other current move is kept while the player idles.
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
		/// Once hitUnfreezeTime is due and the player is alive, sends the block-hit or normal hit
		/// return based on the current hit's direction. CurrentHitData must be set whenever this
		/// timer is armed.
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

		/// <summary>
		/// Picks the second request at random from three types: rightToDown, rightToLeft or
		/// rightToUp for a right minion, and leftToDown, leftToRight or leftToUp for a left one.
		/// Random.Range with ints excludes the upper bound, so rand is 0, 1 or 2 and a case always
		/// matches.
		/// </summary>
		void OnStartSecondQte()
		{
			int rand = UnityEngine.Random.Range(0, 3);
			
			// Get player swipe direction
			if(!minionFightDirector.IsLeftQteMinion)
			{
					switch(rand)
					{
							case 0:
									currentBattleData.CurrentQteRequest = PlayerFightLogic.PlayerAttackTypes.rightToDown;
									break;
									
							case 1:
									currentBattleData.CurrentQteRequest = PlayerFightLogic.PlayerAttackTypes.rightToLeft;
									break;
									
							case 2:
									currentBattleData.CurrentQteRequest = PlayerFightLogic.PlayerAttackTypes.rightToUp;
									break;
					}
			}
			else
			{
					switch(rand)
					{
							case 0:
									currentBattleData.CurrentQteRequest = PlayerFightLogic.PlayerAttackTypes.leftToDown;
									break;
									
							case 1:
									currentBattleData.CurrentQteRequest = PlayerFightLogic.PlayerAttackTypes.leftToRight;
									break;
									
							case 2:
									currentBattleData.CurrentQteRequest = PlayerFightLogic.PlayerAttackTypes.leftToUp;
									break;
					}
			}
			
			Debug.Log("show arrows second");
			Manager<UIRoot>.Get().ShowSwipeArrow(currentBattleData.CurrentQteRequest);
		}
			
		// Update is called once per frame
		void Update () 
		{
				// Both clocks are read once per frame, and each due timer is reset to -1 so it
				// fires only once.
				if(!enabled){	return;	}

				float currentTime = TimeManager.Instance.MasterSource.TotalTime;
				float interpTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		
				// Hit anim
				CheckHitUnFreeze();

				// Start second part
				if(secondPartStartTime > 0 && interpTime >= secondPartStartTime)
				{
						OnStartSecondQte();
						// Clearing this reopens OnSwipeRequest for the new request.
						secondPartStartTime = -1f;
				}

				// Hurt beast
				if(beastKillTime > 0f && interpTime >= beastKillTime)
				{
						// Spawns the hit effect 1.25 units up and one unit in front of the player,
						// together with the flash and shake.
						beastKillTime = -1f;
						gameObject.SendMessage("OnKillQteBeast");
						EffectsManager.Instance.OnCriticalFlash();
						Effects.AddCachedEffect(characterComp.transform.position + (Vector3.up * 1.25f)
						                          + characterComp.transform.forward, EffectsManager.Instance.FX_Hit01, 2f, true);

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
				if(returnToCameraTime > 0f && interpTime >= returnToCameraTime)
				{
						Debug.Log("return to camera");
						// The camera returns in 0.3 s on the right and 0.4 s on the left; the
						// player slides back to firstPlayerPos over 0.3 s.
						float lerpDuration = 0.4f;
						if(!minionFightDirector.IsLeftQteMinion)
						{
								lerpDuration = 0.3f;
						}
						qteCamera.OnSetToGameplayCamera(fightCameraSource, fightCameraTarget,
						                                CameraManager.EasingTypes.SmoothDamp, lerpDuration, fightCameraSkew);

						charScriptedMovement.OnSetScriptedMovement
						(currentBattleData.firstPlayerPos.transform.position,
								 currentBattleData.firstPlayerPos.transform.rotation,
								 CameraManager.EasingTypes.Lerp,
								 0.3f, true, 0f, false, 0f, true);
						
						returnToCameraTime = -1f;
				}
		}
}
