/*
 * Runs a beast's throw sequence followed by a timed player minigame. OnEnable picks the charge
 * move, decides whether an ice ball is used, and shuffles the shot heights and bubble order. The
 * end of the charge attaches the balls and schedules the first shot. Update polls timestamps on
 * the interpolated time source in a fixed order: shot, minigame start, bubble, minigame end,
 * gameplay end. Snowballs are countered by pressing every bubble button, and the ice ball by a
 * swipe QTE. At the end, another session starts as an ice ball, or the slice's jump-forward
 * cutscene plays.
 */
using UnityEngine;

public class NanookThrowLogic : Logic {
	public enum TargetOffsetTypes {
		Top,
		Middle,
		Bottom
	}

	/// <summary>
	/// Only with this set can slices 2 and 3 switch to the ice ball.
	/// </summary>
	public bool hasIceBalls;

	/// <summary>
	/// Counts finished sessions in the current battle. It is reset on battle init and after the
	/// last session.
	/// </summary>
	protected int sessionsDone = 0;

	protected GameObject beastGO;
	protected Character beastCharacterComp;
	protected Character playerCharComp;
	protected GameplaysManager gameplaysManager;
	protected CutscenesManager cutscenesManager;
	protected InterpolatedTimeEffects interpTimeEffects;

	protected GameObject playerGO;

	/// <summary>
	/// Number of snowball shots already thrown in this session. It is also the index into
	/// shotSequence for the next shot.
	/// </summary>
	protected int ballCount;

	protected TargetOffsetTypes[] shotSequence;

	/// <summary>
	/// Position in bubbleOrder of the next bubble to show; bubblePopped counts pressed bubble
	/// buttons.
	/// </summary>
	protected int bubbleIdx;
	protected int[] bubbleOrder;
	protected int bubblePopped;

	protected BattleData currentBattleData;

	protected bool isIceBall = false;
	protected bool iceSuccess = false;

	public SpecialMoveData throwChargeData;
	public SpecialMoveData throwAttackData;
	public SpecialMoveData throwReturnData;
	public SpecialMoveData singleThrowAttackData;
	public SpecialMoveData singleThrowReturnData;

	public BeastProjectile[] snowballs;
	public BeastProjectile iceBall;

	public Transform[] beastPositions;

	public Cutscene[] jumpForwardCutscenes;

	public AudioClip prepareBallClip;

	public bool isCutscene;

	/// <summary>
	/// currentBattleData is assigned only here, and OnEnable and Update read it.
	/// </summary>
	void OnInitBattle(BattleData battleData) {
		currentBattleData = battleData;
		sessionsDone = 0;
		isIceBall = false;
		iceSuccess = false;
	}

	/// <summary>
	/// Compared against sessionsDone in Update. Slice 3 with ice balls raises it to 2.
	/// </summary>
	public int throwSessions = 1;

	// Use this for initialization
	void Awake () {
		beastGO = gameObject;
		beastCharacterComp = beastGO.GetComponent<Character>();

		playerGO = GameManager.Instance.playerGO;
		playerCharComp = playerGO.GetComponent<Character>();

		// Awake needs an object tagged GameManagers carrying all three managers.
		GameObject managersGO = GameObject.FindGameObjectWithTag("GameManagers");
		gameplaysManager = managersGO.GetComponent<GameplaysManager>();
		gameplaysManager.IsFakeCutscene = isCutscene;

		cutscenesManager = managersGO.GetComponent<CutscenesManager>();
		interpTimeEffects = managersGO.GetComponent<InterpolatedTimeEffects>();
	}

	void Start () {

	}

