/*
 * Runs a timed two-swipe kill sequence on the minion that the parent MinionFightDirector names as
 * its QTE minion, and disables itself on any other minion. OnEnable starts the minion's attack
 * move and schedules the minigame. Update then polls timestamp fields and calls the start, end,
 * gameplay-change and fail handlers in turn. OnStartMinigame slows time and shows a random swipe
 * arrow. The two success messages push the end time back and move the kill camera forward, and
 * OnEndMinigame picks one of three outcomes from the success and firstSuccess flags. Every path
 * ends by sending the Fight gameplay change to GameplaysManager.
 */
using UnityEngine;
using KGFUtils;

public class EternalQteLogic : Logic
{
	// Private Data

	protected GameObject playerGO;

	protected Character characterComp;
	protected Character playerCharComp;
    protected CharacterAnimator characterAnim;

	protected MinionFightDirector minionFightDirector;

	protected InterpolatedTimeEffects interpTimeEffects;

    protected GameplaysManager gameplaysManager;
    protected BattleData currentBattleData;
	protected KillQteCamera killCamera;

	/// <summary>
	/// -1 marks a timer as unscheduled. Update fires a timer only when its value is above zero and
	/// has been reached, and each handler sets its own timer back to -1 so it fires once.
	/// </summary>
	protected float minigameStartTime = -1f;
	protected float minigameEndTime = -1f;
	protected float changeGameplayTime = -1;
	protected float returnCameraTime = -1;
	protected float failTime = -1;

	/// <summary>
	/// success is set only by the second correct swipe and firstSuccess only by the first.
	/// OnEndMinigame reads both to choose between a full kill, a half-finished kill and a miss.
	/// </summary>
	protected bool success;
	protected bool firstSuccess;

	// Inspector Data

	public AttackMoveData minionQteAttack;
	public SpecialMoveData minionQteDeath;

	// Specific Data

    public float miniGameStartDelay;
    public float miniGameDuration;
    public float slowTimeFactor;

	public Transform killCamTr;
	public CameraManager.EasingTypes easingType;
	public float easingDuration;
	public Transform killCamSecondTr;
	public CameraManager.EasingTypes secondEasingType;
	public float secondEasingDuration;
	public Transform killCamFinishTr;
	public CameraManager.EasingTypes finishEasingType;
	public float finishEasingDuration;
	public Transform killCamFailedTr;


	private void OnEnable ()
	{
		// Non-QTE minions disable themselves here. The message handlers below still check enabled
		// because SendMessage also reaches disabled components.
		if ( this.gameObject == minionFightDirector.QteMinion )
		{
			characterComp.CurrentMove = minionQteAttack;

			characterComp.SendMessage( "OnStartNewMove" );
			characterComp.SendMessage( "OnNotifyStartAttackCharge", characterComp.CurrentMove, SendMessageOptions.DontRequireReceiver );

			// The start time is measured on the master source, the same clock that Update compares
			// it against.
			float timElapsed = TimeManager.Instance.MasterSource.TotalTime;
			this.minigameStartTime = timElapsed + this.miniGameStartDelay;
			// The cue is timed to play half a second before the slowdown begins.
			GameAudioManager.Instance.PlaySoundDelayed("ralenti", miniGameStartDelay - 0.5f);
            this.minigameEndTime = -1f;
            this.changeGameplayTime = -1f;
            this.returnCameraTime = -1f;

            this.firstSuccess = false;
            this.failTime = -1f;


			// The camera is reset before each new start transform. Every camera change in this
			// class uses this same pair of calls.
			this.killCamera.OnReset();
			this.killCamera.OnSetStartTransform( this.killCamTr, this.easingType, this.easingDuration );

			this.success = false;
			// Cleared so that OnSpecialOneFinished treats a re-enabled minion as alive again.
			this.characterComp.IsDead = false;
        }
		else
		{
			this.enabled = false;
		}
	}


