using UnityEngine;

// What the pirate's and the crab's sides of their kill-QTEs share (PirateQteLogic, CrabQteLogic): the QTE minion strikes
// at Tom, the QTE window opens miniGameStartDelay later under slowed time and ends on the QTE clock; its death move when
// the director kills it; the fight back once the end has waited, unless Tom is dead.
public abstract class MinionKillQteLogic : Logic
{
	protected Character characterComp;
	protected Character playerCharComp;
	protected MinionFightDirector minionFightDirector;
	protected InterpolatedTimeEffects interpTimeEffects;
	protected GameplaysManager gameplaysManager;
	protected BattleData currentBattleData;

	protected float minigameStartTime = -1f;
	protected float minigameEndTime = -1f;
	protected float changeGameplayTime = -1f;

	protected bool success;

	public AttackMoveData minionQteAttack;
	public SpecialMoveData minionQteDeath;

	public float miniGameStartDelay;
	public float miniGameDuration;
	public float slowTimeFactor;

	public Transform killCamTr;
	public CameraManager.EasingTypes easingType;
	public float easingDuration;

	protected abstract void OnStartMinigame();

	protected abstract void OnEndMinigame();

	// The minion's strike at Tom; the QTE window opens miniGameStartDelay later.
	protected void StartQteAttack()
	{
		characterComp.CurrentMove = minionQteAttack;
		characterComp.SendMessage("OnStartNewMove");
		characterComp.SendMessage("OnNotifyStartAttackCharge", characterComp.CurrentMove, SendMessageOptions.DontRequireReceiver);
		minigameStartTime = TimeManager.Instance.MasterSource.TotalTime + miniGameStartDelay;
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

	protected virtual void Awake()
	{
		characterGO = gameObject;
		characterComp = GetComponent<Character>();
		playerCharComp = GameManager.Instance.playerGO.GetComponent<Character>();
		minionFightDirector = transform.parent.GetComponent<MinionFightDirector>();
		currentBattleData = transform.parent.GetComponent<BattleData>();
		GameObject managersGO = GameObject.FindGameObjectWithTag("GameManagers");
		gameplaysManager = managersGO.GetComponent<GameplaysManager>();
		interpTimeEffects = managersGO.GetComponent<InterpolatedTimeEffects>();
	}

	protected virtual void Update()
	{
		if (!enabled) return;
		float t = TimeManager.Instance.MasterSource.TotalTime;
		float it = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		if (minigameStartTime > 0f && t >= minigameStartTime)
		{
			OnStartMinigame();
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
