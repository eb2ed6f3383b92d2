using System.IO;
using BeastQuest.Example;
using UnityEngine;
using Xunit;

namespace BeastQuest.Tests
{
	// M1 fishing (Sepron), M2 the bow (Epos), M3 the Epos platforms, and the rules they rest on.
	public class MinigamesTests
	{
		// A new game (or, bKeepSave, a restart) entered straight into the world, as the world map's travel does (ChangedScene);
		// setup runs once the scene woke (the save loaded) and before its first frame; addToScene adds to the example's scene.
		static void LoadWorld(string level, System.Action setup = null, System.Action<World> addToScene = null, bool bKeepSave = false)
		{
			// bKeepSave leaves both files, so the load reads the save as a restart would.
			if (!bKeepSave)
			{
				File.Delete(Path.Combine(Application.persistentDataPath, "BeastQuest.db"));
				File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
			}
			Host.Reset();
			Elenna.BowEnabled = false;	// the game's statics start anew with the program
			Elenna.EquippedArrowType = Arrow.ArrowTypes.Normal;
			Game.RegisterScenes();
			if (addToScene != null)
			{
				// Registered before the load, so the scene loaded below is the built one with the
				// additions.
				Host.RegisterScene(level, () => addToScene(WorldScene.Build(level)));
			}
			UIStartPage.ChangedScene = true;
			Host.LoadScene(level);
			setup?.Invoke();
			// At most 900 steps, which is 30 s at RunUntil's 30 steps a second.
			for (int i = 0; i < 900 && !Game.WorldReady(level); i++)
			{
				Host.Step();
			}
			Assert.True(Game.WorldReady(level));
			Host.Run(1f);
			if (UIManager.Instance.IsPopupInStack("NewEquipmentPopup"))
			{
				Host.Tap(WorldScene.NewEquipmentOkButtonPos);	// Epos's prologue ends on the new equipment notice
			}
			if (UIRoot.Instance.IsOpen("QuestMenu"))
			{
				Host.Tap(Find<UIButton>("QuestMenu/CloseButton").screenPosition);
			}
			// No popup may be left over to catch the test's own taps.
			Assert.Null(UIManager.Instance.FrontPopup);
		}

		static T Find<T>(string path) where T : Component
		{
			return UIRoot.Instance.transform.Find(path).GetComponent<T>();
		}

		// A quest of one step of the given type, the only quest of the world.
		static QuestStep AddQuest(World w, QuestStep.StepType type)
		{
			GameObject q = new GameObject("Q_Minigame");
			q.transform.parent = w.Quests.transform;
			q.AddComponent<Quest>();
			QuestStep s = q.AddComponent<QuestStep>();
			s.Type = type;
			s.StepName = s.StepDescription = "Minigame";
			s.ObjectToInteract = "";
			return s;
		}

		static bool RunUntil(System.Func<bool> done, float seconds)
		{
			// Seconds become steps at 30 a second: 3 s gives 90 steps. done is asked once more, so
			// a wait met on the last step still counts.
			for (int i = 0; i < seconds * 30f && !done(); i++)
			{
				Host.Step();
			}
			return done();
		}

		// ---- M1 fishing ----

		static FishingSpot Spot { get { return GameObject.Find("FishingSpot").GetComponent<FishingSpot>(); } }

		// Tap the spot, confirm its cost: the fishing HUD opens.
		static void StartFishing()
		{
			Host.TapObject(Spot.gameObject);
			Assert.Equal("ConfirmPopup", UIManager.Instance.FrontPopup.name);
			Host.Tap(UIManager.Instance.FrontPopup.GetComponent<UIConfirmPopup>().ConfirmButton.screenPosition);
			Assert.True(RunUntil(() => UIManager.Instance.ActivePageName == "FishingHUD" && Spot.Enabled, 3f));
		}

