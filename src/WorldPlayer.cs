/*
 * Drives the player character in the open world through a finite state machine keyed by States,
 * whose per-state enter, exec and exit callbacks handle idle, running, a sword-raise celebration
 * and a set of fishing poses. Awake looks up components, hashes animator state names and registers
 * the callbacks. OnEnable binds the machine to this object through fsm.target and syncs health and
 * shield with the saved game data; Run and Stop do nothing until that binding exists. Each Update
 * refreshes minimap icons, reads the keyboard and then advances the machine. The fishing states
 * use the rod instance that SetupFishingRod creates, which Awake calls only when the loaded level
 * is "Sepron".
 */
using UnityEngine;
using System.Collections;
using System;
using KGFUtils;

/// <summary>
/// World logic.
/// </summary>
public class WorldPlayer : Logic
{
	/// <summary>
	/// Static tuning shared by every instance: RunExec multiplies RunSpeed by
	/// TimeManager.deltaTime, UpdateRotation uses RotationSpeed+1 as a lerp rate per second, and
	/// RunEnter copies RunAnimationSpeed into the animator speed.
	/// </summary>
	public static float RunSpeed = 6.0f;
	public static float RotationSpeed = 6.0f;
	public static float RunAnimationSpeed = 1.48f;
	
	public GameObject FishingRod;
	public Transform FishingRodParent;
	public Transform FishingRodPos;
	public GameObject Shield;
	public GameObject Sword;
	public Transform Head;
	/// <summary>
	/// When true, OnEnable skips the camera restore on a non-battle return; OnEnable clears it at
	/// its end, so one set affects only the next enable.
	/// </summary>
	public static bool DontReset;
	
	public GameObject projectilesCollider;
	
	/// <summary>
	/// Rod instance built by SetupFishingRod; every fishing callback toggles or animates it.
	/// </summary>
	private GameObject m_pFishingRod;
	private CharacterController m_pController;
	private Character character;
	private Animator m_pAnimator;
	private Animator m_pFishingRodAnimator;
	private LineRenderer m_pFishingRope;
	private Transform m_pRopeJoint;
	/// <summary>
	/// Fsm time at which RunExec next samples the distance run, so samples are taken at most once
	/// per second of fsm time.
	/// </summary>
	private float nextWalkCheckTime = -1f;
	/// <summary>
	/// Vector3.zero doubles as the "nothing recorded" marker for these positions, so a real
	/// position exactly at the origin reads as empty.
	/// </summary>
	[NonSerialized] public Vector3 LastSafePos = Vector3.zero;
	[NonSerialized] public Vector3 LastSafePosNear = Vector3.zero;
	private Vector3 m_kLastSafePos = Vector3.zero;
		
	public enum States 
	{
		IDLE,
		WALK,
		RUN,
		RAISE_SWORD,
		FISHING_IDLE,
		FISHING_HURRY,
		FISHING_RIGHT,
		FISHING_LEFT,
		FISHING_RETRIEVE,
		FISHING_REWARD
	}

	/// <summary>
	/// Callbacks receive this object and the time from fsm.timeSource, which is the TimeManager
	/// master source.
	/// </summary>
	private DALTETEC.Core.FSMObject<WorldPlayer, States> fsm;
	private LightsManager lightsManager;
	private HabitatsManager habitatsManager;
	/// <summary>
	/// Shared by the idle and run callbacks: set on enter when the animator is already
	/// mid-transition, so the exec callback starts the crossfade once that transition ends.
	/// </summary>
	private bool m_bWaitForCrossFade = false;
	
	/// <summary>
	/// Hashes of full "Base Layer." paths, compared against AnimatorStateInfo.nameHash; a
	/// next-state nameHash of 0 means no transition is in progress.
	/// </summary>
	public int idleAnimInt = 0;
	private int runAnimInt = 0;
	private int raiseSwordAnimInt = 0;
	private int fishingIdleAnimInt = 0;
	private int fishingHurryAnimInt = 0;
	private int fishingLeftAnimInt = 0;
	private int fishingRightAnimInt = 0;
	
