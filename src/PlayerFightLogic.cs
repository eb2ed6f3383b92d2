/*
 * Drives the player side of a fight from input messages, animation events and a per-frame Update.
 * Input handlers mostly record request timestamps and flags, with -1 meaning nothing is pending.
 * Update then runs CheckHitUnFreeze, HandleBlocking, HandleEvading and HandleAttacks in that
 * order; a block that starts in a frame skips evade and attack handling, and an evade that starts
 * skips attacks. Animation callbacks end blocks, evades, hits and swings, and OnNotifyHit resolves
 * each incoming beast hit into evade failure, block, shield break or open hit. Awake caches
 * components, and OnInitBattle must arrive before evades and attacks, because they use the beast
 * set there.
 */
using System;
using System.Linq;
using UnityEngine;

public class PlayerFightLogic : Logic
{
    // Inspector Data --------------------------------
    public enum HitDirections
    {
        /// <summary>
        /// CheckHitUnFreeze reads BlockHit on the current hit data to choose the block-hit return
        /// animation instead of the normal hit return.
        /// </summary>
        CenterCenter = 0,
        CenterLeft, 
        CenterRight,
        LeftLeft,
        RightRight,
        HeavyCenter,
        HeavyLeft,
        HeavyRight,
        BlockHit
    }

    /// <summary>
    /// In OnNotifyHit, Heavy selects BeastHeavyDamage, a stronger zoom punch of 0.6 and, on an open
    /// hit, the heavy hit data and a fall.
    /// </summary>
    public enum HitTypes
    {
        Normal = 0,
        Heavy
    }

    /// <summary>
    /// The swipe, random and follow-up mappings here produce only the eight directional values, and
    /// HandleAttacks has a move only for those eight; stab and charged are never produced by them.
    /// </summary>
    public enum PlayerAttackTypes
    {
        leftToRight = 0,
        leftToUp,
        leftToDown,
        downUp,
        UpDown,
        rightToLeft,
        rightToUp,
        rightToDown,
        stab,
        charged
    }

    public enum AttackHitResultTypes
    {
        Hit = 0,
        StunHit,
        Blocked,
        Miss
    }

    /// <summary>
    /// characterComp and characterAnim come from this GameObject in Awake; beastGO and
    /// beastCharacter are set only in OnInitBattle.
    /// </summary>
    protected Character characterComp;
    protected Character beastCharacter;
    protected CharacterAnimator characterAnim;
    protected GameplaysManager gameplaysManager;
    protected GameObject beastGO;
    protected GameObject levelGO;
    protected FightCamera fightCamera;
    protected InterpolatedTimeEffects interpTimeEffects;
    protected CameraManager cameraManager;

    // TIMING
    protected float lastBlockRequestTime = -1f;
    /// <summary>
    /// Unlike lastBlockRequestTime, which HandleBlocking clears once the block starts, this keeps
    /// the moment of the press, and the perfect-block window in OnNotifyHit is measured from it.
    /// </summary>
    protected float lastBlockInputTime = -1f;
    /// <summary>
    /// Set when the block loop animation is entered; after the button is released, HandleBlocking
    /// ends the block 0.12 s after this time.
    /// </summary>
    protected float blockLoopStartTime = -1f;
    protected float blockStartTime = -1f;
    /// <summary>
    /// True while the block button is not held. While it is false, a block request stays valid past
    /// its 0.31 s window, and a block hit returns to the block loop instead of idle.
    /// </summary>
    protected bool blockReleased = true;

    /// <summary>
    /// -1 means no pending evade. HandleEvading keeps this request alive while an evade button is
    /// still held.
    /// </summary>
    protected float lastEvadeRequestTime = -1f;
    protected float evadeLoopStartTime = -1f;
    /// <summary>
    /// requestEvadeDir is the latest pressed side; currentEvadeDir is copied from it only when
    /// HandleEvading actually starts an evade.
    /// </summary>
    protected Character.EvadeDirections requestEvadeDir;
    protected Character.EvadeDirections currentEvadeDir = Character.EvadeDirections.None;
    /// <summary>
    /// Tracked per side, so releasing one button leaves the other side's state alone; both feed the
    /// conform-evading test that shortens the evade loop.
    /// </summary>
    protected bool isPressingEvadeLeft = false;
    protected bool isPressingEvadeRight = false;
    /// <summary>
    /// Set by OnNotifyHit when a hit lands during a strict evade; OnHitReturnFinished then stops
    /// the evade instead of going straight to idle.
    /// </summary>
    protected bool hitWhileEvading = false;
    protected bool hasBeenBlocked = false;
    public MoveData playerBlockMoveData;
    public MoveData playerEvadeLeftMoveData;
    public MoveData playerEvadeRightMoveData;

    /// <summary>
    /// Time at which the current hit freeze ends, or -1 for none. It is set when a hit or block-hit
    /// start animation finishes and is consumed once by CheckHitUnFreeze.
    /// </summary>
    public float hitUnfreezeTime = -1f;
    /// <summary>
    /// OnNotifyHit chooses among these: leftLeft or rightRight when hit during an evade, blockHit
    /// when blocking, heavyHitCenter for heavy hits and on death, centerLeft or centerRight by hit
    /// zone, and centerCenter otherwise.
    /// </summary>
    public HitData centerCenterHitData;
    public HitData centerLeftHitData;
    public HitData centerRightHitData;
    public HitData leftLeftHitData;
    public HitData rightRightHitData;
    public HitData blockHitData;
    public HitData heavyHitCenterData;
    /// <summary>
    /// Also drives the anti-repeat check in OnSwordRequest and the comparison in CheckPlayerCombo.
    /// </summary>
    protected PlayerAttackTypes lastAttackRequestType;
    protected float lastAttackRequestTime = -1f;
    /// <summary>
    /// Set 0.1 s after a swing connects. HandleAttacks plays the attack return once the time
    /// passes; a value above 0 means a connected swing is still frozen.
    /// </summary>
    protected float attackUnFreezeTime = -1f;
    /// <summary>
    /// Mapped in HandleAttacks. The upward diagonals use the DownTo moves: leftToUp plays
    /// attackDownToRightData and rightToUp plays attackDownToleftData.
    /// </summary>
    public MoveData attackRightToLeftData;
    public MoveData attackLeftToRightData;
    public MoveData attackDownToleftData;
    public MoveData attackDownToRightData;
    public MoveData attackUpToDownData;
    public MoveData attackDownToUpData;
    public MoveData attackRightToDownData;
    public MoveData attackLeftToDownData;

    public GenericAnimData beingBlockedData;
    protected float lastStunDamageTime = -1f;
    /// <summary>
    /// Any block within 0.24 s of the previous perfect block also counts as perfect, so a quick run
    /// of hits can keep scoring perfect blocks.
    /// </summary>
    protected float lastPerfectBlockTime = -1f;
    /// <summary>
    /// One-shot override for the zoom punch of the next incoming hit. A negative value means unset,
    /// and OnNotifyHit puts it back to -1 after using it.
    /// </summary>
    protected float customShakeStrenght = -1f;

    protected BattleData currentBattleData;
    /// <summary>
    /// True while the sword is held in a power charge. Normal attacks and new blocks cannot start
    /// while it is set.
    /// </summary>
    protected bool isHoldingAttack = false;
    public bool IsHoldingAttack
    {
        get { return isHoldingAttack; }
    }

    public GameObject projectile_target_anchor;

