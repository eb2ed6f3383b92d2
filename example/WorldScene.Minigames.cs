using System.Reflection;
using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// The minigames' objects: Sepron's fishing spot (and the fishing HUD), Epos's bow range (Elenna's bow, the arrows, the
	// targets, the challenge spot, the bow HUD) and Epos's platforms puzzle (and its HUD).
	public static partial class WorldScene
	{
		// Layer 11: what arrows stick in (Arrow.cs); the fishing spot is tapped on the Water layer.
		public const int ArrowStopLayer = 11;
		public const int WaterLayer = 4;

		public static readonly Vector2 PullButtonPos = new Vector2(900f, 250f);
		public static readonly Vector2 FishingExitButtonPos = new Vector2(80f, 560f);
		public static readonly Vector2 ShootButtonPos = new Vector2(1100f, 200f);
		public static readonly Vector2 ArrowsToggleButtonPos = new Vector2(960f, 200f);
		public static readonly Vector2 BowExitButtonPos = new Vector2(80f, 480f);
		public static readonly Vector2 BowHUDButtonPos = new Vector2(1040f, 100f);	// the World HUD's bow button
		public static readonly Vector2[] PlatformSwitchButtonPos = { new Vector2(400f, 120f), new Vector2(640f, 120f), new Vector2(880f, 120f) };
		public static readonly Vector2 PlatformsExitButtonPos = new Vector2(80f, 400f);

		static partial void AddMinigames(World w)
		{
			// The gold and experience of a catch or a shot reach the status bar of the page shown, and GameData asks the chest
			// pages first (WorldScene.World.cs makes them in Nanook).
			if (w.Level != "Nanook" && w.UI.GetComponentInChildren<UIMagicChestHUD>(true) == null)
			{
				AddChestPages(w);
			}
			if (w.Level == "Sepron")
			{
				AddFishing(w);
			}
			else if (w.Level == "Epos")
			{
				AddBow(w);
				AddPlatforms(w);
			}
		}

		static GameObject At(GameObject go, float x, float y, float z)
		{
			go.transform.position = new Vector3(x, y, z);
			return go;
		}

		static void SetSerialized(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		static FishData Fish(string name, FishData.FishTypes type)
		{
			GameObject prefab = Host.NewPrefab(name);
			FishData fish = prefab.AddComponent<FishData>();
			fish.FishType = type;
			return fish;
		}

		// Sepron's fishing spot, ahead of the base camp gate: tapped (Water layer) it asks for its gold cost, then Tom fishes
		// from TomPos under the spot's own camera. Three chances, then it rests two ticks (10 s). Its bobber "Bobber"
		// (FishingBobber, tip "BobberTip") and the fish prefabs of each pool; the "FishingHUD" page with Pull and Exit. Its
		// cost asks the "ConfirmPopup" (WorldScene.Progress.cs); it waits while the "RewardPage" (WorldScene.Quests.cs) shows.
		static void AddFishing(World w)
		{
			GameObject page = Obj("FishingHUD", w.UIRoot);
			w.Pages[page.name] = page;
			UIFishingHUD hud = page.AddComponent<UIFishingHUD>();
			hud.PullNowText = Obj("PullNowText", page.transform);
			hud.FishText = Text("FishText", page.transform);
			Button("PullButton", page.transform, PullButtonPos, page, "OnPullClick");
			Button("ExitButton", page.transform, FishingExitButtonPos, page, "OnExitClick");

			GameObject spot = At(Obj("FishingSpot", null), 10f, 0f, 24f);
			spot.layer = WaterLayer;
			spot.AddComponent<BoxCollider>().size = new Vector3(3f, 1f, 3f);
			Transform t = spot.transform;
			Obj("FishIcon", t);
			At(Obj("CameraPosIdle", t), 12f, 3f, 20f);
			At(Obj("CameraPosActive", t), 11f, 2f, 22f);
			At(Obj("CameraPosReward", t), 10f, 2f, 21f);
			At(Obj("TomPos", t), 10f, 0f, 21.5f);
			At(Obj("PlayerExitPos", t), 10f, 0f, 20.5f);
			GameObject bobber = At(Obj("Bobber", t), 10f, 0f, 24f);
			bobber.AddComponent<FishingBobber>();
			Obj("BobberTip", bobber.transform);
			Obj("FishingCamera", t, typeof(Camera));
			FishingSpot fs = spot.AddComponent<FishingSpot>();
			fs.Mask = 1 << WaterLayer;
			fs.FishingSpotChances = 3;
			fs.FishingSpotRespawnTicks = 2;
			fs.FishingSpotCost = 10;
			fs.FishHookTimeWindow = 1.5f;
			SetSerialized(fs, "Fishes_Junk", new[] { Fish("Fish_OldBoot", FishData.FishTypes.Junk) });
			SetSerialized(fs, "Fishes_Normal", new[] { Fish("Fish_Trout", FishData.FishTypes.Normal), Fish("Fish_Perch", FishData.FishTypes.Normal) });
			SetSerialized(fs, "Fishes_Rare", new[] { Fish("Fish_GoldenCarp", FishData.FishTypes.Rare) });
		}

		// An arrow prefab: the root flies along its forward; its child (Arrow, a Rigidbody without gravity, a trigger collider
		// along the shaft, the tip 1.2 below it) with a trail two levels down.
		static GameObject ArrowPrefab(string name, Arrow.ArrowTypes type, GameObject explosion)
		{
			GameObject root = Host.NewPrefab(name);
			GameObject body = Obj(name, root.transform);
			body.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);	// its -up (the tip) along the root's forward
			GameObject trail = Obj("Trail", body.transform);
			Obj("TrailFx", trail.transform, typeof(TrailRenderer));
			body.AddComponent<Rigidbody>().useGravity = false;
			BoxCollider shaft = body.AddComponent<BoxCollider>();
			shaft.isTrigger = true;
			shaft.size = new Vector3(0.1f, 2.6f, 0.1f);	// a frame's flight at full speed: no target slips between two frames
			shaft.center = new Vector3(0f, -0.1f, 0f);
			Arrow arrow = body.AddComponent<Arrow>();
			arrow.ArrowType = type;
			arrow.ArrowExplosionPrefab = explosion;
			return root;
		}

		static GameObject Prefab(string name, params System.Type[] components)
		{
			GameObject prefab = Host.NewPrefab(name);
			foreach (System.Type c in components)
			{
				prefab.AddComponent(c);
			}
			return prefab;
		}

		// A flying pest prefab (bat or mosquito): kinematic body, a solid sphere, its ArrowTarget and its model's Animator.
		static GameObject PestPrefab<T>(string name) where T : MonoBehaviour
		{
			GameObject prefab = Host.NewPrefab(name);
			Animator anim = Obj(name + "_mdl", prefab.transform, typeof(Animator)).GetComponent<Animator>();
			Rigidbody rb = prefab.AddComponent<Rigidbody>();
			rb.isKinematic = true;
			rb.useGravity = false;
			prefab.AddComponent<SphereCollider>().radius = 0.5f;
			prefab.AddComponent<ArrowTarget>();
			T pest = prefab.AddComponent<T>();
			BatTarget bat = pest as BatTarget;
			if (bat != null)
			{
				bat.Anim = anim;
				bat.GroundLayer = 1;
				bat.BatID = Character.ID.VampireBat;
			}
			Mosquito mosquito = pest as Mosquito;
			if (mosquito != null)
			{
				mosquito.Anim = anim;
				mosquito.GroundLayer = 1;
			}
			return prefab;
		}

		static EnemySpawner Spawner(string name, GameObject prefab, float x, float y, float z)
		{
			EnemySpawner sp = At(Obj(name, null), x, y, z).AddComponent<EnemySpawner>();
			sp.EnemyPrefab = prefab;
			sp.SpawnRadius = 0f;
			sp.RespawnTime = 10f;
			return sp;
		}

		static ArrowTarget JarTarget(string name, float x, float y, float z, GameObject broken)
		{
			GameObject jar = At(Obj(name, null), x, y, z);
			Obj("jar", jar.transform);
			CapsuleCollider c = jar.AddComponent<CapsuleCollider>();
			c.radius = 0.6f;
			c.height = 2f;
			ArrowTarget at = jar.AddComponent<ArrowTarget>();
			jar.AddComponent<Jar>().DestroyedJarPrefab = broken;
			return at;
		}

		// Epos's bow range, ahead (+z) of Elenna beside the base camp gate (she stands near (7, 0, 17)): jars, a barrel that only an explosive arrow
		// breaks (a jar beside it, in the blast), a bat and a mosquito from their spawners, a target moving left and right,
		// the secret gem switch, two challenge jars, and a wooden wall (layer 11) behind. The bow spot near the base camp
		// gate starts the challenge (hit both challenge jars in 30 s). EposEffects with the arrow and puff prefabs, the
		// "BowHUD" page, Elenna's bow parts.
		static void AddBow(World w)
		{
			WorldGame wg = w.WorldGameGO.GetComponent<WorldGame>();
			wg.arrowsMask = 1 << ArrowStopLayer;

			GameObject explosion = Host.NewPrefab("ArrowExplosion");
			Rigidbody erb = explosion.AddComponent<Rigidbody>();
			erb.isKinematic = true;
			erb.useGravity = false;
			SphereCollider blast = explosion.AddComponent<SphereCollider>();
			blast.isTrigger = true;
			blast.radius = 3f;

			EposEffects fx = EposFx(w);
			fx.Arrow = ArrowPrefab("Arrow", Arrow.ArrowTypes.Normal, explosion);
			fx.ExplosiveArrow = ArrowPrefab("ExplosiveArrow", Arrow.ArrowTypes.Explosive, explosion);
			fx.ArrowEffect = Prefab("ArrowEffect", typeof(ParticleSystem));
			fx.ExplosiveArrowEffect = Prefab("ExplosiveArrowEffect", typeof(ParticleSystem));
			fx.DirtPuff = Prefab("DirtPuff", typeof(ParticleSystem));
			fx.GenericPuff = Prefab("GenericPuff", typeof(ParticleSystem));
			fx.GrassPuff = Prefab("GrassPuff", typeof(ParticleSystem));
			fx.RockPuff = Prefab("RockPuff", typeof(ParticleSystem));
			fx.WoodPuff = Prefab("WoodPuff", typeof(ParticleSystem));

			// Elenna's bow: the bow in her hand and on her back, the arrow in her model's hand, the crosshair, where the
			// arrows leave and where the camera looks.
			Transform e = w.Elenna.transform;
			Elenna el = w.Elenna.GetComponent<Elenna>();
			el.HandBow = Obj("HandBow", e);
			el.BackBow = Obj("BackBow", e);
			el.BowCrosshair = Obj("BowCrosshair", e);
			el.ExplosiveArrowTipEffect = Obj("ExplosiveArrowTipEffect", e);
			el.ArrowFirePosition = Obj("ArrowFirePosition", e).transform;
			el.ArrowFirePosition.localPosition = new Vector3(0f, 1.5f, 0f);
			el.ElennaBowLook = Obj("ElennaBowLook", e).transform;
			el.ElennaBowLook.localPosition = new Vector3(0f, 0.2f, 0f);
			Transform model = e.Find("helena");
			Obj("arrow", model).SetActive(false);
			if (w.Elenna.GetComponentInChildren<LookPlayer>(true) == null)
			{
				model.gameObject.AddComponent<LookPlayer>();
			}

			GameObject page = Obj("BowHUD", w.UIRoot);
			w.Pages[page.name] = page;
			UIBowHUD bow = page.AddComponent<UIBowHUD>();
			bow.TopStatusBar = StatusBar(page.transform);
			bow.ShootButton = Button("ShootButton", page.transform, ShootButtonPos, w.Elenna, "ShootArrow");
			bow.ExitButton = Button("ExitButton", page.transform, BowExitButtonPos, page, "OnExitClick");
			bow.ExplosiveTutorial = Obj("ExplosiveTutorial", page.transform);
			bow.ArrowsToggleGo = Obj("ArrowsToggle", page.transform);
			ArrowsToggle toggle = bow.ArrowsToggleGo.AddComponent<ArrowsToggle>();
			toggle.Container = Obj("Container", bow.ArrowsToggleGo.transform);
			toggle.Normal = Obj("Normal", toggle.Container.transform);
			toggle.Explosive = Obj("Explosive", toggle.Container.transform);
			Button("ToggleButton", toggle.Container.transform, ArrowsToggleButtonPos, bow.ArrowsToggleGo, "ToggleClick");

			GameObject brokenJar = Host.NewPrefab("DestroyedJar");
			Obj("jar_broke", brokenJar.transform);
			brokenJar.AddComponent<DestroyedJar>();
			JarTarget("Jar_1", 1f, 1f, 29f, brokenJar);
			JarTarget("Jar_2", 14.5f, 1f, 30f, brokenJar);

			GameObject barrel = At(Obj("Barrel_1", null), 13f, 1f, 29f);
			Obj("battlefield_barrel", barrel.transform);
			CapsuleCollider bc = barrel.AddComponent<CapsuleCollider>();
			bc.radius = 0.6f;
			bc.height = 2f;
			barrel.AddComponent<SphereCollider>().radius = 0.6f;
			barrel.AddComponent<ArrowTarget>().OnlyExplosiveArrow = true;
			barrel.AddComponent<BarrelTarget>().DestroyedPrefab = Prefab("DestroyedBarrel");

			Spawner("BatSpawner", PestPrefab<BatTarget>("Bat"), 7f, 3.5f, 31f);
			Spawner("MosquitoSpawner", PestPrefab<Mosquito>("Mosquito"), 3f, 2.5f, 33f);

			GameObject moving = At(Obj("MovingTarget_1", null), 11f, 1.5f, 35f);
			moving.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 0.5f);
			moving.AddComponent<ArrowTarget>().DestroyOnHit = true;
			MovingTarget mt = moving.AddComponent<MovingTarget>();
			mt.MovingType = MovingTarget.MovingTargetTypes.PingPong;
			mt.Path = new MovingTarget.MoveStep[2];
			float[] xs = { 11f, 14f };
			for (int i = 0; i < 2; i++)
			{
				mt.Path[i] = new MovingTarget.MoveStep();
				mt.Path[i].MoveStepType = MovingTarget.MoveStep.MoveStepTypes.MoveTowards;
				mt.Path[i].MoveStepPos = At(Obj("MovingTargetPos_" + (i + 1), null), xs[i], 1.5f, 35f).transform;
				mt.Path[i].MoveSpeed = 1f;
			}

			GameObject gem = At(Obj("SecretGem_Bow", null), -3f, 3f, 25f);
			gem.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 1f);
			gem.AddComponent<ArrowTarget>();
			gem.AddComponent<ArrowSwitch>();
			gem.AddComponent<SecretGem>();

			GameObject wall = Tagged(At(Obj("WoodWall", null), 7f, 2f, 50f), "Wood");
			wall.layer = ArrowStopLayer;
			wall.AddComponent<BoxCollider>().size = new Vector3(60f, 10f, 1f);

			BowChallengesManager challenge = Obj("BowChallengesManager", null).AddComponent<BowChallengesManager>();
			challenge.TargetNames = new[] { "ChallengeJar_A", "ChallengeJar_B" };
			challenge.ChallengeTime = 30f;
			challenge.GoldReward = 50;
			JarTarget("ChallengeJar_A", 5f, 1f, 40f, brokenJar).UsedInBowChallenge = true;
			JarTarget("ChallengeJar_B", 9f, 1f, 40f, brokenJar).UsedInBowChallenge = true;
			GameObject spot = At(Obj("BowSpot_Challenge", null), 14f, 0.5f, 22f);
			spot.AddComponent<BoxCollider>();
			spot.AddComponent<BowSpot>().StartsChallenge = true;
		}

		// Epos's platforms puzzle: three platforms turned by three switches (switch 1: the first; 2: the second and the third;
		// 3: the third), a quarter turn each press; solved when all are back straight (first 270°, second 180°: switch 1
		// once, 2 twice, 3 twice). Tapping its lever (near the base camp gate) starts it; solved it sends "EposPlatformsSolved" to the quests. The
		// "EposMinigamePlatformsHUD" page with the three switches and exit.
		static void AddPlatforms(World w)
		{
			GameObject puzzle = At(Obj("EposPlatforms", null), 7f, 0f, 22f);
			Transform[] platforms = new Transform[3];
			float[] turns = { 270f, 180f, 0f };
			for (int i = 0; i < 3; i++)
			{
				platforms[i] = At(Obj("Platform_" + (i + 1), puzzle.transform), 4f + 4f * i, 0f, 34f).transform;
				platforms[i].localRotation = Quaternion.Euler(0f, turns[i], 0f);
			}
			GameObject lever = At(Obj("Lever", puzzle.transform), 7f, 0.5f, 22f);
			lever.AddComponent<BoxCollider>();
			EposMinigame_Platforms game = puzzle.AddComponent<EposMinigame_Platforms>();
			game.PlatformsSwitch_1 = new[] { platforms[0] };
			game.PlatformsSwitch_2 = new[] { platforms[1], platforms[2] };
			game.PlatformsSwitch_3 = new[] { platforms[2] };
			game.Lever = lever;
			game.SolvedEvent = "EposPlatformsSolved";

			GameObject page = Obj("EposMinigamePlatformsHUD", w.UIRoot, typeof(UIPage));
			w.Pages[page.name] = page;
			UIEposMinigamePlatformsHUD hud = page.AddComponent<UIEposMinigamePlatformsHUD>();
			hud.EposMinigame = game;
			hud.SwitchButton_1 = Button("SwitchButton_1", page.transform, PlatformSwitchButtonPos[0], page, "OnSwitchClick_1");
			hud.SwitchButton_2 = Button("SwitchButton_2", page.transform, PlatformSwitchButtonPos[1], page, "OnSwitchClick_2");
			hud.SwitchButton_3 = Button("SwitchButton_3", page.transform, PlatformSwitchButtonPos[2], page, "OnSwitchClick_3");
			hud.ExitButton = Button("ExitButton", page.transform, PlatformsExitButtonPos, page, "OnExitClick");
		}
	}
}