	/// <summary>
	/// Top raises the aim by 0.5 on y and Bottom lowers it by 0.5. Middle keeps the zero offset.
	/// </summary>
	Vector3 GetOffsetFromType(TargetOffsetTypes offsetType) {
		Vector3 offset = Vector3.zero;
		switch(offsetType) {
		case TargetOffsetTypes.Top: {
				offset = new Vector3(0, 0.5f, 0);
			}
			break;
		case TargetOffsetTypes.Middle: {
			}
			break;
		case TargetOffsetTypes.Bottom: {
				offset = new Vector3(0, -0.5f, 0);
			}
			break;
		}

		return offset;
	}

	/// <summary>
	/// Timestamps on the interpolated time source. Any value of zero or below means unscheduled,
	/// and Update acts only once a positive value has passed.
	/// </summary>
	protected float nextShotTime = -1;
	protected float minigameStartTime = -1;
	protected float minigameEndTime = -1;

	protected float nextBubbleTime = -1;

	protected float endGameplayTime = -1;

	void OnEnable() {
		beastCharacterComp.CurrentMove = throwChargeData;
		beastCharacterComp.SendMessage("OnStartNewMove");

		// In slice 2 the ice ball is used below 40% HP. For example, HpMax 1000 and Hp 350 give
		// 350 < 400, so it is used.
		if(currentBattleData.CurrentSliceIdx == 2 && hasIceBalls) {
			isIceBall = beastCharacterComp.Hp < beastCharacterComp.HpMax * 0.4f;
		}

		// In slice 3 there are two sessions. sessionsDone of 1 or more makes the second one an ice
		// ball.
		if(currentBattleData.CurrentSliceIdx == 3 && hasIceBalls) {
			throwSessions = 2;
			isIceBall = sessionsDone >= 1;
		}

		ballCount = 0;
		iceSuccess = false;
		bubbleIdx = 0;
		bubblePopped = 0;

		nextShotTime = -1;
		endGameplayTime = -1;
		minigameEndTime = -1;
		minigameStartTime = -1;
		nextBubbleTime = -1;

		// Both arrays are sized by snowballs.Length, but the switches below write indices 0 to 2,
		// so at least three snowballs are needed.
		shotSequence = new TargetOffsetTypes[snowballs.Length];
		bubbleOrder = new int[snowballs.Length];
		// The integer Random.Range excludes its upper bound, giving 0 to 5: one case for each of
		// the six orderings of the three heights.
		int rand = Random.Range(0, 6);
		switch(rand) {
		case 0: {
			shotSequence[0] = TargetOffsetTypes.Bottom;
			shotSequence[1] = TargetOffsetTypes.Middle;
			shotSequence[2] = TargetOffsetTypes.Top;
		}
			break;
		case 1: {
			shotSequence[0] = TargetOffsetTypes.Bottom;
			shotSequence[1] = TargetOffsetTypes.Top;
			shotSequence[2] = TargetOffsetTypes.Middle;
		}
			break;
		case 2: {
			shotSequence[0] = TargetOffsetTypes.Middle;
			shotSequence[1] = TargetOffsetTypes.Bottom;
			shotSequence[2] = TargetOffsetTypes.Top;
		}
			break;
		case 3: {
			shotSequence[0] = TargetOffsetTypes.Middle;
			shotSequence[1] = TargetOffsetTypes.Top;
			shotSequence[2] = TargetOffsetTypes.Bottom;
		}
			break;
		case 4: {
			shotSequence[0] = TargetOffsetTypes.Top;
			shotSequence[1] = TargetOffsetTypes.Middle;
			shotSequence[2] = TargetOffsetTypes.Bottom;
		}
			break;
		case 5:{
			shotSequence[0] = TargetOffsetTypes.Top;
			shotSequence[1] = TargetOffsetTypes.Bottom;
			shotSequence[2] = TargetOffsetTypes.Middle;
		}
			break;
		}

		// Picks one of the six orderings of bubble indices 0, 1 and 2.
		rand = Random.Range(0, 6);
		switch(rand) {
		case 0: {
			bubbleOrder[0] = 0;
			bubbleOrder[1] = 1;
			bubbleOrder[2] = 2;
		}
			break;
		case 1: {
			bubbleOrder[0] = 2;
			bubbleOrder[1] = 1;
			bubbleOrder[2] = 0;
		}
			break;
		case 2: {
			bubbleOrder[0] = 1;
			bubbleOrder[1] = 0;
			bubbleOrder[2] = 2;
		}
			break;
		case 3: {
			bubbleOrder[0] = 1;
			bubbleOrder[1] = 2;
			bubbleOrder[2] = 0;
		}
			break;
		case 4: {
			bubbleOrder[0] = 2;
			bubbleOrder[1] = 0;
			bubbleOrder[2] = 1;
		}
			break;
		case 5:{
			bubbleOrder[0] = 0;
			bubbleOrder[1] = 2;
			bubbleOrder[2] = 1;
		}
			break;
		}
	}

