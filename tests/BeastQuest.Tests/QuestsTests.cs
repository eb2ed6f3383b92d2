using System;
using System.IO;
using System.Linq;
using BeastQuest.Example;
using UnityEngine;
using Xunit;

namespace BeastQuest.Tests
{
	// Quests, dialogs, cutscenes, story events, achievements (Q1-Q7) in Nanook (WorldScene.Quests.cs): the chain
	// 00 reach → 01 collect two herbs → 02 tap the totem, talk with Elenna; the daily pools; the achievements menu.
	public class QuestsTests
	{
		/// <summary>
		/// Order matters. LoadWithStoryDone marks the first iQuests names done and gives steps to
		/// the next one, so iSteps &gt; 0 needs iQuests below 3.
		/// </summary>
		static readonly string[] Story = { "00_FollowNanookFootprints", "01_CollectArcticHerbs", "02_TheTotemAndElenna" };

		static void NewGame()
		{
			// File.Delete raises no error for an absent file, so the very first run needs no
			// check.
			File.Delete(Path.Combine(Application.persistentDataPath, "BeastQuest.db"));
			File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
			Reload();
		}

		// A restart: the title, then Play (the save read again).
		static void Reload()
		{
			Collectable.ms_GlobalUpdateTimer = 0f;	// a static: a new run starts without the last take's time
			Host.Reset();
			Game.RegisterScenes();
			Game.LoadTitle();
			Assert.True(Game.PlayFromTitle("Nanook", 900));
			Host.RunFrames(3);
		}

		// A save where the first quests (and steps of the next one) are done, loaded.
		static void LoadWithStoryDone(int iQuests, int iSteps = 0)
		{
			// Starts from an empty save so that only the keys written below are set. The Reload
			// after them has the quests read those keys back.
			NewGame();
			for (int i = 0; i < iQuests; i++)
			{
				DataManager.SetGenericData(Story[i] + "_Completed", true);
			}
			if (iSteps > 0)
			{
				DataManager.SetGenericData(Story[iQuests] + "_StepsCompleted", iSteps);
			}
			Reload();
		}

		static QuestManager QM { get { return QuestManager.Instance; } }
		static UIQuestMenu Menu { get { return WorldGame.Instance.QuestMenu; } }
		static QuestStep Current { get { return QM.GetCurrentActiveStep(); } }

		static string Front()
		{
			UIPopup p = UIManager.Instance.FrontPopup;
			return p != null ? p.name : null;
		}

		static void CloseMenu()
		{
			// A tap on the menu's close area, made only while it is in front, so calling this when
			// nothing is open does nothing.
			if (Front() == "QuestMenu")
			{
				Host.Tap(new Vector2(1100f, 620f));
			}
		}

		static void OpenMenu()
		{
			// Makes OpenMenu work whether or not the menu is already in front; NewGame leaves it
			// open on the first quest.
			CloseMenu();
			Host.Tap(WorldScene.QuestButtonPos);
			Assert.Equal("QuestMenu", Front());
		}

		static void CollectFromMenu()
		{
			OpenMenu();
			Host.Tap(Menu.CollectButton.screenPosition);
			Host.RunFrames(3);
		}

		static void GoTo(string strTP)
		{
			// The menu is closed first so the teleport and the frames after it run with no popup
			// in front.
			CloseMenu();
			Teleporter.Instance.Teleport(strTP, 0f, 0f, 0f);
			Host.RunFrames(10);
		}

		// Runs Tom north (the "w" key) until the condition holds (at most 3 s).
		static void RunNorthUntil(Func<bool> done)
		{
			Host.PressKey(KeyCode.W);
			// Stops early once `done` holds. 90 steps make the 3 s limit, so callers must still
			// assert the condition, since the loop can time out.
			for (int i = 0; i < 90 && !done(); i++)
			{
				Host.Step();
			}
			// Released in every case, timeout included, so Tom stops before the caller's asserts.
			Host.ReleaseKey(KeyCode.W);
			Host.RunFrames(2);
		}