		// Waits for a bite, pulls in time: the fish on the line, paid by its weight.
		static FishData CatchOne()
		{
			Assert.True(RunUntil(() => WorldGame.Instance.FishingHUD.PullNowText.activeSelf, 8f));
			int gold = GameData.Gold;
			Host.Tap(WorldScene.PullButtonPos);
			FishData fish = Spot.CurrentFishObject.GetComponent<FishData>();
			// Paid the weight rounded by Mathf.RoundToInt: 3.4 lb gives 3 gold, and 2.5 gives 2
			// (halves go to the even one).
			Assert.Equal(gold + Mathf.RoundToInt(fish.FishPounds), GameData.Gold);
			Assert.StartsWith(FishData.GetLocaleString(fish.FishType), WorldGame.Instance.FishingHUD.FishText.text);
			Assert.Equal(WorldPlayer.States.FISHING_REWARD, WorldGame.Instance.Player.State);
			// 3.2 s for the reward to pass before the next bite is waited for.
			Host.Run(3.2f);
			return fish;
		}

		[Fact]
		public void FishingPaysItsCostCatchesFishForGoldAndTheQuestThenTheSpotRunsOutAndRespawns()
		{
			QuestStep step = null;
			LoadWorld("Sepron", null, w => { step = AddQuest(w, QuestStep.StepType.FISH); step.FishToCatchCount = 5; });
			GameData.AddGold(100);
			int gold = GameData.Gold;

			StartFishing();
			// The cost is taken on confirming, before any catch.
			Assert.Equal(gold - Spot.FishingSpotCost, GameData.Gold);
			Assert.Equal(WorldScene.WaterLayer, Spot.gameObject.layer);
			for (int i = 0; i < Spot.FishingSpotChances; i++)
			{
				CatchOne();
			}
			// The quest asks for five, so it stays open after these.
			Assert.Equal(3, step.FishesCatched);

			// Out of chances: back to the world, the spot closed until it respawns (two ticks of 5 s).
			Assert.True(RunUntil(() => UIManager.Instance.ActivePageName == "WorldHUD" && !Spot.Enabled, 4f));
			Assert.Equal(WorldPlayer.States.IDLE, WorldGame.Instance.Player.State);
			Assert.False(Spot.transform.Find("FishIcon").gameObject.activeSelf);
			Assert.False(Spot.GetComponent<BoxCollider>().enabled);
			LoadWorld("Sepron", null, null, true);	// a restart during the wait: still closed, open after its last tick
			Assert.False(Spot.GetComponent<BoxCollider>().enabled);
			// 11 s covers the two 5 s ticks with a second to spare.
			Assert.True(RunUntil(() => Spot.GetComponent<BoxCollider>().enabled, 11f));
			Assert.True(Spot.transform.Find("FishIcon").gameObject.activeSelf);
		}

		// A bite turns the spot's camera to its active anchor; the fish gone, it turns back to the idle one (both face one way).
		[Fact]
		public void TheFishingCameraGoesToTheBiteAndBackWhenTheFishGetsAway()
		{
			LoadWorld("Sepron");
			GameData.AddGold(100);
			StartFishing();
			Transform cam = Spot.transform.Find("FishingCamera");
			Assert.True(RunUntil(() => WorldGame.Instance.FishingHUD.PullNowText.activeSelf, 8f));
			Host.Run(1f);
			Assert.Equal(Spot.transform.Find("CameraPosActive").position, cam.position);
			// Not pulled within a second, the fish gets away.
			Assert.True(RunUntil(() => !WorldGame.Instance.FishingHUD.PullNowText.activeSelf, 1f));
			Host.Run(1.5f);
			Assert.Equal(Spot.transform.Find("CameraPosIdle").position, cam.position);
		}

		[Fact]
		public void CancellingTheFishingCostChargesNothingAndDoesNotFish()
		{
			LoadWorld("Sepron");
			GameData.AddGold(100);
			int gold = GameData.Gold;
			Host.TapObject(Spot.gameObject);
			Host.Tap(UIManager.Instance.FrontPopup.GetComponent<UIConfirmPopup>().CancelButton.screenPosition);
			Host.Run(2f);
			Assert.Null(UIManager.Instance.FrontPopup);
			Assert.Equal(gold, GameData.Gold);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			Assert.False(Spot.Enabled);
		}