	void OnDisable() {
	}

	/// <summary>
	/// The charge move has finished. The single-throw move replaces the triple throw in a cutscene
	/// or for the ice ball.
	/// </summary>
	void OnSpecialOneFinished() {
		if(!enabled) {
			return;
		}

		if(!isCutscene) {
			MoveData.CustomSoundData soundData = new MoveData.CustomSoundData();
			soundData.audioclip = prepareBallClip;
			soundData.volume = 0.7f;
			beastCharacterComp.SendMessage("OnPlayMoveCustomSound", soundData);
		}

		beastCharacterComp.CurrentMove = throwAttackData;

		if(isCutscene || isIceBall) {
			beastCharacterComp.CurrentMove = singleThrowAttackData;
		}
		beastCharacterComp.SendMessage("OnStartNewMove");

		// Balls to attach: every snowball, one in a cutscene, or none when the ice ball is
		// attached instead.
		int ballCount = snowballs.Length;
		if(isCutscene) {
			ballCount = 1;
		}

		if(isIceBall) {
			ballCount = 0;
			iceBall.gameObject.SetActive(true);
			iceBall.SendMessage("OnAttachToBeast");
		}

		for(int i = 0; i < ballCount; i++) {
			snowballs[i].gameObject.SetActive(true);
			snowballs[i].SendMessage("OnAttachToBeast");
		}

		// The first shot comes 1.5 after this in a cutscene, otherwise 1.45.
		if(isCutscene) {
			nextShotTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime + 1.5f;
		}
		else {
			nextShotTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime + 1.45f;
		}

		beastCharacterComp.SendMessage("PlayBeastGroarSound", 0.5f);
	}