		// Tom runs into Elenna's dialog trigger; her three lines skipped to the end (the chain's last step done).
		static void TalkWithElennaToTheEnd()
		{
			GoTo("TP_Quests");
			RunNorthUntil(() => DialogsManager.Instance.IsInDialog);
			// One tap per line of Elenna's dialog, which has three lines (see Q4). The last tap
			// ends it and completes the chain's last step.
			for (int i = 0; i < 3; i++)
			{
				Host.Tap(WorldScene.SkipDialogButtonPos);
				Host.RunFrames(2);
			}
		}

		// What the end of Nanook's chain leaves open, closed as a player does: the congratulations, the equipment popup the
		// first artifact opened, the platform achievement's share popup that comes next, the artifact's notice.
		static void CloseStoryEnd()
		{
			Host.Tap(WorldScene.CongratulationsClosePos);
			Host.Tap(WorldScene.EquipmentCloseButtonPos);
			Host.Run(1f);
			Host.Tap(WorldScene.ShareCloseButtonPos);
			Host.Tap(WorldScene.ArtifactCollectedCloseButtonPos);
			Host.RunFrames(2);
			Assert.Null(Front());
			Assert.Null(UnityEngine.Object.FindObjectOfType<UIArtifactCollectedMenu>());
		}

		static GameObject Get(string strName)
		{
			return GameObject.Find(strName);
		}

		// Q1: a new game opens the quest menu on the first quest; running into the footprints completes its reach step; the
		// menu's collect pays the rewards and starts the next quest (its start event sent), shown on the HUD.
		[Fact]
		public void Q1_AReachedStepIsCollectedForItsRewardsAndTheNextQuestStarts()
		{
			NewGame();
			Assert.Equal("QuestMenu", Front());
			Assert.True(Menu.NewQuestsLabel.activeSelf);
			Assert.Equal("Follow Nanook's footprints", Menu.TitleText.text);
			Assert.Equal("Follow Nanook's footprints", WorldGame.Instance.HUD.QuestTitleText.text);

			GoTo("TP_Quests");
			RunNorthUntil(() => Current.IsCompleted);
			Assert.True(Current.IsCompleted);
			Assert.True(WorldGame.Instance.HUD.QuestCompletedIcon.activeSelf);
			Assert.False(Get("NanookFootprints") != null);
			int gold = GameData.Gold, exp = GameData.PlayerExp;

			CollectFromMenu();
			// The first quest pays 500 gold and 20 exp. Q7 relies on those 500 gold filling the
			// first "CollectGold" tier.
			Assert.Equal(gold + 500, GameData.Gold);
			Assert.Equal(exp + 20, GameData.PlayerExp);
			Assert.True(QM.transform.Find(Story[0]).GetComponent<Quest>().IsCompleted);
			Assert.Equal(Story[1], QM.ActiveQuests.Single().name);
			Assert.Equal("Collect arctic herbs", WorldGame.Instance.HUD.QuestTitleText.text);
			Assert.NotNull(Get("Cliff"));	// the quest's start event (SpecificEvents.ReactivateCliff)
			Assert.Equal("QuestMenu", Front());
		}

		// Q1: each herb taken counts on the collect step (notice on the HUD); the count is saved and read back after a restart;
		// the second completes the step.
		[Fact]
		public void Q1_CollectStepCountsEachItemAndKeepsItsCountAcrossARestart()
		{
			LoadWithStoryDone(1);
			Assert.Equal(Story[1], QM.ActiveQuests.Single().name);
			GoTo("TP_Quests");
			Host.TapObject(Get("QuestHerb_1"));
			Host.RunFrames(2);
			Assert.Equal(1, Current.ItemsCollected);
			Assert.True(WorldGame.Instance.GenericHUD.QuestStepObj.activeSelf);
			Assert.EndsWith("1/2", WorldGame.Instance.GenericHUD.QuestStepText.text);

			Reload();
			Assert.Equal(1, Current.ItemsCollected);
			Assert.False(Current.IsCompleted);
			GoTo("TP_Quests");
			Host.TapObject(Get("QuestHerb_2"));
			Host.RunFrames(2);
			Assert.True(Current.IsCompleted);
			int gems = GameData.Gems;
			CollectFromMenu();
			Assert.Equal(gems + 1, GameData.Gems);
		}

