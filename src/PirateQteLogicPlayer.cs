/*
 * Runs the player's side of a pirate kill quick-time event. Enabling the component cancels attack,
 * block, evade and hit states carried over from normal fighting. Once the character is near idle,
 * Update calls OnReadyToStartQte, which walks the player to the spot beside the QTE minion and
 * starts the jump attack 0.1 s later. A swipe matching the battle's requested stroke starts a
 * timed chain in Update: the success move, then the minion's slash effect, then an OnKillQteBeast
 * message to this object. Each timer field holds an absolute time, or -1 when nothing is pending.
 */
using UnityEngine;

public class PirateQteLogicPlayer : Logic
{

    protected Character characterComp;
    protected CharacterScriptedMovement charScriptedMovement;
    protected CharacterAnimator characterAnim;
    protected GameplaysManager gameplaysManager;
    protected CameraManager cameraManager;
    protected KillQteCamera qteCamera;
    protected MinionFightDirector minionFightDirector;
    protected PlayerFightLogic playerFightLogic;
    protected InterpolatedTimeEffects interpTimeEffects;

    /// <summary>
    /// Set only by OnInitBattle. OnSwipeRequest, OnReadyToStartQte and OnPlayerHitByQteMove
    /// dereference it, so OnInitBattle has to arrive before any of them.
    /// </summary>
    protected BattleData currentBattleData;
    /// <summary>
    /// Once either result flag is set, OnSwipeRequest ignores further swipes; OnEnable clears both.
    /// </summary>
    protected bool successQte = false;
    protected bool failedQte = false;
    /// <summary>
    /// Toggled by OnQteStarted and OnQteFinished; swipes only count while it is true.
    /// </summary>
    protected bool qteStarted = false;

    /// <summary>
    /// Makes OnReadyToStartQte run once per enable: Update sets it after the first call and
    /// OnEnable clears it.
    /// </summary>
    protected bool ready = false;

    public HitData hitData;

    /// <summary>
    /// Each timer holds the time at which Update performs a step, or -1 when nothing is pending.
    /// hitUnfreeze, attackUnFreeze, stopBlock and jumpAnim are compared with TimeManager's master
    /// clock, while attackAnim, slashAnim and killAnim use the InterpolatedTimeEffects clock, so a
    /// timer must be set from the same clock its check reads.
    /// </summary>
    protected float hitUnfreezeTime = -1f;
    protected float attackUnFreezeTime = -1f;
    protected float stopBlockTime = -1f;
    protected float returnToCameraTime = -1f;
    protected float enabledTime = -1f;
    protected float attackAnimTime = -1f;
    protected float jumpAnimTime = -1f;
    protected float killAnimTime = -1f;
    protected float slashAnimTime = -1f;

    /// <summary>
    /// leftPos and rightPos are where the player stands beside a left or right QTE minion. The
    /// OnlyRot transforms are the target of a 0.2 s unlerped move, issued just before the 1 s
    /// lerped move to leftPos or rightPos.
    /// </summary>
    public Transform leftPos;
    public Transform rightPos;
    public Transform leftPosOnlyRot;
    public Transform rightPosOnlyRot;
    public Transform fightCameraSource;
    public Transform fightCameraTarget;
    public float fightCameraSkew;

    /// <summary>
    /// Update starts jumpAttackData once jumpAnimTime passes. OnKillQteSuccess starts
    /// jumpSuccessData, OnPlayerHitByQteMove starts jumpFailedData, and OnPirateJumpLoop starts
    /// jumpAttackLoop.
    /// </summary>
    public MoveData jumpAttackData;
    public MoveData jumpSuccessData;
    public MoveData jumpFailedData;
    public MoveData jumpAttackLoop;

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

