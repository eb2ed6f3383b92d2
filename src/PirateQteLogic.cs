using UnityEngine;

// The pirate minion's side of its kill-QTE (PirateQteLogicPlayer is the player's, on the battle): it waits for Tom's
// jump ("OnNotifyPlayerReadyQte"), strikes at him, and as he flies time slows and a swipe is asked; swiped in time, Tom's
// slash ("OnSlashFx") kills the pirate through the director's "OnKillQteBeast" -> "OnDieQte"; missed, the pirate's
// blow hits Tom ("OnKillQteFailed", "OnPlayerHitByQteMove"). The battle's KillQteCameraPirates turns around the two.
public class PirateQteLogic : MinionKillQteLogic
{
	protected KillQteCameraPirates killCamera;

	private void OnEnable()
	{
		if (gameObject != minionFightDirector.QteMinion)
		{
			enabled = false;
			return;
		}
		minigameStartTime = minigameEndTime = changeGameplayTime = -1f;
		success = false;
		characterComp.IsDead = false;
	}

	// Tom jumps at the pirate: it strikes back; the swipe window opens miniGameStartDelay later.
	private void OnNotifyPlayerReadyQte()
	{
		if (!enabled) return;
		StartQteAttack();
		killCamera.SetRotationSpeed(-1f);	// no turning (left from an earlier QTE) until the swipe window
		killCamera.OnReset();
		killCamera.OnSetStartTransform(killCamTr, easingType, easingDuration);
	}

	protected override void OnStartMinigame()
	{
		minigameStartTime = -1f;
		currentBattleData.SendMessage("OnQteStarted");
		TimeManager.Instance.MasterSource.TimeMultiplier = slowTimeFactor;
		float factor = 1f;
		switch (currentBattleData.Difficulty)
		{
			case MonsterSpawner.SpawnDifficulty.medium: factor = 0.98f; break;
			case MonsterSpawner.SpawnDifficulty.hard: factor = 0.93f; break;
			case MonsterSpawner.SpawnDifficulty.nightmare: factor = 0.88f; break;
			case MonsterSpawner.SpawnDifficulty.hell: factor = 0.87f; break;
		}
		minigameEndTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime + miniGameDuration * factor;
		currentBattleData.CurrentQteRequest = PlayerFightLogic.GetRandomAttackDirection(true);
		Manager<UIRoot>.Get().ShowSwipeArrow(currentBattleData.CurrentQteRequest);
		killCamera.OnRotate((transform.position + playerCharComp.transform.position) * 0.5f + Vector3.up);
	}

	private void OnPlayerSuccessQte()
	{
		success = true;
		minigameEndTime = Mathf.Min(minigameEndTime, InterpolatedTimeEffects.Instance.TimeSource.TotalTime + 0.1f);
	}

	protected override void OnEndMinigame()
	{
		minigameEndTime = -1f;
		currentBattleData.SendMessage("OnQteFinished");
		float t = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		interpTimeEffects.AddInterpEffect(0.1f, slowTimeFactor, 1f);
		Manager<UIRoot>.Get().HideSwipeArrow();
		killCamera.FinishRotation();
		if (success)
		{
			changeGameplayTime = t + 1.2f;
			return;
		}
		Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("too_late"), true);
		transform.parent.SendMessage("OnKillQteFailed");
		transform.parent.SendMessage("OnPlayerHitByQteMove");
		changeGameplayTime = t + 1.1f;
	}

	// Tom's blade reaches the pirate.
	private void OnSlashFx()
	{
		Effects.AddCachedEffect(transform.position + Vector3.up * 1.25f, EffectsManager.Instance.FX_Hit01, 2f, true);
		EffectsManager.Instance.OnCriticalFlash();
	}

	protected override void Awake()
	{
		base.Awake();
		killCamera = transform.parent.GetComponent<KillQteCameraPirates>();
	}
}
