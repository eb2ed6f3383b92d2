using System.Collections.Generic;
using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// The objects of a world scene under construction; the area builders (WorldScene.Build) add theirs to it.
	public class World
	{
		public string Level;
		public GameObject GameManagers;
		public GameObject WorldGameGO;
		public GameObject UI;
		public Transform UIRoot;
		public GameObject Camera;
		public GameObject Player;
		public GameObject Elenna;
		public GameObject NPCs;
		public GameObject Quests;		// the QuestManager object: each quest is a child
		public GameObject Dialogs;		// the DialogsManager object: each dialog is a child
		public GameObject Cutscenes;	// parent of the cutscene objects
		public GameObject Gates;		// parent of the teleport points (TP_...)
		public UIStartPage StartPage;
		public UIWorldHUD HUD;
		public UIWorldMapPage WorldMap;
		public UIQuestMenu QuestMenu;
		public Cutscene PrologueCutscene;
		public readonly Dictionary<string, GameObject> Pages = new Dictionary<string, GameObject>();
	}

	// The world scenes ("Nanook", "Sepron", "Epos"). Awake runs in the order components are added, after the build:
	// the managers, then WorldGame (it loads the save, which the quests, the player and the HUD read), then the UI, the
	// camera, the player and the rest. An area adds its objects in its own file, through its partial method (see Build).
	public static partial class WorldScene
	{
		public static readonly string[] Levels = { "Nanook", "Sepron", "Epos" };

		// Screen points of the buttons the jobs tap (the screen is 1280 x 720).
		public static readonly Vector2 PlayButtonPos = new Vector2(640f, 160f);
		public static readonly Vector2[] WorldButtonPos = { new Vector2(320f, 360f), new Vector2(640f, 360f), new Vector2(960f, 360f) };
		public static readonly Vector2 MapBackButtonPos = new Vector2(80f, 660f);
		public static readonly Vector2 MapButtonPos = new Vector2(1200f, 660f);
		public static readonly Vector2 QuestButtonPos = new Vector2(1200f, 560f);
		public static readonly Vector2 QuestMenuCloseButtonPos = new Vector2(1100f, 620f);
		public static readonly Vector2 RunButtonPos = new Vector2(1160f, 100f);
		public static readonly Vector2 ClearDataButtonPos = new Vector2(1180f, 40f);
		public static readonly Vector2 MoarButtonPos = new Vector2(960f, 40f);
		public static readonly Vector2 MoarNorronorPos = new Vector2(1180f, 600f);
		public static readonly Vector2 MoarCreditsPos = new Vector2(1180f, 280f);

		public static void Register()
		{
			foreach (string level in Levels)
			{
				string name = level;
				Host.RegisterScene(name, () => Build(name));
			}
		}

		public static World Build(string level)
		{
			DataScene.Ensure();
			World w = new World();
			w.Level = level;
			w.GameManagers = Tagged(Obj("GameManagers", null), "GameManagers");
			w.Player = Tagged(Obj("Player", null), "Player");
			w.UI = Tagged(Obj("UI", null), "UI");
			BuildManagers(w);
			BuildWorldGame(w);
			BuildUI(w);
			BuildCamera(w);
			BuildPlayer(w);
			BuildElenna(w);
			BuildNPCs(w);
			BuildQuests(w);
			BuildDialogs(w);
			BuildCutscenes(w);
			BuildGates(w);
			AddProgress(w);
			AddQuests(w);
			AddWorld(w);
			AddMinigames(w);
			AddCombat(w);
			AddQte(w);
			AddStore(w);
			AddSepronStory(w);
			AddEposStory(w);
			return w;
		}

		// Each area's objects, in its own file (WorldScene.<Area>.cs: `static partial void Add<Area>(World w) { ... }`);
		// an area not written yet adds nothing. They come after the base objects, so their Awake follows WorldGame's.
		static partial void AddProgress(World w);
		static partial void AddQuests(World w);
		static partial void AddWorld(World w);
		static partial void AddMinigames(World w);
		static partial void AddCombat(World w);
		static partial void AddQte(World w);
		static partial void AddStore(World w);
		static partial void AddSepronStory(World w);
		static partial void AddEposStory(World w);

		static void BuildManagers(World w)
		{
			GameObject gm = w.GameManagers;
			GameManager manager = gm.AddComponent<GameManager>();
			manager.playerGO = w.Player;
			manager.dbFile = DataScene.Database;
			gm.AddComponent<TimeManager>();
			gm.AddComponent<GameAudioManager>();
			gm.AddComponent<GameplaysManager>();
			gm.AddComponent<EffectsManager>();
			gm.AddComponent<ArtifactsManager>();
			gm.AddComponent<PlayerInputs>();
			gm.AddComponent<CutscenesManager>();
			gm.AddComponent<TutorialsManager>();
			gm.AddComponent<AchievementsManager>();
			gm.AddComponent<NorronorNewsManager>();
			gm.AddComponent<Teleporter>();
			gm.AddComponent<HabitatsManager>();
			gm.AddComponent<TexShiftManager>();
			Tagged(Obj("LightsManager", null, typeof(LightsManager)), "LightsManager");
		}

		static void BuildWorldGame(World w)
		{
			w.WorldGameGO = Obj("WorldGame", null);
			BeastQuestDBManager db = w.WorldGameGO.AddComponent<BeastQuestDBManager>();
			w.WorldGameGO.AddComponent<WorldGame>().BeastQuestDB = db;
		}

		static void BuildUI(World w)
		{
			w.UI.AddComponent<UIRoot>();
			w.UI.AddComponent<UIManager>();
			w.UIRoot = w.UI.transform;
			BuildStartPage(w);
			BuildWorldHUD(w);
			BuildWorldMapPage(w);
			BuildQuestMenu(w);
			BuildIngamePage(w);
			BuildPopups(w);
		}

		// Page "IngamePage" (the battle HUD; Character.SetHp asks whether it shows): the combat area fills it.
		static void BuildIngamePage(World w)
		{
			GameObject page = Obj("IngamePage", w.UIRoot);
			w.Pages[page.name] = page;
			page.AddComponent<UIIngamePage>();
		}

		// Page "StartPage" (the title): UIStartPage with its buttons, the "more" panel, badges and the page's Animation clip.
		static void BuildStartPage(World w)
		{
			GameObject page = Obj("StartPage", w.UIRoot);
			w.Pages[page.name] = page;
			Transform t = page.transform;
			page.AddComponent<UIPage>();
			Anim(page, "StartPage@", 1f);
			UIStartPage sp = page.AddComponent<UIStartPage>();
			w.StartPage = sp;
			sp.btPlay = Button("btPlay", t, PlayButtonPos, page, "Signal_OnPlayRelease");
			Text("tfPlay", sp.btPlay.transform);
			sp.btClearData = Button("btClearData", t, ClearDataButtonPos, page, "OnClearClick");
			Text("tfClear", sp.btClearData.transform);
			sp.btCloudRestore = Button("btCloudRestore", t, new Vector2(100f, 40f), null, null);
			sp.alertIcon = Obj("alertIcon", t);
			Add<UIBitmapTextField>("numTextfield", sp.alertIcon.transform);
			sp.tfVersion = Text("tfVersion", t);

			sp.MoarPanel = Obj("MoarPanel", t);
			Animation moar = sp.MoarPanel.AddComponent<Animation>();
			foreach (string clip in new[] { "MoarPanelOpen@", "MoarPanelClose@" })
			{
				AnimationClip c = new AnimationClip();
				c.name = clip;
				moar.AddClip(c, clip);
			}
			Transform mp = sp.MoarPanel.transform;
			sp.NorronorButton = Button("MoarNorronor", mp, MoarNorronorPos, page, "OnMoarNorronor");
			sp.NewsButton = Button("MoarNews", mp, new Vector2(1180f, 520f), page, "OnMoarNews");
			GameObject badge = Obj("numBadge", sp.NewsButton.transform);
			Add<UIBitmapTextField>("numTextfield", badge.transform);
			sp.AchievementsButton = Button("MoarAchi", mp, new Vector2(1180f, 440f), page, "OnMoarAchi");
			sp.HelpButton = Button("MoarHelp", mp, new Vector2(1180f, 360f), page, "OnMoarHelp");
			sp.CreditsButtonAndroid = Button("MoarCredits", mp, MoarCreditsPos, page, "OnMoarCredits");
			sp.AchievementsButtonAndroid = sp.AchievementsButton;
			sp.NorronorButtonAndroid = sp.NorronorButton;
			sp.MoarButtonOpened = Obj("MoarButtonOpened", t);
			sp.MoarButtonClosed = Obj("MoarButtonClosed", t);
			Obj("MoarMoar", Obj("MoarStuff", t).transform);
			Obj("Badges", t);
			Button("btMoar", t, MoarButtonPos, page, "OnMoarClick");
		}

		// The top status bar of the World HUD and the minigame HUDs (level, gold, gems, experience, potions, feedbacks).
		static UITopStatusBar StatusBar(Transform parent)
		{
			UITopStatusBar bar = Add<UITopStatusBar>("TopStatusBar", parent);
			Transform bt = bar.transform;
			bar.LevelText = Text("Level", bt);
			bar.GoldText = Text("Gold", bt);
			bar.GemsText = Text("Gems", bt);
			bar.ExpBar = Add<UIExpBar>("ExpBar", bt);
			bar.ExpBar.Fill = Obj("Fill", bar.ExpBar.transform).transform;
			bar.ExpBar.ValueText = Text("Value", bar.ExpBar.transform);
			bar.Potions = Add<UIPotions>("Potions", bt);
			bar.Potions.PotionsText = Text("PotionsText", bar.Potions.transform);
			bar.GoldFeedback = Obj("GoldFeedback", bt);
			bar.GoldFeedbackText = Text("Text", bar.GoldFeedback.transform);
			bar.GoldFeedback.SetActive(false);
			bar.GoldLoss = Obj("GoldLoss", bt);
			bar.GoldLossText = Text("Text", bar.GoldLoss.transform);
			bar.GoldLoss.SetActive(false);
			bar.FxAddGold = Add<ParticleSystem>("FxAddGold", bt);
			bar.FxAddGems = Add<ParticleSystem>("FxAddGems", bt);
			return bar;
		}

		// Page "WorldHUD": the top status bar, the HUD buttons, the quest info and the notices.
		static void BuildWorldHUD(World w)
		{
			GameObject page = Obj("WorldHUD", w.UIRoot);
			w.Pages[page.name] = page;
			Transform t = page.transform;
			UIWorldHUD hud = page.AddComponent<UIWorldHUD>();
			w.HUD = hud;

			UITopStatusBar bar = StatusBar(t);
			hud.TopStatusBar = bar;
			Add<KGFMapSystem>("Minimap", t);

			hud.RunButton = Button("RunButton", t, RunButtonPos, w.Player, "OnStop");
			hud.RunButton.onPressedEvent.AddTarget(w.Player, "OnRun");
			hud.questButton = Button("QuestButton", t, QuestButtonPos, page, "OnQuestClick");
			UIButton equip = Button("EquipmentButton", t, new Vector2(1200f, 460f), page, "OnEquipmentClick");
			UIButton map = Button("MapButton", t, MapButtonPos, page, "OnMapClick");
			UIButton achi = Button("AchievementsButton", t, new Vector2(1200f, 360f), page, "OnAchievementsClick");
			UIButton bow = Button("BowButton", t, new Vector2(1040f, 100f), page, "OnBowClick");
			hud.BowButton = bow.gameObject;
			hud.shieldButton = Add<UIShieldStateButton>("ShieldButton", t);
			hud.shieldButton.goodIcon = Obj("goodIcon", hud.shieldButton.transform);
			hud.shieldButton.yellowIcon = Obj("yellowIcon", hud.shieldButton.transform);
			hud.shieldButton.redIcon = Obj("redIcon", hud.shieldButton.transform);
			hud.HUDButtons = new[] { hud.questButton.gameObject, equip.gameObject, map.gameObject, achi.gameObject };
			hud.TomOnlyObjects = new[] { equip.gameObject };
			hud.ElennaOnlyObjects = new GameObject[0];

			hud.QuestInfo = Obj("QuestInfo", t);
			hud.QuestTitleText = Text("Title", hud.QuestInfo.transform);
			hud.QuestStatusText = Text("Status", hud.QuestInfo.transform);
			hud.QuestCountText = Text("Count", hud.QuestInfo.transform);
			hud.QuestCompletedIcon = Obj("CompletedIcon", hud.QuestInfo.transform);
			hud.DailyQuestsTimeText = Text("DailyQuestsTime", t);
			hud.EquipmentReminder = Obj("EquipmentReminder", t);
			hud.AchievementsFeedback = Obj("AchievementsFeedback", t);
		}

		// Page "WorldMapPage": a button per world (Nanook, Sepron, Epos), the wallet, back to the HUD.
		static void BuildWorldMapPage(World w)
		{
			GameObject page = Obj("WorldMapPage", w.UIRoot);
			w.Pages[page.name] = page;
			Transform t = page.transform;
			UIWorldMapPage map = page.AddComponent<UIWorldMapPage>();
			w.WorldMap = map;
			map.WorldButtons = new UIButton[Levels.Length];
			map.QuestsPercentTexts = new UITextField[Levels.Length];
			map.EquipPercentTexts = new UITextField[Levels.Length];
			for (int i = 0; i < Levels.Length; i++)
			{
				map.WorldButtons[i] = Button("bt" + Levels[i], t, WorldButtonPos[i], page, "OnWorldClick");
				map.QuestsPercentTexts[i] = Text("tfQuests", map.WorldButtons[i].transform);
				map.EquipPercentTexts[i] = Text("tfEquip", map.WorldButtons[i].transform);
			}
			Button("btBack", t, MapBackButtonPos, page, "OnBackClick");
			map.GoldText = Text("Gold", t);
			map.GemsText = Text("Gems", t);
			map.FxAddGold = Add<ParticleSystem>("FxAddGold", t);
			map.FxAddGems = Add<ParticleSystem>("FxAddGems", t);
		}

		// Popup "QuestMenu": the normal and the daily quest panels.
		static void BuildQuestMenu(World w)
		{
			GameObject popup = Obj("QuestMenu", w.UIRoot);
			w.Pages[popup.name] = popup;
			Transform t = popup.transform;
			UIQuestMenu menu = popup.AddComponent<UIQuestMenu>();
			w.QuestMenu = menu;
			menu.NormalQuestPanel = Obj("NormalQuestPanel", t);
			Transform np = menu.NormalQuestPanel.transform;
			menu.TitleText = Text("Title", np);
			menu.DescriptionText = Text("Description", np);
			menu.StatusText = Text("Status", np);
			menu.RewardText = Text("Reward", np);
			menu.PageText = Text("Page", np);
			menu.SkipCostText = Text("SkipCost", np);
			menu.CollectButton = Button("CollectButton", np, new Vector2(640f, 200f), popup, "OnCollectClick");
			Button("NextButton", np, new Vector2(1000f, 360f), popup, "OnNextClick");
			Button("PrevButton", np, new Vector2(280f, 360f), popup, "OnPrevClick");
			Button("CloseButton", t, QuestMenuCloseButtonPos, popup, "OnCloseClick");
			menu.NewQuestsLabel = Obj("NewQuestsLabel", t);
			menu.DailyQuestPanel = Obj("DailyQuestPanel", t);
			menu.DailyItems = new UIDailyQuestItem[3];
			for (int i = 0; i < 3; i++)
			{
				menu.DailyItems[i] = Add<UIDailyQuestItem>("DailyItem" + (i + 1), menu.DailyQuestPanel.transform);
				Anim(Obj("Check", menu.DailyItems[i].transform), "DailyQuestTick@", 1f);
			}
		}

		// The main camera: WorldCamera for exploring, FightCamera for fights, switched by LogicsManager.
		static void BuildCamera(World w)
		{
			GameObject cam = Tagged(Obj("Main Camera", null), "MainCamera");
			w.Camera = cam;
			cam.AddComponent<Camera>();
			cam.AddComponent<CameraManager>();
			cam.AddComponent<LogicsManager>();
			WorldCamera wc = cam.AddComponent<WorldCamera>();
			wc.gameplayType = GameplaysManager.GameplayTypes.OpenWorld;
			cam.AddComponent<FightCamera>().gameplayType = GameplaysManager.GameplayTypes.Fight;
		}

		// Tom ("Player"): WorldPlayer (the exploring logic, off until the game switches to OpenWorld), his model "tom".
		static void BuildPlayer(World w)
		{
			GameObject p = w.Player;
			Obj("tom", p.transform, typeof(Animator));
			Character c = p.AddComponent<Character>();
			c.id = Character.ID.Tom;
			p.AddComponent<CharacterAnimator>();
			p.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);	// feet at the object's position
			p.AddComponent<ArtifactsGfxManager>();
			p.AddComponent<LogicsManager>();
			WorldPlayer wp = p.AddComponent<WorldPlayer>();
			wp.gameplayType = GameplaysManager.GameplayTypes.OpenWorld;
			wp.enabled = false;
			wp.projectilesCollider = Obj("ProjectilesCollider", p.transform);
			wp.Shield = Obj("Shield", p.transform);
			wp.Sword = Obj("Sword", p.transform);
			if (w.Level == "Sepron")
			{
				// The fishing rod (a prefab of two parts) WorldPlayer puts in Tom's hand.
				// Its rope a LineRenderer; the caught fish is held at "FishPosHolder", moved to Tom's right hand.
				wp.FishingRod = Host.NewPrefab("fish_rod");
				Obj("rod", wp.FishingRod.transform);
				GameObject line = Obj("line", wp.FishingRod.transform);
				wp.FishingRod.AddComponent<Animator>();
				wp.FishingRod.AddComponent<FishRope>().Line = line.AddComponent<LineRenderer>();
				Transform hand = Obj("hand_R", p.transform).transform;
				w.WorldGameGO.GetComponent<WorldGame>().TomRightHand = hand;
				wp.FishingRodParent = hand;
				wp.FishingRodPos = Obj("FishingRodPos", p.transform).transform;
				Obj("FishPosHolder", p.transform);
			}
		}

		// Elenna, Tom's companion (GameData and WorldGame ask her whether the player controls her); her animator's idle and
		// the bow put away, which ends in the idle.
		static void BuildElenna(World w)
		{
			GameObject e = Obj("Elenna", null);
			w.Elenna = e;
			Animator a = Obj("helena", e.transform, typeof(Animator)).GetComponent<Animator>();
			a.AddClip("Elenna_Idle", 1f, true);
			a.AddClip("Elenna_BowToIdle", 0.5f, false);
			a.SetExitState("Elenna_BowToIdle", "Elenna_Idle");
			e.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
			e.AddComponent<Elenna>();
		}

		// "NPCs": Aduro (WorldGame hides him until his chest calls him).
		static void BuildNPCs(World w)
		{
			w.NPCs = Obj("NPCs", null);
			Obj("Aduro", w.NPCs.transform);
		}

		// The QuestManager object; each quest a child with its Quest and QuestStep components.
		static void BuildQuests(World w)
		{
			w.Quests = Obj("QuestManager", null);
			if (w.Level == "Nanook")
			{
				Obj("00_FollowNanookFootprints", w.Quests.transform, typeof(Quest));
			}
			w.Quests.AddComponent<QuestManager>();
		}

		// The DialogsManager object with the dialog GUIs; each dialog a child.
		static void BuildDialogs(World w)
		{
			w.Dialogs = Obj("DialogsManager", null);
			Transform t = w.Dialogs.transform;
			DialogsManager dm = w.Dialogs.AddComponent<DialogsManager>();
			dm.DialogStoryGUI = Obj("DialogStoryGUI", t);
			dm.DialogStoryText = Text("DialogStoryText", dm.DialogStoryGUI.transform);
			dm.DialogCharGUI = Obj("DialogCharGUI", t);
			dm.DialogCharText = Text("DialogCharText", dm.DialogCharGUI.transform);
		}

		// The world's title cutscene (tagged "TitleCutscene", behind the start page) and its prologue cutscene.
		static void BuildCutscenes(World w)
		{
			w.Cutscenes = Obj("Cutscenes", null);
			GameObject title = Tagged(Obj("TitleCutscene", w.Cutscenes.transform), "TitleCutscene");
			Anim(title, "TitleCutscene", 1f);
			title.AddComponent<TitleCutscene>();
			// The prologue hands the game to the open world at its end (GameplaysManager.OnSetGameplay: the player's
			// WorldPlayer wakes and opens the World HUD).
			w.PrologueCutscene = Add<Cutscene>("PrologueCutscene", w.Cutscenes.transform);
			w.PrologueCutscene.Events = new[] { CutEvent(0f, w.GameManagers, "OnSetGameplay", GameplaysManager.GameplayTypes.OpenWorld.ToString()) };
			w.StartPage.PrologueCutscene = w.PrologueCutscene;
		}

		// The ground the characters stand on: its top at y = 0.
		static void BuildGround(World w)
		{
			BoxCollider ground = Add<BoxCollider>("Ground", null);
			ground.size = new Vector3(1000f, 1f, 1000f);
			ground.transform.position = new Vector3(0f, -0.5f, 0f);
		}

		// The teleport points; TP_BaseCamp is where a new game starts.
		static void BuildGates(World w)
		{
			w.Gates = Obj("Gates", null);
			Obj("TP_BaseCamp", w.Gates.transform).transform.position = new Vector3(10f, 0f, 20f);
			Obj("TP_Lodge", w.Gates.transform).transform.position = new Vector3(-10f, 0f, 60f);	// a second gate to come back to
			BuildGround(w);
		}
	}
}