	private Vector3 walkStartPos;
	public ArtifactsGfxManager artifactsGfxManager;
	
	private int swordChargeLoopInt = 0;
	public int SwordChargeLoopInt
	{
		get
		{
			return swordChargeLoopInt;
		}
	}
	
	public Character Character
	{
		get
		{
			return character;
		}
	}
	
	public ArtifactsGfxManager ArtifactsGfxManager
	{
		get
		{
			return artifactsGfxManager;
		}
	}

	public bool IsFishingIdle 
	{ 
		get 
		{
			return State == States.FISHING_IDLE;
		}   
	}

	void Awake()
	{
		// BackStuff is shown only by IdleCutscene; every other path hides it.
		if(BackStuff != null)
			BackStuff.SetActive(false);

		gameObject.AddComponent<CharacterFootStepController>();
		
		// Reapplies this object's own layer to all of its children so the whole hierarchy shares
		// one layer.
		KGFUtility.SetLayerRecursively(this.gameObject, this.gameObject.layer);
		
		if(Application.loadedLevelName == "Sepron")
		{
			SetupFishingRod();
		}
		
		fsm.timeSource = TimeManager.Instance.MasterSource;
		lightsManager = GameObject.FindGameObjectWithTag("LightsManager").GetComponent<LightsManager>();
		habitatsManager = HabitatsManager.Instance;

		artifactsGfxManager = transform.GetComponent<ArtifactsGfxManager>();
		
		m_pController = GetComponent<CharacterController>();
		character = GetComponent<Character>();
		// Kept disabled until OnEnable turns it on.
		m_pController.enabled = false;
		
		// Get components
		m_pAnimator = transform.Find("tom").gameObject.GetComponent<Animator>();
				
		idleAnimInt = Animator.StringToHash("Base Layer.Pla_idle_simple");
		runAnimInt = Animator.StringToHash("Base Layer.Pla_run");
		raiseSwordAnimInt = Animator.StringToHash("Base Layer.Pla_happy_raise_sword");
		fishingIdleAnimInt = Animator.StringToHash("Base Layer.Pla_fishing_idle");
		fishingHurryAnimInt = Animator.StringToHash("Base Layer.Pla_fishing_hurry");
		fishingLeftAnimInt = Animator.StringToHash("Base Layer.Pla_fishing_left");
		fishingRightAnimInt = Animator.StringToHash("Base Layer.Pla_fishing_right");
		swordChargeLoopInt = Animator.StringToHash("Base Layer.Pla_powerAttack_loop");
		
		// Set FSM
		fsm.AddState(States.IDLE, IdleEnter, IdleExec, VoidFun);
		fsm.AddState(States.RUN, RunEnter, RunExec, RunExit);
		fsm.AddState(States.RAISE_SWORD, LevelUpEnter, LevelUpExec, LevelUpExit);
		fsm.AddState(States.FISHING_IDLE, FishingIdleEnter, FishingIdleExec, FishingIdleExit);
		fsm.AddState(States.FISHING_HURRY, FishingHurryEnter, FishingHurryExec, FishingHurryExit);
		fsm.AddState(States.FISHING_RIGHT, FishingRightEnter, FishingRightExec, FishingRightExit);
		fsm.AddState(States.FISHING_LEFT, FishingLeftEnter, FishingLeftExec, FishingLeftExit);
		fsm.AddState(States.FISHING_RETRIEVE, FishingRetrieveEnter, FishingRetrieveExec, FishingRetrieveExit);
		fsm.AddState(States.FISHING_REWARD, FishingRewardEnter, FishingRewardExec, FishingRewardExit);
		// Starting in IDLE runs IdleEnter, which needs m_pAnimator and idleAnimInt, so those must
		// be assigned above this line.
		fsm.State = States.IDLE;
	}
	
