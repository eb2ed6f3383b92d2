/*
 * Drives the player's side of a QTE fight against a beast. A swipe that matches the battle's
 * requested direction plays the matching sword attack, and a projectile hit is either blocked or
 * applied as damage. Messages from the animator, battle and input systems arrive through
 * SendMessage handlers, and most of them ignore calls while the component is disabled. Timed
 * transitions are stored as absolute master-clock times, with -1 meaning nothing pending: the
 * animation-finish handlers set them, and Update plays the return animations once those times
 * pass. OnInitBattle must run before any swipe or projectile hit, because both read the stored
 * BattleData.
 */
using UnityEngine;

public class NanookPlayerThrowLogic : Logic {

	protected Character characterComp;
	protected PlayerFightLogic playerFightLogic;
	protected CharacterAnimator characterAnim;
	protected GameplaysManager gameplaysManager;
	protected FightCamera fightCamera;
	protected CameraManager cameraManager;

	protected BattleData currentBattleData;

	public MoveData playerBlockMoveData;

	public HitData centerCenterHitData;
	public HitData blockHitData;
	public HitData heavyHitCenterData;

	/// <summary>
	/// These three flags gate OnSwipeRequest: a swipe counts only after OnQteStarted and before a
	/// success or failure has been recorded.
	/// </summary>
	protected bool successQte = false;
	protected bool failedQte = false;
	protected bool qteStarted = false;

	/// <summary>
	/// Master-clock time of OnInitBattle; OnAttackFinished ignores any attack that ends within 0.5
	/// s of it.
	/// </summary>
	protected float enabledTime;

	protected float attackUnFreezeTime = -1;

	protected float blockLoopStartTime = -1;

	/// <summary>
	/// Time after which CheckHitUnFreeze plays the hit-return animation; -1 while no hit is
	/// pending.
	/// </summary>
	protected float hitUnfreezeTime = -1;

	public GameObject playerCollider;

	void OnInitBattle(BattleData battleData) {
		currentBattleData = battleData;
		successQte = false;
		failedQte = false;
		qteStarted = false;
		enabledTime = TimeManager.Instance.MasterSource.TotalTime;
		attackUnFreezeTime = -1;
	}

	void OnQteStarted() {
		qteStarted = true;
		successQte = false;
		failedQte = false;
	}

	void OnSwipeRequest(PlayerInputs.SwipeDirections swipeDir) {
		if(!enabled || successQte || failedQte || !qteStarted) {
			return;
		}

		// Each swipe maps to the attack whose stroke runs the same way, so swiping Left gives
		// rightToLeft; a direction not listed keeps the leftToRight default.
		PlayerFightLogic.PlayerAttackTypes swipeType = PlayerFightLogic.PlayerAttackTypes.leftToRight;
		switch(swipeDir) {
		case PlayerInputs.SwipeDirections.Left: {
				swipeType = PlayerFightLogic.PlayerAttackTypes.rightToLeft;
			}
			break;
		case PlayerInputs.SwipeDirections.Right: {
				swipeType = PlayerFightLogic.PlayerAttackTypes.leftToRight;
			}
			break;
		case PlayerInputs.SwipeDirections.Down: {
				swipeType = PlayerFightLogic.PlayerAttackTypes.UpDown;
			}
			break;
		case PlayerInputs.SwipeDirections.Up: {
				swipeType = PlayerFightLogic.PlayerAttackTypes.downUp;
			}
			break;
		case PlayerInputs.SwipeDirections.ToUpLeft: {
				swipeType = PlayerFightLogic.PlayerAttackTypes.rightToUp;
			}
			break;
		case PlayerInputs.SwipeDirections.ToUpRight: {
				swipeType = PlayerFightLogic.PlayerAttackTypes.leftToUp;
			}
			break;
		case PlayerInputs.SwipeDirections.ToDownLeft: {
				swipeType = PlayerFightLogic.PlayerAttackTypes.rightToDown;
			}
			break;
		case PlayerInputs.SwipeDirections.ToDownRight: {
				swipeType = PlayerFightLogic.PlayerAttackTypes.leftToDown;
			}
			break;
		}

		// A swipe that does not match does nothing and leaves the QTE open for another try.
		if(swipeType == currentBattleData.CurrentQteRequest) {
			currentBattleData.mainBeastGO.SendMessage("OnPlayerCorrectQte");
			Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"), false);
			OnKillQteSuccess();
		}
	}