		// A seed whose first roll of Random.Range(0, 100) falls in [lo, hi).
		static void SeedRoll(float lo, float hi)
		{
			// No bound: the loop runs until some seed's roll falls in the range.
			for (int s = 0; ; s++)
			{
				Random.seed = s;
				float v = Random.Range(0f, 100f);
				if (v >= lo && v < hi)
				{
					// Seeded again, so the game's next Random.Range draws this same roll. This
					// holds only if GetFish rolls first.
					Random.seed = s;
					return;
				}
			}
		}

		static FishData.FishTypes Roll(float lo, float hi)
		{
			SeedRoll(lo, hi);
			return Spot.GetFish().FishType;
		}

		[Fact]
		public void TheFishPoolFollowsTheOddsWithTheFirstCatchNormalAndNoSecondJunkInARow()
		{
			LoadWorld("Sepron");
			float rare = BeastQuestDataLoader.Instance.GetConfigValue("Rare_Fishing_Prob");
			float normal = BeastQuestDataLoader.Instance.GetConfigValue("Normal_Fishing_Prob");
			// A junk roll, yet a fresh spot's first catch is normal. RemoveChance then ends the
			// first catch.
			Assert.Equal(FishData.FishTypes.Normal, Roll(normal, 100f));	// a fresh spot's first catch
			Spot.RemoveChance();

			// Half-unit windows on each side of the limits: below rare gives rare, from rare to
			// normal gives normal, and from normal up gives junk.
			Assert.Equal(FishData.FishTypes.Rare, Roll(rare - 0.5f, rare));
			Assert.Equal(FishData.FishTypes.Normal, Roll(rare, rare + 0.5f));
			Assert.Equal(FishData.FishTypes.Normal, Roll(normal - 0.5f, normal));
			Assert.Equal(FishData.FishTypes.Junk, Roll(normal, normal + 0.5f));
			// After a junk catch, a junk roll gives a normal fish; after that normal one, junk
			// comes again.
			Assert.Equal(FishData.FishTypes.Normal, Roll(normal, 100f));
			Assert.Equal(FishData.FishTypes.Junk, Roll(normal, 100f));

			// Within two minutes of a rare one, the rare odds give a normal fish.
			Spot.lastRareTime = TimeManager.Instance.MasterSource.TotalTime;
			Assert.Equal(FishData.FishTypes.Normal, Roll(0f, rare));
		}

		[Fact]
		public void ThirteenCatchesWithoutARareMakeTheFourteenthRare()
		{
			LoadWorld("Sepron");
			float rare = BeastQuestDataLoader.Instance.GetConfigValue("Rare_Fishing_Prob");
			float normal = BeastQuestDataLoader.Instance.GetConfigValue("Normal_Fishing_Prob");
			for (int i = 0; i < 13; i++)
			{
				// These rolls are in the normal range, so none of the thirteen is rare.
				Assert.Equal(FishData.FishTypes.Normal, Roll(rare, normal));
			}
			// The fourteenth is rare even though its roll is in the normal range.
			Assert.Equal(FishData.FishTypes.Rare, Roll(rare, normal));
		}

		[Fact]
		public void ARareCatchKeepsTheRareOddsShutForTwoMinutes()
		{
			// Thirteen catches without a rare one already: the next is rare.
			LoadWorld("Sepron", () => DataManager.SetGenericData("FishingSpotm_iNonRareTimes", 13));
			GameData.AddGold(100);
			StartFishing();
			Assert.Equal(FishData.FishTypes.Rare, CatchOne().FishType);
			// Right after the rare catch, a rare roll gives a normal fish.
			Assert.Equal(FishData.FishTypes.Normal, Roll(0f, BeastQuestDataLoader.Instance.GetConfigValue("Rare_Fishing_Prob")));
		}

		// ---- M2 bow ----

		static Elenna Elenna { get { return WorldGame.Instance.ElennaNPC; } }

