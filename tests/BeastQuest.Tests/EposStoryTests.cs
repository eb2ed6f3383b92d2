using System;
using System.IO;
using BeastQuest.Example;
using UnityEngine;
using Xunit;

namespace BeastQuest.Tests
{
	// Epos's story events (EposSpecificEvents, Q5) in the example's Epos world (WorldScene.EposStory.cs): Raymond and his
	// bats in the first quest, the saved Raymond at the base camp, Elenna's arrows, the reunion with Tom, Raymond leaving
	// (each saved change read back after a restart), and the cutscenes of the Epos fight.
	public class EposStoryTests : IDisposable
	{
		// The game's statics start anew with the program: the gate, the bow and the player's state left here are not the next
		// test's.
		public void Dispose()
		{
			GameData.LastGateName = "";
			Elenna.CannotShoot = false;
			Elenna.BowEnabled = false;
			WorldPlayer.DontReset = false;
			QuestManager.DontShowQuestMenu = false;
		}

		// Loads Epos (the save as it is, the data set by setup first); the quest menu closed.
		static void LoadEpos(Action setup = null)
		{
			// Reset comes before the scenes are registered, so each load below starts from a fresh
			// host.
			Host.Reset();
			Game.RegisterScenes();
			if (setup != null)
			{
				Host.LoadScene("Epos");		// the save opened
				// One step, so the scene has woken and the save is loaded before setup writes to
				// it. The second load then reads setup's data as a restart would.
				Host.Step();
				setup();
			}
			// Enter straight into the world, as the world map's travel does, not through the start
			// page.
			UIStartPage.ChangedScene = true;
			Host.LoadScene("Epos");
			// The world must be ready within the limit, or the test fails here.
			Assert.True(QteTests.RunUntil(() => Game.WorldReady("Epos"), 900));
			// Half a second for the notice and the quest menu to come up before they are looked
			// for.
			Host.Run(0.5f);
			if (UIManager.Instance.IsPopupInStack("NewEquipmentPopup"))
			{
				Host.Tap(WorldScene.NewEquipmentOkButtonPos);	// the prologue's new equipment notice
			}
			if (UIRoot.Instance.IsOpen("QuestMenu"))
			{
				Host.Tap(WorldScene.QuestMenuCloseButtonPos);
			}
		}

		static void NewEpos(Action setup = null)
		{
			// A missing file is no error for File.Delete. Both files go, so the load starts a new
			// game.
			File.Delete(Path.Combine(Application.persistentDataPath, "BeastQuest.db"));
			File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
			// The statics outlive the deleted save, so a bow or gate left by an earlier test is
			// cleared as well.
			Elenna.BowEnabled = false;
			GameData.LastGateName = "";
			LoadEpos(setup);
		}

		static GameObject Get(string strName) { return GameObject.Find(strName); }

		static void SkipDialogs()
		{
			// At most five taps, half a second apart. It stops as soon as the dialog ends, so a
			// longer chain is left open.
			for (int i = 0; i < 5 && DialogsManager.Instance.IsInDialog; i++)
			{
				Host.Tap(WorldScene.SkipDialogButtonPos);
				Host.Run(0.5f);
			}
		}

		static void CollectFromMenu()
		{
			Host.Tap(WorldScene.QuestButtonPos);
			Host.Tap(WorldGame.Instance.QuestMenu.CollectButton.screenPosition);
			// Three frames for the collect to take effect before the menu is checked.
			Host.RunFrames(3);
			// The menu is closed here only if it is still open after collecting.
			if (UIRoot.Instance.IsOpen("QuestMenu"))
			{
				Host.Tap(WorldScene.QuestMenuCloseButtonPos);
			}
		}

		static void SetCompleted(params string[] quests)
		{
			foreach (string q in quests)
			{
				// The key is the quest's name plus "_Completed", e.g.
				// "02_CollectArrows_Completed".
				DataManager.SetGenericData(q + "_Completed", true);
			}
		}