    void OnSwipeRequest(PlayerInputs.SwipeDirections swipeDir)
    {
        // A swipe counts only while enabled, after OnQteStarted and before any result; otherwise
        // it is dropped without effect.
        if (!enabled || successQte || failedQte || !qteStarted)
        {
            return;
        }

        // Maps the screen swipe to the stroke it draws, e.g. swiping Left gives rightToLeft and
        // Down gives UpDown. A direction without a case keeps the leftToRight default.
        PlayerFightLogic.PlayerAttackTypes swipeType = PlayerFightLogic.PlayerAttackTypes.leftToRight;
        switch (swipeDir)
        {
            case PlayerInputs.SwipeDirections.Left:
                swipeType = PlayerFightLogic.PlayerAttackTypes.rightToLeft;
                break;
            case PlayerInputs.SwipeDirections.Right:
                swipeType = PlayerFightLogic.PlayerAttackTypes.leftToRight;
                break;
            case PlayerInputs.SwipeDirections.Down:
                swipeType = PlayerFightLogic.PlayerAttackTypes.UpDown;
                break;
            case PlayerInputs.SwipeDirections.Up:
                swipeType = PlayerFightLogic.PlayerAttackTypes.downUp;
                break;
            case PlayerInputs.SwipeDirections.ToUpLeft:
                swipeType = PlayerFightLogic.PlayerAttackTypes.rightToUp;
                break;
            case PlayerInputs.SwipeDirections.ToUpRight:
                swipeType = PlayerFightLogic.PlayerAttackTypes.leftToUp;
                break;
            case PlayerInputs.SwipeDirections.ToDownLeft:
                swipeType = PlayerFightLogic.PlayerAttackTypes.rightToDown;
                break;
            case PlayerInputs.SwipeDirections.ToDownRight:
                swipeType = PlayerFightLogic.PlayerAttackTypes.leftToDown;
                break;
        }
            
        // Only a matching stroke has an effect; a wrong one changes no state, so the player can
        // still swipe again. successQte is not set until OnKillQteSuccess runs, so another
        // matching swipe before then sets attackAnimTime again.
        if (swipeType == currentBattleData.CurrentQteRequest)
        {
            minionFightDirector.SendMessage("OnPlayerCorrectQte");
            Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"), false);
            // Read from the interpolated clock because Update compares attackAnimTime with that
            // clock. With t = 10, OnKillQteSuccess runs at 10.5, the slash effect at 10.55 and the
            // kill message at 10.65.
            float t = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
            attackAnimTime = t + 0.5f;
            characterAnim.SendMessage("OnForceAnimSpeed", 1.1f);
        }
    }

    /// <summary>
    /// Clears state left by normal fighting and relies on the components cached in Awake.
    /// </summary>
    void OnEnable()
    {
        // An attack in progress gets its return animation 0.5 s later on the master clock, unless
        // Update cancels it when the player becomes ready.
        if (characterAnim.IsAttackAnim())
        {
            attackUnFreezeTime = TimeManager.Instance.MasterSource.TotalTime + 0.5f;
        }
        else
        {
            attackUnFreezeTime = -1;
        }
        characterAnim.SendMessage("ForceStopFreeze");

        if (characterComp.IsBlockingLoop())
        {
            stopBlockTime = TimeManager.Instance.MasterSource.TotalTime + 0.2f;
        }

        // Copies the pending hit-return time from PlayerFightLogic so CheckHitUnFreeze still
        // finishes a hit that began before the QTE.
        hitUnfreezeTime = playerFightLogic.hitUnfreezeTime;

        if (characterComp.IsEvading())
        {
            characterComp.SendMessage("OnStopEvading");
        }
            
            

        // Resetting these lets each enable run a fresh QTE. jumpAnimTime is not cleared here
        // because OnReadyToStartQte sets it anew.
        successQte = false;
        failedQte = false;
        qteStarted = false;
        ready = false;
        attackAnimTime = -1f;
        killAnimTime = -1f;
        slashAnimTime = -1f;
    }