	private float m_fSafePosDist;
	private float startRaise;
	/// <summary>
	/// Coroutine that first nudges the controller, then polls once per frame until ArtifactsManager
	/// exists and the AmuletOfLife artifact has level values filled, and only then refreshes the
	/// artifacts.
	/// </summary>
	IEnumerator Start()
	{
		// Make sure that magnetism is activated (proven bug)
		m_pController.Move(new Vector3(0, 0, 0.001f));
		
		// Wait for artifacts to load
		while(ArtifactsManager.Instance == null)
		{
			yield return new WaitForEndOfFrame();
		}
		
		//WORKAROUND : Wait for first artifact to be filled
		Artifact pSample = ArtifactsManager.Instance.GetArtifact(Artifact.ArtifactTypes.AmuletOfLife);
		// Loops while Count <= ArtifactMaxLevel-1, so it exits once Count reaches
		// ArtifactMaxLevel; with a max level of 5 it waits until 5 values are present.
		while (pSample.LevelValues.Count <= pSample.ArtifactMaxLevel-1)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Refresh artifacts
		ArtifactsManager.Instance.RefreshArtifacts();
	}
	
	void Update()
	{
		WorldGame.Instance.Minimap.RefreshIconsVisibility();
		
		// Input is read before the machine advances, so a state requested by Run or Stop is
		// already set when fsm.Update runs this frame.
		UpdateInput();
		
		fsm.Update();
	}
	
	public void UpdateRotation()
	{	
		// Mixes raw quaternion components, the player's x and z with the camera's y and w, rather
		// than angles; Quaternion.Lerp clamps t to [0,1] and normalizes its result. At 60 fps, t
		// is about 7 * 0.0167 ≈ 0.12 per frame.
		transform.rotation = Quaternion.Lerp(	transform.rotation, 
												new Quaternion( transform.rotation.x,
																Camera.main.transform.rotation.y,
																transform.rotation.z,
																Camera.main.transform.rotation.w),
												(RotationSpeed+1) * TimeManager.Instance.MasterSource.DeltaTime);
	}

	private int oldHp;

	private void UpdateInput()
	{
		// Holding W calls Run every frame, which is harmless because Run only changes state when
		// not already running.
		if (Input.GetKey("w")) 
		{
			Run();
		}

		if (Input.GetKeyUp("w"))
		{
			Stop();
		}
	}

	/// <summary>
	/// Each touch that begins requests a run and each touch that ends requests a stop; with several
	/// touches in one frame, the last one processed decides the result.
	/// </summary>
	private void UpdateMobileInput()
	{
		if (Input.touchCount > 0)
		{
			Touch[] touches = Input.touches;
			for(int i=0;i<Input.touchCount;i++)
			{
				Touch touch = touches[i];
				Vector3 touchPos = Camera.main.ScreenToWorldPoint(touch.position);
				if (touch.phase == TouchPhase.Began)
				{
					Run();
				}
				else if (touch.phase == TouchPhase.Ended)
					Stop();
			}
		}
	}

	void OnLevelUp()
	{
		// SendMessage reaches every component on this GameObject that has an OnRestoreHealth
		// method.
		gameObject.SendMessage("OnRestoreHealth");
	}
	
	void OnLevelUpAnim()
	{
		EffectsManager.Instance.AddLevelUpEffect();
		// The celebration is skipped only in FISHING_REWARD and FISHING_IDLE; the other fishing
		// states can still be replaced by RAISE_SWORD.
		if (fsm.State != States.FISHING_REWARD && fsm.State != States.FISHING_IDLE)
		{
			fsm.State = States.RAISE_SWORD;
		}
	}
	
	public States State
	{
		get
		{
			return fsm.State;
		}
		set
		{
			// Assigning the state the machine already holds does nothing.
			if(fsm.State != value)
			{
				fsm.State = value;
			}
		}
	}
	
	void VoidFun(WorldPlayer pSelf, float fTime)
	{

	}

