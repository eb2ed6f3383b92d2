/*
 * Drives the player character during a goblin kill quick-time event, reacting to messages from
 * other components. When enabled, it moves the player to the left or right spot chosen by
 * MinionFightDirector, schedules release of any attack or block in progress, and resets the QTE
 * flags. A swipe matching the battle's CurrentQteRequest calls OnKillQteSuccess, which starts the
 * matching attack; OnAttackFinished then makes the minion throw back its dagger. Update compares
 * the timestamps against TotalTime and sends the matching animation messages.
 */
using UnityEngine;

public class PlayerGoblinQteLogic : Logic {

	// Local components
	protected Character characterComp;
	protected CharacterScriptedMovement charScriptedMovement;
	protected CharacterAnimator characterAnim;
	protected GameplaysManager gameplaysManager;
	protected CameraManager cameraManager;
	protected KillQteCamera qteCamera;
	protected MinionFightDirector minionFightDirector;
	protected PlayerFightLogic playerFightLogic;
	
	protected BattleData currentBattleData;
	
	protected bool successQte;
	protected bool failedQte;
	protected bool qteStarted;
	
	public HitData hitData;
	
	public Transform leftPos;
	public Transform rightPos;
		
	public Transform fightCameraSource;	
	public Transform fightCameraTarget;	
	public float fightCameraSkew;
	
	/// <summary>
	/// Each timestamp below uses -1 to mean unscheduled; Update acts once TotalTime reaches a
	/// positive value.
	/// </summary>
	protected float hitUnfreezeTime = -1.0f;
	protected float attackUnFreezeTime = -1.0f;
	protected float stopBlockTime = -1.0f;
	protected float returnToCameraTime = -1.0f;
	protected float enabledTime = -1.0f;
	
	
	public MoveData playerBlockMoveData;
	public Transform playerPos;
	
	
	
	
	
	/// <summary>
	/// Stores the battle data whose CurrentQteRequest the swipe handler and OnKillQteSuccess
	/// compare against.
	/// </summary>
	void OnInitBattle(BattleData battleData) {
		currentBattleData = battleData;		
	}
	
	void OnQteStarted() {
		qteStarted = true;		
	}

	void OnQteFinished() {
		qteStarted = false;	
	}
		
	/// <summary>
	/// Swipes are ignored before OnQteStarted and after success or failure. A wrong direction does
	/// nothing, so the player may swipe again until OnKillQteFailed arrives.
	/// </summary>
	void OnSwipeRequest(PlayerInputs.SwipeDirections swipeDir) {
		
		if (!enabled) return;

		if (successQte || failedQte) return;		

		if (!qteStarted) return;

		// Swipes map to mirrored attack types: swiping Left gives rightToLeft, and ToUpLeft gives
		// rightToUp. Any unlisted direction keeps leftToRight.
		PlayerFightLogic.PlayerAttackTypes dir = PlayerFightLogic.PlayerAttackTypes.leftToRight;
		switch(swipeDir) {
			case PlayerInputs.SwipeDirections.Left:
				dir = PlayerFightLogic.PlayerAttackTypes.rightToLeft;
				break;
			case PlayerInputs.SwipeDirections.Right:
				dir = PlayerFightLogic.PlayerAttackTypes.leftToRight;
				break;
			case PlayerInputs.SwipeDirections.Down:
				dir = PlayerFightLogic.PlayerAttackTypes.UpDown;
				break;
			case PlayerInputs.SwipeDirections.Up:
				dir = PlayerFightLogic.PlayerAttackTypes.downUp;
				break;
			case PlayerInputs.SwipeDirections.ToUpLeft:
				dir = PlayerFightLogic.PlayerAttackTypes.rightToUp;
				break;
			case PlayerInputs.SwipeDirections.ToUpRight:
				dir = PlayerFightLogic.PlayerAttackTypes.leftToUp;
				break;
			case PlayerInputs.SwipeDirections.ToDownLeft:
				dir = PlayerFightLogic.PlayerAttackTypes.rightToDown;
				break;
			case PlayerInputs.SwipeDirections.ToDownRight:
				dir = PlayerFightLogic.PlayerAttackTypes.leftToDown;
				break;
		}		
		
		// The director is told first. OnKillQteSuccess then sets successQte, which closes the
		// window to further swipes.
		if (dir == currentBattleData.CurrentQteRequest) {
			
			minionFightDirector.SendMessage("OnPlayerCorrectQte");
			Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"), false);
			
			OnKillQteSuccess();
		}		
	}


