/*
 * Runs a kill-QTE sequence for the one minion that its MinionFightDirector names as QteMinion.
 * OnEnable starts a charged attack and schedules the minigame. Update then polls three timestamps
 * in order: minigame start, minigame end and gameplay change. Each handler clears its own stamp so
 * it fires once. The start slows time and shows a swipe arrow. A successful swipe pulls the end
 * closer. The end restores time and, on failure, reports it and moves the kill camera. After a
 * short delay the gameplay returns to Fight and the component disables itself. OnDieQte, sent by a
 * player dagger hit, plays the death move.
 */
using UnityEngine;

public class MinionQteLogic : Logic
{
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
	/// -1 means not scheduled. Start is measured on the master clock; end and gameplay change use
	/// InterpolatedTimeEffects' clock.
	/// </summary>
	protected float minigameStartTime = -1f;
	protected float minigameEndTime = -1f;
	protected float changeGameplayTime = -1f;
	protected float returnCameraTime = -1f;

	protected bool success = false;

	public AttackMoveData minionQteAttack;
	public SpecialMoveData minionQteDeath;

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

	private void OnEnable()
	{
		// Every minion other than the chosen QTE minion disables this component, so the message
		// handlers below ignore those minions.
		if (gameObject == minionFightDirector.QteMinion)
		{
			Debug.Log("QTE!!!" + gameObject.name);
			characterComp.CurrentMove = minionQteAttack;
			characterComp.SendMessage("OnStartNewMove");
			characterComp.SendMessage("OnNotifyStartAttackCharge", characterComp.CurrentMove, SendMessageOptions.DontRequireReceiver);

			float gameTime = TimeManager.Instance.MasterSource.TotalTime;
			minigameStartTime = gameTime + miniGameStartDelay;
			minigameEndTime = -1;
			changeGameplayTime = -1;
			returnCameraTime = -1;

			// Prepare kill camera
			killCamera.OnReset();
			killCamera.OnSetStartTransform(killCamTr, easingType, easingDuration);

			// Reset returns value
			success = false;
			// Clears IsDead left from an earlier QTE death, which would otherwise block
			// OnSpecialOneFinished.
			characterComp.IsDead = false;
		}
		else
		{
			enabled = false;
		}
	}

	private void OnStartMinigame()
	{
		currentBattleData.SendMessage("OnQteStarted");

		float gameTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;

		TimeManager.Instance.MasterSource.TimeMultiplier = slowTimeFactor;

		float timeFactor = 1f;

		// Harder difficulties shorten the window: miniGameDuration 2 on hard gives 1.86 s. Values
		// not listed keep the factor at 1.
		switch (currentBattleData.Difficulty)
		{
			case MonsterSpawner.SpawnDifficulty.easy:
			timeFactor = 1f;
			break;
			case MonsterSpawner.SpawnDifficulty.medium:
			timeFactor = 0.98f;
			break;
			case MonsterSpawner.SpawnDifficulty.hard:
			timeFactor = 0.93f;
			break;
			case MonsterSpawner.SpawnDifficulty.nightmare:
			timeFactor = 0.88f;
			break;
			case MonsterSpawner.SpawnDifficulty.hell:
			timeFactor = 0.87f;
			break;
		}

		minigameEndTime = gameTime + miniGameDuration * timeFactor;
		// Cleared so that Update does not start the minigame again.
		minigameStartTime = -1f;

		PlayerFightLogic.PlayerAttackTypes qteRequest = PlayerFightLogic.GetRandomAttackDirection(true);

		// Until the swipe tutorial has been watched, the request is always rightToDown, so it
		// matches the tutorial.
		if (TutorialsManager.TutorialsEnabled && !TutorialsManager.Instance.HasWatched("Swipe_Tutorial"))
		{
			qteRequest = PlayerFightLogic.PlayerAttackTypes.rightToDown;
		}

		currentBattleData.CurrentQteRequest = qteRequest;

		Manager<UIRoot>.Get().ShowSwipeArrow(qteRequest);

		if (TutorialsManager.TutorialsEnabled && !TutorialsManager.Instance.HasWatched("Swipe_Tutorial"))
		{
			TutorialsManager.Instance.ShowTutorial("Swipe_Tutorial");
			// A multiplier of 0 freezes the master clock while the tutorial is shown.
			TimeManager.Instance.MasterSource.TimeMultiplier = 0f;
		}
	}

	private void OnPlayerSuccessQte()
	{
		success = true;

		TutorialsManager.Instance.NotifyTutorial("Swipe_Tutorial", "TutorialSwipeComplete");

		// A success can only bring the end forward, to at most 0.1 s from now. With the end at 5.0
		// and now at 3.0, the new end is 3.1.
		minigameEndTime = Mathf.Min(minigameEndTime, InterpolatedTimeEffects.Instance.TimeSource.TotalTime + 0.1f);
	}

