/*
 * Acts as the world scene's central hub, reached through the static Instance. Awake caches the
 * player, camera, UI pages and NPCs, picks the world type from the scene name, loads game data and
 * grants a one-time gem gift. Start then resets the play-time session and teleports to the last
 * gate. OpenBowSession stores the camera settings, and CloseBowSession puts them back. Static
 * helpers answer whether world or chest interaction is allowed, and HandleCulling hides distant
 * physics objects. When the app is paused, data is saved and the pause popup is pushed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class WorldGame : MonoBehaviour
{
	public enum WorldType
	{
		NANOOK,
		SEPRON,
		FERNO,
		TAGUS,
		EPOS,
		ARCTA
	}
	/// <summary>
	/// Assigned in Awake; every other class here reaches the hub through it.
	/// </summary>
	public static WorldGame Instance;
	public static readonly float GRAVITY = 0.15f;
	public LayerMask arrowsMask = 0;
	public BeastQuestDBManager BeastQuestDB;
	[HideInInspector]
	public WorldGame.WorldType CurrentWorld;
	[HideInInspector]
	public WorldPlayer Player;
	[HideInInspector]
	public Character PlayerChar;
	[HideInInspector]
	public WorldCamera Cam;
	[HideInInspector]
	public UIWorldHUD HUD;
	[HideInInspector]
	public UIWorldMapPage WorldMap;
	[HideInInspector]
	public UIMagicChestHUD MagicChestHUD;
	[HideInInspector]
	public UIArtifactChestHUD ArtifactChestHUD;
	[HideInInspector]
	public UIGenericHUD GenericHUD;
	[HideInInspector]
	public UIQuestMenu QuestMenu;
	[HideInInspector]
	public UIEquipmentPopup EquipmentMenu;
	[HideInInspector]
	public UIIngamePage BattleHUD;
	[HideInInspector]
	public UIStartPage StartPage;
	[HideInInspector]
	public UIAchievementsMenu AchievementMenu;
	public Elenna ElennaNPC;
	public Transform TomRightHand;
	[HideInInspector]
	public UIRewardPage RewardPopup;
	[HideInInspector]
	public UILevelUpPopup LevelUpPopup;
	[HideInInspector]
	public KGFMapSystem Minimap;
	[HideInInspector]
	public AduroMagicChest CurrentMagicChest;
	[HideInInspector]
	public ArtifactsChest CurrentArtifactsChest;
	[HideInInspector]
	public FishingSpot CurrentFishingSpot;
	[HideInInspector]
	public GameObject AduroNPC;
	[HideInInspector]
	public UIFishingHUD FishingHUD;
	[HideInInspector]
	public UIBowHUD BowHUD;
	[HideInInspector]
	public BowSpot CurrentBowSpot;
	[HideInInspector]
	public UICongratulationsPopup CongratulationsPopup;
	public Dictionary<Item.ItemID, GameObject> AnimatedMolds = new Dictionary<Item.ItemID, GameObject>();
	private float m_fNextSaveTime;
	/// <summary>
	/// Camera settings captured by OpenBowSession and restored by CloseBowSession.
	/// </summary>
	private float OldDistAdj;
	private float OldDist;
	private float OldMaxY;
	private float OldMinY;
	private float OldSpeedX;
	private float OldSpeedY;
	private float OldDamping;
	private float OldNextDistInterpCoeff;
	/// <summary>
	/// CanInteractWithWorld computes its answer once per frame and replays it for later calls in
	/// the same frame.
	/// </summary>
	private static bool CanInteractCached = false;
	private static int CanInteractFrameCount = -1;
	public GameObject DebugSphere;
	/// <summary>
	/// Time of Awake, used to suppress the pause popup during the first 3 seconds.
	/// </summary>
	private float m_fFirstStartTime;
	/// <summary>
	/// Returns whichever character the player currently drives: Elenna when she is controlled,
	/// otherwise Tom. Distance checks in spawners and HandleCulling measure from here.
	/// </summary>
	public Transform PlayerTransform
	{
		get
		{
			if (this.ElennaNPC != null && this.ElennaNPC.IsControlledByPlayer())
			{
				return WorldGame.Instance.ElennaNPC.transform;
			}
			return WorldGame.Instance.Player.transform;
		}
	}
	private void Awake()
	{
		// Set first so that lookups through Instance work during the rest of startup.
		WorldGame.Instance = this;
		this.m_fFirstStartTime = TimeManager.time;
		base.gameObject.AddComponent<DelayedCallsManager>();
		Application.targetFrameRate = 60;
		GameObject uiRoot = GameObject.FindGameObjectWithTag("UI");
		this.Player = GameManager.Instance.playerGO.GetComponent<WorldPlayer>();
		this.PlayerChar = GameManager.Instance.playerGO.GetComponent<Character>();
		this.Cam = null;
		// Takes the first camera that carries a WorldCamera; Cam stays null if none does.
		Camera[] allCameras = Camera.allCameras;
		for (int i = 0; i < allCameras.Length; i++)
		{
			Camera camera = allCameras[i];
			this.Cam = camera.GetComponent<WorldCamera>();
			if (this.Cam != null)
			{
				break;
			}
		}
		this.CongratulationsPopup = uiRoot.GetComponentInChildren<UICongratulationsPopup>();
		this.BowHUD = uiRoot.GetComponentInChildren<UIBowHUD>();
		this.HUD = uiRoot.GetComponentInChildren<UIWorldHUD>();
		this.WorldMap = uiRoot.GetComponentInChildren<UIWorldMapPage>();
		this.MagicChestHUD = uiRoot.GetComponentInChildren<UIMagicChestHUD>();
		this.ArtifactChestHUD = uiRoot.GetComponentInChildren<UIArtifactChestHUD>();
		this.GenericHUD = uiRoot.GetComponentInChildren<UIGenericHUD>();
		this.EquipmentMenu = uiRoot.GetComponentInChildren<UIEquipmentPopup>();
		this.BattleHUD = uiRoot.GetComponentInChildren<UIIngamePage>();
		GameObject elennaGO = GameObject.Find("Elenna");
		if (elennaGO != null)
		{
			this.ElennaNPC = elennaGO.GetComponent<Elenna>();
		}
		this.RewardPopup = uiRoot.GetComponentInChildren<UIRewardPage>();
		this.LevelUpPopup = uiRoot.GetComponentInChildren<UILevelUpPopup>();
		this.StartPage = uiRoot.GetComponentInChildren<UIStartPage>();
		// Searched under HUD, so the UI root must contain a UIWorldHUD.
		this.Minimap = this.HUD.GetComponentInChildren<KGFMapSystem>();
		this.AchievementMenu = uiRoot.GetComponentInChildren<UIAchievementsMenu>();
		this.FishingHUD = uiRoot.GetComponentInChildren<UIFishingHUD>();
		this.QuestMenu = Manager<UIRoot>.Get().transform.Find("QuestMenu").GetComponent<UIQuestMenu>();
		// Aduro starts hidden when present; an object named NPCs must exist.
		Transform aduroTransform = GameObject.Find("NPCs").transform.Find("Aduro");
		if (aduroTransform != null)
		{
			this.AduroNPC = aduroTransform.gameObject;
			this.AduroNPC.SetActive(false);
		}
		this.m_fNextSaveTime = TimeManager.time;
		// Only scenes starting with Nanook, Sepron and Epos are mapped; any other scene keeps the
		// field's default, NANOOK.
		if (Application.loadedLevelName.StartsWith("Nanook"))
		{
			this.CurrentWorld = WorldGame.WorldType.NANOOK;
		}
		else if (Application.loadedLevelName == "Sepron")
		{
			this.CurrentWorld = WorldGame.WorldType.SEPRON;
		}
		else if (Application.loadedLevelName == "Epos")
		{
			this.CurrentWorld = WorldGame.WorldType.EPOS;
		}
		PlayerPrefs.SetString("LastStagePlayed", Application.loadedLevelName);
		GameData.Load();
		// The flag defaults to false, so the config gem gift is granted and saved exactly once per
		// save.
		bool bGemGiven = bool.Parse(DataManager.GetGenericData("MobileGemGiven", false));
		if (!bGemGiven)
		{
			DataManager.SetGenericData("MobileGemGiven", true);
			GameData.AddGems((int)BeastQuestDataLoader.Instance.GetConfigValue("Mobile_Gems_Gift"), false);
			DataManager.SavePlayerData();
		}
		PlayerPrefs.Save();
	}
	public void CloseBowSession()
	{
		UIManager.Instance.GoToPage("WorldHUD");
		this.Cam.DistanceAdjust = this.OldDistAdj;
		this.Cam.Distance = this.OldDist;
		this.Cam.MaxY = this.OldMaxY;
		this.Cam.MinY = this.OldMinY;
		this.Cam.SpeedX = this.OldSpeedX;
		this.Cam.SpeedY = this.OldSpeedY;
		this.Cam.Damping = this.OldDamping;
		this.Cam.NextDistInterpCoeff = this.OldNextDistInterpCoeff;
		this.ElennaNPC.DisableBow();
		// If Elenna is not under player control, the camera and control go back to Tom. Otherwise
		// control is handed to Elenna again.
		if (!WorldGame.Instance.ElennaNPC.IsControlledByPlayer())
		{
			this.Cam.SetCameraTarget(WorldGame.Instance.Player.transform);
			WorldPlayer.DontReset = true;
			this.Player.enabled = true;
			this.ElennaNPC.GetComponent<CharacterController>().enabled = true;
			return;
		}
		WorldGame.Instance.ElennaNPC.SetControlledByPlayer(true, true);
	}
	public void OpenBowSession()
	{
		UIManager.Instance.GoToPage("BowHUD");
		WorldGame.Instance.BowHUD.ShootButton.gameObject.SetActive(false);
		this.Cam.SetCameraTarget(WorldGame.Instance.ElennaNPC.transform);
		// Captures only when the bow is not already on, so reopening a session cannot overwrite
		// the saved values with bow-mode values.
		if (!Elenna.BowEnabled)
		{
			this.OldDistAdj = this.Cam.DistanceAdjust;
			this.OldDist = this.Cam.Distance;
			this.OldMaxY = this.Cam.MaxY;
			this.OldMinY = this.Cam.MinY;
			this.OldSpeedX = this.Cam.SpeedX;
			this.OldSpeedY = this.Cam.SpeedY;
			this.OldDamping = this.Cam.Damping;
			this.OldNextDistInterpCoeff = this.Cam.NextDistInterpCoeff;
			this.Cam.SetDampProgressive(1f, 4.5f);
		}
		this.Cam.DistanceAdjust = 0f;
		this.Cam.Distance = 2.25f;
		this.Cam.MaxY = 12f;
		this.Cam.MinY = -30f;
		this.Cam.SpeedX = 18f;
		this.Cam.SpeedY = 18f;
		this.Cam.NextDistInterpCoeff = 4f;
		// Called after the bow-view settings are applied.
		this.Cam.SaveRot();
		this.ElennaNPC.EnableBow();
		this.Player.enabled = false;
	}
	public static bool CanInteractWithWorld()
	{
		if (Time.frameCount == WorldGame.CanInteractFrameCount)
		{
			return WorldGame.CanInteractCached;
		}
		// Cache and frame are stamped before the checks, so every early return below caches false
		// for the rest of the frame.
		WorldGame.CanInteractCached = false;
		WorldGame.CanInteractFrameCount = Time.frameCount;
		if (Elenna.BowEnabled)
		{
			return false;
		}
		bool bPlayerInControl = WorldGame.Instance.Player.enabled || (WorldGame.Instance.ElennaNPC != null && WorldGame.Instance.ElennaNPC.IsControlledByPlayer());
		if (!bPlayerInControl)
		{
			return WorldGame.CanInteractCached;
		}
		// A camera input lock blocks interaction only outside tutorials.
		if (!TutorialsManager.Instance.InTutorial && !WorldGame.Instance.Cam.InputEnabled)
		{
			return WorldGame.CanInteractCached;
		}
		if (WorldGame.Instance.BattleHUD.gameObject.activeSelf)
		{
			return WorldGame.CanInteractCached;
		}
		if (DialogsManager.Instance.IsInDialog)
		{
			return WorldGame.CanInteractCached;
		}
		WorldGame.CanInteractCached = true;
		return WorldGame.CanInteractCached;
	}
	public static bool CanInteractWithChest()
	{
		// Recomputed on every call. It requires no pause, camera input enabled, no chest HUD,
		// achievement menu or fade showing, and no bow.
		return !TimeManager.Instance.MasterSource.IsPaused && WorldGame.Instance.Cam.InputEnabled && !WorldGame.Instance.MagicChestHUD.gameObject.activeSelf && !WorldGame.Instance.AchievementMenu.gameObject.activeSelf && !UIRoot.Instance.fader.fadeGo.activeSelf && !Elenna.BowEnabled;
	}
	public static bool IsValidInput()
	{
		UIButton firstButtonUnder = UIManager.Instance.GetFirstButtonUnder(Input.mousePosition);
		// Valid when the pointer is over no button, or only over a disabled one.
		return firstButtonUnder == null || firstButtonUnder.State == UIButton.StateType.DISABLED;
	}
	public void AddDebugSphere(Vector3 kPos, float fDuration)
	{
	}
	public RaycastHit[] ArrowRaycast(Vector3 kPos, Vector4 kDir, float fDistance)
	{
		// The Vector4 direction converts implicitly to Vector3, dropping w; only layers in
		// arrowsMask are hit.
		RaycastHit[] result = Physics.RaycastAll(kPos, kDir, fDistance, this.arrowsMask);
		return result;
	}
	private void Start()
	{
		// Ending then beginning restarts the play-time session for this world visit.
		if (BeastQuest_PlayTimeCounter.Instance != null)
		{
			BeastQuest_PlayTimeCounter.Instance.OnWorldSessionEnd();
			BeastQuest_PlayTimeCounter.Instance.OnWorldSessionBegin();
		}
		MasterCartographerIcon.RefreshMasterCartographerIcons();
		Teleporter.Instance.Teleport(GameData.LastGateName, 0f, 0f, 0f);
	}
	public void LockInput()
	{
		this.Cam.InputEnabled = false;
	}
	public void UnlockInput()
	{
		this.Cam.InputEnabled = true;
	}
	private void OnApplicationPause(bool bPause)
	{
		// Unity's -1 keeps the screen awake while running; -2 restores the system setting when
		// paused.
		Screen.sleepTimeout = ((!bPause) ? -1 : -2);
		if (bPause && GameData.Loaded)
		{
			DataManager.SaveGlobalData();
			DataManager.SavePlayerData();
			DataManager.SetGenericData(GameData.gemsFoundedId + WorldGame.Instance.CurrentWorld.ToString(), GameData.CurrentWorldGemsFounded);
			DataManager.SetGenericData(GameData.gemsSpentId + WorldGame.Instance.CurrentWorld.ToString(), GameData.CurrentWorldGemsSpent);
		}
		if (bPause)
		{
			this.PushPausePopupIngame();
		}
	}
	public void PushPausePopupIngame()
	{
		// Skips the popup for pauses within 3 seconds of scene start.
		if (TimeManager.time - this.m_fFirstStartTime < 3f)
		{
			return;
		}
		// The popup is pushed only if it is not already stacked and no fade, start page, world map
		// or quest menu is open.
		if (HUD != null && BattleHUD != null && !Manager<UIManager>.Get().IsPopupInStack("PausePopup") && UILevelUpPopup.CanShowPausePopup && BeastQuest_RateItManager.CanShowPausePopup && !UIRoot.Instance.fader.fadeGo.activeSelf && !Instance.StartPage.gameObject.activeSelf && !Instance.WorldMap.gameObject.activeSelf && !QuestMenu.gameObject.activeSelf)
		{
			HUD.ForceRunButtonReleaseIfPressed();
			Manager<UIManager>.Get().PushPopup("PausePopup");
		}
	}
	public string GetWorldName(WorldGame.WorldType eWorld)
	{
		// Builds a key such as worldname_sepron from the lowercase enum name.
		return LocalizationsManager.GetLocaleString("worldname_" + eWorld.ToString().ToLower());
	}
	/// <summary>
	/// Runs at most once per fCullTimeout, using the caller's fCullTimer. For example, with a
	/// timeout of 0.5 a call 0.3 after the last check returns at once. Beyond fDisappearDistance
	/// the model is hidden and the rigidbody made kinematic; back in range both are restored. It
	/// only acts when the state actually changes.
	/// </summary>
	public static void HandleCulling(Rigidbody rb, GameObject gfxMdl, float fDisappearDistance, ref float fCullTimer, float fCullTimeout)
	{
		if (TimeManager.time - fCullTimer < fCullTimeout)
		{
			return;
		}
		fCullTimer = TimeManager.time;
		float fSqrDist = Vector3.SqrMagnitude(WorldGame.Instance.PlayerTransform.position - rb.position);
		if (fSqrDist > fDisappearDistance * fDisappearDistance)
		{
			if (gfxMdl.activeSelf)
			{
				gfxMdl.SetActive(false);
				rb.isKinematic = true;
			}
		}
		else if (!gfxMdl.activeSelf)
		{
			gfxMdl.SetActive(true);
			rb.isKinematic = false;
		}
	}
}