	void OnEnable() {		
		
		// The player slides to the spot on the QTE minion's side over 0.2 seconds with Lerp
		// easing.
		if(minionFightDirector.IsLeftQteMinion) {
			charScriptedMovement.OnSetScriptedMovement(
				leftPos.position, leftPos.rotation,
				CameraManager.EasingTypes.Lerp, 0.2f,
				true, 0.0f, false, 0.0f, true
				);
		}
		else {	
			charScriptedMovement.OnSetScriptedMovement(
				rightPos.position, rightPos.rotation,
				CameraManager.EasingTypes.Lerp, 0.2f,
				true, 0.0f, false, 0.0f, true
				);	
		}
		
		// An attack already playing is released half a second later through Update's
		// attackUnFreezeTime check.
		if (characterAnim.IsAttackAnim()) {
			attackUnFreezeTime = TimeManager.Instance.MasterSource.TotalTime + 0.5f;	
		}
		else {
			attackUnFreezeTime = -1.0f;
		}
		
		// A block that is still being raised waits 0.39 s before OnStopBlocking runs, while one
		// already looping waits 0.2 s.
		if (characterComp.IsBlocking()) {
			if (characterComp.IsBlockingLoop()) {
				stopBlockTime = TimeManager.Instance.MasterSource.TotalTime + 0.2f;
			}
			else {
				stopBlockTime = TimeManager.Instance.MasterSource.TotalTime + 0.39f;
			}
		}
		
		if (characterComp.IsEvading()) {
			characterComp.SendMessage("OnStopEvading");
		}		
		
		// After the freeze is lifted, a starting hit reaction gets hitUnfreezeTime set to now, so
		// the next Update sends the return animation.
		characterAnim.SendMessage("ForceStopFreeze");
		if (characterAnim.IsHitStart()) {
			hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;	
		}
				
		// OnAttackFinished measures from this time and drops attack ends that arrive within 0.5 s
		// of enabling.
		enabledTime = TimeManager.Instance.MasterSource.TotalTime;
		
		successQte = false;
		failedQte = false;	
		qteStarted = false;
	}
	
	void OnDisable() {

	}

	void OnKillQteFailed() {		
		failedQte = true;
	}

	/// <summary>
	/// Turns the requested attack type into the player's matching attack move. The two diagonal up
	/// types use the down-to-right and down-to-left data. An unmatched value leaves CurrentMove
	/// unchanged before OnStartNewMove runs.
	/// </summary>
	void OnKillQteSuccess() {
		PlayerFightLogic.PlayerAttackTypes pType = currentBattleData.CurrentQteRequest;

		successQte = true;
		switch(pType) {
			case PlayerFightLogic.PlayerAttackTypes.leftToRight:
				characterComp.CurrentMove = playerFightLogic.attackLeftToRightData;
				break;
			case PlayerFightLogic.PlayerAttackTypes.rightToLeft:
				characterComp.CurrentMove = playerFightLogic.attackRightToLeftData;
				break;
			case PlayerFightLogic.PlayerAttackTypes.leftToUp:
				characterComp.CurrentMove = playerFightLogic.attackDownToRightData;
				break;
			case PlayerFightLogic.PlayerAttackTypes.rightToUp:
				characterComp.CurrentMove = playerFightLogic.attackDownToleftData ;
				break;
			case PlayerFightLogic.PlayerAttackTypes.UpDown:
				characterComp.CurrentMove = playerFightLogic.attackUpToDownData;
				break;
			case PlayerFightLogic.PlayerAttackTypes.downUp:
				characterComp.CurrentMove = playerFightLogic.attackDownToUpData;
				break;
			case PlayerFightLogic.PlayerAttackTypes.rightToDown:
				characterComp.CurrentMove = playerFightLogic.attackRightToDownData;
				break;
			case PlayerFightLogic.PlayerAttackTypes.leftToDown:
				characterComp.CurrentMove = playerFightLogic.attackLeftToDownData ;
				break;			
		}
		
		// Clearing this cancels the release scheduled in OnEnable, so Update won't send the
		// attack-return animation in the middle of the new strike.
		attackUnFreezeTime = -1.0f;
				
		characterGO.SendMessage("PlaySwordSwish", true);		
		GameAudioManager.Instance.PlaySoundDelayed("Player/hard_strike", 0.25f);
		
		characterComp.SendMessage("OnStartNewMove");
	}

	/// <summary>
	/// When the QTE strike finishes, the attack return is scheduled 0.15 s later. The minion is
	/// told to throw back its dagger, and sounds and a critical flash play.
	/// </summary>
	void OnAttackFinished() {
		if (!enabled) return;

		float totalTime = TimeManager.Instance.MasterSource.TotalTime;

		// Attack anim is initialized by normal attack (seems a bug)
		if (totalTime - enabledTime < 0.5f) return;
		
		attackUnFreezeTime = totalTime + 0.15f;

		minionFightDirector.QteMinion.SendMessage("OnThrowBackDagger");
		GameAudioManager.Instance.PlaySound("Nanook/Goblin/goblin_knife_bounce");
		GameAudioManager.Instance.PlaySound("Player/swish2");
		EffectsManager.Instance.OnCriticalFlash();				
	}