    /// <summary>
    /// Called from Update on the first frame the player counts as ready. IsLeftQteMinion picks the
    /// side, and each side issues the short OnlyRot move first, then the 1 s lerped move to the
    /// standing spot.
    /// </summary>
    void OnReadyToStartQte()
    {
        if (minionFightDirector.IsLeftQteMinion)
        {
            charScriptedMovement.OnSetScriptedMovement(leftPosOnlyRot.position, leftPosOnlyRot.rotation, CameraManager.EasingTypes.None,
                0.2f, true, 0, false, 0f, true);

            charScriptedMovement.OnSetScriptedMovement(leftPos.position, leftPos.rotation, CameraManager.EasingTypes.Lerp,
                1, true, 0, false, 0f, true);
        }
        else
        {
            charScriptedMovement.OnSetScriptedMovement(rightPosOnlyRot.position, rightPosOnlyRot.rotation, 
                CameraManager.EasingTypes.None, 0.2f, true, 0, false, 0f, true);

            charScriptedMovement.OnSetScriptedMovement(rightPos.position, rightPos.rotation, CameraManager.EasingTypes.Lerp, 
                1, true, 0, false, 0f, true);
        }

        enabledTime = TimeManager.Instance.MasterSource.TotalTime;
        // The jump attack begins 0.1 s after positioning starts; Update fires it from
        // jumpAnimTime.
        jumpAnimTime = enabledTime + 0.1f;
        
        currentBattleData.SendMessage("OnNotifyPlayerReadyQte");
        minionFightDirector.QteMinion.SendMessage("OnNotifyPlayerReadyQte");
        
        // Four footsteps staggered 0.2 s apart across the walk. The integer Random.Range excludes
        // its upper bound, so the suffix is 0 to 5.
        GameAudioManager.Instance.PlaySoundDelayed("footstep_sand" + Random.Range(0, 6), 0.3f, 0.1f);
        GameAudioManager.Instance.PlaySoundDelayed("footstep_sand" + Random.Range(0, 6), 0.3f, 0.3f);
        GameAudioManager.Instance.PlaySoundDelayed("footstep_sand" + Random.Range(0, 6), 0.3f, 0.5f);
        GameAudioManager.Instance.PlaySoundDelayed("footstep_sand" + Random.Range(0, 6), 0.3f, 0.7f);
    }

    /// <summary>
    /// Only records the failure so swipes stop counting; damage and knock-back come through
    /// OnPlayerHitByQteMove.
    /// </summary>
    void OnKillQteFailed()
    {
        failedQte = true;
    }

    /// <summary>
    /// Applies the battle's BeastNormalDamage and shakes the camera. It then slides the player 1
    /// unit backwards from the standing spot, along the character's current facing, over 0.4 s
    /// before starting the failed jump move.
    /// </summary>
    void OnPlayerHitByQteMove()
    {
        float damage = currentBattleData.BeastNormalDamage;
        characterComp.SendMessage("OnHealthDamage", damage);
        cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.2f, 0.360f, 0f, 0.1f, true, true);
            
        if (minionFightDirector.IsLeftQteMinion)
        {
            charScriptedMovement.OnSetScriptedMovement(leftPos.position + characterComp.transform.forward * -1f, leftPos.rotation,
                CameraManager.EasingTypes.Lerp, 0.4f, true, 0, false, 0f, true);
        }
        else
        {
            charScriptedMovement.OnSetScriptedMovement(rightPos.position + characterComp.transform.forward * -1f, rightPos.rotation, 
                CameraManager.EasingTypes.Lerp, 0.4f, true, 0, false, 0f, true);
        }