    /// <summary>
    /// A press time above 0 with a release time not above 0 means the sword is currently held;
    /// HandleAttacks turns a hold of more than 0.22 s into a power charge.
    /// </summary>
    protected float lastSwordPressTime = -1f;
    protected float lastSwordReleaseTime = -1f;

    protected float powerChargeStartTime = -1f;

    public MoveData powerAttackMove;

    /// <summary>
    /// Set when the sword is released during a charge. The power attack fires only once
    /// powerAttackChargeReady is also true, so an early release waits for the charge-ready event.
    /// </summary>
    protected bool powerAttackReleaseRequest = false;
    protected bool powerAttackChargeReady = false;
    /// <summary>
    /// Seconds accumulated since the charge became ready. Thresholds of 0.24, 1.04 and 1.915 give
    /// levels 1 to 3, and above 2.3 the release is forced.
    /// </summary>
    protected float powerChargeValue = 0f;
    /// <summary>
    /// Update calls HandlePowerCharge only while this is above 0; StartPowerAttack sets it to 0,
    /// which ends the charge.
    /// </summary>
    protected float powerReadyStartTime = -1f;

    /// <summary>
    /// Each level is announced once per charge. The flags are reset in OnPowerAttackChargeReady and
    /// StartPowerAttack.
    /// </summary>
    protected bool powerChargeLevel1Notified = false;
    protected bool powerChargeLevel2Notified = false;
    protected bool powerChargeLevel3Notified = false;


    /// <summary>
    /// Unity's integer Random.Range excludes its upper bound, so the roll is 0 to 6 and hits one of
    /// the seven cases. downUp, stab and charged are never returned, and the final return is not
    /// reached for these rolls.
    /// </summary>
    public static PlayerAttackTypes GetRandomAttackDirection(bool cheat)
    {
        switch (UnityEngine.Random.Range(0, 7))
        {
            case 0:
                return PlayerAttackTypes.leftToRight;
            case 1:
                return PlayerAttackTypes.leftToUp;
            case 2:
                return PlayerAttackTypes.leftToDown;
            case 3:
                return PlayerAttackTypes.rightToLeft;
            case 4:
                return PlayerAttackTypes.UpDown;
            case 5:
                return PlayerAttackTypes.rightToUp;
            case 6:
                return PlayerAttackTypes.rightToDown;
        }
        return PlayerAttackTypes.rightToLeft;
    }


    /// <summary>
    /// Returns the swing that continues from the previous one, e.g. leftToDown gives rightToUp and
    /// UpDown gives downUp; stab, charged and rightToDown-free cases not listed fall back to
    /// leftToRight.
    /// </summary>
    public static PlayerAttackTypes GetNaturalAttackDirection(PlayerAttackTypes prevAttack)
	{
		switch(prevAttack)
		{
		case PlayerAttackTypes.leftToDown:
			return PlayerAttackTypes.rightToUp;
		case PlayerAttackTypes.rightToDown:
			return PlayerAttackTypes.leftToUp;

		case PlayerAttackTypes.leftToRight:
			return PlayerAttackTypes.rightToLeft;
		case PlayerAttackTypes.leftToUp:
			return PlayerAttackTypes.rightToDown;

		case PlayerAttackTypes.rightToLeft:
			return PlayerAttackTypes.leftToRight;
		case PlayerAttackTypes.rightToUp:
			return PlayerAttackTypes.leftToDown;

		case PlayerAttackTypes.UpDown:
			return PlayerAttackTypes.downUp;
		case PlayerAttackTypes.downUp:
			return PlayerAttackTypes.UpDown;

		}
		return PlayerAttackTypes.leftToRight;
    }


    public bool HitWhileEvading
    {
        get { return hitWhileEvading; }
    }



    // Game Logic -----------------------------
    void OnSetCustomShakeStrenght(float _strenght)
    {
        customShakeStrenght = _strenght;
    }

    /// <summary>
    /// Maps a swipe to the attack whose motion matches it, e.g. a left swipe gives rightToLeft and
    /// a swipe toward up-left gives rightToUp. Unlisted directions keep the rightToLeft default,
    /// and input is ignored while disabled or in a tutorial.
    /// </summary>
    void OnSwipeRequest(PlayerInputs.SwipeDirections swipeDir)
    {
        if (!enabled)
        {
            return;
        }

        if (TutorialsManager.Instance.InTutorial)
        {
            return;
        }


        PlayerAttackTypes atk = PlayerAttackTypes.rightToLeft;

        switch(swipeDir)
        {
            case PlayerInputs.SwipeDirections.Left:
                atk = PlayerAttackTypes.rightToLeft;
                break;
            case PlayerInputs.SwipeDirections.Right:
                atk = PlayerAttackTypes.leftToRight;
                break;
			case PlayerInputs.SwipeDirections.Down:
				atk = PlayerAttackTypes.UpDown;
				break;
			case PlayerInputs.SwipeDirections.Up:
				atk = PlayerAttackTypes.downUp;
				break;
            case PlayerInputs.SwipeDirections.ToUpLeft:
				atk = PlayerAttackTypes.rightToUp;
                break;
            case PlayerInputs.SwipeDirections.ToUpRight:
				atk = PlayerAttackTypes.leftToUp;
                break;
            case PlayerInputs.SwipeDirections.ToDownLeft:
				atk = PlayerAttackTypes.rightToDown;
                break;
            case PlayerInputs.SwipeDirections.ToDownRight:
				atk = PlayerAttackTypes.leftToDown;
                break;
        }
        
		OnAttackRequest(atk);
    }

    /// <summary>
    /// Picks a random attack and replaces it with the natural follow-up if it would repeat the last
    /// request, e.g. a second rightToLeft becomes leftToRight. Unlike OnSwipeRequest, it does not
    /// check enabled or the tutorial.
    /// </summary>
    void OnSwordRequest()
    {
        PlayerAttackTypes newAttackDir;

		newAttackDir = GetRandomAttackDirection(false);

		if(newAttackDir == lastAttackRequestType)
			newAttackDir = GetNaturalAttackDirection(lastAttackRequestType);

        // Starts a fresh hold measurement from this press and drops any earlier release or
        // charge-ready state; HandleAttacks uses the press time to decide when a long hold becomes
        // a charge.
        lastSwordReleaseTime = -1f;
        lastSwordPressTime = TimeManager.Instance.MasterSource.TotalTime;

        powerAttackReleaseRequest = false;

        powerAttackChargeReady = false;
        powerChargeStartTime = -1f;

        OnAttackRequest(newAttackDir);
    }

    /// <summary>
    /// Clearing the press time stops this hold from starting a charge. If a charge is already under
    /// way, the release request lets HandleAttacks fire the power attack once the charge is ready;
    /// HandlePowerCharge also calls this at its time limit.
    /// </summary>
    void OnSwordRelease()
    {
        float time = TimeManager.Instance.MasterSource.TotalTime;
        lastSwordReleaseTime = time;
        lastSwordPressTime = -1f;

        if(isHoldingAttack)
        {
            powerAttackReleaseRequest = true;
        }
    }

