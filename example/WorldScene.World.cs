using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// The exploring objects (Nanook): each group at its own spot, with a teleport point (TP_...) south of it facing north,
	// so that the group's objects stand ahead of the player, within reach and off the camera's line to the player.
	public static partial class WorldScene
	{
		public static readonly Vector2 ChestOpenButtonPos = new Vector2(500f, 260f);
		public static readonly Vector2 ChestCloseButtonPos = new Vector2(780f, 260f);
		public static readonly Vector2 ArtifactCollectedCloseButtonPos = new Vector2(640f, 410f);
		public static readonly Vector2 CodeEraseButtonPos = new Vector2(300f, 400f);
		public static readonly Vector2 CodeConfirmButtonPos = new Vector2(500f, 400f);
		public static readonly Vector2 CodeBackButtonPos = new Vector2(700f, 400f);
		public static readonly string SecretCode = "4712";

		// The n-th digit button of the secret codes page.
		public static Vector2 CodeDigitButtonPos(int iDigit)
		{
			return new Vector2(60f + 110f * iDigit, 500f);
		}

		static partial void AddWorld(World w)
		{
			if (w.Level != "Nanook")
			{
				return;
			}
			AddWorldGenericHUD(w);
			AddChestPages(w);
			AddSecretCodesMenu(w);
			w.GameManagers.GetComponent<EffectsManager>().MoldPrefab = MoldObject(Host.NewPrefab("Mold"), 1);

			Spot(w, "TP_Collect", 40f);
			AddCollectable<BlueMushroom>("BlueMushroom", new Vector3(42f, 0.5f, 23f), Item.ItemID.BlueMushroom).RespawnTime = 1;
			AddCollectable<Collectable>("ArcticHerb", new Vector3(38f, 0.5f, 23f), Item.ItemID.ArcticHerb);	// a quest item: no respawn

			Spot(w, "TP_Loot", 80f);
			Collectable mold = MoldObject(Obj("Mold", null), 3).GetComponent<Collectable>();
			mold.transform.position = new Vector3(82f, 0.5f, 23f);
			mold.RespawnTime = 1;
			AddGoldBag(new Vector3(78f, 0.5f, 23f));

			Spot(w, "TP_Critter", 120f);
			AddCritters();

			Spot(w, "TP_Chests", 160f);
			AddChest<AduroMagicChest>("AduroMagicChest", new Vector3(162.5f, 0.5f, 22.5f));
			AddChest<ArtifactsChest>("ArtifactsChest", new Vector3(157.5f, 0.5f, 22.5f));

			Spot(w, "TP_Secrets", 200f);
			AddSecrets(new Vector3(200f, 0f, 20f));

			Spot(w, "TP_Interact", 240f);
			InteractiveObject io = Add<InteractiveObject>("Totem", null);
			io.transform.position = new Vector3(242f, 0.5f, 23f);
			io.gameObject.AddComponent<BoxCollider>();
			io.InteractDistance = 15f;
			io.Mask = ~0;
			io.InteractionsCount = 1;
			io.DisableAfterInteraction = true;

			// A teleport that the game switches on (quests, cutscenes): it takes the player to TP_Cave.
			Spot(w, "TP_Cave", 280f);
			GameObject tp = Obj("TeleportToCave", w.Gates.transform);
			tp.SetActive(false);
			tp.AddComponent<TeleportEntity>().TP_Name = "TP_Cave";

			// A secret passage: a wall (mesh) that the player walks through, its trigger a little wider.
			Spot(w, "TP_Passage", 320f);
			GameObject passage = Obj("SecretPassage", null);
			passage.transform.position = new Vector3(320f, 1f, 24f);
			passage.AddComponent<MeshRenderer>();
			passage.AddComponent<MeshCollider>();
			BoxCollider passageTrigger = passage.AddComponent<BoxCollider>();
			passageTrigger.isTrigger = true;
			passageTrigger.size = new Vector3(4f, 2f, 2f);
			passage.AddComponent<SecretPassage>();

			AddRegion(w);

			// A master cartographer's map icon, shown while its quest is under way.
			GameObject icon = Obj("CartographerIcon", null, typeof(KGFMapIcon));
			icon.transform.position = new Vector3(44f, 0f, 30f);
			Transform quest = w.Quests.transform.Find("00_FollowNanookFootprints");
			icon.AddComponent<MasterCartographerIcon>().QuestRequired = quest.GetComponent<Quest>();
		}

		// A teleport point south of a group of objects at x.
		static void Spot(World w, string strName, float x)
		{
			Obj(strName, w.Gates.transform).transform.position = new Vector3(x, 0f, 20f);
		}

		// A collectable: its model, a collider around its position, its item; one tap takes it; the mask sees every layer.
		static Collectable AddCollectable<T>(string strName, Vector3 kPos, Item.ItemID eID) where T : Collectable
		{
			GameObject go = Obj(strName, null);
			go.transform.position = kPos;
			Obj("model", go.transform);
			go.AddComponent<BoxCollider>();
			go.AddComponent<Item>().ID = eID;
			T c = go.AddComponent<T>();
			c.NumTaps = 1;
			c.Mask = ~0;
			return c;
		}

		// A mold (tapping item with loot rolls), taken after iTaps taps.
		static GameObject MoldObject(GameObject go, int iTaps)
		{
			Obj("model", go.transform);
			go.AddComponent<BoxCollider>();
			go.AddComponent<Item>().ID = Item.ItemID.Mold;
			Collectable c = go.AddComponent<Collectable>();
			c.NumTaps = iTaps;
			c.Mask = ~0;
			return go;
		}

		static void AddGoldBag(Vector3 kPos)
		{
			GameObject go = Obj("GoldBag", null);
			go.transform.position = kPos;
			go.AddComponent<BoxCollider>();
			go.AddComponent<Item>().ID = Item.ItemID.GoldBag;
			go.AddComponent<OnTapSignal>();
			GoldBag bag = go.AddComponent<GoldBag>();
			bag.GoldBagModel = Obj("model", go.transform);
			bag.Value = 2;
			bag.RespawnTime = 1;
		}

		// A rabbit and a beetle (each a body, its model with the Animator and the collider, gone with the model when it
		// runs off), and a crow that flies off when the player comes within its perch's trigger.
		static void AddCritters()
		{
			GameObject go = Obj("Rabbit", null);
			go.transform.position = new Vector3(123f, 0.5f, 26f);
			go.AddComponent<Rigidbody>().useGravity = false;
			Critter c = go.AddComponent<Critter>();
			c.gfxMdl = Obj("model", go.transform, typeof(Animator), typeof(SphereCollider));
			c.gfxMdl.transform.localPosition = Vector3.zero;
			c.SPEED = 3f;
			c.EscapeDelay = 0.5f;
			c.nextActionTimeMin = 30f;
			c.nextActionTimeMax = 60f;
			c.runSound = c.escapeSound = c.moldSound = "";	// no sounds (the inspector's empty strings)

			GameObject beetle = Obj("Beetle", null);
			beetle.transform.position = new Vector3(118f, 0.5f, 23f);
			beetle.AddComponent<Rigidbody>().useGravity = false;
			Beatle b = beetle.AddComponent<Beatle>();
			b.GFXModel = Obj("model", beetle.transform, typeof(Animator), typeof(SphereCollider));
			b.GFXModel.transform.localPosition = Vector3.zero;
			b.Anim = b.GFXModel.GetComponent<Animator>();
			b.RespawnTime = 60f;

			GameObject crow = Obj("Crow", null);
			crow.transform.position = new Vector3(130f, 0.5f, 26f);
			SphereCollider perch = crow.AddComponent<SphereCollider>();
			perch.isTrigger = true;
			perch.radius = 2f;
			Crow cr = crow.AddComponent<Crow>();
			cr.gfxMdl = Obj("model", crow.transform, typeof(Animator));
			cr.RespawnTime = 30f;
		}

		// A chest: aura, model with its open/close clips and inner aura, its camera, the player's place in front of it.
		static T AddChest<T>(string strName, Vector3 kPos) where T : MonoBehaviour
		{
			GameObject go = Obj(strName, null);
			go.transform.position = kPos;
			go.AddComponent<BoxCollider>();
			Obj("aura", go.transform);
			GameObject model = Obj("treasure_chest_model", go.transform);
			Animation anim = Anim(model, "ChestOpen@", 0.5f);
			AnimationClip close = new AnimationClip();
			close.name = "ChestClose@";
			close.length = 0.5f;
			anim.AddClip(close, close.name);
			Obj("inner_aura", model.transform);
			Obj("camera", go.transform);
			Transform exit = Obj("PlayerExitPos", go.transform).transform;
			exit.position = new Vector3(kPos.x, 0f, kPos.z - 3f);
			T chest = go.AddComponent<T>();
			if (chest is AduroMagicChest)
			{
				(chest as AduroMagicChest).Mask = ~0;
				(chest as AduroMagicChest).PlayerExitPos = exit;
			}
			else
			{
				(chest as ArtifactsChest).Mask = ~0;
				(chest as ArtifactsChest).PlayerExitPos = exit;
			}
			return chest;
		}

		// A secret wall (three taps, a gold bag behind it), a stone hand hiding the Rune of Fire, a secret gem switch.
		static void AddSecrets(Vector3 kSpot)
		{
			GameObject wall = Obj("SecretWall", null);
			wall.transform.position = kSpot + new Vector3(2f, 0.5f, 3f);
			wall.AddComponent<BoxCollider>();
			GameObject reward = Obj("reward", wall.transform);
			reward.AddComponent<Item>().ID = Item.ItemID.Gem;
			SecretWall sw = wall.AddComponent<SecretWall>();
			sw.RequiredTaps = 3;
			sw.Particles = Obj("Particles", wall.transform);

			GameObject hand = Obj("StoneHand", null);
			hand.transform.position = kSpot + new Vector3(-2f, 0.5f, 3f);
			hand.AddComponent<BoxCollider>();
			StoneHand sh = hand.AddComponent<StoneHand>();
			sh.HiddenArtifact = Artifact.ArtifactTypes.RuneOfFire;
			sh.sphere = Obj("sphere", hand.transform);

			GameObject gem = Obj("SecretGem", null);
			gem.transform.position = kSpot + new Vector3(0f, 4f, 12f);
			gem.AddComponent<BoxCollider>();
			gem.AddComponent<ArrowSwitch>();
			gem.AddComponent<SecretGem>();
		}

		// A region ("Glacier", child of the habitats manager) north of TP_Walk: its trigger, its entrance gate that names
		// it, and a gate forcer that makes TP_Glacier the gate a new load starts from; its fog colour.
		static void AddRegion(World w)
		{
			Spot(w, "TP_Walk", 360f);
			Obj("TP_Glacier", w.Gates.transform).transform.position = new Vector3(360f, 0f, 32f);
			GameObject region = Obj("Glacier", w.GameManagers.transform);
			Habitat h = region.AddComponent<Habitat>();
			h.habitatName = "Glacier";
			h.fogColor = new Color(0.8f, 0.9f, 1f, 1f);
			BoxCollider trigger = Add<BoxCollider>("Trigger", region.transform);
			trigger.transform.position = new Vector3(360f, 1f, 40f);
			trigger.size = new Vector3(20f, 4f, 16f);
			trigger.isTrigger = true;
			trigger.gameObject.AddComponent<HabitatTrigger>();
			BoxCollider gate = Add<BoxCollider>("Gate_Inside", region.transform);
			gate.transform.position = new Vector3(360f, 1f, 31f);
			gate.size = new Vector3(20f, 4f, 1f);
			gate.isTrigger = true;
			gate.gameObject.AddComponent<HabitatGateTrigger>();
			BoxCollider forcer = Add<BoxCollider>("GateForcer", null);
			forcer.transform.position = new Vector3(360f, 1f, 33f);
			forcer.size = new Vector3(20f, 4f, 1f);
			forcer.isTrigger = true;
			forcer.gameObject.AddComponent<GateForcer>().forcedTr = GameObject.Find("TP_Glacier");
		}

		// The HUD's notices (quest step, help, achievements, panorama...) and the artifact-collected menu it instantiates.
		// Made here when no area before made it; the artifact-collected menu set on it either way.
		static void AddWorldGenericHUD(World w)
		{
			UIGenericHUD hud = w.UI.GetComponentInChildren<UIGenericHUD>(true);
			if (hud == null)
			{
				hud = NewGenericHUD(w);
			}
			GameObject menu = Host.NewPrefab("ArtifactCollectedMenu");
			UIArtifactCollectedMenu m = menu.AddComponent<UIArtifactCollectedMenu>();
			m.TitleText = Text("Title", menu.transform);
			m.LevelText = Text("Level", menu.transform);
			Button("btClose", menu.transform, ArtifactCollectedCloseButtonPos, menu, "OnCloseClick");
			hud.UIArtifactCollectedMenuPrefab = menu;
		}

		static UIGenericHUD NewGenericHUD(World w)
		{
			GameObject go = Obj("GenericHUD", w.UIRoot);
			Transform t = go.transform;
			Transform anim = Obj("animation", Obj("DialogCharacter", Obj("AnimatedBottomCenterAnchor", t).transform).transform).transform;
			Add<UINineSlice>("BG", anim);
			Text("tfDialogTextChar", Obj("txtObj", anim).transform);
			Obj("Portraits", anim);
			Add<BoxCollider2D>("SkipButton", anim);
			UIGenericHUD hud = go.AddComponent<UIGenericHUD>();
			hud.BloomAnimObject = Obj("BloomAnim", t);
			hud.ArrowNoticeMiss = Obj("ArrowNoticeMiss", t);
			hud.ArrowNoticeNice = Obj("ArrowNoticeNice", t);
			hud.HelpNoticeObj = Obj("HelpNotice", t);
			hud.HelpNoticeIcons = Obj("Icons", hud.HelpNoticeObj.transform);
			hud.HelpNoticeTitle = Text("Title", hud.HelpNoticeObj.transform);
			hud.HelpNoticeDesc = Text("Desc", hud.HelpNoticeObj.transform);
			hud.HelpNoticeButtonText = Text("ButtonText", hud.HelpNoticeObj.transform);
			hud.ShareOnFBObj = Obj("ShareOnFB", t);
			hud.SkipCutsceneButton = Obj("SkipCutsceneButton", t);
			hud.SaveIcon = Obj("SaveIcon", t);
			hud.AchievNotice = Obj("AchievNotice", t);
			Text("tfName", hud.AchievNotice.transform);
			hud.tfAchiTitle = Text("tfTitle", hud.AchievNotice.transform);
			hud.DailyChallengeNotice = Obj("DailyChallengeNotice", t);
			Text("tfName", hud.DailyChallengeNotice.transform);
			hud.tfDailyChallengeDescription = Text("tfDescription", hud.DailyChallengeNotice.transform);
			hud.QuestStepObj = Obj("QuestStep", t);
			hud.QuestStepText = Text("Text", hud.QuestStepObj.transform);
			hud.PanoramaNotice = Obj("PanoramaNotice", t);
			hud.PanoramaNameText = Text("Name", hud.PanoramaNotice.transform);
			hud.PanoramaButton = Add<UIButton>("PanoramaButton", hud.PanoramaNotice.transform);
			return hud;
		}

		// Pages "MagicChestHUD" and "ArtifactChestHUD": open the chest, leave.
		static void AddChestPages(World w)
		{
			GameObject magic = Obj("MagicChestHUD", w.UIRoot);
			w.Pages[magic.name] = magic;
			UIMagicChestHUD mc = magic.AddComponent<UIMagicChestHUD>();
			mc.TopStatusBar = w.HUD.TopStatusBar;
			mc.CostText = Text("Cost", magic.transform);
			Button("btOpen", magic.transform, ChestOpenButtonPos, magic, "OnOpenClick");
			Button("btClose", magic.transform, ChestCloseButtonPos, magic, "OnCloseClick");

			GameObject artifacts = Obj("ArtifactChestHUD", w.UIRoot);
			w.Pages[artifacts.name] = artifacts;
			artifacts.AddComponent<UIArtifactChestHUD>().TopStatusBar = w.HUD.TopStatusBar;
			Button("btOpen", artifacts.transform, ChestOpenButtonPos, artifacts, "OnOpenClick");
			Button("btClose", artifacts.transform, ChestCloseButtonPos, artifacts, "OnCloseClick");
		}

		// Page "SecretCodesMenu": ten digit buttons (named Digit0..Digit9), erase, confirm, back; the stone hand's code.
		static void AddSecretCodesMenu(World w)
		{
			GameObject page = Obj("SecretCodesMenu", w.UIRoot);
			w.Pages[page.name] = page;
			UISecretCodesMenu menu = page.AddComponent<UISecretCodesMenu>();
			menu.CodeText = Text("Code", page.transform);
			for (int i = 0; i < 10; i++)
			{
				Button("Digit" + i, page.transform, CodeDigitButtonPos(i), page, "OnDigitClick");
			}
			Button("btErase", page.transform, CodeEraseButtonPos, page, "OnEraseClick");
			Button("btConfirm", page.transform, CodeConfirmButtonPos, page, "OnConfirmClick");
			Button("btBack", page.transform, CodeBackButtonPos, page, "OnBackClick");
			UISecretCodesMenu.SecretCode code = new UISecretCodesMenu.SecretCode();
			code.Artifact = Artifact.ArtifactTypes.RuneOfFire;
			code.Code = SecretCode;
			menu.Codes = new[] { code };
		}
	}
}