		// Q1: a quest waits for its requirement; a chain goes step by step: the totem tapped, its step collected, the dialog
		// step is current (and its trigger shown); the steps done are saved.
		[Fact]
		public void Q1_RequirementsHoldAQuestBackAndAChainGoesStepByStep()
		{
			LoadWithStoryDone(1);
			Quest q2 = QM.transform.Find(Story[2]).GetComponent<Quest>();
			Assert.False(q2.IsAvailable());
			Assert.False(QM.IsActive(q2));
			Assert.Null(Get("QuestTotem"));

			LoadWithStoryDone(2);
			q2 = QM.ActiveQuests.Single();
			Assert.Equal(Story[2], q2.name);
			Assert.True(q2.IsChain());
			Assert.Null(Get("ElennaTalkTrigger"));
			GoTo("TP_Quests");
			Host.TapObject(Get("QuestTotem"));
			Host.RunFrames(2);
			Assert.True(Current.IsCompleted);
			Assert.Equal(QuestStep.StepType.INTERACT, Current.Type);
			CollectFromMenu();
			Assert.Equal(1, q2.StepsCompleted);
			Assert.False(q2.IsCompleted);
			Assert.Equal(QuestStep.StepType.DIALOGUE, Current.Type);
			Assert.NotNull(Get("ElennaTalkTrigger"));

			Reload();
			Assert.Equal(QuestStep.StepType.DIALOGUE, Current.Type);
			Assert.Equal(1, QM.ActiveQuests.Single().StepsCompleted);
		}

		// Q2: skipping costs the quest's gems and completes it without rewards; a quest costing more than the gems held is
		// refused (the gems store opens).
		[Fact]
		public void Q2_SkippingAQuestCostsGemsAndIsRefusedWithoutThem()
		{
			NewGame();
			int gems = GameData.Gems, gold = GameData.Gold;
			// A new game holds 5 gems. The first skip costs 2, leaving 3, and the second skip
			// leaves the count unchanged, so the next quest's skip must cost more than 3.
			Assert.Equal(5, gems);
			OpenMenu();
			Host.Tap(WorldScene.QuestSkipButtonPos);
			Assert.Equal(gems - 2, GameData.Gems);
			Assert.True(Current.IsCompleted);
			// Skipping also closes the quest menu.
			Assert.Null(Front());
			CollectFromMenu();
			// Gold is unchanged: a skipped quest is completed but pays no reward.
			Assert.Equal(gold, GameData.Gold);
			Assert.Equal(Story[1], QM.ActiveQuests.Single().name);

			OpenMenu();
			Host.Tap(WorldScene.QuestSkipButtonPos);
			Assert.Equal(gems - 2, GameData.Gems);
			Assert.False(Current.IsCompleted);
			Assert.Equal("StorePopup", Front());
		}

		static readonly string[][] Pools = {
			new[] { "Daily_Nanook", "Daily_ScareCrows" }, new[] { "Daily_DarkFang", "Daily_Evades" }, new[] { "Daily_Potions", "Daily_GoldTap" } };

		static int PoolOf(Quest q)
		{
			// Gives -1 for a name in no pool, which makes the sorted { 0, 1, 2 } check below fail.
			return Array.FindIndex(Pools, p => p.Contains(q.name));
		}