		// Epos with the bow discovered (and its explosive arrows when asked); Elenna at the range, the bow taken out with the
		// World HUD's bow button.
		static void OpenBow(bool bExplosive = false)
		{
			LoadWorld("Epos", () => { Elenna.BowDiscovered = true; Elenna.BowExplosiveDiscovered = bExplosive; });
			Elenna.transform.position = new Vector3(7f, 0f, 17f);
			Host.Tap(WorldScene.BowHUDButtonPos);
			Assert.Equal("BowHUD", UIManager.Instance.ActivePageName);
			Assert.True(Elenna.BowEnabled);
			Host.Run(1f);
		}

		/// <summary>
		/// Yaw in degrees about y, measured from +z: (1, 0, 1) gives 45.
		/// </summary>
		static double Yaw(Vector3 v) { return System.Math.Atan2(v.x, v.z) * 180 / System.Math.PI; }
		/// <summary>
		/// Upward is negative, as in Unity's x angle: pointing 45° up gives −45.
		/// </summary>
		static double Pitch(Vector3 v) { return -System.Math.Atan2(v.y, System.Math.Sqrt(v.x * v.x + v.z * v.z)) * 180 / System.Math.PI; }
		/// <summary>
		/// C#'s % keeps the sign, hence the +540. The result wraps into [−180, 180): from 350 to 10
		/// gives 20.
		/// </summary>
		static double Turn(double from, double to) { return ((to - from) % 360 + 540) % 360 - 180; }

		// Drags the screen (the camera turns, Elenna with it) until her arrows leave towards target, then shoots.
		static Arrow Shoot(Vector3 target)
		{
			Transform fire = Elenna.ArrowFirePosition;
			// At most eight drags; each one corrects what the last one left.
			for (int k = 0; k < 8; k++)
			{
				Vector3 d = target - fire.position, f = fire.forward;
				double dyaw = Turn(Yaw(f), Yaw(d)), dpitch = Turn(Pitch(f), Pitch(d));
				// Within 0.3° each way, the aim is taken as good.
				if (System.Math.Abs(dyaw) < 0.3 && System.Math.Abs(dpitch) < 0.3)
				{
					break;
				}
				// Taken as 0.36° a pixel: a 36° yaw is a 100-pixel drag to the right.
				Vector2 p0 = new Vector2(640f, 500f), p1 = new Vector2(640f + (float)(dyaw / 0.36), 500f - (float)(dpitch / 0.36));
				Host.PressMouse(p0);
				// A step after the press and another after the move, so the drag is seen as one.
				Host.Step();
				Host.SetMousePosition(p1);
				Host.Step();
				Host.ReleaseMouse(p1);
				// Waits for the camera to settle, at most 150 steps.
				for (int i = 0; i < 150; i++)
				{
					Vector3 before = fire.forward;
					Host.Step();
					if (Vector3.Distance(before, fire.forward) < 0.0001f)
					{
						break;
					}
				}
			}
			Host.Tap(WorldScene.ShootButtonPos);
			// Taken right after the tap, before the arrow's flight.
			Arrow arrow = Elenna.LastArrow;
			Host.Run(0.6f);
			return arrow;
		}

		static Vector3 At(string name)
		{
			return GameObject.Find(name).transform.position;
		}

		[Fact]
		public void TheBowBreaksJarsForLootDownsPestsHitsMovingTargetsAndTheSecretGemThenCloses()
		{
			OpenBow();
			int loot = GameData.Gold + GameData.Gems;
			GameObject jar = GameObject.Find("Jar_1");
			Shoot(jar.transform.position);
			Assert.False(jar.transform.Find("jar").gameObject.activeSelf);
			Assert.False(jar.GetComponent<CapsuleCollider>().enabled);
			Assert.True(GameData.Gold + GameData.Gems > loot);

			BatTarget bat = GameObject.Find("Bat(Clone)").GetComponent<BatTarget>();
			Shoot(bat.transform.position);
			Assert.True(bat.Dead);
			// Unity's == treats a destroyed object as equal to null.
			Assert.True(RunUntil(() => bat == null, 6f));	// fallen to the ground and gone

			Shoot(At("Mosquito(Clone)"));
			Assert.Null(GameObject.Find("Mosquito(Clone)"));

			Shoot(At("MovingTarget_1"));
			Assert.Null(GameObject.Find("MovingTarget_1"));

			int gems = GameData.Gems;
			Shoot(At("SecretGem_Bow"));
			Assert.Null(GameObject.Find("SecretGem_Bow"));
			Assert.Equal(gems + 1, GameData.Gems);

			Host.Tap(WorldScene.BowExitButtonPos);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			Assert.False(Elenna.BowEnabled);
			Assert.True(WorldGame.Instance.Player.enabled);
		}

