/*
 * Runs the player's side of a crab kill quick-time event; swipes are not handled here. Enabling it
 * moves the player straight to the spot beside the QTE minion and sets timers that cancel attack,
 * block, evade and hit states carried over from normal fighting. A success message starts the
 * side's attack move, queues four interpolated-time effects and schedules the kill 0.4 s later on
 * the interpolated clock. A failure message deals damage and plays a hit. Update fires the pending
 * timers, each holding an absolute time or -1 for none.
 */
using UnityEngine;

public class PlayerCrabQteLogic : Logic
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
    /// Set only by OnInitBattle. OnKillQteFailed reads BeastNormalDamage from it, so OnInitBattle
    /// must arrive first.
    /// </summary>
    protected BattleData currentBattleData;
    protected bool successQte = false;
    protected bool failedQte = false;
    protected bool qteStarted = false;

    public HitData hitData;

    public MoveData playerLeftAttackData;
    public MoveData playerRightAttackData;

    public Transform leftPos;
    public Transform rightPos;
    public Transform fightCameraSource;
    public Transform fightCameraTarget;
    public float fightCameraSkew;

    /// <summary>
    /// Each timer holds the time a step is due, or -1 for none. beastKillTime uses the interpolated
    /// clock; the others use TimeManager's master clock.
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
    }

    void OnEnable()
    {
        if (minionFightDirector.IsLeftQteMinion)
        {
            // Unlike PirateQteLogicPlayer, positioning happens immediately with a 0.2 s lerp and
            // waits for no readiness check.
            charScriptedMovement.OnSetScriptedMovement(leftPos.position, leftPos.rotation, CameraManager.EasingTypes.Lerp,
                0.2f, true, 0, false, 0f, true);
        }
        else
        {
            charScriptedMovement.OnSetScriptedMovement(rightPos.position, rightPos.rotation, CameraManager.EasingTypes.Lerp, 
                0.2f, true, 0, false, 0f, true);
        }

        if (characterAnim.IsAttackAnim())
        {
            attackUnFreezeTime = TimeManager.Instance.MasterSource.TotalTime + 0.5f;
        }
        else
        {
            attackUnFreezeTime = -1;
        }

        // A block is stopped 0.2 s after enabling if already in its loop, or 0.35 s after
        // otherwise.
        if (characterComp.IsBlocking())
        {
            if (characterComp.IsBlockingLoop())
            {
                stopBlockTime = TimeManager.Instance.MasterSource.TotalTime + 0.2f;
            }
            else
            {
                stopBlockTime = TimeManager.Instance.MasterSource.TotalTime + 0.35f;
            }
        }

        if (characterComp.IsEvading())
        {
            characterComp.SendMessage("OnStopEvading");
        }

        characterAnim.SendMessage("ForceStopFreeze");
        // If the character is in a hit start, the hit return is due at once and fires on the next
        // CheckHitUnFreeze.
        if (characterAnim.IsHitStart())
        {
            hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;
        }
        // Read by OnAttackFinished to ignore attack-finished events that arrive just after
        // enabling.
        enabledTime = TimeManager.Instance.MasterSource.TotalTime;
        successQte = false;
        failedQte = false;
        qteStarted = false;
        beastKillTime = -1f;
    }

    void OnKillQteFailed()
    {
        // Applies the battle's BeastNormalDamage and shakes the camera. It then sends the
        // inspector-set hitData as OnHit before marking the failure.
        float damage = currentBattleData.BeastNormalDamage;
        characterComp.SendMessage("OnHealthDamage", damage);
        cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.2f, 0.360f, 0f, 0.1f, true, true);
        characterComp.SendMessage("OnHit", hitData);
        characterComp.SendMessage("PlayHitSuffer");
        failedQte = true;
    }

    void OnKillQteSuccess()
    {
        successQte = true;
        float t = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
        // Resets the master time multiplier to 1 before the interpolated effects are queued.
        TimeManager.Instance.MasterSource.TimeMultiplier = 1f;

        if (minionFightDirector.IsLeftQteMinion)
        {
            characterComp.CurrentMove = playerLeftAttackData;
            // The kill is due 0.4 s later on the interpolated clock on both sides; Update then
            // sends OnKillQteBeast.
            beastKillTime = t + 0.4f;
            // Four effects are added in order. The sides differ only in the first argument of the
            // first and third effect: 0.29 and 0.5 on the left, against 0.2 and 0.32 on the right.
            interpTimeEffects.AddInterpEffect(0.29f, 1f, 1f);
            interpTimeEffects.AddInterpEffect(0.1f, 1f, 0.01f);
            interpTimeEffects.AddInterpEffect(0.5f, 0.01f, 0.01f);
            interpTimeEffects.AddInterpEffect(0.1f, 0.01f, 1f);
        }
        else
        {
            characterComp.CurrentMove = playerRightAttackData;
            beastKillTime = t + 0.4f;
            interpTimeEffects.AddInterpEffect(0.2f, 1f, 1f);
            interpTimeEffects.AddInterpEffect(0.1f, 1f, 0.01f);
            interpTimeEffects.AddInterpEffect(0.32f, 0.01f, 0.01f);
            interpTimeEffects.AddInterpEffect(0.1f, 0.01f, 1f);
        }
        // Cancels any attack return scheduled by OnEnable so it cannot cut into the kill move.
        attackUnFreezeTime = -1;
        characterGO.SendMessage("PlaySwordSwish", true);
        if (minionFightDirector.IsLeftQteMinion)
        {
            // Only the left side adds the hard strike sound; both sides play the shield hit.
            GameAudioManager.Instance.PlaySoundDelayed("Player/hard_strike", 0.3f);
        }
        GameAudioManager.Instance.PlaySoundDelayed("hit_shield", 0.3f);
        // Sent last so the move assigned above is the one started.
        characterComp.SendMessage("OnStartNewMove");
    }

    void OnAttackFinished()
    {
        if (!enabled)
            return;
        float t = TimeManager.Instance.MasterSource.TotalTime;
        // Attack-finished events less than 0.5 s after OnEnable are ignored. Enabled at 20.0, an
        // event at 20.3 returns early; one at 20.6 sends OnKillQteBeast, flashes and schedules the
        // attack return for 20.75.
        if (t - enabledTime < 0.5f)
            return;
        attackUnFreezeTime = t + 0.15f;
        gameObject.SendMessage("OnKillQteBeast");
        EffectsManager.Instance.OnCriticalFlash();
        returnToCameraTime = t + 0.5f;
    }

    void OnHitStartNotify()
    {
        if (!enabled)
            return;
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
        hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;
    }

    void OnHitReturnFinished()
    {
        if (!enabled)
            return;
        characterComp.CurrentHitData = null;
        characterComp.gameObject.SendMessage("OnIdle");
    }

    void OnSpecialOneFinished()
    {
        if (!enabled)
            return;
        // Ends a special move by going idle.
        characterComp.gameObject.SendMessage("OnIdle");
    }

    void OnStopBlocking()
    {
        if (!enabled)
            return;
        characterComp.SendMessage("OnStopBlockingChar");
        stopBlockTime = -1f;
    }

    void OnBlockLoopEntered()
    {
        OnStopBlocking();
    }

    void OnBlockReturnFinished()
    {
        if (!enabled)
            return;
        // CurrentMove must be non-null; only a Block move is cleared.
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
        characterAnim.SendMessage("OnBlockHitReturn");
    }

    void OnBlockHitReturnFinished()
    {
        if (!enabled)
            return;
        OnStopBlocking();
    }

    void Awake()
    {
        // Caches the player's components from GameManager, and the director and camera from this
        // object. OnEnable depends on them, and Unity runs Awake before the first OnEnable.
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

    void Start()
    {
    }

    void CheckHitUnFreeze()
    {
        float t = TimeManager.Instance.MasterSource.TotalTime;
        // Fires once per pending hit and never while the character is dead. CurrentHitData must be
        // set, since its direction picks the block-hit or normal return.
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

        CheckHitUnFreeze();
        // Kill step queued by OnKillQteSuccess. The hit effect appears 1.25 units up and one unit
        // ahead of the character.
        if (beastKillTime > 0 && it >= beastKillTime)
        {
            beastKillTime = -1;
            gameObject.SendMessage("OnKillQteBeast");
            EffectsManager.Instance.OnCriticalFlash();
            Effects.AddCachedEffect(characterComp.transform.position + Vector3.up * 1.25f + characterComp.transform.forward, EffectsManager.Instance.FX_Hit01, 2f);
            cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.2f, 0.3f, 0f, 0.1f, true, true);
        }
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

        if (returnToCameraTime > 0f && t >= returnToCameraTime)
        {
            returnToCameraTime = -1f;
        }
    }
}
