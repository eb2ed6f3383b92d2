using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using BeastQuest.Example;
using UnityEngine;
using Xunit;

// The engine stand-in is static: test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BeastQuest.Tests
{
	// Settings of the test run, before any game code reads them: unless given, a data folder and a bundle server port of its
	// own (test runs on this machine at the same time must not share the save or the port).
	static class TestSettings
	{
		/// <summary>
		/// Runs before any other code of the assembly, so the game reads these settings from its
		/// first access.
		/// </summary>
		[ModuleInitializer]
		internal static void Init()
		{
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("BEASTQUEST_DATA")))
			{
				// The process id keeps the folders of simultaneous runs apart.
				Environment.SetEnvironmentVariable("BEASTQUEST_DATA", Path.Combine(Path.GetTempPath(), "BeastQuestTests-" + Environment.ProcessId));
			}
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("BEASTQUEST_BUNDLE_URL")))
			{
				// Port 0 lets the system choose a free loopback port; it is read, then the
				// listener stops so the bundle server can bind it.
				TcpListener l = new TcpListener(IPAddress.Loopback, 0);
				l.Start();
				int port = ((IPEndPoint)l.LocalEndpoint).Port;
				l.Stop();
				Environment.SetEnvironmentVariable("BEASTQUEST_BUNDLE_URL", "http://127.0.0.1:" + port + "/");
			}
		}
	}

	public class StartTests
	{
		// A new game: no working database, no PlayerPrefs, no downloaded bundles; the example's scenes registered.
		static void NewGame()
		{
			Host.Reset();	// first: what the last test left to save at its end is saved before the files go
			File.Delete(Path.Combine(Application.persistentDataPath, "BeastQuest.db"));
			File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
			string cache = Path.Combine(Application.persistentDataPath, "WWWCache");
			if (Directory.Exists(cache))
			{
				Directory.Delete(cache, true);
			}
			Restart();
		}

		// The program starts again: the files in persistentDataPath stay.
		static void Restart()
		{
			Host.Reset();
			UIStartPage.ChangedScene = false;	// a static: a travel a test left unfinished does not outlive the program
			UILevelUpPopup.CanShowPausePopup = true;	// nor a level-up popup a test left open (it holds the pause popup back)
			Game.RegisterScenes();
		}

		static void PlayNanook()
		{
			NewGame();
			Game.LoadTitle();
			// Title to world within 900 frames.
			Assert.True(Game.PlayFromTitle("Nanook", 900));
		}

		// Nanook played from a new game, then 3 s in the world (the pause popup waits for them) and the quest menu that
		// shows the new quests closed.
		static void PlayNanookAndSettle()
		{
			PlayNanook();
			// Just over the 3 s, so the pause popup's wait has surely passed at a frame's end.
			Host.Run(3.1f);
			if (WorldGame.Instance.QuestMenu.gameObject.activeSelf)
			{
				Host.Tap(WorldScene.QuestMenuCloseButtonPos);
			}
			// Nothing may be left over the world: tests push their popups onto an empty stack.
			Assert.Null(UIManager.Instance.FrontPopup);
		}

		// Frames (with a little real time for a download) until done, at most maxFrames.
		internal static bool RunUntil(Func<bool> done, int maxFrames = 900)
		{
			// Checked before each step, so a condition already true costs no frame; a last check
			// follows the final step.
			for (int i = 0; i < maxFrames; i++)
			{
				if (done())
				{
					return true;
				}
				// A millisecond of real time per frame lets a download move on between frames.
				System.Threading.Thread.Sleep(1);
				Host.Step();
			}
			return done();
		}

		// From the title (Sepron unlocked by an earlier play of Nanook): Play, then Sepron on the world map.
		static void ChooseSepronFromTitle()
		{
			Game.LoadTitle();
			// Set directly, as an earlier play of Nanook would have left it.
			GameData.UnlockedStageSepron = true;
			Host.Tap(WorldScene.PlayButtonPos);
			// The world map's button is tapped only once the fade is over and its page is active.
			Assert.True(RunUntil(() => !UIStartPage.IsFading && UIManager.Instance.ActivePageName == "WorldMapPage"));
			Host.Tap(WorldScene.WorldButtonPos[1]);
		}

		// S1: title → Play → world map → Nanook → loading scene → the world, loaded, the player at the gate, the HUD up.
		[Fact]
		public void PlayFromTheTitleLoadsNanookAtItsGateWithTheHUDAndOneGemGift()
		{
			NewGame();
			Game.LoadTitle();
			Assert.Equal("StartPage", UIManager.Instance.ActivePageName);

			Assert.True(Game.PlayFromTitle("Nanook", 900));

			Assert.Equal("Nanook", Application.loadedLevelName);
			Assert.True(GameData.Loaded);
			Assert.True(GameData.NanookStarted);
			Assert.Equal("TP_BaseCamp", GameData.LastGateName);
			Vector3 gate = GameObject.Find("TP_BaseCamp").transform.position;
			Vector3 player = WorldGame.Instance.Player.transform.position;
			// Only x and z, to 2 decimal places; the height is not compared.
			Assert.Equal(gate.x, player.x, 2);
			Assert.Equal(gate.z, player.z, 2);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			Assert.True(WorldGame.Instance.HUD.gameObject.activeInHierarchy);
			Assert.False(WorldGame.Instance.StartPage.gameObject.activeSelf);
			// Given at the title's load, not again in the world.
			Assert.Equal((int)BeastQuestDataLoader.Instance.GetConfigValue("Mobile_Gems_Gift"), GameData.Gems);
			// The last stage played is kept in PlayerPrefs.
			Assert.Equal("Nanook", PlayerPrefs.GetString("LastStagePlayed"));
		}

		// S2: Sepron comes as a bundle from the server on this machine: the download's progress shows, its version is kept,
		// the world loads.
		[Fact]
		public void SepronIsDownloadedAsABundleWithProgressThenLoads()
		{
			NewGame();
			using (BundleServer server = new BundleServer(WorldLoader.url))
			{
				// The server's pause halfway through lets a frame see a progress between 0 and 100
				// %.
				server.HalfwayDelay = 300;
				ChooseSepronFromTitle();
				HashSet<string> shown = new HashSet<string>();
				Assert.True(RunUntil(() =>
				{
					LoadingScreen screen = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
					if (screen != null)
					{
						// Every text shown is kept; one strictly between 0% and 100% proves the
						// progress moved.
						shown.Add(screen.ProgressText.text);
					}
					return Game.WorldReady("Sepron");
				}, 5000));	// the first download of the process may take seconds
				Assert.Contains(shown, t => t.EndsWith("%") && int.Parse(t.TrimEnd('%')) > 0 && int.Parse(t.TrimEnd('%')) < 100);
				// One request: the bundle is fetched once.
				Assert.Equal(1, server.Requests);
			}
			// The kept version is the loader's version for the bundle; -1 means none kept.
			Assert.Equal(BeastQuestDataLoader.GetBundleVersion("sepron"), PlayerPrefs.GetInt("DownloadedVerSepron", -1));
			Assert.Equal(WorldGame.WorldType.SEPRON, WorldGame.Instance.CurrentWorld);
			Assert.True(GameData.SepronStarted);
		}

		// S2, server unreachable: the error object shows its texts; a tap loads the loading scene again (back to Nanook's
		// title); with the server up, Sepron then loads.
		[Fact]
		public void ABundleDownloadErrorShowsTheErrorAndATapRetries()
		{
			NewGame();
			ChooseSepronFromTitle();
			// No server runs here, so the download fails.
			Assert.True(RunUntil(() => GameObject.Find("ErrorObject") != null));
			LoadingScreenErrorObject error = GameObject.Find("ErrorObject").GetComponent<LoadingScreenErrorObject>();
			// One frame more so the error object's texts are set before they are read.
			Host.Step();
			Assert.Equal("connection_lost", error.ErrorText.text);
			Assert.Equal("tap_to_continue", error.TapToContinueText.text);
			Assert.Null(GameObject.Find("ShowStuff"));
			Assert.Equal(LoadingScene.Name, Application.loadedLevelName);
			// A failed download keeps no version.
			Assert.Equal(-1, PlayerPrefs.GetInt("DownloadedVerSepron", -1));

			Host.Tap(new Vector2(640f, 360f));
			Assert.True(RunUntil(() => Application.loadedLevelName == "Nanook" && UIManager.Instance.ActivePageName == "StartPage"));
			Assert.True(GameData.UnlockedStageSepron);
			// The server comes up only now, for the retry.
			using (BundleServer server = new BundleServer(WorldLoader.url))
			{
				Assert.True(Game.PlayFromTitle("Sepron", 900));
				Assert.Equal(1, server.Requests);
			}
		}

		// S3: what the player got is saved as it changes and when the application pauses; the program restarted, the same
		// world has the same level, XP, HP, wallet, potions and flags, and the player is back at the saved gate.
		[Fact]
		public void SavedProgressComesBackAfterARestart()
		{
			PlayNanook();
			GameData.AddExp(30);
			GameData.AddGold(120);
			GameData.AddGems(3);
			GameData.AddPotions(2);
			GameData.ActivateCollector();
			// A fight left the player at 57 HP: the world logic, back on, takes them.
			WorldGame.Instance.Player.enabled = false;
			WorldGame.Instance.PlayerChar.SetHp(57, WorldGame.Instance.PlayerChar.HpMax);
			WorldGame.Instance.Player.enabled = true;
			GameData.LastGateName = "TP_Lodge";
			// The application's pause is what saves; one step lets it run.
			Host.Pause(true);
			Host.Step();

			// Restart keeps the files, so everything that comes back comes from the save.
			Restart();
			Game.LoadTitle();
			Assert.True(Game.PlayFromTitle("Nanook", 900));
			Assert.Equal(1, GameData.PlayerLevel);
			Assert.Equal(30, GameData.PlayerExp);
			Assert.Equal(57, GameData.CurrentHP);
			Assert.Equal(120, GameData.Gold);
			// 5 is a new game's gem gift here (as after the wipe below), plus the 3 added.
			Assert.Equal(5 + 3, GameData.Gems);
			Assert.Equal(2, GameData.Potions);
			Assert.True(GameData.HasCollector);
			Assert.True(GameData.NanookStarted);
			// Only z is compared with the saved gate's.
			Assert.Equal(GameObject.Find("TP_Lodge").transform.position.z, WorldGame.Instance.Player.transform.position.z, 2);
		}

		// Every field of PlayerData and GlobalData, Epos's unlock and the wallet (kept enciphered in the generic data) go
		// to the database and come back.
		[Fact]
		public void EveryPlayerAndGlobalFieldAndTheWalletRoundTrip()
		{
			PlayNanook();
			GameData.PlayerLevel = 4; GameData.PlayerExp = 12; GameData.PlayerExpNext = 400;
			GameData.ArmorLevel = 2; GameData.SwordLevel = 3; GameData.ShieldLevel = 5;
			GameData.CurrentHP = 61; GameData.CurrentShieldEnergy = 44; GameData.TempCollectedTreasures = 7;
			WorldGame.Instance.PlayerChar.SetHp(61, 200);	// the player's character holds them too (the world logic saves them when it goes off)
			WorldGame.Instance.PlayerChar.OnSetShieldEnergy(44, 200);
			GameData.LastGateName = "TP_Lodge";
			GameData.UnlockedStageNanook = false; GameData.UnlockedStageSepron = true; GameData.UnlockedStageEpos = true;
			GameData.SepronStarted = true; GameData.EposStarted = true;
			GameData.Potions = 9; GameData.AduroAttempts = 6; GameData.AduroNoWins = 2;
			GameData.HasCoinsDoubler = true; GameData.HasCoinsProtection = true; GameData.HasCartographer = true; GameData.HasCollector = true;
			GameData.AddGold(1234);
			// The 5 gems of the gift minus 2: 3 expected after the reload.
			GameData.RemoveGems(2);
			DataManager.SavePlayerData();
			// A frame for the save to go out.
			Host.Step();

			Restart();
			// Loaded straight, not through the title, so no gift is given again and every value
			// comes from the database.
			Host.LoadScene("Nanook");
			Host.Step();
			Assert.Equal(new object[] { 4, 12, 400, 2, 3, 5, 61, 44, 7, "TP_Lodge" }, new object[] { GameData.PlayerLevel, GameData.PlayerExp,
				GameData.PlayerExpNext, GameData.ArmorLevel, GameData.SwordLevel, GameData.ShieldLevel, GameData.CurrentHP,
				GameData.CurrentShieldEnergy, GameData.TempCollectedTreasures, GameData.LastGateName });
			Assert.Equal(new object[] { false, true, true, true, true, true, 9, 6, 2, true, true, true, true }, new object[] {
				GameData.UnlockedStageNanook, GameData.UnlockedStageSepron, GameData.UnlockedStageEpos, GameData.NanookStarted,
				GameData.SepronStarted, GameData.EposStarted, GameData.Potions, GameData.AduroAttempts, GameData.AduroNoWins,
				GameData.HasCoinsDoubler, GameData.HasCoinsProtection, GameData.HasCartographer, GameData.HasCollector });
			Assert.Equal(1234, GameData.Gold);
			Assert.Equal(3, GameData.Gems);
			Assert.Equal("1234", EncryptedGenericData.GetEncryptedGenericData("sfgjudf7623g279y2484", "-"));
			Assert.Equal("3", EncryptedGenericData.GetEncryptedGenericData("ofibnc69454n5cmntm28", "-"));
			// No row under the plain name.
			Assert.False(WorldGame.Instance.BeastQuestDB.HasGenericData("sfgjudf7623g279y2484"));
		}

		// S4: the title's clear button wipes the save; the next play is a new game (one gem gift, no gold, no XP).
		[Fact]
		public void ClearDataOnTheTitleStartsANewGame()
		{
			PlayNanook();
			GameData.AddExp(40);
			GameData.AddGold(300);
			// A frame so the gains are saved before the restart.
			Host.Step();
			Restart();
			Game.LoadTitle();
			// The save came back, so the wipe has something to clear.
			Assert.Equal(300, GameData.Gold);

			Host.Tap(WorldScene.ClearDataButtonPos);
			// The clear button wipes at once, before any play.
			Assert.Equal(0, GameData.Gold);
			Assert.False(PlayerPrefs.HasKey("LastStagePlayed"));
			Assert.True(Game.PlayFromTitle("Nanook", 900));
			Assert.Equal(0, GameData.Gold);
			Assert.Equal(0, GameData.PlayerExp);
			Assert.Equal((int)BeastQuestDataLoader.Instance.GetConfigValue("Mobile_Gems_Gift"), GameData.Gems);
		}

		// S4 from the warning popup (over the pause popup): both close, every row goes back to the shipped one, the generic
		// data and PlayerPrefs are gone, the wiped save is copied to the cloud.
		[Fact]
		public void TheWarningPopupWipesEveryRowAndThePrefs()
		{
			PlayNanookAndSettle();
			GameData.AddGold(300);
			GameData.AddPotions(4);
			GameData.SwordLevel = 3;
			GameData.LastGateName = "TP_Lodge";
			DataManager.SavePlayerData();
			// The pause brings the pause popup, so the warning is pushed over it.
			Host.Pause(true);
			Host.Step();
			UIManager ui = UIManager.Instance;
			Assert.True(ui.IsPopupInStack("PausePopup"));
			ui.PushPopup("WarningPopup");
			Assert.Equal("delete_data_confirm", ui.FrontPopup.GetComponent<UIWarningPopup>().tfText.text);

			Host.Tap(WorldScene.WarningYesPos);
			Assert.Null(ui.FrontPopup);
			Assert.False(PlayerPrefs.HasKey("LastStagePlayed"));
			Assert.Equal(new object[] { 0, 0, 0, 1, "TP_BaseCamp", false }, new object[] { GameData.Gold, GameData.Gems, GameData.Potions,
				GameData.SwordLevel, GameData.LastGateName, GameData.NanookStarted });
			Assert.False(WorldGame.Instance.BeastQuestDB.HasGenericData(new BlowFishCS.BlowFish("0000000000000000").Encrypt_ECB("MobileGemGiven")));
			// The wiped database is copied under CloudSave.
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "CloudSave", "BeastQuest.db")));

			Restart();
			Host.LoadScene("Nanook");
			Assert.Equal(new object[] { 0, 1, "TP_BaseCamp", false }, new object[] { GameData.Potions, GameData.SwordLevel,
				GameData.LastGateName, GameData.NanookStarted });
			// After the restart a new game's gift is given again: 5 gems.
			Assert.Equal(5, GameData.Gems);
		}

		// S4 from the web build's final reward page: Play again wipes the save.
		[Fact]
		public void PlayAgainOnTheFinalRewardPageWipesTheSave()
		{
			PlayNanookAndSettle();
			GameData.AddGold(80);
			UIManager.Instance.GoToPage("FinalRewardWeb");
			Host.Step();
			Assert.Equal("web_end_game_journey", UIManager.Instance.ActivePage.GetComponent<UIFinalRewardWeb>().tfJurney.text);
			Host.Tap(WorldScene.PlayAgainPos);
			Assert.Equal(0, GameData.Gold);
			// No gems: the wipe takes the gift too, and no title load gives it back here.
			Assert.Equal(0, GameData.Gems);
			Assert.False(PlayerPrefs.HasKey("LastStagePlayed"));
		}

		// S5: the application goes to the background: the game is saved and the pause popup shows; over it the quit
		// confirmation's Yes closes both and quits.
		[Fact]
		public void PauseSavesAndShowsThePausePopupThenConfirmQuitQuits()
		{
			PlayNanookAndSettle();
			GameData.SwordLevel = 2;
			Host.Pause(true);
			Host.Step();
			UIManager ui = UIManager.Instance;
			Assert.Equal("PausePopup", ui.FrontPopup.name);
			Assert.True(ui.FrontPopup.gameObject.activeSelf);
			SimpleSQL.SimpleSQLManager db = GameObject.Find("DataLoader").GetComponent<SimpleSQL.SimpleSQLManager>();
			// Read from the database itself, not GameData, to show the pause saved.
			Assert.Equal(2, db.Query<PlayerData>("SELECT * FROM PlayerData WHERE World = ?", "Nanook")[0].SwordLevel);

			ui.PushPopup("ConfirmQuitWebPopup");
			UIConfirmQuitWebPopup quit = ui.FrontPopup.GetComponent<UIConfirmQuitWebPopup>();
			Assert.Equal(new[] { "web_are_you_sure", "yes", "no" }, new[] { quit.tfText.text, quit.tfYes.text, quit.tfNo.text });
			Host.Tap(WorldScene.QuitYesPos);
			Assert.True(Host.Quitted);
			Assert.Null(ui.FrontPopup);
		}

		// S6: the title's "more" panel opens; its publisher and privacy buttons open their pages.
		[Fact]
		public void TheMorePanelOpensThePublisherAndPrivacyPages()
		{
			NewGame();
			Game.LoadTitle();
			UIStartPage start = UIManager.Instance.ActivePage.GetComponent<UIStartPage>();
			Assert.False(start.MoarPanel.activeSelf);
			Host.Tap(WorldScene.MoarButtonPos);
			Assert.True(start.MoarPanel.activeSelf);
			// The open animation plays, not only the panel shown.
			Assert.True(start.MoarPanel.GetComponent<Animation>()["MoarPanelOpen@"].enabled);
			Host.Tap(WorldScene.MoarNorronorPos);
			Host.Tap(WorldScene.MoarCreditsPos);
			// Both taps opened their pages, in tap order.
			Assert.Equal(new[] { "market://search?q=pub:Example%20Studio", "http://policy.example/privacy-policy/" }, Host.OpenedUrls);
			Host.Tap(WorldScene.MoarButtonPos);
			Assert.True(start.MoarPanel.GetComponent<Animation>()["MoarPanelClose@"].enabled);
		}

		// S6: each info popup opens over the world, shows its texts and closes through its button.
		[Fact]
		public void EachInfoPopupShowsItsTextsAndClosesByItsButton()
		{
			PlayNanookAndSettle();
			UIManager ui = UIManager.Instance;
			(string popup, Vector2 close, Func<GameObject, string> text, string expected)[] popups =
			{
				("HelpWebPopup", WorldScene.HelpClosePos, p => p.GetComponent<UIHelpWebPopup>().tfHoldToCharge.text, "web_help_charged_attack"),
				("CreditsPopup", WorldScene.CreditsClosePos, p => p.GetComponent<UICreditsPopup>().tfSpecial.text, "credits_specialthanks"),
				("CombatTutorialWebPopup", WorldScene.CombatTutorialClosePos, p => p.GetComponent<UICombatTutorialWebPopup>().tfBlock.text, "web_help_block"),
				("CongratulationsPopup", WorldScene.CongratulationsClosePos, p => p.GetComponent<UICongratulationsPopup>().textTextField.text, "main_quest_completed_text"),
				("GameCompletedPopup", WorldScene.GameCompletedOkPos, p => p.name, "GameCompletedPopup"),
				("InAppFeedbackPopup", WorldScene.FeedbackOkPos, p => p.GetComponent<UIInAppFeedbackPopup>().ConfirmText.text, "ok"),
			};
			foreach (var c in popups)
			{
				ui.PushPopup(c.popup);
				// A frame for the popup's texts to be filled.
				Host.Step();
				Assert.Equal(c.popup, ui.FrontPopup.name);
				Assert.Equal(c.expected, c.text(ui.FrontPopup.gameObject));
				Host.Tap(c.close);
				// Closed means deactivated under the UI root, not only taken off the stack.
				Assert.False(GameObject.Find("UI").transform.Find(c.popup).gameObject.activeSelf);
				Assert.Null(ui.FrontPopup);
			}
			// The congratulations popup pushed in Nanook's world shows Nanook's icon.
			Assert.True(WorldGame.Instance.CongratulationsPopup.NanookIcon.activeSelf);
			// Showing the combat tutorial popup is remembered in the generic data as the text
			// "True".
			Assert.Equal("True", DataManager.GetGenericData("Combat_TutorialWebPopupWatched", false));
		}

		// The popup stack: only the front popup takes taps; closing it gives the one below back; the quit confirmation's No
		// leaves the pause popup; a page shown meanwhile does not touch the stack.
		[Fact]
		public void OnlyTheFrontPopupTakesTapsAndClosingItUncoversTheOneBelow()
		{
			PlayNanookAndSettle();
			UIManager ui = UIManager.Instance;
			ui.PushPopup("PausePopup");
			ui.PushPopup("HelpWebPopup");
			ui.PushPopup("CreditsPopup");
			// A tap on a popup under the front one does nothing.
			Host.Tap(WorldScene.HelpClosePos);
			Assert.Equal("CreditsPopup", ui.FrontPopup.name);
			Assert.True(ui.IsPopupInStack("HelpWebPopup"));
			Host.Tap(WorldScene.CreditsClosePos);
			Assert.Equal("HelpWebPopup", ui.FrontPopup.name);
			Host.Tap(WorldScene.HelpClosePos);
			Assert.Equal("PausePopup", ui.FrontPopup.name);

			ui.PushPopup("ConfirmQuitWebPopup");
			// No closes only the quit confirmation; the pause popup stays.
			Host.Tap(WorldScene.QuitNoPos);
			Assert.Equal("PausePopup", ui.FrontPopup.name);
			Assert.False(Host.Quitted);
			// Removed by name, not by a tap.
			ui.RemovePopupFromStack("PausePopup");
			Assert.Null(ui.FrontPopup);
			// The page under the popups stays as it was.
			Assert.Equal("WorldHUD", ui.ActivePageName);
		}
	}
}