		// Q3: once the story is done three daily quests start, one from each pool (not the recent ones of a first play), the
		// HUD counts down 24 h; each done and collected pays its gold, the last one the day's gem prize.
		[Fact]
		public void Q3_DailyQuestsComeThreeFromThePoolsAndPayAGemPrizeWhenAllAreDone()
		{
			LoadWithStoryDone(3);
			Assert.True(QM.HasActiveDailyQuests());
			Assert.Equal(new[] { 0, 1, 2 }, QM.CurrentDailyQuests.Select(PoolOf).OrderBy(i => i));
			// On a first play these two are left out. With two quests per pool, pool 0 must give
			// Daily_ScareCrows and pool 1 Daily_Evades.
			Assert.DoesNotContain(QM.CurrentDailyQuests, q => q.name == "Daily_Nanook" || q.name == "Daily_DarkFang");
			Host.Run(1.2f);
			// After 1.2 s the 24 h countdown has dropped below 24:00:00.
			Assert.StartsWith("23:59:", WorldGame.Instance.HUD.DailyQuestsTimeText.text);
			OpenMenu();
			Assert.True(Menu.DailyQuestPanel.activeSelf);
			Assert.False(Menu.NormalQuestPanel.activeSelf);
			CloseMenu();

			int gems = GameData.Gems, gold = GameData.Gold;
			// Iterates a copy, since collecting a daily takes it off the active quests
			// (ActiveQuests ends empty), and the loop must not walk a list that changes under it.
			foreach (Quest q in QM.CurrentDailyQuests.ToArray())
			{
				// Sends the backup step's own generic task type, which completes the daily without
				// playing its task.
				QM.Notify("GenericTaskDone", q.GetBackupStep().GenericStepType);
				Host.RunFrames(2);
				Assert.True(q.GetBackupStep().IsCompleted);
				CollectFromMenu();
				Assert.True(q.IsCompleted);
			}
			// The three dailies pay 60 gold in all, and the last one collected adds the day's 1
			// gem.
			Assert.Equal(gold + 60, GameData.Gold);
			Assert.Equal(gems + 1, GameData.Gems);
			Assert.True(QM.HasCollectedDailyReward());
			Assert.Empty(QM.ActiveQuests);
			// Daily quests do not count on "CompleteQuests"; only the story's three do (3 in the
			// Sepron test).
			Assert.Equal(0, CombatTests.Achievement("CompleteQuests"));
		}

		// Q3: a saved day over 24 h old is over: the remaining dailies are dropped and three others are picked, the day restarted.
		[Fact]
		public void Q3_DailyQuestsRotateWhenTheSavedDayIsOver()
		{
			LoadWithStoryDone(3);
			string[] old = QM.CurrentDailyQuests.Select(q => q.name).ToArray();
			// Millisecond ticks, the unit this test writes under the key. The saved start is put
			// 25 h back, 25 × 3600 × 1000 = 90,000,000 ms, one hour past the 24 h day, so the
			// reload must treat the day as over.
			long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
			DataManager.SetGenericData("Nanookm_LastDailyStartTime", now - 25L * 3600 * 1000);
			Reload();
			Host.RunFrames(5);
			Assert.Equal(3, QM.CurrentDailyQuests.Count);
			// None of the day's old dailies comes back in the new pick.
			Assert.Empty(QM.CurrentDailyQuests.Select(q => q.name).Intersect(old));
			// The new start must be the reload's own time: not before `now` and at most 600,000 ms
			// (10 min) after it.
			Assert.InRange(long.Parse(DataManager.GetGenericData("Nanookm_LastDailyStartTime", 0)), now, now + 600000);
			Assert.Equal(QM.CurrentDailyQuests[0].name, DataManager.GetGenericData("NanookDailyQuest_1", "none"));
		}

		// Q2/Q3: a daily skipped for its gems; skipping the third when fewer than three are active does nothing.
		[Fact]
		public void Q2_ADailyQuestIsSkippedForGemsAndAMissingOneIsNot()
		{
			LoadWithStoryDone(3);
			Quest first = QM.ActiveQuests[0];
			OpenMenu();
			Host.Tap(WorldScene.DailySkipButtonPos[0]);
			Assert.True(first.GetBackupStep().IsCompleted);
			// All 5 of the new game's gems went on this skip, so the slot 2 skip below runs with
			// the 10 added gems.
			Assert.Equal(0, GameData.Gems);
			CollectFromMenu();
			Assert.True(first.IsCompleted);
			Assert.Equal(2, QM.ActiveQuests.Count);

			GameData.AddGems(10);
			OpenMenu();
			// Only two dailies are left active, so the third slot has no quest behind it. The 10
			// gems stay untouched and no step is completed.
			Host.Tap(WorldScene.DailySkipButtonPos[2]);
			Assert.Equal(10, GameData.Gems);
			Assert.DoesNotContain(QM.ActiveQuests, q => q.GetBackupStep().IsCompleted);
		}