		[Fact]
		public void TheBowChallengeCountsItsTargetsAndPaysOnceAllAreHit()
		{
			LoadWorld("Epos", () => Elenna.BowDiscovered = true);
			Elenna.transform.position = new Vector3(7f, 0f, 17f);
			Host.TapObject(GameObject.Find("BowSpot_Challenge"));
			BowChallengesManager challenge = BowChallengesManager.Instance;
			Assert.True(challenge.IsInChallenge);
			Assert.Equal("BowHUD", UIManager.Instance.ActivePageName);
			Host.Run(1f);

			Shoot(At("ChallengeJar_A"));
			Assert.True(challenge.IsBowChallengeGameplayActive());
			int gold = GameData.Gold;
			Shoot(At("ChallengeJar_B"));
			Assert.False(challenge.IsInChallenge);
			// At least the challenge's reward; other gold may come with it.
			Assert.True(GameData.Gold >= gold + challenge.GoldReward);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			Assert.False(Elenna.BowEnabled);
		}

		[Fact]
		public void ArrowsStickOnlyInLayerElevenWithThePuffOfWhatTheyHit()
		{
			OpenBow();
			GameObject wall = GameObject.Find("WoodWall");
			Vector3 aim = new Vector3(7f, 2f, 49.4f);
			Arrow arrow = Shoot(aim);
			Assert.True(arrow.Used);
			Assert.Same(wall.transform, arrow.transform.parent);
			Assert.NotNull(GameObject.Find("WoodPuff(Clone)"));

			// With layer 0, the same shot passes through, neither sticking nor puffing.
			wall.layer = 0;
			Host.Run(3f);	// the puff gone
			arrow = Shoot(aim);
			Assert.False(arrow.Used);
			Assert.True(arrow.transform.position.z > 51f);
			Assert.Null(GameObject.Find("WoodPuff(Clone)"));
			Host.Tap(WorldScene.BowExitButtonPos);
		}

		[Fact]
		public void OnlyAnExplosiveArrowBreaksTheBarrelAndItsBlastBreaksWhatIsNear()
		{
			OpenBow(true);
			GameObject barrel = GameObject.Find("Barrel_1");
			Vector3 high = barrel.transform.position + new Vector3(0f, 1.2f, 0f);	// the heavy arrow drops
			// A normal arrow leaves the barrel whole.
			Shoot(barrel.transform.position);
			Assert.True(barrel.transform.Find("battlefield_barrel").gameObject.activeSelf);

			Host.Tap(WorldScene.ArrowsToggleButtonPos);
			Assert.Equal(Arrow.ArrowTypes.Explosive, Elenna.EquippedArrowType);
			int gold = GameData.Gold;
			Shoot(high);
			Assert.False(barrel.transform.Find("battlefield_barrel").gameObject.activeSelf);
			Assert.True(GameData.Gold >= gold + 10);
			Assert.False(GameObject.Find("Jar_2").transform.Find("jar").gameObject.activeSelf);	// 1.8 from the barrel
			Assert.True(GameObject.Find("Jar_1").transform.Find("jar").gameObject.activeSelf);	// far away
			Host.Tap(WorldScene.ArrowsToggleButtonPos);
			Assert.Equal(Arrow.ArrowTypes.Normal, Elenna.EquippedArrowType);
			Host.Tap(WorldScene.BowExitButtonPos);
		}