	/// <summary>
	/// Reads the requested direction from BattleData, sets successQte so later swipes are ignored,
	/// and starts the player move listed for that direction.
	/// </summary>
	void OnKillQteSuccess() {
		PlayerFightLogic.PlayerAttackTypes swipeType = currentBattleData.CurrentQteRequest;
		successQte = true;
		
		switch(swipeType) {
		case PlayerFightLogic.PlayerAttackTypes.leftToRight: {
				characterComp.CurrentMove = playerFightLogic.attackLeftToRightData;
			}
			break;
		case PlayerFightLogic.PlayerAttackTypes.rightToLeft: {
				characterComp.CurrentMove = playerFightLogic.attackRightToLeftData;
			}
			break;
		case PlayerFightLogic.PlayerAttackTypes.leftToUp: {
				characterComp.CurrentMove = playerFightLogic.attackDownToRightData;
			}
			break;
		case PlayerFightLogic.PlayerAttackTypes.rightToUp: {
				characterComp.CurrentMove = playerFightLogic.attackDownToleftData;
			}
			break;
		case PlayerFightLogic.PlayerAttackTypes.UpDown: {
				characterComp.CurrentMove = playerFightLogic.attackUpToDownData;
			}
			break;
		case PlayerFightLogic.PlayerAttackTypes.downUp: {
				characterComp.CurrentMove = playerFightLogic.attackDownToUpData;
			}
			break;
		case PlayerFightLogic.PlayerAttackTypes.rightToDown: {
				characterComp.CurrentMove = playerFightLogic.attackRightToDownData;
			}
			break;
		case PlayerFightLogic.PlayerAttackTypes.leftToDown: {
				characterComp.CurrentMove = playerFightLogic.attackLeftToDownData;
			}
			break;
		}
		// Clears any return still pending from an earlier attack, so Update cannot cut the new
		// swing short.
		attackUnFreezeTime = -1;
		characterGO.SendMessage("PlaySwordSwish", true);
		characterComp.SendMessage("OnStartNewMove");
	}

	void OnAttackFinished() {
		if(!enabled) {
			return;
		}

		float t = TimeManager.Instance.MasterSource.TotalTime;
		// An attack that ends within half a second of battle start is ignored; for example, one
		// ending at 10.3 s after an init at 10.0 s.
		if(t - enabledTime < 0.5f) {
			return;
		}

		// The hit freezes for 0.15 s: an attack finishing at 12.0 s has Update start the return
		// animation at 12.15 s.
		attackUnFreezeTime = t + 0.15f;

		cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.3f, 0.32f, 0, 0.1f, true, true);
		currentBattleData.mainBeastGO.SendMessage("OnCutTheIce");
		EffectsManager.Instance.OnCriticalFlash();
	}

	void OnBlockRequest() {
		if(!enabled) {
			return;
		}

		characterComp.CurrentMove = playerBlockMoveData;
		characterComp.SendMessage("OnStartNewMove");
	}

