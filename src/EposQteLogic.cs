/*
 * Runs a timed button-press sequence against this character. OnEnable resets the counters and
 * stamps the shake and wave timers. Update then polls TotalTime stamps to start waves, apply
 * pending damage and detect timeouts. OnNewWave spawns flying buttons that call back the Signal
 * handlers. Each press goes through ButtonPressedExec, which has Elenna shoot, and the last needed
 * press either schedules the next wave or plays the success cutscene. A timeout calls Failed,
 * which schedules ApplyDamage to hurt the player through PlayerEposQteLogic.
 */
using System;
using UnityEngine;

public class EposQteLogic : Logic
{
	/// <summary>
	/// The final-hit branch runs once currentWave reaches this, so with the default of 1 the first
	/// wave is the last.
	/// </summary>
	protected int maxWaves = 1;

	/// <summary>
	/// Seconds per wave before Update calls Failed.
	/// </summary>
	protected float currentDuration = -1f;

	/// <summary>
	/// Each timer holds a TotalTime stamp or -1; Update acts only on values above zero, so -1
	/// switches it off.
	/// </summary>
	protected float newWaveStartTime = -1f;

	protected float nextWaveTime = -1f;

	protected float nextShakeTime = -1f;

	protected float applyDamageTime = -1f;

	protected float nextGrowlSoundTime = -1f;

	protected GameObject playerGO;

	protected Character characterComp;

	protected Character playerCharComp;

	protected CutscenesManager cutscenesManager;

	protected GameplaysManager gameplaysManager;

	protected UIRoot uiRoot;

	protected BattleData currentBattleData;

	protected SpamBubblesCamera bubblesCamera;

	protected CameraManager cameraManager;

	/// <summary>
	/// Counts up from 0 in OnNewWave; values 1 to 3 select the button layouts.
	/// </summary>
	protected int currentWave;

	protected int currentBubbles;

	/// <summary>
	/// Presses this wave, compared with currentBubbles.
	/// </summary>
	protected int poppedBubbles;

	protected PlayerEposQteLogic playerEposQteLogic;

	/// <summary>
	/// One slot per wave 1 button; the pressed button's index picks where Elenna shoots.
	/// </summary>
	protected Vector3[] targetPositions;

	public MoveData hitMove;

	public MoveData attackMove;

	public Cutscene finalCutsceneFailed;

	public Cutscene finalCutsceneSuccess;

	public Transform killCamTr;

	public CameraManager.EasingTypes easingType;

	public float easingDuration;

	public Transform elennaTr;

	public Transform arrowStartTr;

	private void OnEnable()
	{
		// Timers start at now, so the first wave starts on the first Update. This relies on
		// TotalTime being above zero, which Update's guards require.
		float totalTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		nextShakeTime = totalTime;
		nextWaveTime = totalTime;
		// bubblesCamera is cached in Awake, which Unity runs before the first OnEnable.
		bubblesCamera.OnReset();
		bubblesCamera.OnSetStartTransform(killCamTr, easingType, easingDuration);
		poppedBubbles = 0;
		currentWave = 0;
		applyDamageTime = -1f;
		nextGrowlSoundTime = totalTime;
		targetPositions = new Vector3[3];
		InterpolatedTimeEffects.Instance.AddInterpEffect(0.1f, 1f, 0.05f);
	}