		// The first quest's reach done: Tom walks into Raymond's trigger, his call for help skipped to its end completes the
		// step; its cutscene takes Elenna's bow out for the quest (no exit) and shows the bow tutorial.
		[Fact]
		public void Q5_RaymondsCallForHelpEndsInTheBatsCutsceneWhichTakesOutElennasBow()
		{
			NewEpos(() => DataManager.SetGenericData("00_InvestigateArea_StepsCompleted", 1));
			Assert.False(Get("NPCs").transform.Find("Raymond_BaseCamp").gameObject.activeSelf);
			Assert.NotNull(Get("Raymond_WithBats"));
			Host.PressKey(KeyCode.W);
			// The result is not asserted: if no dialog came, the name check below fails the test.
			QteTests.RunUntil(() => DialogsManager.Instance.IsInDialog, 90);
			Host.ReleaseKey(KeyCode.W);
			Assert.Equal("dlg_raymond_bats_01", DialogsManager.Instance.CurrentDialog.name);
			SkipDialogs();
			Assert.True(QteTests.RunUntil(() => Elenna.BowEnabled, 60));
			// 1.5 s for the cutscene to bring up the bow HUD and its tutorial.
			Host.Run(1.5f);
			Assert.Equal("BowHUD", UIManager.Instance.ActivePageName);
			Assert.False(WorldGame.Instance.BowHUD.ExitButton.gameObject.activeSelf);
			Assert.Equal("Bow_Tutorial", TutorialsManager.Instance.ActiveTutorialName);
			Assert.Equal(QuestStep.StepType.DIALOGUE, QuestManager.Instance.GetCurrentActiveStep().Type);
			Assert.True(QuestManager.Instance.GetCurrentActiveStep().IsCompleted);
		}

		// The bats downed: Raymond's thanks skipped to the end puts the bow away, plays the saved Raymond cutscene (Raymond at
		// the camp, his dialog lets it go on) which gives the world back with the camp up; the bow discovered and the base
		// camp gate are saved: after a restart Tom is there, the camp's Raymond stays and the bats' Raymond is gone. Collected,
		// the quest for Elenna alone hands her to the player, and she runs (her bow's put-away pose over).
		[Fact]
		public void Q5_SavingRaymondPutsTheBowAwayShowsTheCampAndIsReadBackAfterARestart()
		{
			NewEpos(() => DataManager.SetGenericData("00_InvestigateArea_StepsCompleted", 2));
			Assert.Equal(QuestStep.StepType.KILL, QuestManager.Instance.GetCurrentActiveStep().Type);
			// A gate other than the base camp's, so the read-back below shows that the cutscene
			// saved TP_BaseCamp.
			GameData.LastGateName = "TP_LavaPitsCamp";
			// One downed bat completes the KILL step.
			QuestManager.Instance.Notify("KilledEnemy", Character.ID.VampireBat);
			Assert.True(QteTests.RunUntil(() => DialogsManager.Instance.IsInDialog, 30));
			Assert.Equal("dlg_raymond_saved", DialogsManager.Instance.CurrentDialog.name);
			SkipDialogs();
			Assert.True(QteTests.RunUntil(() => CutscenesManager.Instance.InCutscene(), 90));
			Assert.True(Get("NPCs").transform.Find("Raymond_BaseCamp").gameObject.activeSelf);
			Assert.Null(Get("Raymond_WithBats"));
			Assert.Equal("dlg_raymond_camp", DialogsManager.Instance.CurrentDialog.name);
			// The camp appears only after Raymond's camp dialog, not when the cutscene starts.
			Assert.Null(Get("Camp"));
			SkipDialogs();
			Host.Run(2.5f);
			Assert.NotNull(Get("Camp"));
			Assert.False(CutscenesManager.Instance.InCutscene());
			Assert.False(DialogsManager.Instance.IsInDialog);
			Assert.Equal(GameplaysManager.GameplayTypes.OpenWorld, QteTests.Gameplay);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			Assert.True(WorldGame.Instance.Player.enabled);
			Assert.Equal("BowIcon_Tutorial", TutorialsManager.Instance.ActiveTutorialName);

			CollectFromMenu();
			Assert.True(QuestManager.Instance.HasCompleted(Get("00_InvestigateArea").GetComponent<Quest>()));
			// 01 hands Elenna, her bow put away, to the player: she runs.
			Elenna elenna = WorldGame.Instance.ElennaNPC;
			Assert.True(elenna.IsControlledByPlayer());
			Vector3 start = elenna.transform.position;
			Host.PressMouse(WorldScene.RunButtonPos);
			Host.Run(1f);
			Host.ReleaseMouse(WorldScene.RunButtonPos);
			// Between 2 and 20: she moved under the player's control and was not set somewhere
			// else.
			Assert.InRange(Vector3.Distance(start, elenna.transform.position), 2f, 20f);

			// No setup: a restart that reads the save as it was left.
			LoadEpos();
			Assert.True(Elenna.BowDiscovered);
			Assert.Equal("TP_BaseCamp", GameData.LastGateName);
			Assert.InRange(Vector3.Distance(Get("TP_BaseCamp").transform.position, WorldGame.Instance.Player.transform.position), 0f, 0.5f);
			Assert.True(Get("NPCs").transform.Find("Raymond_BaseCamp").gameObject.activeSelf);
			Assert.Null(Get("Raymond_WithBats"));
		}

