/*
 * Runs a timed button-tapping sequence against this character in up to three waves, then plays a
 * final cutscene. OnEnable arms the timers. Update polls float timestamps on the master clock,
 * where -1 means disarmed, to start waves, fail them, apply damage, and pace camera shake and
 * growl sounds. OnNewWave spawns flying buttons that call back into
 * Signal_OnSnowballButtonPressed; popping every button either schedules the next wave or, after
 * the last wave, starts finalCutscene. Letting a wave's window lapse calls Failed, which plays an
 * attack and schedules ApplyDamage, and that same wave is then retried. Awake must run first
 * because it fills the component references every other method uses.
 */
using UnityEngine;

public class BlackWolfQteLogic : Logic
{
    public MoveData hitMove;
    public MoveData attackMove;
    public Cutscene finalCutscene;
    public Transform killCamTr;
    public CameraManager.EasingTypes easingType;
    public float easingDuration;

    protected UnityEngine.GameObject playerGO;
    protected Character characterComp;
    protected Character playerCharComp;
    protected CutscenesManager cutscenesManager;
    protected GameplaysManager gameplaysManager;
    protected UIRoot uiRoot;
    protected BattleData currentBattleData;
    protected SpamBubblesCamera bubblesCamera;
    protected CameraManager cameraManager;
    protected PlayerBlackWolfQteLogic playerBlackWolfQteLogic;

    /// <summary>
    /// Only waves 1 to 3 have layouts in OnNewWave; once currentWave reaches this count, clearing a
    /// wave plays finalCutscene instead of scheduling another wave.
    /// </summary>
    protected int maxWaves = 3;
    protected int  currentWave;
    
    protected int currentBubbles;
    protected int poppedBubbles;
    
    /// <summary>
    /// Every timestamp below is in master-clock seconds, and -1 disarms it, since Update only acts
    /// on values above zero; currentDuration is the length in seconds of the current wave's failure
    /// window.
    /// </summary>
    protected float currentDuration = -1.0f;
    protected float newWaveStartTime = -1.0f;
    protected float nextWaveTime = -1.0f;
    protected float nextShakeTime = -1.0f;
    protected float applyDamageTime = -1.0f;
    protected float nextGrowlSoundTime = -1.0f;

    void OnEnable()
    {
        float totalTime = TimeManager.Instance.MasterSource.TotalTime;
        // Arming shake, growl and wave timers at the current time makes the first Update start
        // wave 1 at once and begin the ambient effects; applyDamageTime is cleared so a hit still
        // pending from an earlier run is dropped.
        nextShakeTime = totalTime;
        nextWaveTime = totalTime;
        bubblesCamera.OnReset();
        bubblesCamera.OnSetStartTransform(killCamTr, easingType, easingDuration);
        
        poppedBubbles = 0;
        currentWave = 0;
        
        applyDamageTime = -1.0f;
        nextGrowlSoundTime = totalTime;
    }

