/*
 * Runs a single-input kill sequence on the parent director's chosen QTE minion, following the same
 * timer-polling pattern as the other QTE logic. OnEnable starts the attack move and schedules the
 * start on master time. Update first sends a one-shot player-animation message shortly before the
 * start, then runs the start, end and gameplay-change handlers, and shows the prompt 0.4 s into
 * the window. A left minion gets a tappable flying button, and a right minion gets a random swipe
 * arrow. OnPlayerSuccessQte cuts the window short, and OnEndMinigame either waits on success or
 * runs the fail feedback before returning to Fight gameplay.
 */
using UnityEngine;
using KGFUtils;

public class HellHoundQteLogic : Logic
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
	/// -1 means unscheduled. Each timer fires in Update only when it is above zero and has been
	/// reached, and is then reset to -1.
	/// </summary>
	protected float minigameStartTime = -1f;
	protected float minigameEndTime = -1f;
	protected float changeGameplayTime = -1;
	protected float returnCameraTime = -1;
	/// <summary>
	/// Delays the on-screen prompt until 0.4 s after the minigame window opens.
	/// </summary>
	protected float qteShowTime = -1;

	protected bool success;
	/// <summary>
	/// Keeps the early player-animation message in Update from being sent on every frame of its
	/// window.
	/// </summary>
	protected bool playerAnimStarted;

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
	public Transform killCamFinishTr;
	public CameraManager.EasingTypes finishEasingType;
	public float finishEasingDuration;
	public Transform killCamFailedTr;


	private void OnEnable ()
	{
		// Any minion other than the director's QTE minion disables itself here.
		if ( this.gameObject == minionFightDirector.QteMinion )
		{
            Debug.Log("QTE!!!" + this.gameObject.name);
			characterComp.CurrentMove = minionQteAttack;

			characterComp.SendMessage( "OnStartNewMove" );
			characterComp.SendMessage( "OnNotifyStartAttackCharge", characterComp.CurrentMove, SendMessageOptions.DontRequireReceiver );

			float timElapsed = TimeManager.Instance.MasterSource.TotalTime;
			this.minigameStartTime = timElapsed + this.miniGameStartDelay;

			this.minigameEndTime = -1f;
			this.changeGameplayTime = -1f;
			this.returnCameraTime = -1f;


			this.killCamera.OnReset();
			this.killCamera.OnSetStartTransform( this.killCamTr, this.easingType, this.easingDuration );

			this.success = false;
			this.characterComp.IsDead = false;
			// Reset so that the next activation sends the early player-animation message again.
			this.playerAnimStarted = false;

			this.qteShowTime = -1f;
        }
		else
		{
			this.enabled = false;
		}
	}


	protected void OnStartMinigame() {
		float timElapsed = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;

		TimeManager.Instance.MasterSource.TimeMultiplier = this.slowTimeFactor;
		float factor = 1;

        // For example, miniGameDuration 2 gives 2.1 s on easy and 1.77 s on hell.
        switch (currentBattleData.Difficulty)
        {
            case MonsterSpawner.SpawnDifficulty.easy:
                factor = 1.05f;
                break;
            case MonsterSpawner.SpawnDifficulty.medium:
                factor = 1f;
                break;
            case MonsterSpawner.SpawnDifficulty.hard:
                factor = 0.95f;
                break;
            case MonsterSpawner.SpawnDifficulty.nightmare:
                factor = 0.9f;
                break;
            case MonsterSpawner.SpawnDifficulty.hell:
                factor = 0.885f;
                break;
        }


		this.minigameEndTime = timElapsed + this.miniGameDuration * factor;
		this.minigameStartTime = -1;


		// The prompt appears 0.4 s after the window opens, so the player has the window minus 0.4
		// s to respond, for example 2.1 − 0.4 = 1.7 s on easy.
		this.qteShowTime = timElapsed + 0.4f;
	}

	/// <summary>
	/// Invoked by name from the flying button spawned in Update. It reports the hit to the director
	/// and to the battle data, but leaves the success flag to OnPlayerSuccessQte.
	/// </summary>
	private void Signal_OnSnowballButtonPressed( UIButton button )		// NOTE: this is left qte minion only
	{
		Manager<UIRoot>.Get().LaunchFightFeedbackFlyer( LocalizationsManager.GetLocaleString( "success" ), false );
		minionFightDirector.SendMessage( "OnPlayerCorrectQte" );
		currentBattleData.SendMessage( "OnKillQteSuccess" );
	}


	private void OnPlayerSuccessQte() {
		success = true;
        this.killCamera.OnReset();
        this.killCamera.OnSetStartTransform( this.killCamFinishTr, this.finishEasingType, this.finishEasingDuration );

		characterComp.SendMessage( "OnForceAnimSpeed", 0.8f );
		// Mathf.Min pulls the end to at most 0.1 s from now but never pushes an already earlier
		// end time later.
		this.minigameEndTime = Mathf.Min( this.minigameEndTime, InterpolatedTimeEffects.Instance.TimeSource.TotalTime + 0.1f );
	}


	private void OnEndMinigame() {
		Debug.Log( "END MINIGAME" );
		this.minigameEndTime = -1f;
		currentBattleData.SendMessage ("OnQteFinished");

		float timElapsed = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;

		UIRoot uiRoot = Manager<UIRoot>.Get();
		uiRoot.HideSwipeArrow();
		
		// On success, gameplay changes after 1.2 s for the left minion or 1.25 s for the right. On
		// failure, a flying button left on screen is removed, the parent is told, time is ramped
		// back from slowTimeFactor, the camera cuts to the failed view, and the change comes after
		// 1.1 s.
		if ( success )
		{
			if( minionFightDirector.IsLeftQteMinion )
			{
				this.changeGameplayTime = timElapsed + 1.2f;
			}
			else
			{
				this.changeGameplayTime = timElapsed + 1.25f;
			}
		}
		else
		{
			uiRoot.LaunchFightFeedbackFlyer( LocalizationsManager.GetLocaleString( "too_late" ), true );
            uiRoot.HideAllFlyingButtons();
			base.gameObject.transform.parent.SendMessage( "OnKillQteFailed" );

            interpTimeEffects.AddInterpEffect( 0.1f, slowTimeFactor, 1f );

			this.changeGameplayTime = timElapsed + 1.1f;
			this.killCamera.OnReset();
			this.killCamera.OnSetStartTransform( this.killCamFailedTr, CameraManager.EasingTypes.None, 1f );
		}
	}


	private void OnChangeGameplay() {
		changeGameplayTime = -1f;
        gameplaysManager.SendMessage( "OnChangeGameplay", GameplaysManager.GameplayTypes.Fight );
		this.enabled = false;
	}


	private void OnSpecialOneFinished()
	{
		if ( !this.enabled || this.characterComp.IsDead ) return;

		this.OnAttackReturnFinished();
	}

	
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
	/// Sets IsDead so that OnSpecialOneFinished ignores the death move's finish.
	/// </summary>
	private void OnDieQte()
	{
		this.characterComp.CurrentMove = this.minionQteDeath;
		this.characterComp.SendMessage( "OnStartNewMove" );

		this.characterComp.IsDead = true;
	}


	/// <summary>
	/// It needs a parent holding MinionFightDirector, KillQteCamera and BattleData, and an object
	/// tagged GameManagers.
	/// </summary>
	private void Awake()
	{
        this.characterGO = base.gameObject;
        this.characterComp = base.gameObject.GetComponent<Character>();
        this.characterAnim = base.gameObject.GetComponent<CharacterAnimator>();

		this.playerGO = GameManager.Instance.playerGO;
        this.playerCharComp = this.playerGO.GetComponent<Character>();

        this.minionFightDirector = base.gameObject.transform.parent.GetComponent<MinionFightDirector>();

		GameObject gameplayManagers = GameObject.FindGameObjectWithTag( "GameManagers" );
		this.gameplaysManager = gameplayManagers.GetComponent<GameplaysManager>();
        this.interpTimeEffects = gameplayManagers.GetComponent<InterpolatedTimeEffects>();

		this.killCamera = base.gameObject.transform.parent.GetComponent<KillQteCamera>();
		this.currentBattleData = base.gameObject.transform.parent.GetComponent<BattleData>();
	}


	private void Update()
	{
		if ( !this.enabled )
		{
			return;
		}

		float timElapsed = TimeManager.Instance.MasterSource.TotalTime;
		float interpolatedTimeElapsed = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;

		// Start minigame start animations?
		if ( this.minigameStartTime > 0f && timElapsed >= this.minigameStartTime - 0.24f && !this.playerAnimStarted )
		{
			this.playerAnimStarted = true;
			this.currentBattleData.SendMessage( "OnStartPlayerAnim" );
		}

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

		// Start or continue qteShow
		if( this.qteShowTime > 0f && interpolatedTimeElapsed >= this.qteShowTime )
		{
			this.qteShowTime = -1;
			currentBattleData.SendMessage( "OnQteStarted" );

			if( minionFightDirector.IsLeftQteMinion )
			{
				Vector3 snowButtonPos = new Vector3( -4.1f, 2.5f, 0f );
				// Picks one of the two local offsets with equal odds. TransformPoint then turns
				// the chosen offset into a world position relative to this minion.
				if( UnityEngine.Random.Range( 0, 2 ) == 0 )
				{
					snowButtonPos = new Vector3( 0.15f, 2.05f, 0f );
				}
				Manager<UIRoot>.Get().SpawnFlyingButton( this.transform.TransformPoint( snowButtonPos ), this.gameObject, "Signal_OnSnowballButtonPressed", 2 );
			}
			else
			{
				int rand = UnityEngine.Random.Range( 0, 3 ); // end index value is exclusive

				switch ( rand )
				{
				case 0:
					currentBattleData.CurrentQteRequest = PlayerFightLogic.PlayerAttackTypes.leftToRight;
					break;
				case 1:
					currentBattleData.CurrentQteRequest = PlayerFightLogic.PlayerAttackTypes.leftToUp;
					break;
				case 2:
					currentBattleData.CurrentQteRequest = PlayerFightLogic.PlayerAttackTypes.downUp;
					break;
				}

                Manager<UIRoot>.Get().ShowSwipeArrow(currentBattleData.CurrentQteRequest);
            }
		}
    }
}
