/*
 * Runs a button-mashing resist mini-game. Each touch raises a target resist value, the target
 * decays over time, and the shown resist value eases toward it. That value drives the player
 * animator, the beast, the resist camera and camera shakes. Reaching 0 or 1 sets miniGameEndTime,
 * and Update waits for that time before playing a failure or success cutscene. Timer fields use -1
 * to mean "not scheduled".
 */
using UnityEngine;

public class PlayerSepronResistLogic : Logic {

    protected Character characterComp;
    protected CutscenesManager cutscenesManager;
    protected CharacterAnimator characterAnim;
    protected GameplaysManager gameplaysManager;
    protected CameraManager cameraManager;
    protected GameObject beastGO;
    protected ResistCamera resistCamera;

    /// <summary>
    /// Set by OnHitStartFinished and consumed by CheckHitUnFreeze, which resets it to -1 after
    /// sending the hit-return message.
    /// </summary>
    protected float hitUnfreezeTime = -1;
    /// <summary>
    /// resistValue is the live gauge in 0..1 and resistValueTarget is where the gauge is heading.
    /// The ForAnim pair is a slower, stepped copy that feeds the animator.
    /// </summary>
    protected float resistValue;
    protected float resistValueTarget;
    protected float resistValueForAnim;
    protected float resistValueForAnimTarget;
    protected float resistDecrement;
    protected float resistIncrement;
    protected float nextBeastPushTime = -1;
    protected float miniGameStartTime = -1;
    protected float miniGameEndTime = -1;
    protected float nextBasicShakeTime = -1;
    protected float beastFinalAnimTime = -1;
    protected float lastTouchTime = -1;
    protected float lastBeastHissTime = -1;
    protected float lastEffortTime = -1;
    protected bool success;
    protected bool hitStarted;
    protected BattleData currentBattleData;

    public MoveData playerResistMoveData;
    public MoveData playerResistSuccessData;
    public HitData playerHeavyHitData;
    public Cutscene[] finishSuccessCutscene;
    public Cutscene[] finishFailedCutscene;

    public ParticleSystem resistFx;
    public Vector3 fxLocalOffset;