	/// <summary>
	/// Called from Update when nextShotTime passes. Each call throws either the ice ball or one
	/// free snowball.
	/// </summary>
	void OnNewShot() {
		float interpTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;

		// The swish rotation sign flips in slice 1.
		float rot = 0.4f;
		if(currentBattleData.CurrentSliceIdx == 1) {
			rot = -0.4f;
		}
		beastCharacterComp.SendMessage("OnPlayBeastThrowSwish", rot);

		beastCharacterComp.SendMessage("PlayBeastGroarSound", 0.5f);
		
		Vector3 spread = Vector3.zero;

		//throw iceball;
		if(isIceBall) {
			iceBall.OnStartThrow(GetOffsetFromType(TargetOffsetTypes.Middle), spread);
			nextShotTime = -1;
			// The ice ball is a single shot, so shots stop and the QTE starts 0.57 later.
			minigameStartTime = interpTime + 0.57f;
		}
		else {
			spread = Vector3.zero;
			for(int i = 0; i < snowballs.Length; i++) {
				// The break means only the first free snowball is thrown per call.
				if(snowballs[i].IsFree) {
					// The second shot (one already thrown) gets a sideways spread of -2.2 on x.
					if(ballCount == 1) {
						spread = new Vector3 (-2.2f, 0, 0);
					}

					if(isCutscene) {
						snowballs[i].OnStartThrow(GetOffsetFromType(TargetOffsetTypes.Middle), spread);
						snowballs[i].SendMessage("OnDoubleSpeed");
					}
					else {
						// For example, with the sequence Bottom, Top, Middle, the second shot aims
						// Top.
						snowballs[i].OnStartThrow(GetOffsetFromType(shotSequence[ballCount]), spread);
					}
					break;
				}
			}

			ballCount++;
			// After the last shot, or the only shot of a cutscene, the minigame is due 0.15 later.
			// Update never starts it in a cutscene, which instead ends gameplay 1.35 later.
			if(ballCount >= shotSequence.Length || isCutscene) {
				nextShotTime = -1;
				minigameStartTime = interpTime + 0.15f;
				if(isCutscene) {
					endGameplayTime = interpTime + 1.35f;
				}
				else {
					beastCharacterComp.CurrentMove = throwReturnData;
					beastCharacterComp.SendMessage("OnStartNewMove");
				}
			}
			else {
				// Shots are spaced 0.3 apart. In slice 3 the gap is 0.43 after the first shot and
				// 0.2 after the second.
				nextShotTime = interpTime + 0.3f;
				if(currentBattleData.CurrentSliceIdx == 3) {
					if(ballCount == 1) {
						nextShotTime = interpTime + 0.43f;
					}
					else {
						nextShotTime = interpTime + 0.2f;
					}
				}
			}
		}
	}

	void OnSpecialTwoFinished() {
		if(!enabled) {
			return;
		}
	}

	/// <summary>
	/// Restarts attaching and scheduling while fewer shots than snowballs have been thrown.
	/// </summary>
	void OnSpecialThreeFinished() {
		if(ballCount < snowballs.Length) {
			OnSpecialOneFinished();
		}
	}

	void Signal_OnSnowballButtonPressed(UIButton button) {
		float interpTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		bubblePopped++;

		// The minigame ends 0.1 after the last bubble is pressed.
		if(bubblePopped >= snowballs.Length) {
			minigameEndTime = interpTime + 0.1f;
		}
	}

	void OnCutTheIce() {
		iceBall.SendMessage("OnBeingCut");
	}

	void OnPlayerCorrectQte() {
		iceSuccess = true;
		iceBall.SendMessage("OnDisableCollider");
		// Pulls the end forward to at most 0.1 from now. If no minigame end is pending (-1), Min
		// keeps -1, so nothing is scheduled.
		minigameEndTime = Mathf.Min(minigameEndTime, InterpolatedTimeEffects.Instance.TimeSource.TotalTime + 0.1f);
	}

	/// <summary>
	/// Both branches slow the master time source to 1%. The ice ball gets a window of 1 and a
	/// random swipe direction. Snowballs get 2.05, or 1.65 on nightmare and 1.6 on hell, and
	/// bubbles start at once.
	/// </summary>
	void StartMinigame() {
		float interpTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
		minigameStartTime = -1;

		if(isIceBall) {
			TimeManager.Instance.MasterSource.TimeMultiplier = 0.01f;

			minigameEndTime = interpTime + 1;
			
			currentBattleData.CurrentQteRequest = PlayerFightLogic.GetRandomAttackDirection(true);
			Manager<UIRoot>.Get().ShowSwipeArrow(currentBattleData.CurrentQteRequest);
			currentBattleData.SendMessage("OnQteStarted");
		}
		else {
			TimeManager.Instance.MasterSource.TimeMultiplier = 0.01f;

			minigameEndTime = interpTime + 2.05f;

			if(currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.nightmare) {
				minigameEndTime = interpTime + 1.65f;
			}
			else if(currentBattleData.Difficulty == MonsterSpawner.SpawnDifficulty.hell) {
				minigameEndTime = interpTime + 1.6f;
			}

			nextBubbleTime = interpTime;
		}
	}