	protected void OnStartMinigame() {
		currentBattleData.SendMessage ("OnQteStarted");

		float timElapsed = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;

		// Slows the master source. OnEndMinigame hands time back through an interpolated effect
		// that ends at 1.
		TimeManager.Instance.MasterSource.TimeMultiplier = this.slowTimeFactor;
        float factor = 1;

        // A harder difficulty shortens the window. For example, miniGameDuration 2 on hard gives 2
        // × 0.93 = 1.86 s of interpolated time, and an unlisted difficulty keeps a factor of 1.
        switch (currentBattleData.Difficulty)
        {
            case MonsterSpawner.SpawnDifficulty.easy:
                factor = 1f;
                break;
            case MonsterSpawner.SpawnDifficulty.medium:
                factor = 0.98f;
                break;
            case MonsterSpawner.SpawnDifficulty.hard:
                factor = 0.93f;
                break;
            case MonsterSpawner.SpawnDifficulty.nightmare:
                factor = 0.88f;
                break;
            case MonsterSpawner.SpawnDifficulty.hell:
                factor = 0.87f;
                break;
        }

        this.minigameEndTime = timElapsed + this.miniGameDuration * factor;
		// Clearing the start time stops Update from calling this method again on the next frame.
		this.minigameStartTime = -1;

		int rand = UnityEngine.Random.Range( 0, 4 ); // end index value is exclusive

		// A left minion asks for swipes that start on the right, and a right minion asks for
		// swipes that start on the left. UpDown is in both sets, so each side has a 1 in 4 chance
		// of it.
		if ( minionFightDirector.IsLeftQteMinion )
		{
			switch ( rand )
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
			case 3:
				currentBattleData.CurrentQteRequest = PlayerFightLogic.PlayerAttackTypes.UpDown;
				break;
			}
		}
		else
		{
			switch ( rand )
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
			case 3:
				currentBattleData.CurrentQteRequest = PlayerFightLogic.PlayerAttackTypes.UpDown;
				break;
			}
		}

        UIRoot uiRoot = Manager<UIRoot>.Get();
		
		uiRoot.ShowSwipeArrow(currentBattleData.CurrentQteRequest);
	}


	/// <summary>
	/// This is the first correct swipe, so success stays false. The end time is replaced with now +
	/// 1.6 s, which gives the player a fresh window for the second swipe while the camera moves to
	/// the second transform.
	/// </summary>
	private void OnPlayerSuccessQte() {
        TutorialsManager.Instance.NotifyTutorial("Swipe_Tutorial", "TutorialSwipeComplete");
        this.firstSuccess = true;
		this.minigameEndTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime + 1.6f;
        this.killCamera.OnReset();
		this.killCamera.OnSetStartTransform( this.killCamSecondTr, this.secondEasingType, this.secondEasingDuration );
	}

	/// <summary>
	/// The second swipe marks the kill as won and cuts the window to 1 s (left minion) or 0.95 s
	/// (right), so OnEndMinigame runs its success branch once the finish camera has played.
	/// </summary>
	private void OnPlayerSuccessQteTwo() {
		success = true;
        this.killCamera.OnReset();
        this.killCamera.OnSetStartTransform( this.killCamFinishTr, this.finishEasingType, this.finishEasingDuration );
		
        if (this.characterComp.IsLeftMinion) {
			this.minigameEndTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime + 1f;
		} else {
			this.minigameEndTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime + 0.95f;
		}
	}


	private void OnEndMinigame() {
		this.minigameEndTime = -1f;
        
		currentBattleData.SendMessage ("OnQteFinished");

        float timElapsed = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;

		// Ramps time from slowTimeFactor back toward 1, undoing the slowdown from OnStartMinigame.
		interpTimeEffects.AddInterpEffect( 0.1f, slowTimeFactor, 1f );

		UIRoot uiRoot = Manager<UIRoot>.Get();
		uiRoot.HideSwipeArrow();
		
		// Outcomes: both swipes change gameplay after 1 s. Only the first swipe sends
		// OnKillQteFailedPartTwo to the parent and changes after 0.8 s. No swipe changes after
		// 1.15 s, with the fail handling in Update running 0.2 s in.
		if ( success )
		{
			this.changeGameplayTime = timElapsed + 1f; // wait 1 second before the level change
		}
		else
		{
            uiRoot.LaunchFightFeedbackFlyer( LocalizationsManager.GetLocaleString( "too_late" ), true );
            
            if (this.firstSuccess) {
                base.gameObject.transform.parent.SendMessage( "OnKillQteFailedPartTwo" );
                this.changeGameplayTime = timElapsed + 0.8f;
            } else {
                this.changeGameplayTime = timElapsed + 1.15f;
                
                if (this.characterComp.IsLeftMinion) {
                    this.failTime = timElapsed + 0.2f;
                } else {
                    this.failTime = timElapsed + 0.2f;
                }
            }
		}
	}


	/// <summary>
	/// Disabling the component stops Update, so the timers of a finished sequence are not polled
	/// again.
	/// </summary>
	private void OnChangeGameplay() {
		changeGameplayTime = -1f;
        gameplaysManager.SendMessage( "OnChangeGameplay", GameplaysManager.GameplayTypes.Fight );
		this.enabled = false;
	}


	/// <summary>
	/// A dead minion is skipped so that the end of its death move does not send it back to idle.
	/// </summary>
	private void OnSpecialOneFinished()
	{
		if ( !this.enabled || this.characterComp.IsDead ) return;

		this.OnAttackReturnFinished();
	}

	
	/// <summary>
	/// Together with the next two handlers, this drives the attack loop: charge ready, then the
	/// attack animation, then the return animation, then idle.
	/// </summary>
	private void OnAttackChargeReady()
	{
		if ( !this.enabled ) return;

        this.characterComp.gameObject.SendMessage( "OnStartAttackAnim" );
	}


	private void OnAttackFinished()
	{
		if ( !this.enabled ) return;

        this.characterComp.gameObject.SendMessage( "OnStartAttackReturnAnim" );
	}
	
	
	private void OnAttackReturnFinished()
	{
		if ( !this.enabled ) return;

        this.characterComp.gameObject.SendMessage( "OnIdle" );
    }


	/// <summary>
	/// Sets IsDead, which makes OnSpecialOneFinished ignore the death move's finish.
	/// </summary>
	private void OnDieQte()
	{
		this.characterComp.CurrentMove = this.minionQteDeath;
		this.characterComp.SendMessage( "OnStartNewMove" );

		this.characterComp.IsDead = true;
		// For the left minion only, queues three effects whose last two arguments step from 1 to
		// 0.1, hold at 0.1, then return to 1, giving a brief freeze.
		if ( characterComp.IsLeftMinion )
		{
			interpTimeEffects.AddInterpEffect(0.1f, 1f, 0.1f);
			interpTimeEffects.AddInterpEffect(0.1f, 0.1f, 0.1f);
			interpTimeEffects.AddInterpEffect(0.1f, 0.1f, 1f);
		}
	}


	/// <summary>
	/// Awake runs before OnEnable, so OnEnable can use the director reference. It needs a parent
	/// holding MinionFightDirector, KillQteCamera and BattleData, and an object tagged
	/// GameManagers.
	/// </summary>
	private void Awake()
	{
        this.characterGO = base.gameObject;
        this.characterComp = base.gameObject.GetComponent<Character>();
        this.characterAnim = base.gameObject.GetComponent<CharacterAnimator>();

		this.playerGO = GameManager.Instance.playerGO;
        this.playerCharComp = this.playerGO.GetComponent<Character>();

        this.minionFightDirector = base.gameObject.transform.parent.GetComponent<MinionFightDirector>();
        this.killCamera = base.gameObject.transform.parent.GetComponent<KillQteCamera>();
        this.currentBattleData = base.gameObject.transform.parent.GetComponent<BattleData>();

		GameObject gameplayManagers = GameObject.FindGameObjectWithTag( "GameManagers" );
		this.gameplaysManager = gameplayManagers.GetComponent<GameplaysManager>();
        this.interpTimeEffects = gameplayManagers.GetComponent<InterpolatedTimeEffects>();
	}


	private void Update()
	{
		if ( !this.enabled )
		{
			return;
		}

		float timElapsed = TimeManager.Instance.MasterSource.TotalTime;
		// Only the start check uses master time. The end, change and fail checks use the
		// interpolated clock.
		float interpolatedTimeElapsed = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;

		// Start minigame?
		if ( this.minigameStartTime > 0f && timElapsed >= this.minigameStartTime )
		{
			this.OnStartMinigame();
		}

		// End minigame?
		if ( this.minigameEndTime > 0f && interpolatedTimeElapsed >= this.minigameEndTime )
		{
			this.OnEndMinigame();
		}

		// Handle change gameplay
		if ( this.changeGameplayTime > 0f && interpolatedTimeElapsed >= this.changeGameplayTime && !this.playerCharComp.IsDead )
		{
			this.OnChangeGameplay();
		}

		// Handle fail
		if ( this.failTime > 0f && interpolatedTimeElapsed >= this.failTime )
		{
			this.failTime = -1f;
            base.gameObject.transform.parent.SendMessage( "OnKillQteFailed" );
			this.killCamera.OnReset();
			this.killCamera.OnSetStartTransform( this.killCamFailedTr, CameraManager.EasingTypes.None, 1f );
		}
    }
}