	/// <summary>
	/// Case examples: already in idle with no transition pending returns at once; in any other
	/// state with nothing pending, it crossfades to idle over 0.2 s; with any transition pending,
	/// it defers to IdleExec through m_bWaitForCrossFade.
	/// </summary>
	void IdleEnter(WorldPlayer pSelf, float fTime)
	{
		if(BackStuff != null)
			BackStuff.SetActive(false);
		
		Shield.SetActive(true);
		Sword.SetActive(true);
		m_pAnimator.speed = 0.85f;
		
		m_bWaitForCrossFade = false;
		int curAnimInt = m_pAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
		int nextAnimInt = m_pAnimator.GetNextAnimatorStateInfo(0).nameHash;
		if(idleAnimInt == curAnimInt)
		{
			if(nextAnimInt == 0)
			{
				// we are in idle already
				return;
			}
			else
			{
				m_bWaitForCrossFade = true;
			}
		}
		else if(nextAnimInt == 0)
		{
			m_pAnimator.CrossFade(idleAnimInt, 0.2f);
		}
		else
		{
			m_bWaitForCrossFade = true;
		}
		
	}
	
	void IdleExec(WorldPlayer pSelf, float fTime)
	{
		if(m_bWaitForCrossFade)
		{
			if(m_pAnimator.GetNextAnimatorStateInfo(0).nameHash == 0)
			{
				m_pAnimator.CrossFade(idleAnimInt, 0.2f);
				m_bWaitForCrossFade = false;
			}
		}
		
		// Applies a fixed downward step every frame, not scaled by delta time, to keep the
		// controller grounded.
		m_pController.Move(Vector3.down * WorldGame.GRAVITY);
	}
	
	void RunEnter(WorldPlayer pSelf, float fTime)
	{
		if(BackStuff != null)
			BackStuff.SetActive(false);
		
		m_pAnimator.SetBool("Running", true);
		
		Shield.SetActive(true);
		Sword.SetActive(true);		
		m_pAnimator.speed = RunAnimationSpeed;
		
		// The first distance sample is taken one second after running starts.
		nextWalkCheckTime = fTime+1;
		walkStartPos = transform.position;
		
		m_bWaitForCrossFade = false;
		int curAnimInt = m_pAnimator.GetCurrentAnimatorStateInfo(0).nameHash;
		int nextAnimInt = m_pAnimator.GetNextAnimatorStateInfo(0).nameHash;
		if(runAnimInt == curAnimInt)
		{
			if(nextAnimInt == 0)
			{
				// we are in RUN already
				return;
			}
			else
			{
				m_bWaitForCrossFade = true;
			}
		}
		else if(nextAnimInt == 0)
		{
			m_pAnimator.CrossFade(runAnimInt, 0.2f);
		}
		else
		{
			m_bWaitForCrossFade = true;
		}
	}
	
	void RunExec(WorldPlayer pSelf, float fTime)
	{
		if(m_bWaitForCrossFade)
		{
			if(m_pAnimator.GetNextAnimatorStateInfo(0).nameHash == 0)
			{
				m_pAnimator.CrossFade(runAnimInt, 0.2f);
				m_bWaitForCrossFade = false;
			}
		}
		
		if (fTime > nextWalkCheckTime) 
		{
			nextWalkCheckTime = fTime+1;
			
			// dist is a squared distance, so the step threshold of 6 corresponds to about 2.45
			// units of straight-line travel from walkStartPos.
			float dist = Vector3.SqrMagnitude(transform.position - walkStartPos);
			m_fSafePosDist += dist;
			// m_fSafePosDist only grows in this class. Past 2, each sample alternates: the first
			// stores the current position as LastSafePosNear and pending, and the next promotes
			// the pending one to LastSafePos. LastSafePos therefore lags one sample behind.
			if(m_fSafePosDist > 2) 
			{
				if (m_kLastSafePos == Vector3.zero) 
				{
					LastSafePosNear = transform.position;
					m_kLastSafePos = transform.position;
				}
				else
				{
					LastSafePos = m_kLastSafePos;
					m_kLastSafePos = Vector3.zero;
				}
			}
			
			if(dist > 6.0f) 
			{
				// For example, dist 25 (5 units) gives 2 steps. dist 8 gives 0 steps but still
				// resets walkStartPos.
				int steps = (int)(dist*0.1f);
				walkStartPos = transform.position;
				AchievementsManager.Instance.AddStep("Walk", steps);
			}
		}
		
		// Moves along the camera's full forward vector, including any vertical tilt, plus the same
		// fixed gravity step as idle.
		m_pController.Move(Camera.main.transform.forward * RunSpeed * TimeManager.deltaTime + Vector3.down * WorldGame.GRAVITY);
		
		UpdateRotation();
	}
	
