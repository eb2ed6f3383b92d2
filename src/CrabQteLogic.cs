/*
 * Only the crab picked by the fight director as QteMinion runs this; any other crab disables
 * itself as soon as it is enabled. Enabling starts the crab's attack and resets the kill camera
 * and timers. OnStartMinigame slows master time and schedules both the window's end and the
 * button's appearance. Update spawns the button, whose tap reports success. OnEndMinigame then
 * schedules the gameplay change, on the failure path after showing "too late" and moving the
 * camera. All timers read the InterpolatedTimeEffects clock.
 */
using UnityEngine;

// The crab minion's side of its kill-QTE (PlayerCrabQteLogic is the player's, on the battle): the crab strikes, time
// slows and a flying button shows on it; tapped in time, the battle hears "OnKillQteSuccess" (Tom's blow, which kills
// the crab through the director's "OnKillQteBeast" -> "OnDieQte"); missed, "OnKillQteFailed" (Tom is hurt).
public class CrabQteLogic : MinionKillQteLogic
{
	protected KillQteCamera killCamera;

	protected float qteShowTime = -1f;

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
		StartQteAttack();
		// Every timer is set to -1 (off) so a previous QTE's schedule cannot fire after
		// re-enabling.
		minigameEndTime = changeGameplayTime = qteShowTime = -1f;
		killCamera.OnReset();
		killCamera.OnSetStartTransform(killCamTr, easingType, easingDuration);
		success = false;
		characterComp.IsDead = false;
	}

	protected override void OnStartMinigame()
	{
		float t = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		TimeManager.Instance.MasterSource.TimeMultiplier = slowTimeFactor;
		float factor = 1f;
		// Example: miniGameDuration 2 on hard ends the window 1.9 s after start, 2.1 s on easy;
		// other difficulties keep factor 1.
		switch (currentBattleData.Difficulty)
		{
			case MonsterSpawner.SpawnDifficulty.easy: factor = 1.05f; break;
			case MonsterSpawner.SpawnDifficulty.hard: factor = 0.95f; break;
			case MonsterSpawner.SpawnDifficulty.nightmare: factor = 0.9f; break;
			case MonsterSpawner.SpawnDifficulty.hell: factor = 0.885f; break;
		}
		minigameEndTime = t + miniGameDuration * factor;
		minigameStartTime = -1f;
		// The button appears 0.4 s after the slowdown begins.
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
		// Min keeps an end that is already sooner; otherwise the window closes 0.1 s from now.
		minigameEndTime = Mathf.Min(minigameEndTime, InterpolatedTimeEffects.Instance.TimeSource.TotalTime + 0.1f);
	}

	protected override void OnEndMinigame()
	{
		minigameEndTime = -1f;
		qteShowTime = -1f;
		currentBattleData.SendMessage("OnQteFinished");
		float t = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		UIRoot uiRoot = Manager<UIRoot>.Get();
		uiRoot.HideAllFlyingButtons();
		if (success)
		{
			// Success skips the failure message and camera, and waits 1.2 s before changing
			// gameplay.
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

	protected override void Awake()
	{
		base.Awake();
		// The kill camera sits on the parent, which also receives "OnKillQteFailed".
		killCamera = transform.parent.GetComponent<KillQteCamera>();
	}

	// The button shows 0.4 s into the window (on the QTE clock).
	protected override void Update()
	{
		// qteShowTime goes back to -1 once the button is shown, so it is spawned only once per
		// QTE.
		if (enabled && qteShowTime > 0f && InterpolatedTimeEffects.Instance.TimeSource.TotalTime >= qteShowTime)
		{
			qteShowTime = -1f;
			currentBattleData.SendMessage("OnQteStarted");
			// Placed 0.5 units above the crab's local origin; a tap calls
			// Signal_OnCrabButtonPressed on this object.
			Manager<UIRoot>.Get().SpawnFlyingButton(transform.TransformPoint(new Vector3(0f, 0.5f, 0f)), gameObject, "Signal_OnCrabButtonPressed", 2f);
		}
		base.Update();
	}
}