    /// <summary>
    /// Clears pending attack, block, freeze and charge state and sends the animator to idle.
    /// characterAnim comes from Awake, which Unity runs before the first OnEnable.
    /// </summary>
    void OnEnable()
    {
        attackUnFreezeTime = -1f;
        lastAttackRequestTime = -1f;
        blockLoopStartTime = -1f;
        hitUnfreezeTime = -1f;
        blockReleased = true;

        lastSwordReleaseTime = -1f;
        lastSwordPressTime = -1f;

        isHoldingAttack = false;

        powerAttackReleaseRequest = false;
        powerAttackChargeReady = false;

        characterAnim.SendMessage("OnIdle");

        // The main camera is looked up by tag on every enable, and its near clip plane is set to
        // 0.88.
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>().nearClipPlane = 0.88f;

    }

    void OnDisable()
    {
        // Charge state and the idle animation are reset only when a charge is in progress. The
        // charge effect is told to turn off in every case, with no error if nothing handles the
        // message.
        if (isHoldingAttack)
        {
            isHoldingAttack = false;
            powerReadyStartTime = -1f;
            powerAttackReleaseRequest = false;
            powerAttackChargeReady = false;
            characterAnim.SendMessage("OnIdle");
        }

        gameObject.SendMessage("DisableSwordChargeFX", SendMessageOptions.DontRequireReceiver);
    }


    /// <summary>
    /// Uses currentBattleData, so it needs OnInitBattle to have run; it switches the idle pose to
    /// the current slice's player idle and replays idle.
    /// </summary>
    void OnSliceChanged()
    {
        characterComp.CurrentIdleData = currentBattleData.CurrentSliceData.playerIdleData;
        characterAnim.SendMessage("OnIdle");
    }

    /// <summary>
    /// Records both the request time, which HandleBlocking consumes, and the input time, which is
    /// kept for the perfect-block window.
    /// </summary>
    void OnBlockRequest()
    {
        if (!enabled)
        {
            return;
        }

        float time = TimeManager.Instance.MasterSource.TotalTime;
        lastBlockRequestTime = time;
        lastBlockInputTime = time;
        blockReleased = false;
    }

    /// <summary>
    /// When dead it returns without marking the release; OnNotifyHit sets blockReleased itself on
    /// death. Otherwise the release is always recorded, and the camera reset runs only if a block
    /// is in progress.
    /// </summary>
    void OnBlockRelease()
    {

        if (!enabled || characterComp.IsDead)
        {
            return;
        }

		if (!characterComp.IsBlocking())
        {
            blockReleased = true;
            return;
		}
		
		fightCamera.OnResetPlayerTargetSource(CameraManager.EasingTypes.EaseOutCubic, 0.8f);

        blockReleased = true;
    }

    void OnBlockLoopEntered()
    {
        if (!enabled)
        {
            return;
        }

        // HandleBlocking measures the 0.12 s post-release limit from this time.
        blockLoopStartTime = TimeManager.Instance.MasterSource.TotalTime;
    }



    /// <summary>
    /// Also cancels any charge hold. CurrentMove is cleared only if it is still the block, so a
    /// move that started in the meantime is kept.
    /// </summary>
    void OnBlockReturnFinished()
    {
        if (!enabled)
        {
            return;
        }

        isHoldingAttack = false;
        powerAttackReleaseRequest = false;

        if (characterComp.CurrentMove.moveType == MoveData.MoveTypes.Block)
        {
            characterComp.CurrentMove = null;
        }
        characterComp.gameObject.SendMessage("OnIdle");
    }

    /// <summary>
    /// As with the block return, CurrentMove is cleared only if it is still an evade move.
    /// </summary>
    void OnEvadeReturnFinished()
    {
        if (!enabled)
        {
            return;
        }

        if (characterComp.CurrentMove.moveType == MoveData.MoveTypes.Evade)
        {
            characterComp.CurrentMove = null;
        }
        characterComp.gameObject.SendMessage("OnIdle");
    }

    /// <summary>
    /// Plays the player hit effect. The hit overlay animation runs only when the active UI page has
    /// a UIIngamePage component.
    /// </summary>
    void OnHitStartNotify()
    {
        if (!enabled)
        {
            return;
        }

        EffectsManager.Instance.OnPlayerHitEffect(characterComp);	

		UIIngamePage _ingame = UIManager.Instance.ActivePage.GetComponent<UIIngamePage>();
		if (_ingame != null) 
		{
			_ingame.HitAnimation.SetActive(true);
			_ingame.HitAnimation.GetComponent<Animation>().Play();
		}
    }

    void OnHitStartFinished()
    {
        if (!enabled)
        {
            return;
        }
        // Freeze ends freezeTime after now, e.g. a freezeTime of 0.3 at time 10.0 gives 10.3;
        // CheckHitUnFreeze then plays the return animation.
        hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime + characterComp.CurrentHitData.freezeTime;

    }

    void OnBlockHitStartFinished()
    {
        if (!enabled)
        {
            return;
        }
        // Same freeze timing as a normal hit; CheckHitUnFreeze then chooses the block-hit return
        // because the hit data is BlockHit.
        hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime + characterComp.CurrentHitData.freezeTime;

    }

    void OnBlockHitReturnFinished()
    {
        if (!enabled)
        {
            return;
        }

        // A held button goes back to the block loop, so a block survives a hit, while a released
        // button goes to idle.
        if (blockReleased)
        {
            characterComp.gameObject.SendMessage("OnIdle");
        }
        else
        {
            characterAnim.SendMessage("OnStartBlockLoop");
        }
    }

    void OnHitReturnFinished()
    {
        if (!enabled)
        {
            return;
        }

        // Clears the hit data before leaving the hit. A hit taken during an evade ends through
        // OnStopEvade, which also resets the camera and evade buttons.
        characterComp.CurrentHitData = null;

        fightCamera.OnResetPlayerTargetSource(CameraManager.EasingTypes.EaseOutCubic, 0.85f);

		if (hitWhileEvading)
        {
            OnStopEvade();
        }
        else
        {
            characterComp.gameObject.SendMessage("OnIdle");
        }

    }

    void OnSpecialOneFinished()
    {
        if (!enabled)
        {
            return;
        }

        characterComp.gameObject.SendMessage("OnIdle");
    }

    void OnEvadeRequest(Character.EvadeDirections evadeDir)
    {
        // Any direction other than Left is treated as right, both for the pressed flag and in
        // OnEvadeRelease.
        requestEvadeDir = evadeDir;
        if (evadeDir == Character.EvadeDirections.Left)
        {
            isPressingEvadeLeft = true;
        }
        else
        {
            isPressingEvadeRight = true;
        }
        lastEvadeRequestTime = TimeManager.Instance.MasterSource.TotalTime;
    }

    void OnEvadeLoopEntered()
    {
        evadeLoopStartTime = TimeManager.Instance.MasterSource.TotalTime;
    }

    void OnEvadeRelease(Character.EvadeDirections evadeDir)
    {

        if (evadeDir == Character.EvadeDirections.Left)
        {
            isPressingEvadeLeft = false;
        }
        else
        {
            isPressingEvadeRight = false;
        }

    }

    void OnStopEvade()
    {
        // Ends the evade loop timer and both pressed flags, so HandleEvading neither times out
        // again nor treats the buttons as held.
        evadeLoopStartTime = -1f;

		fightCamera.OnResetPlayerTargetSource (CameraManager.EasingTypes.EaseOutCubic, 0.85f);
		
        characterComp.SendMessage("OnStopEvading");
        isPressingEvadeLeft = false;
        isPressingEvadeRight = false;
    }

    void OnHasDoneStunDamage()
    {
        lastStunDamageTime = TimeManager.Instance.MasterSource.TotalTime;
    }