	void RunExit(WorldPlayer pSelf, float fTime)
	{
		m_pAnimator.SetBool("Running", false);
	}
	
	void LevelUpEnter(WorldPlayer pSelf, float fTime)
	{
		Shield.SetActive(true);
		Sword.SetActive(true);
		
		// Run and Stop are ignored while in RAISE_SWORD, so this pose always plays until
		// LevelUpExec returns to idle after 2.5 s.
		m_pAnimator.CrossFade(raiseSwordAnimInt, 0.1f);

		startRaise = fTime;
	}
	
	void LevelUpExec(WorldPlayer pSelf, float fTime)
	{
		if(fTime-startRaise>2.5f)
		{
			State = States.IDLE;
		}
	}
	
	void LevelUpExit(WorldPlayer pSelf, float fTime)
	{
	}
	
	void FishingIdleEnter(WorldPlayer pSelf, float fTime)
	{
		Shield.SetActive(false);
		Sword.SetActive(false);
		m_pFishingRod.SetActive(true);
		
		m_pAnimator.CrossFade(fishingIdleAnimInt, 0.2f);
		m_pFishingRodAnimator.CrossFade("Rod_fishing_idle",0.2f);
		// Stored from TimeManager.time, while the exec callbacks compare it against the fsm time;
		// each fishing state follows this same pattern.
		startRaise = TimeManager.time;
	}
	
	void FishingIdleExec(WorldPlayer pSelf, float fTime)
	{		
		UpdateFishingRope();
		
		// Once 1.5 s have elapsed, every exec frame issues Play for both the body and the rod
		// states, keeping the two animators on matching states.
		if(fTime-startRaise > 1.5f)
		{
			m_pAnimator.Play(fishingIdleAnimInt);
			m_pFishingRodAnimator.Play("Rod_fishing_idle");
		}
	}
	
	void FishingIdleExit(WorldPlayer pSelf, float fTime)
	{
		// Each fishing exit hides the rod and each fishing enter shows it again, so the rod is
		// visible only in fishing states.
		m_pFishingRod.SetActive(false);
	}
	
	void FishingHurryEnter(WorldPlayer pSelf, float fTime)
	{
		Shield.SetActive(false);
		Sword.SetActive(false);
		m_pFishingRod.SetActive(true);
		
		m_pAnimator.CrossFade(fishingHurryAnimInt, 0.2f);
		m_pFishingRodAnimator.CrossFade("Rod_fishing_hurry",0.2f);
		startRaise = TimeManager.time;
	}
	
	void FishingHurryExec(WorldPlayer pSelf, float fTime)
	{		
		UpdateFishingRope();
		
		if(fTime-startRaise > 1.5f)
		{
			m_pAnimator.Play(fishingHurryAnimInt);
			m_pFishingRodAnimator.Play("Rod_fishing_hurry");
		}
	}
	
	void FishingHurryExit(WorldPlayer pSelf, float fTime)
	{
		m_pFishingRod.SetActive(false);
	}
	
	void FishingRightEnter(WorldPlayer pSelf, float fTime)
	{
		Shield.SetActive(false);
		Sword.SetActive(false);
		m_pFishingRod.SetActive(true);
		
		m_pAnimator.CrossFade(fishingRightAnimInt, 0.1f);
		m_pFishingRodAnimator.CrossFade("Rod_fishing_right",0.1f);
		startRaise = TimeManager.time;
	}
	