    //Waves
    void OnNewWave()
    {
        // Each wave resets the pop count and advances currentWave. Clearing nextWaveTime keeps
        // Update from starting another wave, and stamping newWaveStartTime opens the failure
        // window that Update measures against currentDuration.
        poppedBubbles = 0;
        currentWave ++;
        newWaveStartTime = TimeManager.Instance.MasterSource.TotalTime;
        nextWaveTime = -1.0f;
        int label;
        // Shared offset added to every button position: one unit along -transform.right and 2.15
        // up, so each layout below is placed relative to this point.
        Vector3 gameplayOffset = transform.right * (-1 )+ Vector3.up * 2.15f;

        // Each case sets currentBubbles to the number of buttons it spawns (3, 4 or 6), so the pop
        // count that ends a wave equals the buttons shown; waves 1 and 3 choose one of three
        // layouts, since integer Random.Range excludes its upper bound.
        switch(currentWave)
        {
            case 1: //WAVE 1
                currentDuration = 2.5f;

                label = Random.Range(0, 3);
                currentBubbles = 3;
                if(label == 0)
                {
                    // Each button gets this GameObject and the method name, so a press is routed
                    // back to Signal_OnSnowballButtonPressed in this class; currentDuration is
                    // passed along with it.
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 0.85f + transform.right * -1.9f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 2.5f + transform.right * -0.2f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 0.85f + transform.right * 0.8f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                }
                else if(label == 1)
                {
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 2.1f + transform.right * -1.2f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 0.7f + transform.right * -0.3f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 2.1f + transform.right * 0.7f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                }
                else
                {
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 2.7f + transform.right * -1.75f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 0.8f + transform.right * -1.3f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 1.8f + transform.right * 0.0f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                }

                break;


            case 2: //WAVE2
                currentDuration = 2.0f;
                currentBubbles = 4;

                label = Random.Range(0, 2);
                label=1;
                if(label == 0)
                {
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 0.6f + transform.right * -0.3f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 2.65f + transform.right * -0.3f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 1.2f + transform.right * -1.8f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 1.2f + transform.right * 1.25f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                }
                else
                {
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 0.85f + transform.right * -0.5f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 2.8f + transform.right * -0.5f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 2.35f + transform.right * -2.0f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 2.35f + transform.right * 1.15f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                }

                break;


            case 3:
                currentDuration = 2.51f;
                currentBubbles = 6;
                label = Random.Range(0, 3);
                if(label == 0)
                {
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 0.8f + transform.right * -0.35f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 2.9f + transform.right * -0.35f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 1.8f + transform.right * -1.1f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 1.7f + transform.right * 0.75f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 1.7f + transform.right * -0.35f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 0.7f + transform.right * -2.45f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                }
                else if(label == 1)
                {
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 1.0f + transform.right * -0.9f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 3.1f + transform.right * -0.95f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 2.0f + transform.right * -1.65f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 1.9f + transform.right * 0.3f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 1.9f + transform.right * -0.85f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 0.95f + transform.right * 1.5f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                }
                else
                {
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 0.8f + transform.right * -0.5f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 2.9f + transform.right * -0.55f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 1.8f + transform.right * -1.25f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 1.7f + transform.right * 0.7f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 1.7f + transform.right * -0.45f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                    uiRoot.SpawnFlyingButton(transform.position + Vector3.up * 2.75f + transform.right * -2.45f + gameplayOffset, gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
                }
                break;
        }
        // From slice index 2 onward the failure window Update checks shrinks by 15%, e.g. wave 1's
        // 2.5 s becomes 2.125 s.
        if(currentBattleData.CurrentSliceIdx > 1)
        {
        currentDuration *= 0.85f;
        
        }
        
    }

    void Signal_OnSnowballButtonPressed(UIButton button)
    {
        // Called for each button pressed: spawns a hit effect at the pointer, 2.2 units past the
        // near clip plane, and gives a short shake. nextShakeTime is pushed 0.255 s ahead so the
        // one-second ambient shake in UpdateShaking waits for this one.
        float totalTime = TimeManager.Instance.MasterSource.TotalTime;

        Vector3 viewPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane + 2.2f);
        viewPos = Camera.main.ScreenToWorldPoint(viewPos);
        Effects.AddCachedEffect(viewPos, EffectsManager.Instance.FX_Hit01_small, 2.0f, true);

        cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.12f , 0.25f, 0.1f, 0.1f, true, true );
        nextShakeTime = totalTime + 0.255f;

        poppedBubbles++;

