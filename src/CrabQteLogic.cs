using UnityEngine;

// The crab minion's side of its kill-QTE (PlayerCrabQteLogic is the player's, on the battle): the crab strikes, time
// slows and a flying button shows on it; tapped in time, the battle hears "OnKillQteSuccess" (Tom's blow, which kills
// the crab through the director's "OnKillQteBeast" -> "OnDieQte"); missed, "OnKillQteFailed" (Tom is hurt).
public class CrabQteLogic : Logic
{
	protected Character characterComp;
	protected Character playerCharComp;
	protected MinionFightDirector minionFightDirector;
	protected InterpolatedTimeEffects interpTimeEffects;
	protected GameplaysManager gameplaysManager;
	protected BattleData currentBattleData;
	protected KillQteCamera killCamera;

	protected float minigameStartTime = -1f;
	protected float minigameEndTime = -1f;
	protected float changeGameplayTime = -1f;
	protected float qteShowTime = -1f;

	protected bool success;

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
		if (gameObject != minionFightDirector.QteMinion)
		{
			enabled = false;
			return;
		}
		characterComp.CurrentMove = minionQteAttack;
		characterComp.SendMessage("OnStartNewMove");
		characterComp.SendMessage("OnNotifyStartAttackCharge", characterComp.CurrentMove, SendMessageOptions.DontRequireReceiver);
		minigameStartTime = TimeManager.Instance.MasterSource.TotalTime + miniGameStartDelay;
		minigameEndTime = changeGameplayTime = qteShowTime = -1f;
		killCamera.OnReset();
		killCamera.OnSetStartTransform(killCamTr, easingType, easingDuration);
		success = false;
		characterComp.IsDead = false;
	}

	private void OnStartMinigame()
	{
		float t = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		TimeManager.Instance.MasterSource.TimeMultiplier = slowTimeFactor;
		float factor = 1f;
		switch (currentBattleData.Difficulty)
		{
			case MonsterSpawner.SpawnDifficulty.easy: factor = 1.05f; break;
			case MonsterSpawner.SpawnDifficulty.hard: factor = 0.95f; break;
			case MonsterSpawner.SpawnDifficulty.nightmare: factor = 0.9f; break;
			case MonsterSpawner.SpawnDifficulty.hell: factor = 0.885f; break;
		}
		minigameEndTime = t + miniGameDuration * factor;
		minigameStartTime = -1f;
		qteShowTime = t + 0.4f;
	}

	private void Signal_OnCrabButtonPressed(UIButton button)
	{
		Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"), false);
		minionFightDirector.SendMessage("OnPlayerCorrectQte");
		currentBattleData.SendMessage("OnKillQteSuccess");
	}

	private void OnPlayerSuccessQte()
	{
		success = true;
		killCamera.OnReset();
		killCamera.OnSetStartTransform(killCamFinishTr, finishEasingType, finishEasingDuration);
		minigameEndTime = Mathf.Min(minigameEndTime, InterpolatedTimeEffects.Instance.TimeSource.TotalTime + 0.1f);
	}

	private void OnEndMinigame()
	{
		minigameEndTime = -1f;
		qteShowTime = -1f;
		currentBattleData.SendMessage("OnQteFinished");
		float t = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		UIRoot uiRoot = Manager<UIRoot>.Get();
		uiRoot.HideAllFlyingButtons();
		if (success)
		{
			changeGameplayTime = t + 1.2f;
			return;
		}
		uiRoot.LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("too_late"), true);
		transform.parent.SendMessage("OnKillQteFailed");
		interpTimeEffects.AddInterpEffect(0.1f, slowTimeFactor, 1f);
		changeGameplayTime = t + 1.1f;
		killCamera.OnReset();
		killCamera.OnSetStartTransform(killCamFailedTr, CameraManager.EasingTypes.None, 1f);
	}

	private void OnChangeGameplay()
	{
		changeGameplayTime = -1f;
		gameplaysManager.SendMessage("OnChangeGameplay", GameplaysManager.GameplayTypes.Fight);
		enabled = false;
	}

	private void OnSpecialOneFinished()
	{
		if (!enabled || characterComp.IsDead) return;
		OnAttackReturnFinished();
	}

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
		characterComp.CurrentMove = minionQteDeath;
		characterComp.SendMessage("OnStartNewMove");
		characterComp.IsDead = true;
	}

	private void Awake()
	{
		characterGO = gameObject;
		characterComp = GetComponent<Character>();
		playerCharComp = GameManager.Instance.playerGO.GetComponent<Character>();
		minionFightDirector = transform.parent.GetComponent<MinionFightDirector>();
		killCamera = transform.parent.GetComponent<KillQteCamera>();
		currentBattleData = transform.parent.GetComponent<BattleData>();
		GameObject managersGO = GameObject.FindGameObjectWithTag("GameManagers");
		gameplaysManager = managersGO.GetComponent<GameplaysManager>();
		interpTimeEffects = managersGO.GetComponent<InterpolatedTimeEffects>();
	}

	private void Update()
	{
		if (!enabled) return;
		float t = TimeManager.Instance.MasterSource.TotalTime;
		float it = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		if (minigameStartTime > 0f && t >= minigameStartTime)
		{
			OnStartMinigame();
		}
		if (qteShowTime > 0f && it >= qteShowTime)
		{
			qteShowTime = -1f;
			currentBattleData.SendMessage("OnQteStarted");
			Manager<UIRoot>.Get().SpawnFlyingButton(transform.TransformPoint(new Vector3(0f, 0.5f, 0f)), gameObject, "Signal_OnCrabButtonPressed", 2f);
		}
		if (minigameEndTime > 0f && it >= minigameEndTime)
		{
			OnEndMinigame();
		}
		if (changeGameplayTime > 0f && it >= changeGameplayTime && !playerCharComp.IsDead)
		{
			OnChangeGameplay();
		}
	}
}