	void FishingRightExec(WorldPlayer pSelf, float fTime)
	{		
		UpdateFishingRope();
		
		if(fTime-startRaise > 1.5f)
		{
			m_pAnimator.Play(fishingRightAnimInt);
			m_pFishingRodAnimator.Play("Rod_fishing_right");
		}
	}
	
	void FishingRightExit(WorldPlayer pSelf, float fTime)
	{
		m_pFishingRod.SetActive(false);
	}
	
	void FishingLeftEnter(WorldPlayer pSelf, float fTime)
	{
		Shield.SetActive(false);
		Sword.SetActive(false);
		m_pFishingRod.SetActive(true);
		
		m_pAnimator.CrossFade(fishingLeftAnimInt, 0.1f);
		m_pFishingRodAnimator.CrossFade("Rod_fishing_left",0.1f);
		startRaise = TimeManager.time;

	}
	
	void FishingLeftExec(WorldPlayer pSelf, float fTime)
	{		
		UpdateFishingRope();
		
		if(fTime-startRaise > 1.5f)
		{
			m_pAnimator.Play(fishingLeftAnimInt);
			m_pFishingRodAnimator.Play("Rod_fishing_left");
		}
	}
	
	void FishingLeftExit(WorldPlayer pSelf, float fTime)
	{
		m_pFishingRod.SetActive(false);
	}

	void FishingRetrieveEnter(WorldPlayer pSelf, float fTime)
	{
		Shield.SetActive(false);
		Sword.SetActive(false);
		m_pFishingRod.SetActive(true);
		
		m_pAnimator.CrossFade("Pla_fishing_retrieve", 0.1f);
		m_pFishingRodAnimator.CrossFade("Rod_fishing_retrieve",0.1f);
		startRaise = TimeManager.time;

	}
	
	void FishingRetrieveExec(WorldPlayer pSelf, float fTime)
	{		
		UpdateFishingRope();
		
		if(fTime-startRaise > 1.5f)
		{
			m_pAnimator.Play("Pla_fishing_retrieve");
			m_pFishingRodAnimator.Play("Rod_fishing_retrieve");
		}
	}
	
	void FishingRetrieveExit(WorldPlayer pSelf, float fTime)
	{
		m_pFishingRod.SetActive(false);
	}
	
	void FishingRewardEnter(WorldPlayer pSelf, float fTime)
	{
		Shield.SetActive(false);
		Sword.SetActive(false);
		m_pFishingRod.SetActive(true);
		
		m_pAnimator.CrossFade("Pla_fishing_reward", 0.1f);
		m_pFishingRodAnimator.CrossFade("Rod_fishing_reward",0.1f);
		startRaise = TimeManager.time;

	}
	
	void FishingRewardExec(WorldPlayer pSelf, float fTime)
	{		
		UpdateFishingRope();
		
		if(fTime-startRaise > 1.5f)
		{
			m_pAnimator.Play("Pla_fishing_reward");
			m_pFishingRodAnimator.Play("Rod_fishing_reward");
		}
		
		// After 2 s, SetRewardCam is called again on every frame of this state.
		if(fTime-startRaise > 2.0f)
		{
			WorldGame.Instance.CurrentFishingSpot.SetRewardCam();
		}
	}
	
	void FishingRewardExit(WorldPlayer pSelf, float fTime)
	{
		m_pFishingRod.SetActive(false);
	}
	
	
	private void OnRun(UIButton pButton)
	{
		Run();
	}
	
	private void OnStop(UIButton pButton)
	{
		Stop();
	}
	