        // Popping the last button ends the wave, and disarming newWaveStartTime stops Update from
        // calling Failed for it.
        if(poppedBubbles >= currentBubbles)
        {
            //NEW WAVE
            
            Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"),false);
            newWaveStartTime = - 1.0f;
            
            // Before the final wave, this character plays hitMove and the next wave starts 0.46 s
            // later. After wave maxWaves, shake and growl timers are disarmed and finalCutscene is
            // sent to the cutscenes manager, and no wave is scheduled.
            if(currentWave < maxWaves)
            {
                nextWaveTime = totalTime + 0.46f;
                characterComp.CurrentMove = hitMove;
                characterComp.SendMessage("OnStartNewMove");
                EffectsManager.Instance.OnCriticalFlash();
                playerBlackWolfQteLogic.SendMessage("OnWeakAttack");
    
            }
            else
            {
                EffectsManager.Instance.OnCriticalFlash();
                nextShakeTime = -1.0f;
                nextGrowlSoundTime = -1.0f;
                cutscenesManager.SendMessage("OnPlayCutscene", finalCutscene);
            }
        }
        else
        {
            // A press that does not finish the wave still sends OnWeakAttack to the player QTE
            // logic.
            playerBlackWolfQteLogic.SendMessage("OnWeakAttack");
        }
    }

    /// <summary>
    /// Runs when a wave's window lapses with buttons left: the remaining buttons are hidden, this
    /// character plays attackMove, and damage is deferred 0.25 s to ApplyDamage. Decrementing
    /// currentWave lets the next OnNewWave increment it back, so failing wave 2 leaves currentWave
    /// at 1 and the retry is wave 2 again.
    /// </summary>
    void Failed()
    {
        Manager<UIRoot>.Get().HideAllFlyingButtons();
        Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("too_late"),true);

        characterComp.CurrentMove = attackMove;
        characterComp.SendMessage("OnStartNewMove");
        GameAudioManager.Instance.PlaySound("leone1", 1.0f);
        applyDamageTime = TimeManager.Instance.MasterSource.TotalTime + 0.25f;
        newWaveStartTime = -1.0f;
        currentWave --;
    }

    /// <summary>
    /// Sends 45 with OnFailed to the player QTE logic. If the player is then dead, the ambient
    /// timers are disarmed and no wave is scheduled; otherwise the failed wave restarts 1.2 s
    /// later.
    /// </summary>
    void ApplyDamage()
    {
        applyDamageTime = -1.0f;
        playerBlackWolfQteLogic.SendMessage("OnFailed", 45f);
        if(playerCharComp.IsDead)
        {
            nextShakeTime = -1.0f;
            nextGrowlSoundTime = -1.0f;
            return;
        }
        
        float totalTime = TimeManager.Instance.MasterSource.TotalTime;
        nextWaveTime = totalTime + 1.2f;
    }
    
    /// <summary>
    /// Returns this character to idle after a special move, unless the component is disabled or the
    /// character is dead.
    /// </summary>
    void OnSpecialOneFinished()
    {
        if(!enabled || characterComp.IsDead)
            return;
        OnAttackReturnFinished();
    }

    /// <summary>
    /// These callbacks chain the attack: charge ready starts the attack animation, attack finished
    /// starts the return, and return finished goes idle; each ignores the message while the
    /// component is disabled.
    /// </summary>
    void OnAttackChargeReady()
    {
        if(!enabled)
            return;
        characterComp.gameObject.SendMessage("OnStartAttackAnim");
    }

    void OnAttackFinished()
    {
        if(!enabled)
            return;
        characterComp.gameObject.SendMessage("OnStartAttackReturnAnim");
    }

    void OnAttackReturnFinished()
    {
        if(!enabled)
            return;
        characterComp.gameObject.SendMessage("OnIdle");
    }
    
    void OnNotifyPlayerRevive()
    {
        // After a revive, the failed wave restarts 1 s later, and shake and growl resume at once,
        // re-arming what ApplyDamage disarmed on the player's death.
        float totalTime = TimeManager.Instance.MasterSource.TotalTime;
        nextWaveTime = totalTime + 1.0f;
        nextShakeTime = totalTime;
        nextGrowlSoundTime = totalTime;
    }
    
    void Awake()
    {
        // Camera, battle data and player QTE logic are read from the parent object, and the
        // cutscene and gameplay managers from the object tagged GameManagers, so this component
        // must sit under a parent that carries those components.
        characterGO =  this.gameObject;
        characterComp = this.gameObject.GetComponent<Character>();
        playerGO = GameManager.Instance.playerGO;
        playerCharComp = playerGO.GetComponent<Character>();
        
        GameObject managers = GameObject.FindGameObjectWithTag("GameManagers");
        cutscenesManager = managers.GetComponent<CutscenesManager>();
        gameplaysManager = managers.GetComponent<GameplaysManager>();
        uiRoot = Manager<UIRoot>.Get();
        bubblesCamera = this.gameObject.transform.parent.GetComponent<SpamBubblesCamera>();
        cameraManager = CameraManager.Instance;
        currentBattleData = this.gameObject.transform.parent.GetComponent<BattleData>();
        playerBlackWolfQteLogic = this.gameObject.transform.parent.GetComponent<PlayerBlackWolfQteLogic>();
    }
    
    void UpdateShaking()
    {
        float totalTime = TimeManager.Instance.MasterSource.TotalTime;
        // While armed, repeats a one-second random shake about every second; a button press pushes
        // the next one back to 0.255 s after the press.
        if(totalTime > nextShakeTime)
        {
            cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.065f , 1.0f, 0.1f, 0.1f, false, true );
            nextShakeTime = totalTime + 1.0f;
        }
    }
    
    void UpdateGrowling()
    {
        float totalTime = TimeManager.Instance.MasterSource.TotalTime;
        if(totalTime > nextGrowlSoundTime)
        {
            // Integer Random.Range(1,5) yields 1 to 4, picking one of four numbered growl sounds.
            GameAudioManager.Instance.PlaySound("wolf_growling_panting0" + Random.Range(1,5) , false);
            nextGrowlSoundTime = totalTime + 1.0f;
        }
    }
    
    // Update is called once per frame
	void Update () 
    {
        if(!enabled)
            return;
        
        float totalTime = TimeManager.Instance.MasterSource.TotalTime;
        
        // A disarmed timer skips the helper entirely; UpdateShaking and UpdateGrowling then do
        // their own time comparison.
        if(nextShakeTime > 0.0f)
        {
            UpdateShaking();
        }
        
        if(nextGrowlSoundTime > 0.0f)
        {
            UpdateGrowling();
        }
        
        // Damage is applied before the wave start is checked, and a wave started this frame stamps
        // newWaveStartTime before the failure test, which then waits a full currentDuration.
        if(applyDamageTime > 0.0f && totalTime >= applyDamageTime)
        {
            ApplyDamage();
        }

        if(nextWaveTime > 0.0f && totalTime >= nextWaveTime)
        {
            OnNewWave();
        }

        // A wave fails once more than currentDuration seconds pass after its start, e.g. a start
        // at 10.0 with 2.5 s calls Failed on the first frame after 12.5.
        if(newWaveStartTime > 0.0f && totalTime > newWaveStartTime + currentDuration)
        {
            Failed();
        }
    }
}