    void OnAttackRequest(PlayerAttackTypes attackType)
    {
        // HandleAttacks runs right away, so an attack can start in the same frame as the input
        // instead of waiting for Update.
        float time = TimeManager.Instance.MasterSource.TotalTime;
        lastAttackRequestTime = time;
        lastAttackRequestType = attackType;

        HandleAttacks();
    }

    void OnAttackFinished()
    {
        // Fires when a swing connects. A charged swing has PowerChargeLevel above 0, while normal
        // swings set it to -1 in HandleAttacks.
        if(characterComp.PowerChargeLevel > 0)
        {
            TutorialsManager.Instance.NotifyTutorial("ChargedAttack_Tutorial", "ChargedAttackedInTutorial");
        }

        float time = TimeManager.Instance.MasterSource.TotalTime;

        hasBeenBlocked = false;
        // A 0.1 s freeze before HandleAttacks plays the attack return; the current attack move is
        // then passed to the beast as the hit it takes.
        attackUnFreezeTime = time + 0.1f;
        beastGO.SendMessage("OnNotifyHit", characterComp.CurrentAttackMove);
        characterGO.SendMessage("PlayHitEnemySound");
        TutorialsManager.Instance.NotifyTutorial("Attack_Tutorial", "AttackedInTutorial");
    }