	public void Run(bool bForced = false)
	{
		// fsm.target is first set in OnEnable, so earlier calls are ignored.
		if(fsm.target == null)
		{
			return;
		}
		
		// bForced bypasses only the camera input check; the target check and the RAISE_SWORD lock
		// still apply.
		if(!bForced && !WorldGame.Instance.Cam.InputEnabled) 
		{
			return;
		}
		
		if(fsm.State == States.RAISE_SWORD)
		{
			return;
		}
		
		if(fsm.State != States.RUN)
		{
			fsm.State = States.RUN;
		}
	}
	
	public void Stop()
	{
		if(fsm.target == null)
		{
			return;
		}
		
		if(fsm.State == States.RAISE_SWORD)
		{
			return;
		}
		
		if(fsm.State != States.IDLE) 
		{
			fsm.State = States.IDLE;
		}
	}

	private bool firstTime = true;

	void OnEnable() 
	{ 
		if(QuestManager.Instance != null && TutorialsManager.Instance != null)
		{
			// firstTime makes the run-button tutorial appear only on the second and later enables,
			// and only while it is unwatched.
			if((!firstTime) && (!TutorialsManager.Instance.HasWatched("RunButton_Tutorial")))
			{
				TutorialsManager.Instance.ShowTutorialDelayed("RunButton_Tutorial", 0f, 1);
				QuestManager.QuestMenuDelay = 1.5f;
			}
			
			QuestManager.Instance.enabled = true;
			QuestManager.Instance.StartAvailableQuests();
		}
		
		m_pController.enabled = true;
		
		UIRoot.Instance.OpenPage("WorldHUD"); 
		
		projectilesCollider.SetActive(false);
		
		lightsManager.SendMessage("OnDeactivateBeastLight");
		
		// Make sure that magnetism is activated (proven bug)
		m_pController.Move(new Vector3(0.001f, 0, 0));

		// Check if coming from boss
		if(!GameplaysManager.Instance.completedBattle && !DontReset)
			WorldGame.Instance.Cam.Restore(0, true);

		else if(GameplaysManager.Instance.completedBattle)
		{
			m_pAnimator.CrossFade(idleAnimInt, 0.3f);
		}
		GameplaysManager.Instance.completedBattle = false;
        
		oldHp = GameData.CurrentHP;
		// If the character has no HpMax yet, the saved values are kept; otherwise the character's
		// live values win. The result is saved and then pushed back into the character, capped by
		// rank.
		GameData.CurrentHP = character.HpMax > 0 ? character.Hp : oldHp;
		GameData.CurrentShieldEnergy = character.HpMax > 0 ? character.ShieldEnergy : GameData.CurrentShieldEnergy;
		DataManager.SavePlayerData();

		character.SetHp(GameData.CurrentHP, GameplaysManager.Instance.MaxPlayerHealthBasedOnRank());
		character.OnSetShieldEnergy(GameData.CurrentShieldEnergy, GameplaysManager.Instance.MaxPlayerShieldBasedOnRank());

		if(fsm.timeSource == null) 
		{
			fsm.timeSource = TimeManager.Instance.MasterSource;
		}
		fsm.target = this; 
		if(WorldGame.Instance.Minimap != null)
		{
			// reattach minimap
			WorldGame.Instance.Minimap.enabled = false;
			// Toggling the minimap off and on reruns its enable logic.
			WorldGame.Instance.Minimap.enabled = true;
			
			MasterCartographerIcon.RefreshMasterCartographerIcons();
		}

		DontReset = false;
		firstTime = false;
	}
	
	void OnDisable() 
	{
		m_pAnimator.SetBool("Running", false);
		
		if(QuestManager.Instance != null) 
		{
			QuestManager.Instance.enabled = false;
		}
		m_pController.enabled = false;
		// Stop does nothing while in RAISE_SWORD, so GoIdle follows to force IDLE and crossfade
		// unconditionally.
		Stop();
	
		GoIdle();
		
		// save character status
		if(WorldGame.Instance.PlayerChar != null)
		{
			GameData.CurrentHP = WorldGame.Instance.PlayerChar.Hp;
			GameData.CurrentShieldEnergy = WorldGame.Instance.PlayerChar.ShieldEnergy;
			DataManager.SavePlayerData();
		}
	}