        // CurrentMove is assigned before OnStartNewMove is sent, the order every move start in
        // this class follows.
        characterComp.CurrentMove = jumpFailedData;
        characterComp.SendMessage("OnStartNewMove");
        characterComp.SendMessage("PlayHitSuffer");
    }

    /// <summary>
    /// Reached from Update when attackAnimTime passes after a correct swipe. It lunges 1 unit
    /// forward from the standing spot and starts the success move.
    /// </summary>
    void OnKillQteSuccess()
    {
        if (minionFightDirector.IsLeftQteMinion)
        {
            charScriptedMovement.OnSetScriptedMovement(leftPos.position + characterComp.transform.forward * 1f, leftPos.rotation,
                CameraManager.EasingTypes.Lerp, 0.4f, true, 0, false, 0f, true);
        }
        else
        {
            charScriptedMovement.OnSetScriptedMovement(rightPos.position + characterComp.transform.forward * 1f, rightPos.rotation, 
                CameraManager.EasingTypes.Lerp, 0.4f, true, 0, false, 0f, true);
        }
            
        successQte = true;
        characterComp.CurrentMove = jumpSuccessData;
        characterComp.SendMessage("OnStartNewMove");
        // characterGO is the player object assigned in Awake.
        characterGO.SendMessage("PlaySwordSwish", true);
        GameAudioManager.Instance.PlaySoundDelayed("Player/sword_strikes0", 1.8f, 0.25f);
        GameAudioManager.Instance.PlaySoundDelayed("Player/hard_strike", 0.3f);
        float t = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
        // The kill message follows 0.15 s later on the interpolated clock, after the slash effect
        // that Update scheduled 0.05 s after this call.
        killAnimTime = t + 0.15f;
    }

    void OnAttackFinished()
    {
        if (!enabled)
            return;
    }

    void OnHitStartNotify()
    {
        if (!enabled)
            return;
            
        // Spawns the hit effect 1 unit above the character's position and replays the in-game UI
        // hit animation. Rewind before Play restarts it even if it is still running.
        Effects.AddCachedEffect(characterComp.transform.position + Vector3.up * 1f, EffectsManager.Instance.FX_Hit01, 2f);

        UIIngamePage uiIngamePage = UIManager.Instance.ActivePage.GetComponent<UIIngamePage>();
        uiIngamePage.HitAnimation.SetActive(true);
        uiIngamePage.HitAnimation.GetComponent<Animation>().Rewind();
        uiIngamePage.HitAnimation.GetComponent<Animation>().Play();
    }

    void OnHitStartFinished()
    {
        if (!enabled)
            return;
        // Setting the timer to now makes the next CheckHitUnFreeze start the hit-return animation.
        hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;
    }

    void OnHitReturnFinished()
    {
        if (!enabled)
            return;
        // The hit data is cleared only after the return animation ends, because CheckHitUnFreeze
        // reads its direction to pick that animation.
        characterComp.CurrentHitData = null;
        characterComp.gameObject.SendMessage("OnIdle");
    }

    void OnSpecialOneFinished()
    {
        if (!enabled)
            return;
    }

    void OnStopBlocking()
    {
        if (!enabled)
            return;
        Debug.Log("decide to stop blocking");
        characterComp.SendMessage("OnStopBlockingChar");
        // Clearing the timer keeps Update from sending the stop again every frame.
        stopBlockTime = -1f;
    }

    void OnBlockLoopEntered()
    {
        // Entering the block loop stops blocking at once; the enabled check happens inside
        // OnStopBlocking.
        OnStopBlocking();
    }

    void OnBlockReturnFinished()
    {
        if (!enabled)
            return;
        // CurrentMove must be non-null here. Only a Block move is cleared; any other move is kept
        // before going idle.
        if (characterComp.CurrentMove.moveType == MoveData.MoveTypes.Block)
        {
            characterComp.CurrentMove = null;
        }
        characterComp.gameObject.SendMessage("OnIdle");
    }

    void OnBlockHitStartFinished()
    {
        if (!enabled)
            return;
            
        Debug.Log("block hit start finished pirate");
        // Chains the end of the block-hit start straight into its return animation.
        characterAnim.SendMessage("OnBlockHitReturn");
    }

    void OnBlockHitReturnFinished()
    {
        if (!enabled)
            return;
            
        Debug.Log("on block hit return finished Pqte");
        OnStopBlocking();
    }

    void Awake()
    {
        // Caches the player's components from GameManager's player object, and the director and
        // camera from this object. OnEnable uses them, and Unity calls Awake before the first
        // OnEnable.
        characterGO = GameManager.Instance.playerGO;
        playerFightLogic = characterGO.GetComponent<PlayerFightLogic>();
        characterComp = characterGO.GetComponent<Character>();
        characterAnim = characterGO.GetComponent<CharacterAnimator>();
        charScriptedMovement = characterGO.GetComponent<CharacterScriptedMovement>();
        gameplaysManager = GameplaysManager.Instance;
        minionFightDirector = gameObject.GetComponent<MinionFightDirector>();
            
        cameraManager = CameraManager.Instance;
        qteCamera = gameObject.GetComponent<KillQteCamera>();

        interpTimeEffects = InterpolatedTimeEffects.Instance;
    }
        
    void OnPirateJumpLoop()
    {
        characterComp.CurrentMove = jumpAttackLoop;
        characterComp.SendMessage("OnStartNewMove");
    }

    void CheckHitUnFreeze()
    {
        float t = TimeManager.Instance.MasterSource.TotalTime;
        // Fires once per pending hit and never while the character is dead; in that case the timer
        // stays pending. CurrentHitData must be set, as its direction chooses between the
        // block-hit and normal return animations.
        if (hitUnfreezeTime > 0 && t >= hitUnfreezeTime && !characterComp.IsDead)
        {
            hitUnfreezeTime = -1;

            if (characterComp.CurrentHitData.hitDirection == PlayerFightLogic.HitDirections.BlockHit)
            {
                characterAnim.SendMessage("OnBlockHitReturn");
            }
            else
            {
                characterAnim.SendMessage("OnHitReturn");
            }
        }
    }

    void Update()
    {
        if (!enabled)
            return;
        float t = TimeManager.Instance.MasterSource.TotalTime;
        float it = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
        // The player counts as ready when near idle (threshold 0.7), in an attack return, or in
        // the block loop.
        if ((characterComp.IsNearIdle(0.7f) || characterComp.IsAttackingReturn || characterAnim.IsBlockingLoop()))
        {
            if (!ready)
            {
                OnReadyToStartQte();
                // Cancels the attack return OnEnable may have scheduled, so it cannot fire after
                // the walk and jump have begun.
                attackUnFreezeTime = -1f;
                ready = true;
            }
        }

        if (jumpAnimTime > 0f && t > jumpAnimTime)
        {
            jumpAnimTime = -1f;
            characterComp.CurrentMove = jumpAttackData;
            characterComp.SendMessage("OnStartNewMove");
            cameraManager.StartShake(CameraManager.ShakeTypes.Horizontal, 0.01f, 1.4f, 0.1f, 0.1f, false, true);
        }

        // Success chain: each step clears its own timer before acting so it runs once, and sets
        // the next step's time from the same interpolated clock.
        if (attackAnimTime > 0f && it >= attackAnimTime)
        {
            attackAnimTime = -1f;
            slashAnimTime = it + 0.05f;
            OnKillQteSuccess();
        }

        if (slashAnimTime > 0f && it >= slashAnimTime)
        {
            slashAnimTime = -1f;
            minionFightDirector.QteMinion.SendMessage("OnSlashFx");
        }

        if (killAnimTime > 0f && it >= killAnimTime)
        {
            killAnimTime = -1f;
            gameObject.SendMessage("OnKillQteBeast");
        }
            
            
        CheckHitUnFreeze();

        if (attackUnFreezeTime > 0 && t >= attackUnFreezeTime)
        {
            characterAnim.SendMessage("OnStartAttackReturnAnim");
            attackUnFreezeTime = -1;
        }

        // OnStopBlocking clears stopBlockTime itself.
        if (stopBlockTime > 0f && t >= stopBlockTime)
        {
            OnStopBlocking();
        }
    }
}