		// Q4: walking into the dialog trigger shows the dialog (HUD off, portrait and mood, text); the skip button goes line
		// by line; its end completes the quest's dialog step, calls the last line's story event and gives the HUD back.
		[Fact]
		public void Q4_ADialogTriggerShowsLinesThatSkipToTheEndWhichNotifiesTheQuestAndTheStory()
		{
			// Quests 00 and 01 are done and the totem step of 02 as well, so the dialog step is
			// current and its trigger is in the world.
			LoadWithStoryDone(2, 1);
			GoTo("TP_Quests");
			DialogsManager dm = DialogsManager.Instance;
			RunNorthUntil(() => dm.IsInDialog);
			Assert.True(dm.IsInDialog);
			Host.RunFrames(2);
			Assert.False(WorldGame.Instance.HUD.gameObject.activeSelf);
			Assert.True(dm.DialogCharGUI.activeSelf);
			Assert.Equal("Tom! Over here!", dm.DialogCharText.text);
			Transform portraits = dm.DialogCharGUI.transform.Find("animation/Portraits");
			Assert.True(portraits.Find("Elena/HAPPY").gameObject.activeSelf);
			Assert.False(portraits.Find("Tom").gameObject.activeSelf);

			Host.Tap(WorldScene.SkipDialogButtonPos);
			Host.RunFrames(2);
			Assert.Equal("I touched the totem.", dm.DialogCharText.text);
			Assert.True(portraits.Find("Tom/NORMAL").gameObject.activeSelf);
			Host.Tap(WorldScene.SkipDialogButtonPos);
			Host.RunFrames(2);
			Assert.Equal("dlg_elenna_02", dm.CurrentDialog.name);
			// Before the last line ends, the static bell is still shown; the last line's story
			// event swaps them.
			Assert.False(Get("SpecificEvents").transform.Find("animatedBell").gameObject.activeSelf);
			Host.Tap(WorldScene.SkipDialogButtonPos);
			Host.Run(0.5f);

			Assert.False(dm.DialogCharGUI.activeSelf);
			Assert.False(dm.IsInDialog);
			Assert.True(QM.ActiveQuests.Single().GetCurrentStep().IsCompleted);
			Assert.True(Get("SpecificEvents").transform.Find("animatedBell").gameObject.activeSelf);
			Assert.False(Get("SpecificEvents").transform.Find("staticBell").gameObject.activeSelf);
			Assert.Null(Get("ElennaTalkTrigger"));
		}

		// Q5: a cutscene plays its events in time (the story's dead trunk falls, the mausoleum explodes, the barrel is shown
		// and its own cutscene builds it), the HUD hidden until it ends; the world changes are saved and read back.
		[Fact]
		public void Q5_ACutscenePlaysItsStoryEventsAndTheWorldChangesStay()
		{
			NewGame();
			CloseMenu();
			// Checkpoints add up to 0.6, 1.1, 1.8 and 3.3 s into the cutscene, still playing at
			// 3.3 s and over by 4.3 s. MausoleumEnd is checked at 5.8 s.
			CutscenesManager.Instance.PlayCutscene("cutscene_totem");
			Assert.True(CutscenesManager.Instance.InCutscene());
			Assert.False(WorldGame.Instance.HUD.gameObject.activeSelf);
			Host.Run(0.6f);
			Assert.True(Get("SpecificEvents").transform.Find("DeadTrunkBridge").gameObject.activeSelf);
			Assert.False(Get("SpecificEvents").transform.Find("DeadTrunkBlocker").gameObject.activeSelf);
			Host.Run(0.5f);
			Assert.Null(Get("MausoleumStart"));
			Assert.NotNull(Get("MausoleumAnim"));
			Host.Run(0.7f);
			Assert.NotNull(Get("BarrelModel"));
			Host.Run(1.5f);
			Assert.Null(Get("BarrelToBuild"));
			Assert.True(CutscenesManager.Instance.InCutscene());
			Host.Run(1f);
			Assert.False(CutscenesManager.Instance.InCutscene());
			Assert.True(WorldGame.Instance.HUD.gameObject.activeSelf);
			Host.Run(1.5f);
			Assert.NotNull(Get("MausoleumEnd"));

			Reload();
			Assert.NotNull(Get("MausoleumEnd"));
			Assert.NotNull(Get("BossBattle"));
			Assert.Null(Get("MausoleumStart"));
			Assert.Null(Get("BarrelToBuild"));
		}

