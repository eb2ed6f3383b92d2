/*
 * Controls a companion character who either follows the player as an NPC or is driven directly,
 * and handles her bow mode. Each frame Update first retries any deferred animation cross-fade and
 * runs player-driven movement, then either runs the bow logic and returns, or, when she is AI-led,
 * turns the Follower's moving and rotating flags into run, turn, idle and occasional wave
 * animations. Bow mode is entered with EnableBow and left with DisableBow; while BowEnabled is
 * set, ShootArrow and UpdateBow share one timer that limits the fire rate and can queue one more
 * shot. Static fields such as BowEnabled, DontRotate and the fire interval are shared by every
 * instance. Setup that depends on the scene, in Awake and StartTask, only happens in the Epos
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Elenna : MonoBehaviour {
	/// <summary>
	/// Static, so it is shared by every instance; while true, Update runs UpdateBow and skips all
	/// follower animation logic.
	/// </summary>
	public static bool BowEnabled = false;
	/// <summary>
	/// Static flag; when set, the model stops aligning to the camera, and Update instead eases the
	/// root's x rotation back to zero.
	/// </summary>
	public static bool DontRotate = false;
	public GameObject HandBow;
	public GameObject BackBow;
	public GameObject BowCrosshair;
	public Transform ArrowFirePosition;
	public Transform ElennaBowLook;
	public Transform ElennaBowModelPos;
	public GameObject ExplosiveArrowTipEffect;

	private static readonly float ARROW_SHOOT_SPEED_EXPLOSIVE = 0.75f;
	private static readonly float ARROW_SHOOT_SPEED_NORMAL = 0.55f;
	/// <summary>
	/// Minimum seconds between shots; UpdateBow sets it to the normal or explosive value on every
	/// frame, based on EquippedArrowType.
	/// </summary>
	private static float m_fArrowShootSpeed = ARROW_SHOOT_SPEED_NORMAL;
	private static bool m_bCannotShoot = false;

	/// <summary>
	/// Time of the last shot, or -1 once the fire interval has passed and a new shot may be fired.
	/// </summary>
	private float m_fShootTimer = -1;
	private float m_fCrossFade = -1;

	private static readonly float MOVE_SPEED = 6f;
	private static float EXTRA_MOVE_SPEED = 2f;
	public static Arrow.ArrowTypes EquippedArrowType = Arrow.ArrowTypes.Normal;
    /// <summary>
    /// Reference to the Arrow component of the most recent shot; the arrow object itself is
    /// destroyed 6 seconds after it is fired.
    /// </summary>
    [HideInInspector]
    public Arrow LastArrow;

	public enum States {
		NONE,
		IDLE,
		RUN,
		WAVE,
		TALK,
		ROTATE_RIGHT,
		ROTATE_LEFT,
		BOW_IDLE,
		BOW_SHOOT,
	}

    /// <summary>
    /// Kept so the minimap icon can be hidden while this character is the minimap target and shown
    /// again when control goes back to the player.
    /// </summary>
    private KGFMapIcon m_pMinimapIcon;
	private LookPlayer m_pLookPlayer;
	private CharacterController m_pController;
	private GameObject m_pElennaModel;
	private Animator m_pAnimator;
	private Follower m_pFollowAI;
	private CharacterFootStepController m_pCharacterFootStepController;
	private float m_fWaveTimer;
	private float m_fNextWaveTimeout;
	private float m_fStartedBowTime;
	private bool m_bWillShot;
	private GameObject aduroChest;
	private GameObject ancientChest;

	/// <summary>
	/// Set by CrossFade when layer 0 is already in a transition; Update then retries the stored
	/// animation and time once no transition is pending.
	/// </summary>
	protected bool m_bWaitForCrossFade;
	protected string m_sCrossFadeAnim;
	protected float m_fCrossFadeTime;

	/// <summary>
	/// Hash of the bow-to-idle state, compared against the current state in UpdateMovement to hold
	/// movement still during that animation.
	/// </summary>
	protected int bowToIdleAnimInt;

	public static int GetBehaviourID() { return -1040234338; }

	/// <summary>
	/// Reports the animator's "Running" parameter, and false if Awake has not yet cached the
	/// animator.
	/// </summary>
	public bool IsRunning() {
		if (m_pAnimator == null) {
			return false;
		}
		return m_pAnimator.GetBool("Running");
	}

    private void OnEnable() {
        // Only the NPC form shows its own minimap icon; while she is player-driven the minimap
        // tracks her object directly instead.
        if (m_pMinimapIcon != null && !IsControlledByPlayer()) {
            m_pMinimapIcon.enabled = true;
        }
    }

	private void Awake() {
        m_pMinimapIcon = GetComponent<KGFMapIcon>();

		bowToIdleAnimInt = Animator.StringToHash("Base Layer.Elenna_BowToIdle");

		// In the Epos scene she can be played, so she gets a footstep controller that stays
		// disabled until SetControlledByPlayer turns it on.
		if (Application.loadedLevelName == "Epos") {
			// Reads each stored flag and writes the same value straight back to the data store.
			BowDiscovered = BowDiscovered;
			BowExplosiveDiscovered = BowExplosiveDiscovered;
			
			m_pCharacterFootStepController = gameObject.AddComponent<CharacterFootStepController>();
			m_pCharacterFootStepController.enabled = false;
		}
		if (BowCrosshair != null) {
			BowCrosshair.SetActive(false);
		}
		m_pLookPlayer = GetComponentInChildren<LookPlayer>();
		m_pController = GetComponent<CharacterController>();
		m_pAnimator = GetComponentInChildren<Animator>();
		m_pFollowAI = GetComponent<Follower>();
		m_fWaveTimer = Time.time;
		// The integer overload of Random.Range excludes the upper bound, so the first wave waits 0
		// to 5 seconds.
		m_fNextWaveTimeout = Random.Range(0, 6);
		// Assumes a child named "helena"; the bow methods below reposition this model and look up
		// its "arrow" child.
		m_pElennaModel = transform.Find("helena").gameObject;
		
		// The two chests are only looked up here, so SetControlledByPlayer relies on running in
		// this scene, where they are set.
		if (Application.loadedLevelName == "Epos") {
			aduroChest = GameObject.Find("AduroMagicChest_BaseCamp");
			ancientChest = GameObject.Find("ArtifactsChest_BaseCamp");
			KGFUtility.SetLayerRecursively(gameObject, LayerMask.NameToLayer("PLAYER"));
		} else {
			KGFUtility.SetLayerRecursively(gameObject, LayerMask.NameToLayer("NPC"));
		}
	}

	public static Vector3 LastPos;
	public static Quaternion LastRot;
	void Start () {
		// The coroutine runs on GameManager, so it is not tied to this object's own active state.
		GameManager.Instance.StartCoroutine(StartTask());
	}

	IEnumerator StartTask() {
		// Waits one frame at a time until the quest system reports at least one active quest.
		while (QuestManager.Instance.ActiveQuests.Count <= 0) {
			yield return new WaitForEndOfFrame();
		}

		if (Application.loadedLevelName == "Epos") {
			if (!WorldGame.Instance.Player.gameObject.activeSelf) {
				QuestManager.Instance.enabled = true;
			}

			// When only quests for this character are active, she is placed back at the static
			// LastPos and LastRot.
			if (QuestManager.Instance.HasElennaOnlyQuests()) {
				transform.position = LastPos;
				transform.rotation = LastRot;
			}
		}
	}
    
	public Elenna.States State;
	public bool IsInViewFrustum() {
		// True when the controller collider's bounds box touches the main game camera's view
		// frustum.
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(WorldGame.Instance.Cam.GetComponent<Camera>());
		if (GeometryUtility.TestPlanesAABB(planes, m_pController.GetComponent<Collider>().bounds)) {
			return true;
		}
		return false;
	}

	public void EnableController() {
		m_pController.enabled = true;
	}

	public void CheatPositionBehindTom() {
		CheatPositionBehindTomInternal();
	}

	public void CheatPositionBehindTomIfNotInFrustum() {
	}

	void CheatPositionBehindTomInternal() {
		// Target point is 3.7 units behind the player and 1 unit to the player's right.
		Vector3 pos = WorldGame.Instance.Player.transform.position 
			- WorldGame.Instance.Player.transform.forward * 3.7f
			+ WorldGame.Instance.Player.transform.right * 1f;

		RaycastHit hit;
		Vector3 position = pos;
		// Casts 2 units down from 0.3 above the target onto the ground layer; if nothing is hit,
		// the character is not moved at all.
		if (Physics.Raycast(pos + new Vector3(0, 0.3f, 0), Vector3.down, out hit, 2f, WorldGame.Instance.Cam.groundLayer)) {
			position = new Vector3(pos.x, hit.point.y, pos.z);
			WorldGame.Instance.AddDebugSphere(position, 10);
			// Placed 0.05 above the hit point so the controller does not start inside the ground.
			transform.position = position + Vector3.up * 0.05f;
		}
	}

	/// <summary>
	/// Shows the nocked arrow after 0.45 s, then the HUD shoot button after another 0.45 s unless a
	/// bow challenge is in progress.
	/// </summary>
	IEnumerator EnableStuffDelayed() {
		yield return new WaitForSeconds(0.45f);
		m_pElennaModel.transform.Find("arrow").gameObject.SetActive(true);

		// A missing challenge manager counts the same as not being in a challenge.
		if (BowChallengesManager.Instance == null || 
			(BowChallengesManager.Instance != null && !BowChallengesManager.Instance.IsInChallenge)) {
			yield return new WaitForSeconds(0.45f);
			WorldGame.Instance.BowHUD.ShootButton.gameObject.SetActive(true);
		}
	}

	public void EnableBow() {
		State = States.IDLE;
		m_pController.enabled = false;
		DialogsManager.Instance.IsInDialog = false;
        WorldGame.Instance.ElennaNPC.gameObject.SetActive(true);
		transform.rotation = new Quaternion(transform.rotation.x, WorldGame.Instance.Cam.transform.rotation.y,
													transform.rotation.z, WorldGame.Instance.Cam.transform.rotation.w);
		// Restarting by name cancels any earlier run still waiting, so repeated calls do not stack
		// delays.
		StopCoroutine("EnableStuffDelayed");
		StartCoroutine("EnableStuffDelayed");

		m_pElennaModel.transform.localPosition = Vector3.zero;
		m_pElennaModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
		
		if (BowChallengesManager.Instance == null || 
			(BowChallengesManager.Instance != null && (!BowChallengesManager.Instance.IsInChallenge || BowChallengesManager.Instance.IsBowChallengeGameplayActive()))) {
			WorldGame.Instance.Cam.InputEnabled = true;
		}
		HandBow.SetActive(true);
		BackBow.SetActive(false);
		Elenna.BowEnabled = true;
		BowIdle();
		GetComponentInChildren<LookPlayer>().enabled = false;
		// UpdateBow reads this start time to wait 0.6 s before it begins turning the body toward
		// the camera.
		m_fStartedBowTime = TimeManager.time;
		BowCrosshair.SetActive(true);
		WorldGame.Instance.Cam.SetCameraTarget(ElennaBowLook);
	}

	public void EnableBowGfx() {
		Debug.Log("enable bow gfx");
		HandBow.SetActive(true);
		BackBow.SetActive(false);
		m_pElennaModel.transform.Find("arrow").gameObject.SetActive(true);
	}

	public void DisableBowGfx() {
		HandBow.SetActive(false);
		BackBow.SetActive(true);
		m_pElennaModel.transform.Find("arrow").gameObject.SetActive(false);
	}

	public void SetArrowActive(bool bValue) {
		m_pElennaModel.transform.Find("arrow").gameObject.SetActive(bValue);
	}

	public void DisableBow() {
		m_pElennaModel.transform.localPosition = Vector3.zero;
		m_pElennaModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
		StopCoroutine("EnableStuffDelayed");
		m_pElennaModel.transform.Find("arrow").gameObject.SetActive(false);
		// Keeps only the y and w parts of the rotation, clearing the pitch and roll added while
		// aiming.
		transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);
		HandBow.SetActive(false);
		BackBow.SetActive(true);
		BowToIdle();
		Elenna.BowEnabled = false;
		BowCrosshair.SetActive(false);

		bool bModifyCamera = true;

		// During a bow challenge the camera target is left alone.
		if (BowChallengesManager.Instance != null && BowChallengesManager.Instance.IsInChallenge) {
			bModifyCamera = false;
		}
		
		if (bModifyCamera) {
			// Camera goes back to whichever character is currently driven by the player.
			if (IsControlledByPlayer()) {
				WorldGame.Instance.Cam.SetCameraTarget(transform);
			} else {
				WorldGame.Instance.Cam.SetCameraTarget(WorldGame.Instance.Player.transform);
			}
		}
	}

	public void RewardBowChallenge(bool bSuccess) {
		m_pElennaModel.transform.localPosition = Vector3.zero;
		m_pElennaModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
		m_pElennaModel.transform.Find("arrow").gameObject.SetActive(false);
		if (bSuccess) {
			BowHappy();
		} else {
			BowFail();
		}
	}

	public static bool BowDiscovered {
		get {
			// The flag is stored as a string in the data store with false as default, then parsed
			// with bool.Parse.
			return bool.Parse(DataManager.GetGenericData("BowDiscovered", false));	
		}

		set {
			DataManager.SetGenericData("BowDiscovered", value);
		}
	}

	public static bool BowExplosiveDiscovered
	{
		get
		{
			return bool.Parse(DataManager.GetGenericData("BowExplosiveDiscovered", false));	
		}

		set
		{
			DataManager.SetGenericData("BowExplosiveDiscovered", value);
		}
	}

	public static bool CannotShoot {
		get {
			return m_bCannotShoot;
		}

		// Every assignment also refreshes the HUD icon for this character, if the game world
		// exists.
		set {
			m_bCannotShoot = value;
			if (WorldGame.Instance != null) {
				WorldGame.Instance.HUD.CheckElennaIcon();
			}
		}
	}

	public void BowHappy() {
		StartCoroutine(BowHap());
	}

	IEnumerator BowHap() {
		// Short delay before the reaction animation; StopCrossFade then drops any queued
		// cross-fade so it cannot override the animation that was just played.
		yield return new WaitForSeconds(0.1f);
		GameAudioManager.Instance.PlaySound("helena_smile", false);
		m_pAnimator.Play("Elenna_BowHappy");	
		StopCrossFade();
	}

	public void BowFail() {
		StartCoroutine(BowFai());
	}

	IEnumerator BowFai() {
		yield return new WaitForSeconds(0.1f);
		m_pAnimator.Play("Elenna_BowFail");
		StopCrossFade();
	}

	public bool IsControlledByPlayer() {
		return m_bControlledByPlayer;
	}

	/// <summary>
	/// Switches between follower AI and direct control: every component that drives one form is
	/// toggled opposite to the other, and the camera, HUD, minimap and base-camp chests follow.
	/// bLeaveInPosition is not read.
	/// </summary>
	public void SetControlledByPlayer(bool bValue, bool bLeaveInPosition = true) {
		// Resets the running animation and target speed before control changes hands.
		ElennaStop();

		WorldPlayer.DontReset = !bValue;
		m_bControlledByPlayer = bValue;
		m_pFollowAI.enabled = !bValue;
		m_pLookPlayer.enabled = !bValue;
		if (m_pCharacterFootStepController != null) {
			m_pCharacterFootStepController.enabled = bValue;
		}
		
		WorldGame.Instance.Player.enabled = !bValue;
		WorldGame.Instance.HUD.SetAsElennaHUD(bValue);
		WorldGame.Instance.Cam.InputEnabled = true;
		
		aduroChest.SetActive(!bValue);
		ancientChest.SetActive(!bValue);

		// The CharacterController only moves her while she is player-driven.
		m_pController.enabled = bValue;

		if (bValue) {
			WorldGame.Instance.Cam.SetCameraTarget(transform);
			if (UIManager.Instance.ActivePageName != "WorldHUD") {
				UIManager.Instance.GoToPage("WorldHUD");
			}
		} else {
			WorldGame.Instance.Cam.SetCameraTarget(WorldGame.Instance.Player.transform);
		}

		if (bValue) {
            m_pMinimapIcon.enabled = false;
			WorldGame.Instance.Minimap.SetTarget(gameObject);
		} else {
			m_pMinimapIcon.enabled = true;
			WorldGame.Instance.Minimap.SetTarget(WorldGame.Instance.Player.gameObject);
		}
	}

	public void ForceElennaPlayer() {
		SetControlledByPlayer(true);
		// The player object is also hidden after the switch; UpdateControlledByPlayer keeps it
		// hidden on every frame.
		WorldGame.Instance.Player.gameObject.SetActive(false);
	}

	public CharacterController GetController() {
		return m_pController;
	}

	public void ElennaRun() {
		State = States.RUN;
		if (m_pAnimator.enabled) {
			m_pAnimator.SetBool("CanStop", false);
			m_pAnimator.SetBool("Running", true);
		}
		// Target speed is MOVE_SPEED plus the static EXTRA_MOVE_SPEED; UpdateMovement eases the
		// current speed toward this value.
		m_fMoveToSpeed = MOVE_SPEED + EXTRA_MOVE_SPEED;
	}

	public void ElennaStop() {
		// Animator parameters are only written while the object is active and the animator is
		// enabled.
		if (gameObject.activeSelf && m_pAnimator.enabled) {
			m_pAnimator.SetBool("CanStop", true);
			m_pAnimator.SetBool("Running", false);
		}
		if (SmoothMovement) {
			// With smoothing on, the current speed drops straight to 4, and the Lerp then eases it
			// the rest of the way to 0.
			m_fCurrentMoveSpeed = 4f;
		}
		m_fMoveToSpeed = 0f;
	}

	private bool m_bControlledByPlayer = false;
	public bool SmoothMovement = true;
	private float m_fCurrentMoveSpeed = 0f;
	private float m_fMoveToSpeed = 0f;
	private float m_fTimeRunningAtMaxSpeed = 0f;
	/// <summary>
	/// Each frame the current speed is eased toward the target speed and she is moved along the
	/// camera's forward direction.
	/// </summary>
	private void UpdateMovement() {
		float moveSpeed = m_fMoveToSpeed;

		
		// Forces the target to 0 while the bow-to-idle animation plays, so she does not slide
		// forward during it.
		if (bowToIdleAnimInt == m_pAnimator.GetCurrentAnimatorStateInfo(0).nameHash) {
			moveSpeed = 0f;
		}
		


		if (SmoothMovement) {
			// Eases the current speed toward the target at a rate of 6 per second, for example
			// from 0 toward 6 with deltaTime 0.02, giving 0.72 in the first frame.
			m_fCurrentMoveSpeed = Mathf.Lerp(m_fCurrentMoveSpeed, moveSpeed, TimeManager.deltaTime * 6f);
		}
		// Counts time spent at or above 5.7, which is MOVE_SPEED minus 0.3; after more than 1.5 s
		// the animator plays at 1.2 instead of 1.1.
		if (m_fCurrentMoveSpeed >= MOVE_SPEED - 0.3f) {
			m_fTimeRunningAtMaxSpeed += TimeManager.deltaTime;
		} else {
			m_fTimeRunningAtMaxSpeed = 0;
		}
		
		if (m_fTimeRunningAtMaxSpeed > 1.5f) {
			m_pAnimator.speed = 1.2f;
			EXTRA_MOVE_SPEED = 0f;
		} else {
			m_pAnimator.speed = 1.1f;
			EXTRA_MOVE_SPEED = 0f;
		}
		

		if (m_pController.enabled) {
			if (SmoothMovement) {
				m_pController.Move(Camera.main.transform.forward * m_fCurrentMoveSpeed * TimeManager.deltaTime + Vector3.down * WorldGame.GRAVITY);
			} else {
				m_pController.Move(Camera.main.transform.forward * moveSpeed * TimeManager.deltaTime + Vector3.down * WorldGame.GRAVITY);
			}
		}

	}

	private void UpdateRotation() {
		if (DontRotate) {
            return;
        }
		// Eases the model's yaw toward the main camera by swapping in the camera quaternion's y
		// and w parts.
		m_pElennaModel.transform.rotation = Quaternion.Lerp(m_pElennaModel.transform.rotation, new Quaternion(m_pElennaModel.transform.rotation.x, Camera.main.transform.rotation.y,
													m_pElennaModel.transform.rotation.z, Camera.main.transform.rotation.w), 6 * TimeManager.Instance.MasterSource.DeltaTime);
	}

	private void UpdateControlledByPlayer() {
		// The player object is deactivated again on every frame while this character is being
		// driven.
		if (WorldGame.Instance.Player.gameObject.activeSelf) {
			WorldGame.Instance.Player.gameObject.SetActive(false);
		}
		// During a cutscene she is stopped and neither rotated nor moved.
		if (CutscenesManager.Instance.InCutscene()) {
			ElennaStop();
			return;
		}
		if (m_pAnimator.enabled && m_pAnimator.GetBool("Running")) {
			UpdateRotation();
		}
		UpdateMovement();
	}

	public void ShowDistanceShot(Vector3 kImpactPos) {
		if (EquippedArrowType == Arrow.ArrowTypes.Explosive) {
			return;
		}

		if (BowChallengesManager.Instance != null && BowChallengesManager.Instance.IsInChallenge) {
			return;
		}

		// Distance is measured only on the horizontal plane, since the origin is raised to the
		// impact height.
		Vector3 kDistance = kImpactPos;
		Vector3 kOrigin = new Vector3(transform.position.x, kImpactPos.y, transform.position.z);
		// Scaled by 1.09 and truncated; for example, 46 units becomes 50.14, then 50, which counts
		// for the achievement, uses the larger text and is displayed.
		int iDist = ((int) (Vector3.Distance(kDistance, kOrigin) * 1.09f));
		
		// Explosive arrows and challenge shots return earlier and are never counted.
		if (iDist >= 50) {
			AchievementsManager.Instance.AddStep("LongShot", 1);
		}
		Vector3 vTextSize = new Vector3(7, 7, 1);

		if (iDist > 45) {
			vTextSize = new Vector3(10, 10, 1);
		}

		if (iDist >= 30) {
			EffectsManager.Instance.AddFadeLittleText(kImpactPos + Vector3.up * 1, iDist + " " + LocalizationsManager.GetLocaleString("yard_short"), vTextSize);
		}
	}

	private void Update() {
		if (DontRotate) {
			Quaternion toData = Quaternion.Euler(0, transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z);
			// Step size is TimeManager.time times 0.025 degrees, so the correction speeds up the
			// longer the game has run.
			transform.localRotation = Quaternion.RotateTowards(transform.localRotation, toData, TimeManager.time * 0.025f);
		}

		if (IsRunning()) {
			// Running stops whenever a popup is in front or the HUD run button is not active in
			// the hierarchy.
			if (UIManager.Instance.FrontPopup != null || WorldGame.Instance.HUD.RunButton.gameObject.activeInHierarchy == false) {
				ElennaStop();
			}
		}

		if (m_bWaitForCrossFade) {
			// A next-state hash of 0 means layer 0 is not in a transition, so the deferred
			// cross-fade can now start.
			int nextAnimation = m_pAnimator.GetNextAnimatorStateInfo(0).nameHash;
			if (nextAnimation == 0) {
				m_pAnimator.CrossFade(m_sCrossFadeAnim, m_fCrossFadeTime);
				m_bWaitForCrossFade = false;
			}
		}

		if (m_bControlledByPlayer) {
			UpdateControlledByPlayer();
		}

		if (WorldGame.Instance.Player.GetComponent<Character>().IsDead) {
			m_pAnimator.speed = 1;
		}

		// Bow mode returns here, so fights, player control and the follower logic below do not
		// run.
		if (BowEnabled) {
			UpdateBow();
			return;
		}
		
		if (GameplaysManager.Instance.IsFightGameplay()) {
			return;
		}
		
		if (m_bControlledByPlayer) {
			return;
		}
		
		if (m_pFollowAI == null) {
			return;
		}
		if (m_pFollowAI.IsMoving) {
			Run();
		} else {
			if (m_pFollowAI.IsRotatingLeft) {
				RotateLeft();
			} else if (m_pFollowAI.IsRotatingRight) {
				RotateRight();
			} else {
				// An active wave is left to play out instead of being cut off by idle.
				if (State != States.WAVE) {
					Idle();
				}
			}

			float fCurrentTime = TimeManager.Instance.MasterSource.TotalTime;
			if ((fCurrentTime - m_fWaveTimer) > m_fNextWaveTimeout) {
				m_fWaveTimer = fCurrentTime;
				// The next wave check comes 3 to 7 seconds later, and she only waves when farther
				// than about 17.3 units from the player, since sqrMagnitude 300 is 17.3 squared.
				m_fNextWaveTimeout = Random.Range(3, 8);
				if ((transform.position - WorldGame.Instance.Player.transform.position).sqrMagnitude > 300.0f) {
					Wave();
				}
			}
		}
	}
	
	public void BowToIdle() {
		State = States.IDLE;
		CrossFade("Elenna_BowToIdle", 0.1f);
	}

	/// <summary>
	/// Plays at once instead of cross-fading and clears any queued cross-fade.
	/// </summary>
	private void BowToIdleQte() {
		State = States.IDLE;
		m_pAnimator.Play("Elenna_BowToIdle");
		StopCrossFade();
	}

	private void Idle() {
		ElennaStop();
	}

	private void Run() {
        // Returns early if already running so the run cross-fade does not restart on every frame.
        if (State == States.RUN) {
            return;
        }
		ElennaRun();
        if (!Elenna.BowEnabled) {
            CrossFade("Elenna_Run", 0.1f);
        }
		State = States.RUN;
	}

	public void BowIdle() {
		// Guard stops the idle-to-bow animation from restarting if she is already in bow idle.
		if (State == States.BOW_IDLE) {
			return;
		}
		m_pAnimator.SetBool("Running", false);
		State = States.BOW_IDLE;
		m_pAnimator.speed = 1;
		m_pAnimator.Play("Elenna_IdleToBow");
		StopCrossFade();
	}

	private void BowShoot() {
		State = States.BOW_SHOOT;
		// Starts the shoot animation at 20% of its length.
		m_pAnimator.Play("Elenna_BowShoot", 0, 0.2f);
	}

	public void BowShootQte(Transform startTr, Vector3 targetPos, float animSpeed) {
		State = States.BOW_SHOOT;

		GameAudioManager.Instance.PlaySound("launch_arrow", false);
		m_pAnimator.Play("Elenna_BowShoot", 0, 0);
		StopCrossFade();
		// The speed is applied and the animator updated with zero time so the first pose appears
		// in the same frame; BowShootQteFinish puts the speed back to 1.
		m_pAnimator.speed = animSpeed;
		m_pAnimator.Update(0);

		EposFakeArrow arrow = EposEffects.Instance.GetFakeArrow().GetComponent<EposFakeArrow>();
		arrow.gameObject.SetActive(true);
		// A pooled fake arrow is thrown from startTr toward targetPos instead of a real
		// projectile.
		arrow.Throw(startTr, targetPos);
	}

	public void BowShootQteFinish() {
		m_pAnimator.speed = 1;
	}

	public void ShootArrow() {
		// A request made while the timer is running is only remembered; UpdateBow fires it once
		// the timer goes back to -1.
		if (m_fShootTimer > 0) {
			m_bWillShot = true;
			return;
		}

		// With the timer at -1 the difference is time plus 1, which already exceeds the interval,
		// so this check does not stop that shot.
		if (TimeManager.time - m_fShootTimer < m_fArrowShootSpeed) {
			return;
		}

		m_bWillShot = false;

		BowShoot();
		m_fShootTimer = TimeManager.time;
		CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.01f, 0.1f, 0.1f, 0.1f, true, true);
		Effects.AddCachedEffect(ArrowFirePosition.position, EposEffects.Instance.ArrowEffect, 1f, true);
		GameAudioManager.Instance.PlaySound("launch_arrow", false);

		GameObject arrowObj = null;
		if (EquippedArrowType == Arrow.ArrowTypes.Normal) {
			arrowObj = Instantiate(EposEffects.Instance.Arrow);
		} else if (EquippedArrowType == Arrow.ArrowTypes.Explosive) {
			arrowObj = Instantiate(EposEffects.Instance.ExplosiveArrow);
		}

		arrowObj.transform.position = ArrowFirePosition.position;
		arrowObj.transform.rotation = ArrowFirePosition.rotation;

		LastArrow = arrowObj.GetComponentInChildren<Arrow>();
		// Each arrow object is destroyed 6 seconds after it is spawned, whether or not it has hit
		// anything.
		Destroy(arrowObj, 6f);
	}

	private void UpdateBow() {
		if (EquippedArrowType == Arrow.ArrowTypes.Explosive) {
			m_fArrowShootSpeed = ARROW_SHOOT_SPEED_EXPLOSIVE;
		} else {
			m_fArrowShootSpeed = ARROW_SHOOT_SPEED_NORMAL;
		}

		// The queued shot is checked before the timer reset below, so with a 0.55 s interval, a
		// shot at t=10 and a tap at t=10.2, the reset happens at the first frame after t=10.55 and
		// the queued shot fires on the frame after that.
		if (m_bWillShot) {
			if (m_fShootTimer == -1) {
				ShootArrow();
			}
		}

		if (m_fShootTimer > 0) {
			if (TimeManager.time - m_fShootTimer > m_fArrowShootSpeed) {
				m_fShootTimer = -1;
			}
		}

		// For the first 0.6 s after EnableBow the body is not turned toward the camera.
		if (TimeManager.time - m_fStartedBowTime < 0.6f) {
			return;
		}
        if (!DontRotate && transform.rotation != WorldGame.Instance.Cam.transform.rotation) {
            transform.rotation = Quaternion.Lerp(transform.rotation, WorldGame.Instance.Cam.transform.rotation, Time.deltaTime * 30f);
        }
	}

	private void Wave() {
		if (State == States.WAVE) {
			return;
		}
		m_pAnimator.SetBool("Running", false);

		State = States.WAVE;
        if (!Elenna.BowEnabled)
        {
            CrossFade("Elenna_Wave", 0.1f);
        }
    }

	private void Talk() {
		if (State == States.TALK) {
			return;
		}
		m_pAnimator.SetBool("Running", false);

		State = States.TALK;
		if (!Elenna.BowEnabled) {
			CrossFade("Elenna_Talk", 0.1f);
		}
	}

	private void RotateRight() {
		if (State == States.ROTATE_RIGHT) {
			return;
		}
		m_pAnimator.SetBool("Running", false);
		State = States.ROTATE_RIGHT;
		CrossFade("Elenna_RotateRight", 0.2f);
	}
	
	private void RotateLeft() {
		if (State == States.ROTATE_LEFT) {
			return;
		}
		m_pAnimator.SetBool("Running", false);
		State = States.ROTATE_LEFT;
		if (!Elenna.BowEnabled)
		{
			CrossFade("Elenna_RotateLeft", 0.2f);
		}
	}

	void CrossFade(string animName,float crossFadeTime) {
		// If layer 0 is already in a transition, a new CrossFade call would interfere, so the name
		// and time are stored and Update retries them later.
		int nextAnimation = m_pAnimator.GetNextAnimatorStateInfo(0).nameHash;
		// Any older deferred request is dropped, so only the latest cross-fade is kept.
		m_bWaitForCrossFade = false;

		if (nextAnimation == 0) {
			m_pAnimator.CrossFade(animName, crossFadeTime);
		} else {
			m_bWaitForCrossFade = true;
			m_sCrossFadeAnim = animName;
			m_fCrossFadeTime = crossFadeTime;
		}
	}

	/// <summary>
	/// Called after each direct Play so a queued cross-fade does not replace the animation that was
	/// just started.
	/// </summary>
	void StopCrossFade() {
		if (m_bWaitForCrossFade) {
			m_bWaitForCrossFade = false;
		}
	}
}