	private void OnEndMinigame()
	{
		minigameEndTime = -1f;
		currentBattleData.SendMessage("OnQteFinished");

		float gameTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		// Passes slowTimeFactor and 1 to the interpolated time effects to undo the slowdown set at
		// the start.
		interpTimeEffects.AddInterpEffect(0.1f, slowTimeFactor, 1f);
		Manager<UIRoot>.Get().HideSwipeArrow();

		if (success)
		{
			// On success, the switch to Fight waits 1.2 s; on failure it waits 1.1 s, and the
			// camera cuts without easing to the failed transform.
			changeGameplayTime = gameTime + 1.2f;
		}
		else
		{
			Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("too_late"), true);
			gameObject.transform.parent.SendMessage("OnKillQteFailed");

			changeGameplayTime = gameTime + 1.1f;

			killCamera.OnReset();
			killCamera.OnSetStartTransform(killCamFailedTr, CameraManager.EasingTypes.None, 1f);
		}
	}

	private void OnChangeGameplay()
	{
		changeGameplayTime = -1f;
		// Disabling stops Update and makes the attack handlers below ignore further messages.
		gameplaysManager.SendMessage("OnChangeGameplay", GameplaysManager.GameplayTypes.Fight);
		enabled = false;
	}

	private void OnSpecialOneFinished()
	{
		// Once dead, the special-move finish is ignored, so the death move is not replaced by
		// idle.
		if (!enabled || characterComp.IsDead) return;

		OnAttackReturnFinished();
	}

	/// <summary>
	/// The attack chain runs charge ready, attack animation, return animation, then idle; each step
	/// is skipped while disabled.
	/// </summary>
	private void OnAttackChargeReady()
	{
		if (!enabled) return;

		characterComp.gameObject.SendMessage("OnStartAttackAnim");
	}

	private void OnAttackFinished()
	{
		if (!enabled) return;

		characterComp.gameObject.SendMessage("OnStartAttackReturnAnim");
	}

	private void OnAttackReturnFinished()
	{
		if (!enabled) return;

		characterComp.gameObject.SendMessage("OnIdle");
	}

	private void OnDieQte()
	{
		// Sent by a player dagger in MinionProjectile. It switches to the death move, queues three
		// short time effects and eases the camera to the finish transform.
		characterComp.CurrentMove = minionQteDeath;

		characterComp.SendMessage("OnStartNewMove");

		characterComp.IsDead = true;

		// Slowdown time effect (Match single)
		interpTimeEffects.AddInterpEffect(0.1f, 1f, 0.1f);
		interpTimeEffects.AddInterpEffect(0.1f, 0.1f, 0.1f);
		interpTimeEffects.AddInterpEffect(0.1f, 0.1f, 1f);

		killCamera.OnReset();
		killCamera.OnSetStartTransform(killCamFinishTr, finishEasingType, finishEasingDuration);
	}

	private void Awake()
	{
		characterGO = gameObject;
		characterComp = gameObject.GetComponent<Character>();
		characterAnim = gameObject.GetComponent<CharacterAnimator>();
		playerGO = GameManager.Instance.playerGO;
		playerCharComp = playerGO.GetComponent<Character>();
		// The parent object must carry MinionFightDirector, KillQteCamera and BattleData.
		minionFightDirector = gameObject.transform.parent.GetComponent<MinionFightDirector>();
		killCamera = gameObject.transform.parent.GetComponent<KillQteCamera>();
		currentBattleData = gameObject.transform.parent.GetComponent<BattleData>();

		// The gameplay and time-effect managers are found through the GameManagers tag.
		GameObject managersGO = GameObject.FindGameObjectWithTag("GameManagers");
		gameplaysManager = managersGO.GetComponent<GameplaysManager>();
		interpTimeEffects = managersGO.GetComponent<InterpolatedTimeEffects>();
	}

	private void Update()
	{
		if (!enabled) return;

		float gameTime = TimeManager.Instance.MasterSource.TotalTime;
		float qteTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;

		if (minigameStartTime > 0 && gameTime >= minigameStartTime)
		{
			UnityEngine.Profiling.Profiler.BeginSample("Start minigame");
			OnStartMinigame();
			UnityEngine.Profiling.Profiler.EndSample();
		}

		if (minigameEndTime > 0 && qteTime >= minigameEndTime)
		{
			UnityEngine.Profiling.Profiler.BeginSample("End minigame");
			OnEndMinigame();
			UnityEngine.Profiling.Profiler.EndSample();
		}

		// The return to Fight waits for as long as the player is dead.
		if (changeGameplayTime > 0 && qteTime >= changeGameplayTime && !playerCharComp.IsDead)
		{
			UnityEngine.Profiling.Profiler.BeginSample("Change gameplay");
			OnChangeGameplay();
			UnityEngine.Profiling.Profiler.EndSample();
		}
	}

}