		// Elenna alone without her arrows: the quest's start puts her bow away (the bow button hidden); tapping the
		// arrows completes the step, whose dialog gives the bow back.
		[Fact]
		public void Q5_ElennasBowIsPutAwayUntilSheHasPickedUpHerArrows()
		{
			NewEpos(() => { SetCompleted("00_InvestigateArea", "01_ElennaAlone"); Elenna.BowDiscovered = true; });
			Assert.True(Elenna.CannotShoot);
			Assert.False(WorldGame.Instance.HUD.BowButton.activeSelf);
			Host.TapObject(Get("QuestArrows"));
			Assert.True(QteTests.RunUntil(() => DialogsManager.Instance.IsInDialog, 30));
			Assert.Equal("dlg_elenna_arrows", DialogsManager.Instance.CurrentDialog.name);
			SkipDialogs();
			Assert.False(Elenna.CannotShoot);
			Assert.True(WorldGame.Instance.HUD.BowButton.activeSelf);
		}

		// Elenna alone runs into where Tom is: the reunion cutscene gives Tom back to the player (Elenna follows again), her
		// explosive arrows found; Tom's gate is saved: after a restart he stands there, the explosive arrows kept.
		[Fact]
		public void Q5_ElennaFindingTomGivesHimBackAndHisGateIsReadBackAfterARestart()
		{
			NewEpos(() => SetCompleted("00_InvestigateArea", "01_ElennaAlone", "02_CollectArrows"));
			Elenna elenna = WorldGame.Instance.ElennaNPC;
			Assert.True(elenna.IsControlledByPlayer());
			Host.PressMouse(WorldScene.RunButtonPos);
			// Not asserted here; the check after the release is.
			QteTests.RunUntil(() => CutscenesManager.Instance.InCutscene(), 90);
			Host.ReleaseMouse(WorldScene.RunButtonPos);
			Assert.True(CutscenesManager.Instance.InCutscene());
			Host.Run(1f);
			Assert.False(elenna.IsControlledByPlayer());
			Assert.True(WorldGame.Instance.Player.gameObject.activeSelf);
			Assert.True(WorldGame.Instance.Player.enabled);
			// Tom is placed at his reunion spot, within half a unit.
			Assert.InRange(Vector3.Distance(new Vector3(226f, -15f, 58f), WorldGame.Instance.Player.transform.position), 0f, 0.5f);
			Assert.True(Elenna.BowExplosiveDiscovered);
			CollectFromMenu();

			LoadEpos();
			Assert.Equal("TP_ReunitedWithTom", GameData.LastGateName);
			Assert.InRange(Vector3.Distance(WorldScene.ReunitedWithTomPos, WorldGame.Instance.Player.transform.position), 0f, 0.5f);
			Assert.False(WorldGame.Instance.ElennaNPC.IsControlledByPlayer());
			Assert.True(Elenna.BowExplosiveDiscovered);
		}