		// With the coins doubler, a broken barrel pays its gold doubled.
		[Fact]
		public void ABrokenBarrelsGoldGoesThroughTheCoinsDoubler()
		{
			LoadWorld("Epos");
			GameData.ActivateCoinsDoubler();
			BarrelTarget barrel = GameObject.Find("Barrel_1").GetComponent<BarrelTarget>();
			int gold = GameData.Gold;
			// OnHit is sent directly, without a shot.
			barrel.SendMessage("OnHit");
			Assert.Equal(gold + GameData.ApplyCoinsMultiplier(barrel.coinsPrize), GameData.Gold);
			GameData.HasCoinsDoubler = false;	// a static the next test reads
		}

		// In a world without a bow challenge, a hit from afar shows its distance (30 yards or more).
		[Fact]
		public void AHitWithoutABowChallengeShowsTheDistanceOfTheShot()
		{
			// The challenge manager is removed before the world starts.
			LoadWorld("Epos", () => Elenna.BowDiscovered = true, w => Object.DestroyImmediate(GameObject.Find("BowChallengesManager")));
			Host.Tap(WorldScene.BowHUDButtonPos);
			Elenna.transform.position = new Vector3(7f, 0f, 0f);	// 29.6 m from Jar_1
			Host.Run(1f);
			Shoot(At("Jar_1"));
			Assert.False(GameObject.Find("Jar_1").transform.Find("jar").gameObject.activeSelf);
			Assert.EndsWith(" " + LocalizationsManager.GetLocaleString("yard_short"), GameObject.Find("FloatingText").GetComponent<TextMesh>().text);
		}

		// ---- M3 Epos platforms ----

		static void Press(int iSwitch)
		{
			// Switches are numbered from 1.
			Host.Tap(WorldScene.PlatformSwitchButtonPos[iSwitch - 1]);
			// 1.2 s for the turn to finish.
			Host.Run(1.2f);
		}

		static float Turned(string name)
		{
			return GameObject.Find(name).transform.localEulerAngles.y;
		}

		[Fact]
		public void ThePlatformSwitchesTurnThePlatformsAndSolvedTheySendTheirEvent()
		{
			QuestStep step = null;
			LoadWorld("Epos", null, w => { step = AddQuest(w, QuestStep.StepType.WAIT_MSG_EVENT); step.WaitMsgEventString = "EposPlatformsSolved"; });
			Host.TapObject(GameObject.Find("Lever"));
			Assert.Equal("EposMinigamePlatformsHUD", UIManager.Instance.ActivePageName);
			Assert.False(WorldGame.Instance.Cam.InputEnabled);

			Press(1);
			// Compared to one decimal place.
			Assert.Equal(0f, Turned("Platform_1"), 1);
			Press(2);
			// Switch 2 turns platforms 2 and 3. localEulerAngles lies in [0, 360), so the turn
			// reads 270 rather than −90.
			Assert.Equal(270f, Turned("Platform_2"), 1);
			Assert.Equal(90f, Turned("Platform_3"), 1);
			Press(2);
			Press(3);
			// The first press of 3 does not solve the platforms.
			Assert.Equal("EposMinigamePlatformsHUD", UIManager.Instance.ActivePageName);
			Press(3);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			Assert.True(WorldGame.Instance.Cam.InputEnabled);
			// The solved event reaches the step within 3 s.
			Assert.True(RunUntil(() => step.IsCompleted, 3f));
		}

		[Fact]
		public void LeavingThePlatformsUnsolvedKeepsThemAsTurnedAndTheLeverStartsThemAgain()
		{
			LoadWorld("Epos");
			GameObject lever = GameObject.Find("Lever");
			Host.TapObject(lever);
			Press(2);
			Host.Tap(WorldScene.PlatformsExitButtonPos);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			Assert.Equal(270f, Turned("Platform_2"), 1);

			// Half a second passes before the lever is tapped again.
			Host.Run(0.5f);
			Host.TapObject(lever);
			Assert.Equal("EposMinigamePlatformsHUD", UIManager.Instance.ActivePageName);
		}
	}
}