		// Q5: Nanook's chain played from a new game to its end (the footprints reached, the herbs taken, the totem tapped,
		// Elenna's dialog skipped, each step collected): the last cutscene ends Nanook's story, the congratulations show,
		// the world map opens Sepron, whose bundle is downloaded from this machine and loaded; a restart keeps it open.
		[Fact]
		public void Q5_NanooksStoryPlayedToItsEndOpensSepronWhichIsDownloadedAndStaysOpen()
		{
			NewGame();
			string cache = Path.Combine(Application.persistentDataPath, "WWWCache");
			if (Directory.Exists(cache))
			{
				// The cache is emptied so the bundle must be fetched again, which lets the
				// server's request count be checked at exactly 1.
				Directory.Delete(cache, true);	// Sepron downloaded by an earlier test
			}
			GoTo("TP_Quests");
			RunNorthUntil(() => Current.IsCompleted);
			CollectFromMenu();
			GoTo("TP_BaseCamp");	// back by the base camp: Elenna, left ahead of Tom at the footprints, comes behind him
			foreach (string tapped in new[] { "QuestHerb_1", "QuestHerb_2", "QuestTotem" })
			{
				GoTo("TP_Quests");
				Host.TapObject(Get(tapped));
				Host.RunFrames(2);
				// The first herb leaves the collect step at 1/2, so it is collected only after the
				// second herb and the totem.
				if (Current.IsCompleted)
				{
					CollectFromMenu();
				}
			}
			TalkWithElennaToTheEnd();
			Assert.False(GameData.UnlockedStageSepron);
			Assert.True(StartTests.RunUntil(() => Front() == "CongratulationsPopup"));	// the chain's last cutscenes played
			Assert.True(WorldGame.Instance.CongratulationsPopup.NanookIcon.activeSelf);
			CloseStoryEnd();
			CollectFromMenu();
			Assert.True(QM.HasCompletedAllNormalQuests());
			Assert.Equal(3, CombatTests.Achievement("CompleteQuests"));
			CloseMenu();

			Host.Tap(WorldScene.MapButtonPos);
			Assert.Equal("WorldMapPage", UIManager.Instance.ActivePageName);
			// Button 1 (Sepron) is now open, while button 2 is still disabled.
			Assert.Equal(UIButton.StateType.Idle, WorldGame.Instance.WorldMap.WorldButtons[1].State);
			Assert.Equal(UIButton.StateType.Disabled, WorldGame.Instance.WorldMap.WorldButtons[2].State);
			using (BundleServer server = new BundleServer(WorldLoader.url))
			{
				Host.Tap(WorldScene.WorldButtonPos[1]);
				Assert.True(StartTests.RunUntil(() => Game.WorldReady("Sepron"), 5000));
				// A single request: the bundle is downloaded once, not again per load.
				Assert.Equal(1, server.Requests);
			}

			// Clears the in-memory flag, so the assert below can only pass if the save sets it
			// back.
			GameData.UnlockedStageSepron = false;	// a new process
			Host.Reset();
			Game.RegisterScenes();
			Game.LoadTitle();
			// Loading the title goes straight to Sepron, the world this save was last in.
			Assert.Equal("Sepron", Application.loadedLevelName);
			Assert.True(GameData.UnlockedStageSepron);
		}

		// Q5: the totem's cutscene, reached by play (Elenna's dialog skipped to its end), gives the first artifact from the
		// Amulet of Life's fragment (SpecificEvents.CollectFirstArtifact): its notice, the fragment gone, the equipment
		// popup on the amulets; artifacts are on from then, so the artifacts chest gives one too.
		[Fact]
		public void Q5_TheTotemsCutsceneGivesTheFirstArtifactAndTurnsArtifactsOn()
		{
			LoadWithStoryDone(2, 1);
			TalkWithElennaToTheEnd();
			Assert.True(StartTests.RunUntil(() => UnityEngine.Object.FindObjectOfType<UIArtifactCollectedMenu>() != null));
			UIArtifactCollectedMenu notice = UnityEngine.Object.FindObjectOfType<UIArtifactCollectedMenu>();
			Assert.Equal(1, notice.CollectedArtifact.ArtifactLevel);
			Assert.Null(Get("Persistent_Fragment_AmuletOfLife"));
			Assert.True(bool.Parse(DataManager.GetGenericData("ArtifactsEnabled", false)));
			Assert.True(StartTests.RunUntil(() => Front() == "CongratulationsPopup"));
			Assert.True(WorldGame.Instance.EquipmentMenu.AmuletsPanel.activeSelf);
			CloseStoryEnd();

			GoTo("TP_Chests");
			Host.TapObject(Get("ArtifactsChest"));
			Host.Run(2f);
			Host.Tap(WorldScene.ChestOpenButtonPos);
			Host.Run(1f);
			// A sum of levels, so the check holds whether the chest gave a second level-1 artifact
			// or raised the first to level 2.
			Assert.Equal(2, ArtifactsManager.Instance.Artifacts.Sum(a => a.ArtifactLevel));
			// The chest's notice is closed before the test ends, otherwise a later test would
			// start with its static still set.
			Host.Tap(WorldScene.ArtifactCollectedCloseButtonPos);	// the chest's reward ends (a static the next test reads)
			Host.Run(1f);
		}