	private void OnNewWave()
	{
		poppedBubbles = 0;
		currentWave++;
		newWaveStartTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		nextWaveTime = -1f;
		// Shared offset for waves 2 and 3: one unit against the right axis and 2.15 up.
		Vector3 gameplayOffset = base.transform.right * -1f + Vector3.up * 2.15f;
		switch (currentWave)
		{
		case 1:
		{
			currentDuration = 2f;
			currentBubbles = 3;
			// Left, middle and right targets at random up and sideways offsets around this object.
			// Each button sends its own indexed signal, so the press maps back to its position.
			targetPositions[0] = base.transform.position + Vector3.up * UnityEngine.Random.Range(2.5f, 4.2f) + base.transform.right * UnityEngine.Random.Range(-0.5f, -2.5f);
			uiRoot.SpawnFlyingButton(targetPositions[0], base.gameObject, "Signal_OnSnowballButtonPressed0", currentDuration);
			targetPositions[1] = base.transform.position + Vector3.up * UnityEngine.Random.Range(3.25f, 4.6f) + base.transform.right * UnityEngine.Random.Range(0.55f, 1.4f);
			uiRoot.SpawnFlyingButton(targetPositions[1], base.gameObject, "Signal_OnSnowballButtonPressed1", currentDuration);
			targetPositions[2] = base.transform.position + Vector3.up * UnityEngine.Random.Range(3.35f, 4.25f) + base.transform.right * UnityEngine.Random.Range(1.8f, 3f);
			uiRoot.SpawnFlyingButton(targetPositions[2], base.gameObject, "Signal_OnSnowballButtonPressed2", currentDuration);
			break;
		}
		case 2:
		{
			// Waves 2 and 3 use fixed offsets and the unindexed signal name.
			currentDuration = 2f;
			currentBubbles = 4;
			int label = UnityEngine.Random.Range(0, 2);
			label = 1;
			if (label == 0)
			{
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 0.6f + base.transform.right * -0.3f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 2.65f + base.transform.right * -0.3f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 1.2f + base.transform.right * -1.8f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 1.2f + base.transform.right * 1.25f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
			}
			else
			{
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 0.85f + base.transform.right * -0.5f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 2.8f + base.transform.right * -0.5f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 2.35f + base.transform.right * -2f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 2.35f + base.transform.right * 1.15f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
			}
			break;
		}
		case 3:
		{
			currentDuration = 2.5f;
			currentBubbles = 6;
			// The upper bound of integer Random.Range is excluded, so this picks layout 0, 1 or 2.
			int label = UnityEngine.Random.Range(0, 3);
			if (label == 0)
			{
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 0.8f + base.transform.right * -0.35f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 2.9f + base.transform.right * -0.35f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 1.8f + base.transform.right * -1.1f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 1.7f + base.transform.right * 0.75f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 1.7f + base.transform.right * -0.35f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 0.7f + base.transform.right * -2.45f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
			}
			else if (label == 1)
			{
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 1f + base.transform.right * -0.9f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 3.1f + base.transform.right * -0.95f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 2f + base.transform.right * -1.65f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 1.9f + base.transform.right * 0.3f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 1.9f + base.transform.right * -0.85f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 0.95f + base.transform.right * 1.5f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
			}
			else
			{
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 0.8f + base.transform.right * -0.5f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 2.9f + base.transform.right * -0.55f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 1.8f + base.transform.right * -1.25f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 1.7f + base.transform.right * 0.7f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 1.7f + base.transform.right * -0.45f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
				uiRoot.SpawnFlyingButton(base.transform.position + Vector3.up * 2.75f + base.transform.right * -2.45f + gameplayOffset, base.gameObject, "Signal_OnSnowballButtonPressed", currentDuration);
			}
			break;
		}
		}
	}

	private void PlaceElenna()
	{
		// Shows Elenna and hands her transform and elennaTr to the player's scripted movement.
		WorldGame.Instance.ElennaNPC.gameObject.SetActive(true);
		Debug.Log("placing elenna in" + elennaTr.position);
		WorldGame.Instance.Player.gameObject.GetComponent<CharacterScriptedMovement>().OnSetScriptedMovement(WorldGame.Instance.ElennaNPC.gameObject.transform, elennaTr);
	}

	private void EnableBowGfx()
	{
		WorldGame.Instance.ElennaNPC.EnableBowGfx();
	}

	private void DisableBowGfx()
	{
		WorldGame.Instance.ElennaNPC.DisableBowGfx();
	}

	private void HideElenna()
	{
		WorldGame.Instance.ElennaNPC.gameObject.SetActive(false);
	}