	void OnRevive() 
	{
		// Revival returns to idle only in OpenWorld gameplay.
		if(GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.OpenWorld)
		{
			fsm.State = States.IDLE;
		}
	}

	public CharacterController GetController()
	{
		return m_pController;
	}
	
	public void GoIdle()
	{
		fsm.State = States.IDLE;
		m_pAnimator.CrossFade(idleAnimInt, 0.25f);
	}
	
	void SetupFishingRod()
	{
		m_pFishingRod = (GameObject)Instantiate(FishingRod);
		m_pFishingRod.name = "fish_rod";
		
		KGFUtility.SetLayerRecursively(m_pFishingRod, this.gameObject.layer);
		
		// The first two children of the rod are placed at the world origin with identity rotation
		// before the rod is parented.
		m_pFishingRod.transform.GetChild(0).position = Vector3.zero;
		m_pFishingRod.transform.GetChild(0).rotation = Quaternion.identity;
		m_pFishingRod.transform.GetChild(1).position = Vector3.zero;
		m_pFishingRod.transform.GetChild (1).rotation = Quaternion.identity;
		
		m_pFishingRod.transform.parent = FishingRodParent;
		// Copies FishingRodPos's local pose, so the rod sits at that offset under
		// FishingRodParent.
		m_pFishingRod.transform.localPosition = FishingRodPos.localPosition;
		m_pFishingRod.transform.localRotation = FishingRodPos.localRotation;
		m_pFishingRod.SetActive(false);
		
		m_pFishingRodAnimator = m_pFishingRod.GetComponent<Animator>();
		m_pFishingRope = m_pFishingRod.GetComponent<FishRope>().Line;
		// The rope line's own transform serves as the rod-end point for UpdateFishingRope.
		m_pRopeJoint = m_pFishingRope.transform;
		
		Transform fishPosHolder = this.transform.Find("FishPosHolder");
		// Setting parent keeps the world pose, so the local pose is captured first and reapplied,
		// keeping the same offset relative to the right hand.
		Vector3 posHolderPos = fishPosHolder.localPosition;
		Quaternion posHolderRot = fishPosHolder.localRotation;
		fishPosHolder.transform.parent = WorldGame.Instance.TomRightHand;
		fishPosHolder.localPosition = posHolderPos;
		fishPosHolder.localRotation = posHolderRot;
	}
	
	void UpdateFishingRope()
	{
		m_pFishingRope.SetPosition(0, m_pRopeJoint.position);
		// Spans the rope from the rod joint to the current spot's bobber; this needs
		// WorldGame.Instance.CurrentFishingSpot to be set while any fishing state runs.
		m_pFishingRope.SetPosition(1, WorldGame.Instance.CurrentFishingSpot.GetFishingBobber().transform.position);
	}
	
	private bool changingState = false;
	IEnumerator ChangeStateTask(float fTime, States eNextState)
	{
		changingState = true;
		// WaitForSeconds uses Unity's scaled time, not the fsm time source.
		yield return new WaitForSeconds(fTime);
		State = eNextState;
		changingState = false;
	}
	
	public void ChangeStateAfter(float fTime, States eNextState)
	{
		// While a delayed change is pending, further requests are dropped, not queued.
		if(changingState)
		{
			return;
		}
		StartCoroutine(ChangeStateTask(fTime, eNextState));
	}
	
	public GameObject BackStuff;
	public GameObject Scabbard;
	/// <summary>
	/// Plays the cutscene pose directly, outside the machine; the next IdleEnter or RunEnter hides
	/// BackStuff and shows the shield and sword again.
	/// </summary>
	public void IdleCutscene()
	{
		BackStuff.SetActive(true);
		Shield.SetActive(false);
		Sword.SetActive(false);
		Scabbard.SetActive(false);
		m_pAnimator.Play("Pla_idle_cutscene");
	}
}