		// Reporting to Raymond after the view: the dialog's end sends him away from the camp; with 05 done he stays away
		// after a restart.
		[Fact]
		public void Q5_ReportingToRaymondSendsHimAwayForGood()
		{
			NewEpos(() => SetCompleted("00_InvestigateArea", "01_ElennaAlone", "02_CollectArrows", "03_ReunitedWithTom"));
			// Transform.Find also finds inactive children, so Null further on means Raymond is
			// gone, not only hidden.
			Assert.NotNull(Get("NPCs").transform.Find("Raymond_BaseCamp"));
			Host.PressKey(KeyCode.W);
			QteTests.RunUntil(() => DialogsManager.Instance.IsInDialog, 90);
			Host.ReleaseKey(KeyCode.W);
			Assert.Equal("dlg_raymond_report", DialogsManager.Instance.CurrentDialog.name);
			SkipDialogs();
			Assert.Null(Get("NPCs").transform.Find("Raymond_BaseCamp"));
			CollectFromMenu();
			Assert.True(QuestManager.Instance.HasCompleted(Get("05_ReportToRaymondAfterView").GetComponent<Quest>()));

			LoadEpos();
			Assert.Null(Get("NPCs").transform.Find("Raymond_BaseCamp"));
		}

		static void Play(string strCutscene, float fSeconds)
		{
			// The checks after each Play depend on how far into the cutscene the fixed run gets.
			CutscenesManager.Instance.PlayCutscene(strCutscene);
			Host.Run(fSeconds);
		}

		// The Epos fight's cutscenes: Epos grabs Tom (held on its anchors, let go, the camera left on the stage); the
		// Mausoleum boss rises (its spawner shown, the king's intro, the cave knights and the light in and back); the end of
		// Epos (the bracelet broken, the Specter's icon off, Tom taken to the lava pits camp); the first fight's end hands
		// Elenna to the player on the battlefield (the fire portal gone), her dialog up, the HUD back after it.
		[Fact]
		public void Q5_TheEposFightCutscenesMoveTomElennaAndTheWorld()
		{
			NewEpos();
			Transform tom = WorldGame.Instance.Player.transform;
			// At 0.4 s Tom hangs on the top anchor; 1 s later he has been let go.
			Play("cutscene_epos_fall", 0.4f);
			Assert.Same(Get("EposGrabAnchorTop").transform, tom.parent);
			Host.Run(1f);
			Assert.Null(tom.parent);
			Assert.Same(Get("Stage").transform, WorldGame.Instance.Cam.transform.parent);

			Transform light = Get("_DirectionalLight_Env").transform;
			// Kept to show that the light turns during the cutscene and is back after it.
			Quaternion lightRot = light.localRotation;
			Play("cutscene_mausoleum_boss", 0.2f);
			Assert.NotNull(Get("MonsterSpawner(knight_BOSS)"));
			Assert.True(Get("eternalKnight").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Eternal_boss_intro"));
			Assert.True(Get("CaveKnights").transform.Find("CaveKnight_1").gameObject.activeSelf);
			// At 0.2 s the knight faces along +z; after the intro it has turned 90° about y.
			Assert.InRange(Quaternion.Angle(Quaternion.identity, Get("eternalKnight").transform.rotation), 0f, 0.1f);
			Assert.NotEqual(lightRot, light.localRotation);
			Host.Run(1f);
			Assert.False(Get("CaveKnights").transform.Find("CaveKnight_1").gameObject.activeSelf);
			Assert.Equal(lightRot, light.localRotation);
			Assert.InRange(Quaternion.Angle(Quaternion.Euler(0f, 90f, 0f), Get("eternalKnight").transform.rotation), 0f, 0.1f);

			Play("cutscene_epos_final", 2f);
			Assert.Null(Get("bracelet_whole"));
			Assert.NotNull(Get("bracelet_broken_2"));
			Assert.Null(Get("Specter_QuestIcon"));
			Assert.InRange(Vector3.Distance(WorldScene.LavaPitsCampPos, tom.position), 0f, 0.5f);

			Play("cutscene_epos_first_fight_end", 2.5f);
			Elenna elenna = WorldGame.Instance.ElennaNPC;
			Assert.True(elenna.IsControlledByPlayer());
			Assert.InRange(Vector3.Distance(new Vector3(182.1f, -8.53f, 95.9f), elenna.transform.position), 0f, 0.5f);
			Assert.NotNull(Get("FirePortalDisappearFX(Clone)"));
			Assert.Equal("07_ElennaAfterEposBattle0", DialogsManager.Instance.CurrentDialog.name);
			Assert.False(WorldGame.Instance.GenericHUD.QuestStepObj.activeSelf);
			SkipDialogs();
			Assert.True(WorldGame.Instance.HUD.gameObject.activeSelf);
		}
	}
}