	void OnHitStartNotify() {
		if (!enabled) return;

		Effects.AddCachedEffect(characterComp.transform.position + Vector3.up * 1.0f, EffectsManager.Instance.FX_Hit01, 2.0f);
		UIIngamePage ingamePage = UIManager.Instance.ActivePage.GetComponent<UIIngamePage>();
		ingamePage.HitAnimation.SetActive(true);
		ingamePage.HitAnimation.GetComponent<Animation>().Rewind();
		ingamePage.HitAnimation.GetComponent<Animation>().Play();
	}

	void OnHitStartFinished() {
		if (!enabled) return;
		// Setting hitUnfreezeTime to now makes the next CheckHitUnFreeze call send the return
		// animation.
		hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;
	}

	void OnHitReturnFinished() {
		if (!enabled) return;

		characterComp.CurrentHitData = null;
		characterComp.gameObject.SendMessage("OnIdle");
	}

	void OnSpecialOneFinished() {
		if (!enabled) return;
		characterComp.gameObject.SendMessage("OnIdle");
	}

	/// <summary>
	/// Resetting stopBlockTime keeps Update from calling this again on every later frame.
	/// </summary>
	void OnStopBlocking() {
		
		if (!enabled) return;
		
		characterComp.SendMessage("OnStopBlockingChar");
		stopBlockTime = -1.0f;
	}
	
	/// <summary>
	/// Reaching the block loop ends the block at once, so the shield is never held during the QTE.
	/// </summary>
	void OnBlockLoopEntered() {
		OnStopBlocking();
	}

	void OnBlockRequest() {
		
		if (!enabled) return;
		
		characterComp.CurrentMove = playerBlockMoveData;
		characterComp.SendMessage("OnStartNewMove");
		characterGO.SendMessage("PlayRaiseShieldSound");
		
		GameAudioManager.Instance.PlaySoundDelayed("Player/ralenti", 0.55f);
	}

	void OnBlockReturnFinished() {
		
		if (!enabled) return;
		
		// Only a block move is cleared; any other move set meanwhile, such as a QTE strike, is
		// kept.
		if (characterComp.CurrentMove.moveType == MoveData.MoveTypes.Block) {
			characterComp.CurrentMove = null;
		}
		
		characterComp.gameObject.SendMessage("OnIdle");
	}

	void OnBlockHitStartFinished() {
		
		if (!enabled) return;
		characterAnim.SendMessage("OnBlockHitReturn");
	}

	void OnBlockHitReturnFinished() {
		
		if (!enabled) return;
		OnStopBlocking();
	}


	void Awake() {
		
		characterGO = GameManager.Instance.playerGO;
		playerFightLogic = characterGO.GetComponent<PlayerFightLogic>();
		characterComp = characterGO.GetComponent<Character>();
		characterAnim = characterGO.GetComponent<CharacterAnimator>();
		charScriptedMovement = characterGO.GetComponent<CharacterScriptedMovement>();
		gameplaysManager = GameplaysManager.Instance;
		minionFightDirector = gameObject.GetComponent<MinionFightDirector>();
		cameraManager = CameraManager.Instance;
		qteCamera = gameObject.GetComponent<KillQteCamera>();
	}

	/// <summary>
	/// Sends the hit or block-hit return once hitUnfreezeTime passes. While the character is dead,
	/// the timestamp stays set and is rechecked every frame. CurrentHitData must be non-null when
	/// it fires.
	/// </summary>
	protected void CheckHitUnFreeze () {
		float totalTime = TimeManager.Instance.MasterSource.TotalTime;
		
		if (hitUnfreezeTime > 0.0f && totalTime >= hitUnfreezeTime) {
			if (!characterComp.IsDead) {
				hitUnfreezeTime = -1.0f;
				if (characterComp.CurrentHitData.hitDirection == PlayerFightLogic.HitDirections.BlockHit) {
					characterAnim.SendMessage("OnBlockHitReturn");
				}
				else {
					characterAnim.SendMessage("OnHitReturn");	
				}				
			}
		}		
	}

	void Update() {
		if (!enabled) return;
		
		float totalTime = TimeManager.Instance.MasterSource.TotalTime;
		
		CheckHitUnFreeze();
		
		if (attackUnFreezeTime > 0.0f && totalTime >= attackUnFreezeTime) {
			characterAnim.SendMessage("OnStartAttackReturnAnim");
			attackUnFreezeTime = -1.0f;
		}
		
		if (stopBlockTime > 0.0f && totalTime >= stopBlockTime) {
			OnStopBlocking();
		}
		
		if (returnToCameraTime > 0.0f && totalTime >= returnToCameraTime) {
			returnToCameraTime = -1.0f;
		}
	}	
}