	/// <summary>
	/// Shows the bubble for the snowball chosen by bubbleOrder. Bubbles are 0.4 apart, for example
	/// at t, t+0.4 and t+0.8 for three. After the last one, scheduling stops and the index resets.
	/// </summary>
	void ShowBubble() {
		int i = bubbleOrder[bubbleIdx];
		float interpTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;


		// The button is placed 0.1 in front of the snowball and reports presses back to
		// Signal_OnSnowballButtonPressed on this object.
		Manager<UIRoot>.Get().SpawnFlyingButton(snowballs[i].transform.position + snowballs[i].transform.forward * 0.1f, gameObject, "Signal_OnSnowballButtonPressed", 2);

		if(bubbleIdx < bubbleOrder.Length - 1) {
			nextBubbleTime = interpTime + 0.4f;
			bubbleIdx++;
		}
		else {
			nextBubbleTime = -1;
			bubbleIdx = 0;
		}
	}

	void EndMinigame() {
		float interpTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;

		interpTimeEffects.AddInterpEffect(0.1f, 0.01f, 1f);

		minigameEndTime = -1;

		if(isIceBall) {
			Manager<UIRoot>.Get().HideSwipeArrow();
			if(!iceSuccess) {
				Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("too_late"), true);
			}
			endGameplayTime = interpTime + 1.6f;
		}
		else {
			Manager<UIRoot>.Get().HideAllFlyingButtons();
			// Winning requires every snowball's bubble to have been pressed, and it sends a block
			// request to the battle.
			bool won = bubblePopped >= snowballs.Length;
			if(won) {
				currentBattleData.SendMessage("OnBlockRequest");
				Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("success"), false);
			}
			else {
				Manager<UIRoot>.Get().LaunchFightFeedbackFlyer(LocalizationsManager.GetLocaleString("too_late"), true);
			}

			// With more than one session, the pause before the next step is 1.2 instead of 1.6.
			if(throwSessions > 1) {
				endGameplayTime = interpTime + 1.2f;
			}
			else {
				endGameplayTime = interpTime + 1.6f;
			}
		}
	}

	void OnNotifyPlayerRevive() {
		// If no end is pending (-1), the result is -0.45, which stays inactive because Update
		// needs a positive value.
		endGameplayTime += 0.55f;
	}

	void Update () {
		float interpTime = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;

		//move beast to position;
		beastGO.transform.position = beastPositions[currentBattleData.CurrentSliceIdx - 1].position;
		beastGO.transform.rotation = beastPositions[currentBattleData.CurrentSliceIdx - 1].rotation;

		// Checks run in this order, so several stages can fire in the same frame.
		if(nextShotTime > 0 && interpTime > nextShotTime) {
			OnNewShot();
		}

		if(minigameStartTime > 0 && interpTime > minigameStartTime && !isCutscene) {
			StartMinigame();
		}

		if(nextBubbleTime > 0 && interpTime > nextBubbleTime) {
			ShowBubble();
		}

		if(minigameEndTime > 0 && interpTime > minigameEndTime) {
			EndMinigame();
		}

		// Ending waits while the player is dead.
		if(endGameplayTime > 0 && interpTime > endGameplayTime && !playerCharComp.IsDead) {
			sessionsDone++;
			// Another session re-triggers the player's throw logic by message, forces the ice
			// ball, and reruns OnEnable directly, since this component stays enabled.
			if(sessionsDone < throwSessions) {
				currentBattleData.gameObject.transform.GetComponent<NanookPlayerThrowLogic>().SendMessage("OnEnable");

				isIceBall = true;
				OnEnable();
			}
			else {
				// After the last session, the current slice's jump-forward cutscene plays and the
				// counter resets for the next battle.
				cutscenesManager.SendMessage("OnPlayCutscene", jumpForwardCutscenes[currentBattleData.CurrentSliceIdx-1]);

				sessionsDone = 0;
			}

			endGameplayTime = -1;
		}
	}
}