		// Q5: a cutscene's event at its end starts the next one (Aduro appears, then his chest's cutscene), which plays on;
		// its two story lines each last their own time (the second shown before the first's is up); the last one's end ends it.
		[Fact]
		public void Q5_ACutsceneStartedAtAnothersEndPlaysItsStoryLinesForTheirTime()
		{
			NewGame();
			CloseMenu();
			DialogsManager dm = DialogsManager.Instance;
			CutscenesManager.Instance.PlayCutscene("cutscene_aduro_appears");
			// At 1.7 s the first cutscene has ended and started the chest's one, which shows its
			// second line. One more second ends that too.
			Host.Run(1.7f);
			Assert.True(CutscenesManager.Instance.InCutscene());
			Assert.True(dm.DialogStoryGUI.activeSelf);
			Assert.Equal("My chest holds gifts.", dm.DialogStoryText.text);
			Host.Run(1f);
			Assert.False(CutscenesManager.Instance.InCutscene());
			Assert.False(dm.IsInDialog);
			Assert.False(dm.DialogStoryGUI.activeSelf);
			Assert.True(WorldGame.Instance.HUD.gameObject.activeSelf);
		}

		// Q6: Elenna follows Tom when he goes away; the NPCs hold their poses.
		[Fact]
		public void Q6_ElennaFollowsTomAndTheNPCsHoldTheirPoses()
		{
			NewGame();
			GoTo("TP_Quests");
			Transform tom = WorldGame.Instance.Player.transform, elenna = WorldGame.Instance.ElennaNPC.transform;
			Assert.InRange(Vector3.Distance(tom.position, elenna.position), 0f, 10f);
			RunNorthUntil(() => tom.position.z > 34f);
			Host.Run(2f);
			Assert.InRange(Vector3.Distance(tom.position, elenna.position), 0f, 10f);
			Assert.False(WorldGame.Instance.ElennaNPC.IsControlledByPlayer());

			// The NPCs are checked right after Tom's run, so their idle states held through the
			// scene's own activity.
			Assert.True(Get("brendan").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Brendan_Idle_Sit"));
			Assert.True(Get("tom_npc").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Pla_idle_cutscene"));

			UIStartPage.ChangedScene = true;	// Callum keeps fishing past his idle poses' timer
			Host.LoadScene("Sepron");
			Assert.True(StartTests.RunUntil(() => Game.WorldReady("Sepron")));
			Host.Run(7f);
			Assert.True(Get("callum").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Callum_fishing"));
		}

		// Q6: in Epos, with its first quest done, the quest for Elenna alone starts and hands her to the player: Tom hidden,
		// the HUD in her mode, the camera on her; the run button runs her.
		[Fact]
		public void Q6_AnElennaOnlyQuestHandsElennaToThePlayer()
		{
			NewGame();
			// Epos's first quest is marked done before the scene loads, so the Elenna-only quest
			// can start on arrival.
			DataManager.SetGenericData("00_InvestigateArea_Completed", true);
			UIStartPage.ChangedScene = true;
			Host.LoadScene("Epos");
			for (int i = 0; i < 900 && !Game.WorldReady("Epos"); i++)
			{
				Host.Step();
			}
			// The loop above can run out after 900 steps, so readiness is asserted.
			Assert.True(Game.WorldReady("Epos"));
			Host.Tap(WorldScene.NewEquipmentOkButtonPos);	// the prologue's new equipment notice
			CloseMenu();
			Elenna elenna = WorldGame.Instance.ElennaNPC;
			Assert.True(elenna.IsControlledByPlayer());
			Assert.False(WorldGame.Instance.Player.gameObject.activeSelf);
			// The player transform is Elenna's, which the camera follows.
			Assert.Same(elenna.transform, WorldGame.Instance.PlayerTransform);
			Assert.All(WorldGame.Instance.HUD.TomOnlyObjects, o => Assert.False(o.activeSelf));

			Vector3 start = elenna.transform.position;
			Host.PressMouse(WorldScene.RunButtonPos);
			Host.Run(1f);
			Host.ReleaseMouse(WorldScene.RunButtonPos);
			Host.RunFrames(2);
			// One second of running must move her between 2 and 20 units.
			Assert.InRange(Vector3.Distance(start, elenna.transform.position), 2f, 20f);
		}

		// Q7: the first quest's 500 gold completes the first "CollectGold" tier: the notice, the menu's row with its collect
		// (the tier's reward), the tiers saved and read back (the count carried on to the next tier).
		[Fact]
		public void Q7_AnAchievementTierCompletesShowsItsNoticeIsCollectedAndSaved()
		{
			NewGame();
			GoTo("TP_Quests");
			RunNorthUntil(() => Current.IsCompleted);
			CollectFromMenu();
			CloseMenu();
			Host.RunFrames(2);
			UIGenericHUD gh = WorldGame.Instance.GenericHUD;
			Assert.True(gh.AchievNotice.activeSelf);
			Assert.Equal("achievement_name_01_1kgd", gh.AchievNotice.transform.Find("tfName").GetComponent<UITextField>().text);
			Assert.True(WorldGame.Instance.HUD.AchievementsFeedback.activeSelf);

			Host.Tap(WorldScene.AchievementsButtonPos);
			Assert.Equal("AchievementsMenu", Front());
			// Exactly one shown row has its collect button up, and that row is the 500-gold tier.
			Transform row = WorldGame.Instance.AchievementMenu.Content.Cast<Transform>().Single(t => t.gameObject.activeSelf
				&& t.Find("btCollect").gameObject.activeSelf);
			Assert.Equal("500/500", row.Find("tfProgress").GetComponent<UITextField>().text);
			int gold = GameData.Gold;
			Host.Tap(WorldScene.AchievementsCollectButtonPos);
			Assert.Equal(gold + 120, GameData.Gold);
			Host.Tap(WorldScene.AchievementsCloseButtonPos);
			Assert.Null(Front());
			Host.RunFrames(3);

			Reload();
			Achievement gold500 = AchievementsManager.Instance.GetWorldAchievements().Single(a => a.Name == "CollectGold");
			Assert.True(gold500.Steps[0].IsCompleted);
			Assert.False(gold500.Steps[0].CanCollect);
			// The 500 gold that completed tier 0 also counts on tier 1, whose count starts at 500,
			// not 0.
			Assert.Equal(500, gold500.Steps[1].CurrentStep);
		}

		// Q7: a count passing several tiers completes each; keys the world does not define are ignored.
		[Fact]
		public void Q7_ACountCompletesEveryTierItPassesAndUnknownKeysAreIgnored()
		{
			NewGame();
			AchievementsManager am = AchievementsManager.Instance;
			Achievement gold = am.GetWorldAchievements().Single(a => a.Name == "CollectGold");
			// 4000 completes tiers 0 and 1 at once. Tier 2 stays open at 4000/…, so its goal is
			// above 4000, and it becomes the current tier.
			am.AddStep("CollectGold", 4000);
			Assert.True(gold.Steps[0].IsCompleted && gold.Steps[1].IsCompleted);
			Assert.False(gold.Steps[2].IsCompleted);
			Assert.Equal(4000, gold.Steps[2].CurrentStep);
			Assert.Same(gold.Steps[2], gold.CurrentTier);
			// The world defines no such key, so this must neither throw nor change CollectGold.
			am.AddStep("KillBlueMosquitos", 1);
			// The total reaches 24,000, past every remaining tier. CurrentTier is null once no
			// tier is left.
			am.AddStep("CollectGold", 20000);
			Assert.Null(gold.CurrentTier);
		}
	}
}