	private void BowIdle()
	{
		// Resets the equipped arrow to Normal and refreshes the HUD toggle before idling the bow.
		Elenna.EquippedArrowType = Arrow.ArrowTypes.Normal;
		WorldGame.Instance.BowHUD.ArrowsToggleGo.GetComponent<ArrowsToggle>().Refresh();
		WorldGame.Instance.ElennaNPC.SendMessage("BowIdle");
	}

	private void BowShootQteFinish()
	{
		WorldGame.Instance.ElennaNPC.BowShootQteFinish();
	}

	private void BowToIdle()
	{
		WorldGame.Instance.ElennaNPC.SendMessage("BowToIdleQte");
	}

	private void ButtonPressedExec(int idx)
	{
		Debug.Log("button pressed " + idx);
		float totalTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		// Puts the hit effect under the cursor, 2.2 units past the near clip plane.
		Vector3 position = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.nearClipPlane + 2.2f);
		position = Camera.main.ScreenToWorldPoint(position);
		Effects.AddCachedEffect(position, EffectsManager.Instance.FX_Hit01_small, 2f, true);
		cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.12f, 0.25f, 0.1f, 0.1f, true, true);
		// Pushes the next idle shake to just after this press.
		nextShakeTime = totalTime + 0.255f;
		poppedBubbles++;
		// Example: wave 1 has 3 buttons, so the third press enters here.
		if (poppedBubbles >= currentBubbles)
		{
			Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"), false);
			// Clearing the start time keeps Update from calling Failed for this wave.
			newWaveStartTime = -1f;
			if (currentWave < maxWaves)
			{
				nextWaveTime = totalTime + 0.46f;
				EffectsManager.Instance.OnCriticalFlash();
			}
			else
			{
				EffectsManager.Instance.OnCriticalFlash();
				InterpolatedTimeEffects.Instance.AddInterpEffect(0.15f, 0.05f, 1f);
				// Final shot at the pressed button's target, passing 1.5 where other presses pass
				// 30.
				WorldGame.Instance.ElennaNPC.BowShootQte(arrowStartTr, targetPositions[idx], 1.5f);
				GameAudioManager.Instance.PlaySound("epos_hit03", false);
				cutscenesManager.PlayCutscene(finalCutsceneSuccess);
				// -1 stops the idle shake and growl timers.
				nextShakeTime = -1f;
				nextGrowlSoundTime = -1f;
			}
		}
		else
		{
			WorldGame.Instance.ElennaNPC.BowShootQte(arrowStartTr, targetPositions[idx], 30f);
		}
	}

	/// <summary>
	/// Handles wave 1's left button: clears its targets, then counts the press as index 0. The next
	/// two handlers differ only in the index.
	/// </summary>
	private void Signal_OnSnowballButtonPressed0(UIButton button)
	{
		Debug.Log("zero");
		button.gameObject.SendMessage("RemoveAllTargets");
		ButtonPressedExec(0);
	}

	private void Signal_OnSnowballButtonPressed1(UIButton button)
	{
		Debug.Log("uno");
		button.gameObject.SendMessage("RemoveAllTargets");
		ButtonPressedExec(1);
	}

	private void Signal_OnSnowballButtonPressed2(UIButton button)
	{
		Debug.Log("due");
		button.gameObject.SendMessage("RemoveAllTargets");
		ButtonPressedExec(2);
	}

	private void Failed()
	{
		InterpolatedTimeEffects.Instance.AddInterpEffect(0.1f, 0.05f, 1f);
		// Hides any remaining buttons and shows the too-late message.
		Manager<UIRoot>.Get().HideAllFlyingButtons();
		Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("too_late"), true);
		GameAudioManager.Instance.PlaySound("leone1", 1f);
		// Damage lands 0.2 seconds later through Update; clearing newWaveStartTime means Failed
		// runs once per wave.
		applyDamageTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime + 0.2f;
		newWaveStartTime = -1f;
	}

	private void ApplyDamage()
	{
		applyDamageTime = -1f;
		// Sends 40 to the player logic's OnFailed, which applies it as health damage.
		playerEposQteLogic.SendMessage("OnFailed", 40);
		// A dead player only stops the shake and growl; otherwise the failed cutscene plays.
		if (playerCharComp.IsDead)
		{
			nextShakeTime = -1f;
			nextGrowlSoundTime = -1f;
		}
		else
		{
			cutscenesManager.PlayCutscene(finalCutsceneFailed);
		}
	}

	private void OnSpecialOneFinished()
	{
		// Returns to idle only while enabled and the character is alive.
		if (base.enabled && !characterComp.IsDead)
		{
			OnAttackReturnFinished();
		}
	}

	/// <summary>
	/// These handlers step through charge, attack, return and idle by messaging the character. The
	/// enabled check matters because SendMessage still reaches disabled components.
	/// </summary>
	private void OnAttackChargeReady()
	{
		if (base.enabled)
		{
			characterComp.gameObject.SendMessage("OnStartAttackAnim");
		}
	}

	private void OnAttackFinished()
	{
		if (base.enabled)
		{
			characterComp.gameObject.SendMessage("OnStartAttackReturnAnim");
		}
	}

	private void OnAttackReturnFinished()
	{
		if (base.enabled)
		{
			characterComp.gameObject.SendMessage("OnIdle");
		}
	}

	private void OnNotifyPlayerRevive()
	{
		if (base.enabled)
		{
			cutscenesManager.PlayCutscene(finalCutsceneFailed);
		}
	}

	private void Awake()
	{
		// characterGO comes from the Logic base. The parent needs SpamBubblesCamera, BattleData
		// and PlayerEposQteLogic, and a GameManagers-tagged object must exist; otherwise these
		// lookups yield null.
		characterGO = base.gameObject;
		characterComp = base.gameObject.GetComponent<Character>();
		playerGO = GameManager.Instance.playerGO;
		playerCharComp = playerGO.GetComponent<Character>();
		GameObject managers = GameObject.FindGameObjectWithTag("GameManagers");
		cutscenesManager = managers.GetComponent<CutscenesManager>();
		gameplaysManager = managers.GetComponent<GameplaysManager>();
		uiRoot = Manager<UIRoot>.Get();
		bubblesCamera = base.gameObject.transform.parent.GetComponent<SpamBubblesCamera>();
		cameraManager = CameraManager.Instance;
		currentBattleData = base.gameObject.transform.parent.GetComponent<BattleData>();
		playerEposQteLogic = base.gameObject.transform.parent.GetComponent<PlayerEposQteLogic>();
	}

	private void UpdateShaking()
	{
		float totalTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		// Repeats a light shake once per second while the timer is positive.
		if (totalTime > nextShakeTime)
		{
			cameraManager.StartShake(CameraManager.ShakeTypes.Random, 0.065f, 1f, 0.1f, 0.1f, false, true);
			nextShakeTime = totalTime + 1f;
		}
	}

	private void UpdateGrowling()
	{
		float totalTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		if (totalTime > nextGrowlSoundTime)
		{
			// Integer Range(1, 5) gives 1 to 4 as the clip suffix, with at most one growl per
			// second.
			GameAudioManager.Instance.PlaySound("wolf_growling_panting0" + UnityEngine.Random.Range(1, 5), false);
			nextGrowlSoundTime = totalTime + 1f;
		}
	}

	private void Update()
	{
		if (!base.enabled)
		{
			return;
		}
		float totalTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		// Order each frame: idle shake, pending damage, next wave, then the timeout check.
		if (nextShakeTime > 0f)
		{
			UpdateShaking();
		}
		if (applyDamageTime > 0f && totalTime >= applyDamageTime)
		{
			ApplyDamage();
		}
		if (nextWaveTime > 0f && totalTime >= nextWaveTime)
		{
			OnNewWave();
		}
		// Example: a wave started at 10.0 with duration 2 fails once TotalTime passes 12.0.
		if (newWaveStartTime > 0f && totalTime > newWaveStartTime + currentDuration)
		{
			Failed();
		}
	}
}
