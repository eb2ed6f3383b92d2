/*
 * Drives a two-stage quick-time sequence for the single minion chosen by the fight director, then
 * hands control back to the fight gameplay. Update polls float timestamps where -1 means disarmed:
 * a random delay on the master clock starts stage one, a button placed at the first projectile
 * under slowed time, and the later stages run on the interpolated-effects clock. Pressing the
 * button in time queues stage two, a swipe arrow whose success arrives through OnPlayerSuccessQte.
 * A miss in either stage shows a too-late message and schedules OnChangeGameplay, which switches
 * back to Fight and disables this component.
 */
using UnityEngine;

public class GoblinQteLogic : Logic
{
    protected GameObject playerGO;
    protected Character characterComp;
    protected Character playerCharComp;

    protected CharacterAnimator	characterAnim;
    protected MinionFightDirector minionFightDirector;
    protected InterpolatedTimeEffects interpTimeEffects;
    protected GameplaysManager gameplaysManager;
    protected BattleData currentBattleData;
    protected KillQteCamera killCamera;
    protected CameraManager cameraManager;
    protected MinionProjectilesManager projectilesManager;
    /// <summary>
    /// Set by the button press in stage one and by OnPlayerSuccessQte in stage two; it is reset at
    /// enable and at the start of stage two, so each stage judges only its own input.
    /// </summary>
    protected bool success;
    
    public AttackMoveData minionQteAttack;
    public SpecialMoveData minionQteDeath;
    public float miniGameMinStartDelay;
    public float miniGameMaxStartDelay;
    public float miniGameDuration;
    public float miniGameTwoDuration;
    public float slowTimeFactor;
    public Transform killCamTr;
    public CameraManager.EasingTypes easingType;
    public float easingDuration;
    public Transform killCamFinishTr;
    public CameraManager.EasingTypes finishEasingType;
    public float finishEasingDuration;
    public Transform killCamFailedTr;

    /// <summary>
    /// minigameOneStartTime is compared with the master clock, and the other timestamps with the
    /// interpolated-effects clock; -1 disarms each one.
    /// </summary>
    protected float minigameOneStartTime = -1.0f;
    protected float minigameTwoStartTime = -1.0f;
    protected float minigameOneEndTime = -1.0f;
    protected float minigameTwoEndTime = -1.0f;
    protected float changeGameplayTime = -1.0f;
    protected float returnCameraTime = -1.0f;
    
   
    void OnEnable()
    {
        // Only the QteMinion starts the attack move and schedules stage one after a random delay
        // between the min and max fields; any other minion disables itself here, so its Update
        // does nothing.
        if(gameObject == minionFightDirector.QteMinion)
        { 
            Debug.Log("QTE!!!" + this.gameObject.name);
            characterComp.CurrentMove = minionQteAttack;
            gameObject.SendMessage("OnStartNewMove");
            
            float gameTime = TimeManager.Instance.MasterSource.TotalTime;
            minigameOneStartTime = gameTime + Random.Range(miniGameMinStartDelay, miniGameMaxStartDelay);
            minigameOneEndTime = -1.0f;
            minigameTwoStartTime = -1.0f;
            minigameTwoEndTime = -1.0f;
            changeGameplayTime = -1.0f;
            returnCameraTime = -1.0f;
            
            killCamera.OnReset();
            killCamera.OnSetStartTransform(killCamTr, easingType, easingDuration);

            success = false;
            characterComp.IsDead = false;
            cameraManager.EndShakeImmediately();
            
        }
        else
        {
            enabled = false;
        }
    }
    
    void OnStartMinigameOne()
    {
        Debug.Log ("START MINIGAME ONE");
        
        
        // Slows the master clock to slowTimeFactor and spawns the button just in front of
        // projectile 0, so projectiles must hold at least one entry. Clearing minigameOneStartTime
        // at the end stops Update from calling this again.
        cameraManager.EndShakeImmediately();
        playerGO.SendMessage("OnSetCustomShakeStrenght", 0.12f);
        
        float qteTime = interpTimeEffects.TimeSource.TotalTime;
        TimeManager.Instance.MasterSource.TimeMultiplier = slowTimeFactor;
        
        float timeMultiplierDiff = 1.0f;
        switch(currentBattleData.Difficulty)
        {
            case MonsterSpawner.SpawnDifficulty.easy:
                timeMultiplierDiff = 1.01f;
                break;


            case MonsterSpawner.SpawnDifficulty.medium:
                timeMultiplierDiff = 0.96f;
                break;
            
            
            case MonsterSpawner.SpawnDifficulty.hard:
                timeMultiplierDiff = 0.925f;
                break;
            
            
            case MonsterSpawner.SpawnDifficulty.nightmare:
                timeMultiplierDiff = 0.89f;
                break;
                
                case MonsterSpawner.SpawnDifficulty.hell:
                timeMultiplierDiff = 0.86f;
                break;
        }
        Manager<UIRoot>.Get().SpawnFlyingButton(projectilesManager.projectiles[0].transform.position + projectilesManager.projectiles[0].transform.forward * 0.1f, this.gameObject, "Signal_OnSnowballButtonPressed", 2.0f);
        
        // The window is scaled by difficulty and measured on the interpolated clock, e.g. a
        // miniGameDuration of 2 gives 2.02 s on easy and 1.72 s on hell.
        minigameOneEndTime = qteTime + miniGameDuration * timeMultiplierDiff;
        minigameOneStartTime = -1.0f;
    }
    