    #region TouchesManagement
    /// <summary>
    /// Touches are ignored once the gauge has hit 0. Each touch adds 0.045 to the target, capped at
    /// 1. Starting from 0.5 with no decay, 12 touches reach 1 (0.5/0.045 ≈ 11.1).
    /// </summary>
    void TouchInput()
    {
        if (!this.enabled)
            return;

        if (resistValue <= 0)
            return;

        float currentTime = TimeManager.Instance.MasterSource.TotalTime;
        resistValueTarget += resistIncrement;
        resistValueTarget = Mathf.Min(resistValueTarget, 1);
        // Shake, flash and effort sound are throttled to one burst per 0.15 s, so rapid taps still
        // count but do not stack feedback.
        if (currentTime - lastTouchTime > 0.15f)
        {            
            float shakeDuration = 0.1f;
            cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.05f, shakeDuration, 0, 0);
            // Restarts the long basic shake 0.1 s after this 0.1 s touch shake ends.
            nextBasicShakeTime = currentTime + shakeDuration + 0.1f;
            lastTouchTime = currentTime;
            EffectsManager.Instance.OnCriticalFlash();
            if (Random.Range(0, 2) == 0 && currentTime - lastEffortTime > 0.6f)
            {
                GameAudioManager.Instance.PlaySoundRange("human_effort", 10);
                lastEffortTime = currentTime;
            }
        }
        // Success is flagged as soon as the target reaches 1. The gauge itself still eases up and
        // triggers the success branch in UpdateResistValue.
        if (resistValueTarget >= 1)
        {
            success = true;
            nextBasicShakeTime = -1;
        }
    }

    void StartBasicShake()
    {
        // A 20 s shake acts as the background rumble until a touch shake replaces it.
        cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.05f, 20f, 0, 0.1f);
        nextBasicShakeTime = -1;
    }
    #endregion

    #region ResistManagement
    void UpdateResistValue()
    {
        if (resistValue <= 0 || !this.enabled)
            return;

        float currentTime = TimeManager.Instance.MasterSource.TotalTime;
        float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
        // Every 0.5 s the animation target snaps to the current gauge, so the animator follows in
        // steps rather than every frame. A hiss plays at most once every 2 s.
        if (nextBeastPushTime > 0 && currentTime > nextBeastPushTime)
        {
            nextBeastPushTime = currentTime + 0.5f;
            resistValueForAnimTarget = resistValue;
            if (Random.Range(0, 2) == 0)
                GameAudioManager.Instance.PlaySoundRange("water_splash", 8);
            if (currentTime - lastBeastHissTime > 2)
            {
                GameAudioManager.Instance.PlaySoundRange("sepron_hit", 2);
                lastBeastHissTime = currentTime;
            }
        }
        // The target decays at 0.12 per second. The player must average about 2.7 touches per
        // second (0.12/0.045) just to hold position.
        if (!success)//don't change defense when success
			resistValueTarget -= resistDecrement * deltaTime;
		// The gauge moves at most 0.15 per second. From the 0.5 start, failing takes at least
		// about 3.3 s.
		resistValue = Mathf.MoveTowards(resistValue, resistValueTarget, deltaTime * 0.15f);
		resistValueForAnim = Mathf.MoveTowards(resistValueForAnim, resistValueForAnimTarget, deltaTime * 0.8f);
		characterAnim.SendMessage("SetResistValue", resistValueForAnim);
        
        beastGO.SendMessage("OnUpdateResistValue", resistValue);        
        resistCamera.SendMessage("OnUpdateResistValue", resistValue);
        
        // Failure deals 1.5 times the battle's heavy damage and plays the heavy hit. It schedules
        // the failed cutscene 0.9 s later. Update stops calling this method once miniGameEndTime
        // is set.
        if (resistValue <= 0)
        {
            resistValue = 0;
            float fullHeavyDamage = currentBattleData.BeastHeavyDamage * 1.5f;
            characterComp.SendMessage("OnHealthDamage", fullHeavyDamage);
            cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.4f, 0.36f, 0, 0.1f);
			characterComp.SendMessage("OnHit", playerHeavyHitData);
			characterComp.SendMessage("PlayHitSuffer");
			beastGO.SendMessage("OnResistFailed");
			
			//move
			resistCamera.OnMoveTargetAndSourcePlayer(new Vector3(0, -0.60f, -1), new Vector3(0, 1, -1), CameraManager.EasingTypes.EaseOutQuad, 0.2f);
			
			miniGameEndTime = currentTime + 0.9f;
			success = false;
			Manager<UIRoot>.Get().BlinkFinished();
			Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("too_late"), true);
        }
        // Success switches the player to the success move and ends the mini-game at once, so the
        // success cutscene can start on the next frame.
        if (resistValue >= 1)
        {
            resistValue = 1;

            cameraManager.StartShake(CameraManager.ShakeTypes.MoreUp, 0.1f, 0.3f, 0, 0.1f);

            characterComp.CurrentMove = playerResistSuccessData;
            characterComp.SendMessage("OnStartNewMove");
            miniGameEndTime = currentTime;
            success = true;
            nextBasicShakeTime = -1;
            Manager<UIRoot>.Get().BlinkFinished();
            Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"), false);
            GameAudioManager.Instance.PlaySound("sepron_attack0", false);
            GameAudioManager.Instance.PlaySound("ralenti", false);
            EffectsManager.Instance.OnCriticalFlash();
        }

        if (nextBasicShakeTime > 0 && currentTime > nextBasicShakeTime)
            StartBasicShake();
    }

    void OnGetResistDecrement(float currentResist)
    {
    }
    #endregion

    #region AnimationCallbacks
    /// <summary>
    /// Each enable resets the mini-game to a half-full gauge. The first beast push comes 0.5 s
    /// later, and the first hiss no sooner than 2 s later.
    /// </summary>
    void OnEnable()
    {
        characterComp.CurrentMove = playerResistMoveData;
        characterAnim.SendMessage("OnResist");

        resistValue = 0.5f;
        resistValueTarget = resistValue;
        resistValueForAnim = resistValue;
        resistValueForAnimTarget = resistValue;
        resistIncrement = 0.045f;
        resistDecrement = 0.12f;
        float currentTime = TimeManager.time;
        this.lastBeastHissTime = currentTime;
        this.lastEffortTime = currentTime;
        success = false;
        hitStarted = false;
        lastTouchTime = -1;
        characterAnim.SendMessage("SetResistValue", resistValue);
        nextBeastPushTime = currentTime + 0.5f;
        StartBasicShake();
        
        if (resistFx != null)
        {
			resistFx.gameObject.SetActive(true);
            // The resist effect is reparented to the player's shield so it follows the block pose.
            resistFx.transform.parent = WorldGame.Instance.Player.Shield.transform;
            resistFx.transform.localPosition = Vector3.zero;
			resistFx.enableEmission = true;
		}
		Manager<UIRoot>.Get().LaunchBlinkFlyer(new Vector3(-0.2f, 1.9f, 0), 0.5f, 0.3f);

    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Spawns a hit effect one unit above the character and replays the in-game hit animation from
    /// its start. hitStarted lets OnHitReturnFinished finish the hit even after the component is
    /// disabled.
    /// </summary>
    void OnHitStartEnter()
    {
        if (!this.enabled)
            return;
        Effects.AddCachedEffect(characterComp.transform.position + Vector3.up * 1, EffectsManager.Instance.FX_Hit01, 2, true);
        UIIngamePage ingamePage = UIManager.Instance.ActivePage.GetComponent<UIIngamePage>();
        ingamePage.HitAnimation.SetActive(true);
        ingamePage.HitAnimation.GetComponent<Animation>().Rewind();
        ingamePage.HitAnimation.GetComponent<Animation>().Play();
        hitStarted = true;
    }

    void OnHitStartFinished()
    {
        if (!this.enabled)
            return;
        // Setting the unfreeze time to now makes CheckHitUnFreeze send the return message on the
        // next enabled Update.
        hitUnfreezeTime = TimeManager.Instance.MasterSource.TotalTime;

    }

    void OnHitReturnFinished()
    {
        // Returns only when the component is disabled and no hit is in progress. A hit begun while
        // enabled still completes.
        if (!this.enabled && !hitStarted)
            return;
        Debug.Log("HIT RETURN");
        hitStarted = false;

        // Clearing the hit data must come after CheckHitUnFreeze has read hitDirection, or that
        // read would have no hit data to use.
        characterComp.CurrentHitData = null;
        characterComp.gameObject.SendMessage("OnIdle");
    }

    void OnSpecialOneFinished()
    {
        if (!this.enabled)
            return;
        characterComp.gameObject.SendMessage("OnIdle");
    }

    #endregion

    /// <summary>
    /// UpdateResistValue and Update use the beast, resist camera and battle data stored here. This
    /// message has to arrive before the mini-game is enabled.
    /// </summary>
    void OnInitBattle(BattleData battleData)
    {
        currentBattleData = battleData;
        beastGO = battleData.mainBeastGO;
        resistCamera = battleData.gameObject.GetComponent<ResistCamera>();        
    }

    void Awake()
    {
        characterGO = GameManager.Instance.playerGO;
        characterComp = characterGO.GetComponent<Character>();
        characterAnim = characterGO.GetComponent<CharacterAnimator>();
        gameplaysManager = GameplaysManager.Instance;
        cutscenesManager = CutscenesManager.Instance;
        cameraManager = CameraManager.Instance;
    }

    void CheckHitUnFreeze()
    {
        float timer = TimeManager.Instance.MasterSource.TotalTime;

        if (hitUnfreezeTime > 0 && timer >= hitUnfreezeTime)
        {
            hitUnfreezeTime = -1;
            // Block hits and normal hits use different return animations.
            if (characterComp.CurrentHitData.hitDirection == PlayerFightLogic.HitDirections.BlockHit)
                characterAnim.SendMessage("OnBlockHitReturn");
            else
                characterAnim.SendMessage("OnHitReturn");
        }
    }

    void Update()
    {
        if (!this.enabled)
            return;

        float currentTime = TimeManager.Instance.MasterSource.TotalTime;
        // The gauge only updates while no end time is pending.
        if (miniGameEndTime < 0)
            UpdateResistValue();
        if (!characterComp.IsDead)
            CheckHitUnFreeze();

        // The cutscene waits while the character is dead, because the end time is left unchanged.
        if (miniGameEndTime > 0 && currentTime > miniGameEndTime && !characterComp.IsDead)
        {
            // Cutscene arrays are indexed by CurrentSliceIdx - 1, so slice 1 uses element 0.
            if (success)
                cutscenesManager.SendMessage("OnPlayCutscene", finishSuccessCutscene[currentBattleData.CurrentSliceIdx - 1]);
            else
                cutscenesManager.SendMessage("OnPlayCutscene", finishFailedCutscene[currentBattleData.CurrentSliceIdx - 1]);
            miniGameEndTime = -1;
            if (resistFx != null)
            {
                resistFx.gameObject.SetActive(false);
            }
        }

        if (beastFinalAnimTime > 0 && currentTime > beastFinalAnimTime)
		{
			beastFinalAnimTime = -1;
			beastGO.SendMessage("OnResistPlayerSuccess");//trigger the animation on the beast
		}
    }
}