//block code
	void OnBlockRelease() {
		if(!enabled) {
			return;
		}

		fightCamera.OnResetPlayerTargetSource(CameraManager.EasingTypes.EaseOutCubic, 0.8f);
	}

	void OnBlockLoopEntered() {
		if(!enabled) {
			return;
		}

		blockLoopStartTime = TimeManager.Instance.MasterSource.TotalTime;
	}

	void OnBlockReturnFinished() {
		if(!enabled) {
			return;
		}

		// Only a block move is cleared here, so a different move started during the block return
		// is kept.
		if(characterComp.CurrentMove.moveType == MoveData.MoveTypes.Block) {
			characterComp.CurrentMove = null;
		}
		characterComp.gameObject.SendMessage("OnIdle");
	}

	void OnEnable() {
		// Enabling drops any hit or block timers left over from a previous activation.
		blockLoopStartTime = -1;
		hitUnfreezeTime = -1;

		// The player's collider is active only while this logic is enabled.
		playerCollider.SetActive(true);

		// A block still held when this logic is switched on or off is sent back to idle, so the
		// animator does not stay in the block pose.
		if(characterComp != null && characterComp.IsBlocking()) {
			characterAnim.SendMessage("OnIdle");
		}
	}

	void OnDisable() {
		if(characterComp != null && characterComp.IsBlocking()) {
			characterAnim.SendMessage("OnIdle");
		}

		playerCollider.SetActive(false);
	}

	void OnHitStartNotify() {
		if(!enabled) {
			return;
		}

		// Spawns the hit effect one unit above the character's position and restarts the on-screen
		// hit animation from its first frame.
		Effects.AddCachedEffect(characterComp.transform.position + Vector3.up * 1, EffectsManager.Instance.FX_Hit01, 2, true);

		UIIngamePage page = UIManager.Instance.ActivePage.GetComponent<UIIngamePage>();
		page.HitAnimation.SetActive(true);
		page.HitAnimation.GetComponent<Animation>().Rewind();
		page.HitAnimation.GetComponent<Animation>().Play();
	}

	void OnNotifyPlayerRevive() {
		if(!enabled) {
			return;
		}

		// Update skips the hit-freeze check while the character is dead, so a revive runs the
		// check at once.
		CheckHitUnFreeze();
	}

	void OnHitStartFinished() {
		if(!enabled) {
			return;
		}

		// The return fires on the next check; in a fake cutscene it waits one extra second.
		hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;
		if(gameplaysManager.IsFakeCutscene) {
			hitUnfreezeTime += 1;
		}
	}

	void OnBlockHitStartFinished() {
		if(!enabled) {
			return;
		}

		hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;
	}

	void OnBlockHitReturnFinished() {
		if(!enabled) {
			return;
		}

		// After a blocked hit the player goes back to holding the block instead of going to idle.
		characterAnim.SendMessage("OnStartBlockLoop");
	}

	void OnHitReturnFinished() {
		if(!enabled) {
			return;
		}

		characterComp.CurrentHitData = null;
		characterComp.gameObject.SendMessage("OnIdle");
	}

	void OnSpecialOneFinished() {
		if(!enabled) {
			return;
		}

		characterComp.gameObject.SendMessage("OnIdle");
	}

	void OnProjectileHit(bool isIceBall) {
		// A blocked projectile only plays the block hit and a lighter shake; no damage message is
		// sent.
		if(characterComp.IsBlocking()) {
			characterComp.SendMessage("OnHit", blockHitData);

			cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.3f, 0.36f, 0, 0.1f, true, true);
		}
		else {
			float damage = currentBattleData.BeastSoftDamage;
			if(isIceBall) {
				// An ice ball deals three times the soft damage, so 10 becomes 30.
				damage *= 3;
			}

			// In a fake cutscene no damage is taken: health is set to 70, the shield is refilled,
			// and the last gate is set to the base-camp teleport.
			if(gameplaysManager.IsFakeCutscene) {
				characterComp.OnForceHealthTo(70);
				characterComp.SendMessage("OnResetShieldEnergy", gameplaysManager.MaxPlayerShieldBasedOnRank());

				GameData.LastGateName = "TP_BaseCamp";
			}
			else{
				characterComp.SendMessage("OnHealthDamage", damage);
			}	

			cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.4f, 0.36f, 0, 0.1f, true, true);

			// Death is checked after the damage message, so a killing hit uses the heavy hit data.
			if(characterComp.IsDead) {
				characterComp.SendMessage("OnHit", heavyHitCenterData);
			}
			else {
				characterComp.SendMessage("OnHit", centerCenterHitData);
			}

			characterComp.SendMessage("PlayHitSuffer");
		}

		characterComp.SendMessage("OnProjectileHitSound");
	}

	// Use this for initialization
	void Awake () {
		// Every reference comes from the player object, not from this component's own GameObject.
		characterGO = GameManager.Instance.playerGO;
		playerFightLogic = characterGO.GetComponent<PlayerFightLogic>();
		characterComp = characterGO.GetComponent<Character>();
		characterAnim = characterGO.GetComponent<CharacterAnimator>();
		gameplaysManager = GameplaysManager.Instance;
		fightCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<FightCamera>();
		cameraManager = CameraManager.Instance;
	}

	void CheckHitUnFreeze() {
		float t = TimeManager.Instance.MasterSource.TotalTime;
		// The positive check skips the -1 sentinel, and resetting it first makes the return fire
		// only once per hit.
		if(hitUnfreezeTime > 0 && t >= hitUnfreezeTime) {
			hitUnfreezeTime = -1;
			// A blocked hit returns to the block stance; any other hit uses the normal hit return.
			if(characterComp.CurrentHitData.hitDirection == PlayerFightLogic.HitDirections.BlockHit) {
				characterAnim.SendMessage("OnBlockHitReturn");
			}
			else {
				characterAnim.SendMessage("OnHitReturn");
			}
		}
	}

	void Update () {
		if(!enabled)
			return;
		float t = TimeManager.Instance.MasterSource.TotalTime;

		if(!characterComp.IsDead) {
			CheckHitUnFreeze();
		}

		// Fires once the attack freeze set in OnAttackFinished expires, then resets the time to
		// -1.
		if(attackUnFreezeTime > 0 && t >= attackUnFreezeTime) {
			characterAnim.SendMessage("OnStartAttackReturnAnim");
			attackUnFreezeTime = -1;
		}
	}
}