    void Signal_OnSnowballButtonPressed(UIButton button)
    {
        
        // A press in stage one marks success, asks the battle data to block, and pulls the stage's
        // end to 0.05 s away, so OnEndMinigameOne follows almost at once.
        success = true;
        float qteTime = interpTimeEffects.TimeSource.TotalTime;
        Debug.Log ("SUCCESS BUTTON");

        currentBattleData.SendMessage("OnBlockRequest");
        
        minigameOneEndTime = qteTime +  0.05f;
    }
    
    void OnEndMinigameOne()
    {
        Debug.Log ("end mini game one");
        // On success, stage two starts 1.3 s later on the interpolated clock; otherwise the button
        // is hidden and the switch back to Fight is scheduled 1.5 s out.
        minigameOneEndTime = -1.0f;
        float qteTime = interpTimeEffects.TimeSource.TotalTime;
        interpTimeEffects.AddInterpEffect(0.1f, slowTimeFactor, 1.0f);
        
        if(success)
        {
            
            minigameTwoStartTime = qteTime + 1.3f;

           
        }
        else
        {
            Manager<UIRoot>.Get().HideAllFlyingButtons();
            Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("too_late"),true);
            changeGameplayTime = qteTime + 1.5f;
        }
        
        
    }

    void OnStartMinigameTwo()
    {
        Debug.Log ("START MINIGAME TWO");
                
        // Sets the master multiplier to 0.1 and resets success for this stage, then stores a
        // random direction in CurrentQteRequest and shows it as a swipe arrow.
        currentBattleData.SendMessage("OnQteStarted");
        float qteTime = interpTimeEffects.TimeSource.TotalTime;
        TimeManager.Instance.MasterSource.TimeMultiplier = 0.1f;
        float timeMultiplierDiff = 1.0f;
        success = false;
        
        switch(currentBattleData.Difficulty)
        {
            case MonsterSpawner.SpawnDifficulty.easy:
                timeMultiplierDiff = 1.05f;
                break;


            case MonsterSpawner.SpawnDifficulty.medium:
                timeMultiplierDiff = 1.0f;
                break;
            
            
            case MonsterSpawner.SpawnDifficulty.hard:
                timeMultiplierDiff = 0.95f;
                break;
            
            
            case MonsterSpawner.SpawnDifficulty.nightmare:
                timeMultiplierDiff = 0.9f;
                break;
                
                case MonsterSpawner.SpawnDifficulty.hell:
                timeMultiplierDiff = 0.89f;
                break;
        }
        // Uses the same difficulty scaling as stage one, e.g. a miniGameTwoDuration of 1.5 on hard
        // gives 1.425 s.
        minigameTwoEndTime = qteTime + miniGameTwoDuration * timeMultiplierDiff;
        minigameTwoStartTime = -1.0f;
        
        currentBattleData.CurrentQteRequest = PlayerFightLogic.GetRandomAttackDirection(true); 
        Manager<UIRoot>.Get().ShowSwipeArrow(currentBattleData.CurrentQteRequest);
    }

    void OnEndMinigameTwo()
    {
        
        // On success, no switch back to Fight is scheduled here; in this class, only the failure
        // branches and OnDieQte set changeGameplayTime. On failure, the parent gets
        // OnKillQteFailed and the switch is scheduled 1.1 s out.
        Debug.Log ("END MINIGAME TWO");
        minigameTwoEndTime = -1.0f;
        currentBattleData.SendMessage("OnQteFinished");
        float qteTime = interpTimeEffects.TimeSource.TotalTime;
        interpTimeEffects.AddInterpEffect(0.1f, 0.1f, 1.0f);
        
        Manager<UIRoot>.Get().HideSwipeArrow();
        
        if(success)
        {
            
            Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"),false);
            
        }
        else
        {
            
            Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("too_late"),true);
            transform.parent.SendMessage("OnKillQteFailed");
            changeGameplayTime = qteTime + 1.1f;
        }
        
    }

    void OnPlayerSuccessQte()
    {
        // Mathf.Min only brings the end closer, to at most 0.1 s away; if stage two has already
        // ended, the -1 stays and Update does not run it again.
        Debug.Log ("player success" + minigameTwoEndTime);
        success = true;
        float qteTime = interpTimeEffects.TimeSource.TotalTime;
        minigameTwoEndTime = Mathf.Min( minigameTwoEndTime, qteTime + 0.1f);
    }

    void OnChangeGameplay()
    {
        // Disabling makes Update return early, so no timestamp fires again until OnEnable re-arms
        // them.
        changeGameplayTime = -1.0f;
        gameplaysManager.SendMessage("OnChangeGameplay", GameplaysManager.GameplayTypes.Fight);

        enabled = false;
    }

    void OnThrowBackDagger()
    {
        // Aims projectile 0 at a point 1.5 up from this minion and throws it there with 10.0, then
        // moves the kill camera to killCamFinishTr.
        Transform daggerTr = projectilesManager.projectiles[0].transform;
        Vector3 pos = transform.position + Vector3.up * 1.5f;
        daggerTr.LookAt(pos , Vector3.up);
        projectilesManager.projectiles[0].Throw( projectilesManager.projectiles[0].transform, pos, 10.0f);
        
        GameAudioManager.Instance.PlaySound("Nanook/Goblin/goblin_knife_bounce", false);
        
        killCamera.OnSetStartTransform(killCamFinishTr, finishEasingType, finishEasingDuration);
    }
    
    void OnSpecialOneFinished()
    {
        // Returns the minion to idle after a special move, unless the component is disabled or the
        // minion is dead.
        if(!enabled || characterComp.IsDead)
            return;
        OnAttackReturnFinished();
    }
    
    /// <summary>
    /// These callbacks chain the attack: charge ready starts the attack animation, attack finished
    /// starts the return, and return finished goes idle; each is ignored while disabled.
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

    void OnDieQte()
    {
        // Plays the QTE death move and marks the minion dead, which stops OnSpecialOneFinished
        // from idling it, then schedules the switch back to Fight 1.3 s later on the interpolated
        // clock.
        characterComp.CurrentMove = minionQteDeath;
        gameObject.SendMessage("OnStartNewMove");
        characterComp.IsDead = true;
        GameAudioManager.Instance.PlaySoundRange("Nanook/Goblin/goblin_whining",4 );
        GameAudioManager.Instance.PlaySoundRange("Player/sword_strikes", 3);
        cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.1f , 0.25f, 0.0f, 0.0f, true, false);
        
        
        float qteTime = interpTimeEffects.TimeSource.TotalTime;
        changeGameplayTime = qteTime + 1.30f;
    }

    void Awake()
    {
        characterGO =  this.gameObject;
        characterComp = this.gameObject.GetComponent<Character>();
        characterAnim = this.gameObject.GetComponent<CharacterAnimator>();
        
        playerGO = GameManager.Instance.playerGO;
        playerCharComp = playerGO.GetComponent<Character>();
        
        // The director, kill camera and battle data come from the parent object; OnEnable reads
        // the director and camera, so this component must sit under a parent that carries them.
        minionFightDirector = transform.parent.GetComponent<MinionFightDirector>();
        killCamera = transform.parent.GetComponent<KillQteCamera>();
        currentBattleData = transform.parent.GetComponent<BattleData>();
        
        GameObject managers = GameObject.FindGameObjectWithTag("GameManagers");
        gameplaysManager = managers.GetComponent<GameplaysManager>();
        interpTimeEffects = InterpolatedTimeEffects.Instance;
        cameraManager = CameraManager.Instance;
        projectilesManager = GetComponent<MinionProjectilesManager>();
    }
    
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        if(!enabled)
            return;
        
        // Only stage one's start is compared with the master clock; every later timer uses the
        // interpolated clock, the same source it was set from.
        float gameTime = TimeManager.Instance.MasterSource.TotalTime;
        float qteTime = interpTimeEffects.TimeSource.TotalTime;
        
        if(minigameOneStartTime > 0.0f && gameTime >= minigameOneStartTime)
        {
            OnStartMinigameOne();
        }
        
        if(minigameOneEndTime > 0.0f && qteTime >= minigameOneEndTime)
        {
            OnEndMinigameOne();
        }
        
        if(minigameTwoStartTime > 0.0f && qteTime >= minigameTwoStartTime)
        {
            OnStartMinigameTwo();
        }
        
        if(minigameTwoEndTime > 0.0f && qteTime >= minigameTwoEndTime)
        {
            OnEndMinigameTwo();
        }
        
        // The switch back to Fight waits while the player is dead and fires on the first frame
        // after the player is no longer dead.
        if(changeGameplayTime > 0.0f && qteTime >= changeGameplayTime
           && !playerCharComp.IsDead ) 
        {
            OnChangeGameplay();
        }
    }

}