    /// <summary>
    /// The beast blocked the player's swing: the camera shakes, the charge effect turns off and the
    /// being-blocked animation plays; its finish returns to idle.
    /// </summary>
    void OnBeingBlocked()
    {
        float time = TimeManager.Instance.MasterSource.TotalTime;
        hasBeenBlocked = true;
        cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.5f, 0.38f, 0f, 0.1f, true, true);
        gameObject.SendMessage("DisableSwordChargeFX", SendMessageOptions.DontRequireReceiver);
        characterAnim.SendMessage("OnBeingBlockedAnim");
    }

    void OnBeingBlockedFinished()
    {
        characterComp.gameObject.SendMessage("OnIdle");
    }

    void OnAttackReturnFinished()
    {
        characterComp.gameObject.SendMessage("OnIdle");
        fightCamera.OnResetPlayerTargetSource(CameraManager.EasingTypes.EaseOutCubic, 0.85f);
    }

    void OnStopBlocking()
    {
        if (!enabled)
        {
            return;
        }

        // Clearing the loop time stops HandleBlocking from firing this stop again on later frames.
        blockLoopStartTime = -1f;
        characterComp.SendMessage("OnStopBlockingChar");
    }

    void OnCancelFreezeTime()
    {
        hitUnfreezeTime = -1f;
    }

    void OnRevive()
    {
        // Clears pending block and evade input and the evade-hit flag, so nothing held from before
        // death carries into the revived fight.
        lastBlockRequestTime = -1f;

        lastEvadeRequestTime = -1f;
        isPressingEvadeLeft = false;
        isPressingEvadeRight = false;
        hitWhileEvading = false;
    }

    /// <summary>
    /// Resolves one beast hit on the player. It cancels attacks and charge, takes base damage from
    /// the hit type, then branches on strict evade, block or open hit to choose hit data, scale
    /// damage and apply shield damage. It then applies health damage and a possible status and
    /// sends OnHit with the chosen data. Ignored once dead.
    /// </summary>
    void OnNotifyHit(GameplaysManager.HitByBeastData hitByBeastData)
    {
        if (characterComp.IsDead)
        {
            return;
        }

        evadeLoopStartTime = -1f;

        lastAttackRequestTime = -1f;
        attackUnFreezeTime = -1f;

        lastSwordPressTime = -1f;
        lastSwordReleaseTime = -1f;

        powerReadyStartTime = -1f;

        isHoldingAttack = false;
        powerAttackReleaseRequest = false;

        powerAttackChargeReady = false;

        gameObject.SendMessage("DisableSwordChargeFX", SendMessageOptions.DontRequireReceiver);

        // Fallback hit data when none of the branches below picks another.
        HitData currentHitData = centerCenterHitData;
        float zoomPunch = 0.5f;


        float damage;
        if (hitByBeastData.hitByMove.hitType == HitTypes.Heavy)
        {
            damage = currentBattleData.BeastHeavyDamage;
            zoomPunch = 0.6f;

        }
        else
        {
            damage = currentBattleData.BeastNormalDamage;
        }

        // A pending custom strength replaces the zoom punch for this hit only.
        if (customShakeStrenght >= 0f)
        {
            zoomPunch = customShakeStrenght;
            customShakeStrenght = -1f;
        }

        if(TutorialsManager.Instance.InTutorial)
        {
            damage = 0;
        }

        cameraManager.StartShake(cameraManager.GetShakeForHitDir(hitByBeastData.hitByMove.hitDirection), zoomPunch, 0.36f, 0f, 0.1f, true, true);

		// A hit during a strict evade means the evade failed. The flyer says cannot_evade when the
		// move has no correct evade; otherwise it says wrong_evade and damage rises by 20%, e.g.
		// 10 becomes 12.
		if (characterComp.IsEvadingStrict())
        {
            hitWhileEvading = true;

            if (characterComp.EvadingDir == Character.EvadeDirections.Left)
            {
                currentHitData = leftLeftHitData;
            }
            else
            {
                currentHitData = rightRightHitData;
            }

            if(hitByBeastData.hitByMove.correctEvade == Character.EvadeDirections.None)
            {
		        Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("cannot_evade"), true);
            }
            else
            {
				Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("wrong_evade"), true);
                damage *= 1.2f;
            }

			fightCamera.OnMoveTargetAndSourcePlayer (new Vector3(0, 0, 0), new Vector3(0, 0f, -0.4f), CameraManager.EasingTypes.Lerp, 0.4f);

            characterGO.SendMessage("PlayHitSuffer");
			gameplaysManager.SendMessage("OnPlayerBeingHit");

		} else 
		{

			hitWhileEvading = false;

            if (characterComp.IsBlocking())
            {
                currentHitData = blockHitData;

                bool isBroken = false;
				
				// elapsedTime holds the current time, not a duration.
				float elapsedTime = TimeManager.Instance.MasterSource.TotalTime;
                float perfectBlockOffset = 0.1488f;

                if(EmblemOfTheWolf.EnabledAbility)
                {
                    float wolfPerfectBlockOffsetIncrease = EmblemOfTheWolf.value3;
                    Debug.Log("wolfEmblemIncrease " + wolfPerfectBlockOffsetIncrease);
                    perfectBlockOffset += wolfPerfectBlockOffsetIncrease;
                }

                // Perfect when the block was pressed less than perfectBlockOffset (0.1488 s plus
                // the wolf emblem bonus) before impact, or within 0.24 s of the last perfect
                // block. E.g. pressed at 5.00 and hit at 5.10: 0.10 < 0.1488, so it is perfect.
                bool isPerfectBlock = ( elapsedTime - lastBlockInputTime < perfectBlockOffset || elapsedTime - lastPerfectBlockTime < 0.24f );

                if (TutorialsManager.Instance.InTutorial)
                {
                    isPerfectBlock = false;
                }

                if (isPerfectBlock)
                {
                    lastPerfectBlockTime = elapsedTime;

                    AchievementsManager.Instance.AddStep("TheWall", 1);
                    QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.PerfectBlocks);
                }
                
                // Every block counts toward these steps, perfect or not, and the combo is told
                // whether it was perfect.
                AchievementsManager.Instance.AddStep("TrustyShield", 1);
                QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.Blocks);

                gameplaysManager.SendMessage("OnPlayerHasBlocked", isPerfectBlock);

                if(EmblemOfHealing.EnabledAbility)
                {
                    float emblem1 = EmblemOfHealing.value1;
                    // Integer Random.Range(0, 100) gives 0 to 99, so value1 acts as a percent
                    // chance. The float heal range includes both ends, so the heal lies between
                    // value2 and value3 + 1.
                    if(UnityEngine.Random.Range(0, 100) < emblem1)
                    {
                        characterComp.SendMessage("OnHeal", UnityEngine.Random.Range(EmblemOfHealing.value2, EmblemOfHealing.value3 + 1f));
                    }
                }

                TutorialsManager.Instance.NotifyTutorial("UseShield_Tutorial", "UsedShieldInTutorial");
                
                gameplaysManager.SendMessage("OnComboBlock", isPerfectBlock);

                // The shield was already broken before this hit: damage drops to 38% on a perfect
                // block or 62% otherwise, e.g. 50 becomes 19 or 31.
                if (characterComp.IsShieldBroken())
                {
                    if (isPerfectBlock)
                    {
                        damage *= 0.38f;
                    }
                    else
                    {
                        damage *= 0.62f;
                    }

                    characterGO.SendMessage("PlayHasBlocked");

                    // Outside Fight gameplay no damage goes through. In Fight, the broken-block
                    // flyer shows only when the block will not stun the beast.
                    if (gameplaysManager.currentGameplayType != GameplaysManager.GameplayTypes.Fight)
                    {
                        damage = 0f;
                    }
                    else if (!beastCharacter.WillBeBlockStunned(gameplaysManager.blockStunDamage) && gameplaysManager.currentGameplayType == GameplaysManager.GameplayTypes.Fight)
                    {
                        if (isPerfectBlock)
                        {
                            Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("perfect_broken_block"), true);
                        }
                        else
                        {
                            Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("broken_block"), true);
                        }
                    }
                }
                else
                {
                    // Shield damage starts from the move and gains 1, 2, 3 or 5 on medium, hard,
                    // nightmare and hell; other difficulties add nothing.
                    int shieldDmgToDo = hitByBeastData.hitByMove.shieldDamage;

                    switch (currentBattleData.Difficulty)
                    {
                        case MonsterSpawner.SpawnDifficulty.medium:
                            shieldDmgToDo++;
                            break;
                        case MonsterSpawner.SpawnDifficulty.hard:
                            shieldDmgToDo += 2;
                            break;
                        case MonsterSpawner.SpawnDifficulty.nightmare:
                            shieldDmgToDo += 3;
                            break;
                        case MonsterSpawner.SpawnDifficulty.hell:
                            shieldDmgToDo += 5;
                            break;
                    }

                    if(TutorialsManager.Instance.InTutorial)
                    {
                        shieldDmgToDo = 0;
                    }

                    if (isPerfectBlock)
                    {
                        Manager<UIRoot>.Get().LaunchBlockFlyer(LocalizationsManager.GetLocaleString("perfect_block"), new Vector3(-0.9f, 0.4f, 0f));

                        // A perfect block reduces shield damage: 0 to 2 become 0, 3 becomes 1, 4
                        // and 5 become 2, 6 becomes 3, and 7 or more become 4. E.g. a move value
                        // of 2 on hell is 7, reduced to 4.
                        switch (shieldDmgToDo)
                        {
                            case 0:
                            case 1:
                                shieldDmgToDo = 0;
                                break;
                            case 2:
                                shieldDmgToDo = 0;
                                break;
                            case 3:
                                shieldDmgToDo = 1;
                                break;
                            case 4:
                                shieldDmgToDo = 2;
                                break;
                            case 5:
                                shieldDmgToDo = 2;
                                break;
                            case 6:
                                shieldDmgToDo = 3;
                                break;
                            case 7:
                                shieldDmgToDo = 4;
                                break;
                            default:
                                shieldDmgToDo = 4;
                                break;
                        }
                    }

                    // World emblems subtract their value1, truncated to int, only in their own
                    // world. The wall emblem may change the result, and it is then clamped at 0.
                    if(EmblemOfNanook.EnabledAbility && WorldGame.Instance.CurrentWorld == WorldGame.WorldType.NANOOK) 
                    {
                        shieldDmgToDo -= (int) EmblemOfNanook.value1;
                    }

                    if(EmblemOfSepron.EnabledAbility && WorldGame.Instance.CurrentWorld == WorldGame.WorldType.SEPRON)
                    {
                        shieldDmgToDo -= (int)EmblemOfSepron.value1;
                    }

                    shieldDmgToDo = EmblemOfTheWall.CheckActivation(shieldDmgToDo);
                    shieldDmgToDo = Mathf.Max(0, shieldDmgToDo);

                    // Shield damage is applied only in Fight gameplay, but the broken-shield check
                    // below runs either way.
                    if (gameplaysManager.currentGameplayType == GameplaysManager.GameplayTypes.Fight)
                    {
                        characterComp.SendMessage("OnShieldDamage", shieldDmgToDo);

                        if(hitByBeastData.hitByMove.name.Contains("Pirate_main_kick"))
                        {
                            AchievementsManager.Instance.AddStep("KickingDay", 1);
                        }
                    }

                    // When this hit broke the shield, damage is 45% of the base, times 0.38 more
                    // on a perfect block, e.g. 50 becomes 22.5 or 8.55. Otherwise the block
                    // absorbs everything.
                    if (characterComp.IsShieldBroken())
                    {
                        Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("shield_broken"), true);
                        
                        isBroken = true;
                        damage *= 0.45f;
                        if (isPerfectBlock)
                        {
                            damage *= 0.38f;
                        }

                        characterGO.SendMessage("PlayBrokenShield");
                    }
                    else
                    {
                        damage = 0f;
                        characterGO.SendMessage("PlayHasBlocked");
                    }
                }

                EffectsManager.Instance.OnBlockEffect(characterComp, isPerfectBlock);

                // isBroken is true only when this hit broke the shield. It stays false when the
                // shield was broken before.
                if (hitByBeastData.beastGO != null)
                {
                    hitByBeastData.beastGO.SendMessage("OnBeingBlocked", isBroken);
                }
            }
            else
            {
                // Open hit: the combo counter stops, and a heavy hit swaps to the heavy hit data,
                // moves the camera by the move's own offset and makes the player fall.
                gameplaysManager.SendMessage("StopComboCounter");

                if (hitByBeastData.hitByMove.hitType == HitTypes.Heavy)
                {
                    currentHitData = heavyHitCenterData;
					fightCamera.OnMoveTargetAndSourcePlayer (new Vector3(0, 0, 0), hitByBeastData.hitByMove.sourceOffsetHeavyHit, CameraManager.EasingTypes.Lerp, 0.4f);
                    characterGO.SendMessage("PlayerFalls");
                }
                else
                {
                    // Both checks run in order, so a move that touches both zones ends with the
                    // right-side hit data.
                    if (hitByBeastData.hitByMove.firstHitZone == Character.EvadeDirections.Left || hitByBeastData.hitByMove.secondHitZone == Character.EvadeDirections.Left)
                    {
                        currentHitData = centerLeftHitData;
                    }
                    if (hitByBeastData.hitByMove.firstHitZone == Character.EvadeDirections.Right || hitByBeastData.hitByMove.secondHitZone == Character.EvadeDirections.Right)
                    {
                        currentHitData = centerRightHitData;
                    }

                    if (hitByBeastData.hitByMove.name.Contains("Pirate_main_kick"))
                    {
                        AchievementsManager.Instance.AddStep("KickingDay", 1);
                    }
                }
                


                if (hitByBeastData.beastGO != null)
                {
                    hitByBeastData.beastGO.SendMessage("OnHasHitPlayer");
                }

                characterGO.SendMessage("PlayHitSuffer");
                gameplaysManager.SendMessage("OnPlayerBeingHit");

            }
        }

        if (damage > 0)
        {
            // Only a hit from something other than a minion can start a status, and only while the
            // player's status is normal. statusTriggerChance is compared as a percent against a
            // float roll from 0 to 100, and only poisoned is forwarded.
            bool isMinion = (hitByBeastData.characterComp != null && hitByBeastData.characterComp.IsMinion);

            if (gameplaysManager.CurrentPlayerStatus == GameplaysManager.PlayerStatusChanges.normal && !isMinion)
            {
                float statusRandomAbility = UnityEngine.Random.Range(0f, 100f);

                if (statusRandomAbility < currentBattleData.statusTriggerChance)
                {
                    if (currentBattleData.statusAbility == GameplaysManager.PlayerStatusChanges.poisoned)
                    {
                        gameplaysManager.SendMessage("OnPlayerStatusChange", currentBattleData.statusAbility);
                    }
                }
            }

            if (AmuletOfIron.EnabledAbility)
            {
                // The iron amulet subtracts a flat amount after all percentage scaling.
                damage -= AmuletOfIron.value1;
            }

            characterComp.SendMessage("OnHealthDamage", damage);
        }



		// Death replaces the chosen hit data with the heavy one, lowers the camera and clears
		// block state. PlayerFalls is skipped here for heavy hits.
		if (characterComp.IsDead) 
		{
            currentHitData = heavyHitCenterData;
			fightCamera.OnMoveTargetAndSourcePlayer (new Vector3(0, - 0.2f, 0), new Vector3(0, -0.55f, -0.75f), CameraManager.EasingTypes.Lerp, 0.4f);

            if (hitByBeastData.hitByMove.hitType != HitTypes.Heavy)
            {
                characterGO.SendMessage("PlayerFalls");
            }

			blockReleased = true;
			lastBlockRequestTime = -1f;
			blockLoopStartTime = -1f;

		}


        // Runs on every path that got past the dead check, including full blocks, so the character
        // always gets hit data for the animation.
        characterComp.SendMessage("OnHit", currentHitData);


    }

    /// <summary>
    /// Status-effect kill: same fall, camera and heavy hit data as death in OnNotifyHit but with no
    /// damage. The camera is unlocked first, and every block, evade, attack and charge timer is
    /// cleared.
    /// </summary>
    void OnStatusKillPlayer()
    {
        HitData currentHitData = centerCenterHitData;

        currentHitData = heavyHitCenterData;
        fightCamera.UnlockTargetAndSourceMovements();
        fightCamera.OnMoveTargetAndSourcePlayer(new Vector3(0, -0.2f, 0), new Vector3(0, -0.55f, -0.75f), CameraManager.EasingTypes.Lerp, 0.4f);
        characterGO.SendMessage("PlayerFalls");
        blockReleased = true;
        lastBlockRequestTime = -1f;
        blockLoopStartTime = -1f;

        evadeLoopStartTime = -1f;
        isPressingEvadeLeft = false;
        isPressingEvadeRight = false;

        lastAttackRequestTime = -1f;
        attackUnFreezeTime = -1f;

        lastSwordPressTime = -1f;
        lastSwordReleaseTime = -1f;

        powerReadyStartTime = -1f;

        isHoldingAttack = false;
        powerAttackReleaseRequest = false;

        powerAttackChargeReady = false;

        gameObject.SendMessage("DisableSwordChargeFX", SendMessageOptions.DontRequireReceiver);

        characterComp.SendMessage("OnHit", currentHitData);
    }
    


    /// <summary>
    /// Caches components by tag, so it expects objects tagged Level, GameManagers and MainCamera to
    /// exist. CurrentMove starts as the block move.
    /// </summary>
    void Awake()
    {
        characterGO = gameObject;
        characterComp = characterGO.GetComponent<Character>();
        characterAnim = characterGO.GetComponent<CharacterAnimator>();
        levelGO = GameObject.FindGameObjectWithTag("Level");
        GameObject managers = GameObject.FindGameObjectWithTag("GameManagers");

        gameplaysManager = managers.GetComponent<GameplaysManager>();
        interpTimeEffects = managers.GetComponent<InterpolatedTimeEffects>();

        cameraManager = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraManager>();

        fightCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<FightCamera>();
        characterComp.CurrentMove = playerBlockMoveData;
    }

    /// <summary>
    /// Sets the battle data and the main beast that the evade, attack, slice and block-stun code
    /// read later.
    /// </summary>
    void OnInitBattle(BattleData battleData)
    {
        currentBattleData = battleData;
        beastGO = currentBattleData.mainBeastGO;
        beastCharacter = beastGO.GetComponent<Character>();
    }


    /// <summary>
    /// True when the newest request differs from the type of the attack stored on the character,
    /// false when that attack is null or the type is the same.
    /// </summary>
    bool CheckPlayerCombo()
    {
        bool isCombo = false;
        if (characterComp.CurrentAttackMove == null)
        {
            return false;
        }
        if (lastAttackRequestType != characterComp.CurrentAttackMove.playerAttackType)
        {
            isCombo = true;
        }
        return isCombo;
    }

    void OnPowerAttackChargeEntered()
    {
    }

    /// <summary>
    /// Called when the charge becomes ready: resets the meter and level to 0 and sets the start
    /// time that makes Update call HandlePowerCharge.
    /// </summary>
    void OnPowerAttackChargeReady()
    {
        powerAttackChargeReady = true;
        powerChargeValue = 0f;

        characterComp.PowerChargeLevel = 0;
        powerReadyStartTime = TimeManager.Instance.MasterSource.TotalTime;

        powerChargeLevel1Notified = false;
        powerChargeLevel2Notified = false;
        powerChargeLevel3Notified = false;
    }

    void StartPowerAttack()
    {
        // Sounds play only for a charged swing. Levels 1 to 3 from HandlePowerCharge pick strike
        // pitch 0.5, 0.6 or 0.7, and half the time one of ten effort sounds is added.
        if (characterComp.PowerChargeLevel > 0)
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                GameAudioManager.Instance.PlaySound("beast_swish5", false);
            }
            else
            {
                GameAudioManager.Instance.PlaySound("beast_swish0", false);
            }

            float[] timescales = new float[] {0.5f, 0.6f, 0.7f};
            GameAudioManager.Instance.PlaySound("hard_strike", timescales[characterComp.PowerChargeLevel-1]);
            if(UnityEngine.Random.Range(0, 2) == 0)
            {
                GameAudioManager.Instance.PlaySound("human_effort" + UnityEngine.Random.Range(0, 10), false);
            }
        }

        powerAttackReleaseRequest = false;
        isHoldingAttack = false;

        // Ends the charge: clears the hold, press, release and ready state so no new charge or
        // attack request is pending when the power swing starts.
        characterAnim.MustCrossFade = true;

        lastAttackRequestTime = -1f;
        powerReadyStartTime = -1f;

        lastSwordPressTime = -1f;
        lastSwordReleaseTime = -1f;

        powerAttackChargeReady = false;
        powerChargeStartTime = -1f;
        // Setting this to 0, which is not above 0, stops Update from calling HandlePowerCharge.
        powerReadyStartTime = 0f;

        powerChargeLevel1Notified = false;
        powerChargeLevel2Notified = false;
        powerChargeLevel3Notified = false;

        fightCamera.OnMoveTargetAndSourcePlayer(new Vector3(0, 0, 0), new Vector3(0, 0, 0.15f), CameraManager.EasingTypes.EaseInOutQuad, 0.2f);

        characterAnim.SendMessage("OnStartAttackAnim");
    }


    /// <summary>
    /// Runs from Update and from each attack request. It has three stages: the return after a
    /// connected swing, starting or releasing a power charge, and starting a normal swing from a
    /// request.
    /// </summary>
    void HandleAttacks()
    {
        if (!enabled)
        {
            return;
        }

        float time = TimeManager.Instance.MasterSource.TotalTime;
        // After the 0.1 s freeze from OnAttackFinished, the attack return plays once, and the time
        // resets to -1.
        if (attackUnFreezeTime > 0f)
        {
            if (time >= attackUnFreezeTime)
            {
                characterAnim.SendMessage("OnStartAttackReturnAnim");
                attackUnFreezeTime = -1f;
            }
        }



        if(lastSwordPressTime > 0f && lastSwordReleaseTime <= 0f)
        {
            // A charge can start only from the block animation, near idle or the attack return.
            // Clearing the press time once it starts keeps the charge from starting twice. E.g.
            // pressed at 3.00 and still held at 3.25: more than 0.22 s, so the charge begins.
            bool chargeConditions = (characterAnim.IsBlockingAnim() || characterAnim.IsNearIdle(0.75f) || characterAnim.IsAttackReturnAnim() ) ;

            if(time - lastSwordPressTime > 0.22f && lastSwordPressTime > 0f && chargeConditions && isHoldingAttack == false)
            {
                characterComp.CurrentMove = powerAttackMove;
                characterAnim.StartPowerAttackChargeAnim();

                isHoldingAttack = true;
                powerChargeStartTime = time;
                lastSwordPressTime = -1f;

                fightCamera.OnMoveTargetAndSourcePlayer(new Vector3(0, 0, 0), new Vector3(0, -0.1f, -0.85f), CameraManager.EasingTypes.EaseInOutQuad, 0.95f);                
            }
        }

        // A release before the charge is ready stays set and is checked again on each call until
        // the ready event arrives.
        if(powerAttackReleaseRequest)
        {
            if(powerAttackChargeReady)
            {
                StartPowerAttack();
            }            
        }


        if (lastAttackRequestTime > 0f)
        {
            // Requests expire 0.4 s after input and are ignored while charging.
            if (time - lastAttackRequestTime <= 0.4f && isHoldingAttack == false)
            {
                bool isCombo = (characterAnim.IsAttackAnim() && attackUnFreezeTime > 0f && attackUnFreezeTime - time < 0.05f);
                
                bool strictAttackConditions = false;

                bool ready;
                // PowerChargeLevel is -1 after a normal swing and 0 to 3 for a charged one. At 0
                // or more, the swing must be ending, checked with IsEndingAttack(0.15); otherwise
                // the attack return animation is required.
                if (characterComp.PowerChargeLevel >= 0)
                {
                    ready = characterAnim.IsEndingAttack(0.15f);
                }
                else
                {
                    ready = characterAnim.IsAttackReturnAnim();
                }


                bool attackConditions = ( strictAttackConditions || characterAnim.IsBlockingAnim() || characterAnim.IsNearIdle(0.75f) || ready );
                

                if (attackConditions)
                {
                    characterComp.LastAttackIsCombo = strictAttackConditions;
                    // stab and charged have no case here, so CurrentMove keeps its previous value
                    // for them.
                    switch (lastAttackRequestType)
                    {
                        case PlayerAttackTypes.leftToRight:
                            characterComp.CurrentMove = attackLeftToRightData;
                            break;
                        case PlayerAttackTypes.rightToLeft:
                            characterComp.CurrentMove = attackRightToLeftData;
                            break;
						case PlayerAttackTypes.leftToUp:
							characterComp.CurrentMove = attackDownToRightData;
							break;
						case PlayerAttackTypes.rightToUp:
							characterComp.CurrentMove = attackDownToleftData;
							break;
						case PlayerAttackTypes.UpDown:
							characterComp.CurrentMove = attackUpToDownData;
							break;
						case PlayerAttackTypes.downUp:
							characterComp.CurrentMove = attackDownToUpData;
							break;
						case PlayerAttackTypes.rightToDown:
							characterComp.CurrentMove = attackRightToDownData;
							break;
						case PlayerAttackTypes.leftToDown:
							characterComp.CurrentMove = attackLeftToDownData;
							break;
                    }

                    // Consuming the request and setting level -1 marks a normal swing for the
                    // readiness checks in the attack, block and evade handlers, and ends any block
                    // loop or pending attack return.
                    lastAttackRequestTime = -1f;
                    characterComp.PowerChargeLevel = -1;

                    blockLoopStartTime = -1f;
                    attackUnFreezeTime = -1f;

                    if (characterAnim.IsEndingHit())
                    {
                        fightCamera.OnResetPlayerTargetSource(CameraManager.EasingTypes.EaseOutCubic, 0.85f);
                    }

                    characterGO.SendMessage("PlaySwordSwish", true);
                    beastGO.SendMessage("OnNotifyPlayerStartAttack");
					characterComp.SendMessage ("OnStartNewMove");
                }
            }
        }
    }


    /// <summary>
    /// Starts a block from a pending request or ends one after release. It returns true only in the
    /// frame a block starts, so Update skips evade and attack handling then.
    /// </summary>
    bool HandleBlocking()
    {
        float time = TimeManager.Instance.MasterSource.TotalTime;
        if (lastBlockRequestTime >= 0f)
        {
            // A request is valid for 0.31 s, or for as long as the button is held.
            if (time - lastBlockRequestTime < 0.31f || blockReleased == false)
            {
                bool end;

                if (characterComp.PowerChargeLevel >= 0)
                {
                    end = characterAnim.IsEndingAttack(0.25f);
                }
                else
                {
                    end = characterAnim.IsAttackReturnAnim();
                }

                // No block during a charge. Otherwise a block may start near idle, at the end of a
                // swing (with the same level rule as attacks, using 0.25), or while a normal swing
                // is still playing.
                bool conditions = (isHoldingAttack == false && (characterComp.IsNearIdle(0.5f) || end || (characterAnim.IsJustAttacking() && characterComp.PowerChargeLevel < 0 )));

                if (conditions)
                {
                    lastBlockRequestTime = -1f;
                    blockStartTime = time;
					characterComp.CurrentMove = playerBlockMoveData;
					characterComp.SendMessage ("OnStartNewMove");
                    characterGO.SendMessage("PlayRaiseShieldSound");
                    fightCamera.OnMoveTargetAndSourcePlayer(new Vector3(0, 0, 0), new Vector3(0, -0.1f, 0.3f), CameraManager.EasingTypes.EaseOutCubic, 1.4f);

                    return true;
                }
            }
        }

        if (blockLoopStartTime > 0f)
        {
            // After release the loop ends once 0.12 s have passed since it began, but not during a
            // block-hit animation. E.g. loop at 2.00 and released at 2.05: the block stops on the
            // first frame at or after 2.12.
            if (blockReleased && !characterAnim.IsBlockHitAnim())
            {
                float lostTime = time - blockLoopStartTime;
                float maxBlockTime = 0.12f;

                if (lostTime >= maxBlockTime)
                {
                    OnStopBlocking();
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Starts an evade from a pending request or ends the evade loop on time. It returns true only
    /// in the frame an evade starts, so attacks are skipped then.
    /// </summary>
    bool HandleEvading()
    {
        float time = TimeManager.Instance.MasterSource.TotalTime;
        // Conform evading means the button for the current evade side is no longer held; it
        // shortens the evade loop below.
        bool isConformEvading = ((!isPressingEvadeLeft && currentEvadeDir == Character.EvadeDirections.Left) || (!isPressingEvadeRight && currentEvadeDir == Character.EvadeDirections.Right));
        if (lastEvadeRequestTime >= 0f)
        {
            // A request is valid for 0.36 s, or while either evade button is held.
            if (time - lastEvadeRequestTime < 0.36f || isPressingEvadeLeft || isPressingEvadeRight)
            {
                bool end;

                if (characterComp.PowerChargeLevel >= 0)
                {
                    end = characterAnim.IsEndingAttack(0.28f);
                }
                else
                {
                    end = characterAnim.IsAttackReturnAnim();
                }

                // An evade may start from idle, from the end of a block, a swing or a hit, during
                // a normal swing, or after a block-hit return.
                bool conditions = (characterComp.IsIdle() || characterAnim.IsEndingBlock() || end || characterAnim.IsEndingHit() || (characterAnim.IsJustAttacking() && characterComp.PowerChargeLevel < 0) || characterAnim.IsBlockHitReturnFinished());

                if (conditions)
                {
                    currentEvadeDir = requestEvadeDir;
                    if (currentEvadeDir == Character.EvadeDirections.Left)
                    {
                        characterComp.CurrentMove = playerEvadeLeftMoveData;

                        // While the side's button stays held the request is kept, so it remains
                        // pending after this evade starts.
                        if (!isPressingEvadeLeft)
                        {
                            lastEvadeRequestTime = -1f;
                        }
                    }
                    else
                    {
                        characterComp.CurrentMove = playerEvadeRightMoveData;
                        if (!isPressingEvadeRight)
                        {
                            lastEvadeRequestTime = -1f;
                        }
                    }

                    // direction is +1 for left and -1 for right. distance drops to 0.4 when the
                    // beast is not ready to attack, or is attacking with a move whose correct
                    // evade is neither this side nor LeftOrRight. E.g. a full left evade moves the
                    // target x by 0.42 and the source x by -0.36.
                    float direction = -1;
                    float distance = 1;

                    if (currentEvadeDir == Character.EvadeDirections.Left)
                    {
                        direction = 1;
                    }

                    if (!beastCharacter.IsAttackingReady || (beastCharacter.IsAttacking && beastCharacter.CurrentAttackMove.correctEvade != currentEvadeDir && beastCharacter.CurrentAttackMove.correctEvade != Character.EvadeDirections.LeftOrRight))
                    {
                        distance = 0.4f;
                    }

                    fightCamera.OnMoveTargetAndSourcePlayer(new Vector3(0.42f * direction * distance, 0, 0), new Vector3(0.36f * -direction * distance, 0, 0.1f), CameraManager.EasingTypes.EaseInOutCubic, 0.4f);

                    characterGO.SendMessage("OnStartNewMove");
                    characterGO.SendMessage("PlayEvade");



                    return true;
                }
            }
        }

        if (evadeLoopStartTime > 0f)
        {
            // The evade loop lasts 0.63 s while the button is held, 0.18 s once it is released, or
            // 0.1 s when IsRallenty is true. The loop ends on the first frame past the limit.
            float lostTime = time - evadeLoopStartTime;

            float maxTime = 0.63f;

            if (isConformEvading)
            {
                maxTime = 0.18f;

                if (interpTimeEffects.IsRallenty())
                {
                    maxTime = 0.1f;
                }
            }

            if (lostTime > maxTime)
            {
				OnStopEvade();

            }

        }
        return false;

    }

    void CheckHitUnFreeze()
    {
        float time = TimeManager.Instance.MasterSource.TotalTime;
        // Runs once per freeze when its time passes; a dead character is never released from the
        // freeze here.
        if (hitUnfreezeTime > 0f && time >= hitUnfreezeTime && !characterComp.IsDead)
        {
            hitUnfreezeTime = -1f;

            if (characterComp.CurrentHitData.hitDirection == HitDirections.BlockHit)
            {
                characterAnim.SendMessage("OnBlockHitReturn");
            }
            else
            {
                characterAnim.SendMessage("OnHitReturn");
            }


        }
    }

	void HandlePowerCharge()
	{
        // Adds master delta time each frame, so at 60 frames per second level 1 arrives after
        // about 15 frames. Each threshold sets the level, shakes the camera and notifies the
        // charge effects once.
        float time = TimeManager.Instance.MasterSource.TotalTime;
        float deltatime = TimeManager.Instance.MasterSource.DeltaTime;
        powerChargeValue += deltatime;

		if(powerChargeValue > 0.24f && !powerChargeLevel1Notified)
		{
			powerChargeLevel1Notified = true;

            characterComp.PowerChargeLevel = 1;
			cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.17f, 0.22f, 0f, 0.1f, true, true);
            this.SendMessage("SwordChargeLv1", SendMessageOptions.DontRequireReceiver);
		}
		if(powerChargeValue > 1.04f && !powerChargeLevel2Notified)
		{
			powerChargeLevel2Notified = true;
            characterComp.PowerChargeLevel = 2;
			cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.19f, 0.22f, 0f, 0.1f, true, true);
            this.SendMessage("SwordChargeLv2", SendMessageOptions.DontRequireReceiver);
		}
		if(powerChargeValue > 1.915f && !powerChargeLevel3Notified)
		{
			powerChargeLevel3Notified = true;
            characterComp.PowerChargeLevel = 3;
			cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.23f, 0.35f, 0f, 0.1f, true, true);
            this.SendMessage("SwordChargeLv3", SendMessageOptions.DontRequireReceiver);
        }
        
        // Past 2.3 s the release is forced. Because the charge is ready, the power attack fires in
        // the next HandleAttacks call; until then this repeats each frame.
        if (powerChargeValue > 2.3f)
        {
            OnSwordRelease();
        }

	}

    // Update is called once per frame
    void Update()
    {
        if (!enabled)
        {
            return;
        }

        // Order matters: the hit freeze is checked first; a block that starts suppresses evade and
        // attack, an evade that starts suppresses attack, and the power charge is accumulated
        // after attack handling.
        bool canAttack = true;

        float time = TimeManager.Instance.MasterSource.TotalTime;

        // UNFEEZE
        CheckHitUnFreeze();

        // BLOCK
        canAttack = !HandleBlocking();

        // EVADE
        if (canAttack)
        {
            canAttack = !HandleEvading();
            
        }

        if (canAttack)
        {
            HandleAttacks();
        }

        // Runs only after OnPowerAttackChargeReady set the start time and until StartPowerAttack
        // sets it back to 0.
        if(powerReadyStartTime > 0f)
        {
            HandlePowerCharge();
        }
        
		UpdateArtifacts();
    }

	void UpdateArtifacts()
	{

	}
}
