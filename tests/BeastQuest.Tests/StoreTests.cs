using System;
using System.Globalization;
using System.IO;
using BeastQuest.Example;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace BeastQuest.Tests
{
	// T1-T6: the store, real-money purchases, spending gems, free gems for a video, platform sign-in and achievements,
	// the counters, news and cross promotion.
	public class StoreTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test and disposes it afterwards. Paid is static, so
		/// a test that set it would otherwise leave the next test's unpaid checks answered as paid.
		/// </summary>
		public void Dispose()
		{
			StandInBilling.Paid = false;
		}

		static void NewGame()
		{
			// Both files go before the game starts again, so nothing from an earlier test is read
			// back. File.Delete does nothing when a file is missing, so the first run works too.
			File.Delete(Path.Combine(Application.persistentDataPath, "BeastQuest.db"));
			File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
			Host.Reset();
			Game.RegisterScenes();
		}

		// A new game played from the title into Nanook, the HUD up, the quest menu that shows the first quest closed.
		static void ToNanook()
		{
			NewGame();
			Game.LoadTitle();
			PlayNanook();
		}

		static void PlayNanook()
		{
			Assert.True(Game.PlayFromTitle("Nanook", 900));
			// Waits at most 90 frames for the quest menu to open by itself. The loop stops at the
			// first popup in front.
			for (int i = 0; i < 90 && UIManager.Instance.FrontPopup == null; i++)
			{
				Host.Step();
			}
			// The menu may not have opened, so only a front quest menu is closed.
			if (UIManager.Instance.FrontPopup != null && UIManager.Instance.FrontPopup.name == "QuestMenu")
			{
				// The screen point of the quest menu's close button.
				Host.Tap(new Vector2(1100f, 620f));
				Host.Run(0.5f);
			}
			// Either way no popup may remain, or the HUD taps that follow would land on it.
			Assert.Null(UIManager.Instance.FrontPopup);
		}

		// The game started again over the same save and PlayerPrefs: its title (Nanook's start page).
		static void Restart()
		{
			// Unlike NewGame nothing is deleted, so the save and PlayerPrefs of the session before
			// are what this start reads.
			Host.Reset();
			Game.RegisterScenes();
			Game.LoadTitle();
		}

		// The HUD's store button, then a section's tab (0 gems, 1 coins, 2 helpers, 3 packs).
		static void OpenStore(int tab)
		{
			Host.Tap(WorldScene.StoreButtonPos);
			Host.Run(0.5f);
			// The tab positions only hit the store while it is in front.
			Assert.Equal("StorePopup", UIManager.Instance.FrontPopup.name);
			Host.Tap(WorldScene.StoreTabPos[tab]);
			Host.Step();
		}

		static UIStoreButton Product(string section, int i)
		{
			// The index is 0-based, but the buttons are named from 1: Product("GemsSection", 3)
			// finds SectionButton4.
			return UIRoot.Instance.transform.Find("StorePopup/" + section + "/SectionButton" + (i + 1)).GetComponent<UIStoreButton>();
		}

		static void Buy(int i)
		{
			// Taps the product's spot on whichever tab is shown. The caller checks what changed.
			Host.Tap(WorldScene.StoreProductPos(i));
			Host.Step();
		}

		// T1: the HUD's store button opens the store; each tab shows its section with the catalogue's prices.
		[Fact]
		public void TheStoreShowsEachSectionWithTheCataloguesPrices()
		{
			ToNanook();
			OpenStore(0);
			Assert.True(Product("GemsSection", 0).gameObject.activeInHierarchy);
			Assert.Equal("$0.99", Product("GemsSection", 0).tfPrice.text);
			Assert.Equal("20", Product("GemsSection", 0).tfQuantity.text);
			Assert.Equal("$49.99", Product("GemsSection", 5).tfPrice.text);
			Assert.True(Product("GemsSection", 3).bestValueBadge.activeSelf);
			// Gems product 4 is the video offer. Its quantity is the gems reward, shown with a
			// plus sign.
			Assert.Equal("+1", Product("GemsSection", 4).tfQuantity.text);

			Host.Tap(WorldScene.StoreTabPos[1]);
			// Only the chosen tab's section is active, so the gems buttons leave the hierarchy.
			Assert.False(Product("GemsSection", 0).gameObject.activeInHierarchy);
			// Coin packs are priced in gems, shown as a multiplier.
			Assert.Equal("x8", Product("CoinsSection", 3).tfPrice.text);
			Assert.Equal("1250", Product("CoinsSection", 3).tfQuantity.text);

			Host.Tap(WorldScene.StoreTabPos[2]);
			Host.Step();
			Assert.Equal("$2.99", Product("BoostsSection", 2).tfPrice.text);
			Assert.True(Product("BoostsSection", 2).btBuy.gameObject.activeInHierarchy);

			Host.Tap(WorldScene.StoreTabPos[3]);
			Assert.Equal("$2.49", Product("PacksSection", 1).tfPrice.text);
			Assert.Equal("+45", Product("PacksSection", 1).transform.Find("Icons/tfGems").GetComponent<UIBitmapTextField>().text);

			Host.Tap(WorldScene.StoreCloseButtonPos);
			Host.Run(0.5f);
			Assert.Null(UIManager.Instance.FrontPopup);
			Assert.True(WorldGame.Instance.Cam.InputEnabled);
		}

		// T2: the billing answers unpaid, so nothing is granted; paid (set by the test), gems and a pack are granted and saved.
		[Fact]
		public void ARealMoneyPurchaseGrantsNothingUnpaidAndItsProductWhenPaid()
		{
			ToNanook();
			int gems = GameData.Gems, gold = GameData.Gold, potions = GameData.Potions;
			OpenStore(0);
			// Paid starts false, so this first purchase grants nothing.
			Buy(1);
			Assert.Equal(gems, GameData.Gems);

			StandInBilling.Paid = true;
			Buy(1);
			// Gems product 1 gives 100 gems.
			Assert.Equal(gems + 100, GameData.Gems);
			Host.Tap(WorldScene.StoreTabPos[3]);
			Buy(0);
			// Pack 0 adds 15 gems, 750 gold and 3 potions, so 100 + 15 = 115.
			Assert.Equal(gems + 115, GameData.Gems);
			Assert.Equal(gold + 750, GameData.Gold);
			Assert.Equal(potions + 3, GameData.Potions);

			// No explicit save is made, so the restart proves the purchase was saved as it was
			// granted.
			Restart();
			Assert.Equal(gems + 115, GameData.Gems);
			Assert.Equal(gold + 750, GameData.Gold);
		}

		// T3: gems buy gold at the catalogue's rate; short of gems the store turns to its gems section and nothing changes.
		[Fact]
		public void GemsBuyGoldAndAShortBalanceTurnsTheStoreToGems()
		{
			ToNanook();
			// Leaves exactly 3 gems: with 50 gems, 47 are removed.
			GameData.RemoveGems(GameData.Gems - 3, false);
			int gold = GameData.Gold;
			OpenStore(1);
			// Coins product 1 costs 2 gems for 250 gold, so 3 gems become 1.
			Buy(1);
			Assert.Equal(gold + 250, GameData.Gold);
			Assert.Equal(1, GameData.Gems);

			// With 1 gem the price of 2 cannot be paid. Gold and gems stay put, and the store
			// turns to its gems tab.
			Buy(1);
			Assert.Equal(gold + 250, GameData.Gold);
			Assert.Equal(1, GameData.Gems);
			Assert.True(Product("GemsSection", 0).gameObject.activeInHierarchy);
			Assert.False(Product("CoinsSection", 0).gameObject.activeInHierarchy);
		}

		// T3: a helper is priced in money (the catalogue, as UIStoreSection's own fallback): unpaid nothing; paid it is owned,
		// saved, and the store shows it owned (no buy button) while the others stay for sale.
		[Fact]
		public void AHelperBoughtIsOwnedSavedAndShownOwned()
		{
			ToNanook();
			OpenStore(2);
			Buy(0);
			Assert.False(GameData.HasCoinsDoubler);
			Assert.True(Product("BoostsSection", 0).btBuy.gameObject.activeInHierarchy);

			StandInBilling.Paid = true;
			Buy(0);
			// Product 0 is the coins doubler and product 2 the cartographer.
			Buy(2);
			Assert.True(GameData.HasCoinsDoubler);
			Assert.True(GameData.HasCartographer);
			Assert.False(GameData.HasCoinsProtection);
			// An owned helper shows its check instead of its buy button.
			Assert.False(Product("BoostsSection", 0).btBuy.gameObject.activeSelf);
			Assert.True(Product("BoostsSection", 0).activeCheck.activeSelf);

			Restart();
			Assert.True(GameData.HasCoinsDoubler);
			Assert.True(GameData.HasCartographer);
			Assert.False(GameData.HasCollector);
			// A restart ends on the title, so the world must be entered again before the store
			// opens.
			PlayNanook();
			OpenStore(2);
			Assert.False(Product("BoostsSection", 2).btBuy.gameObject.activeSelf);
			Assert.True(Product("BoostsSection", 3).btBuy.gameObject.activeInHierarchy);
			Assert.False(Product("BoostsSection", 3).activeCheck.activeSelf);
		}

		// T4: the gems section's video button plays an ad (the stand-in reports it finished) and grants the catalogue's gems.
		[Fact]
		public void AWatchedVideoGrantsFreeGems()
		{
			ToNanook();
			int gems = GameData.Gems;
			OpenStore(0);
			Buy(4);
			Assert.Equal(gems + BeastQuest_CoinsServiceManager.Instance.NumGemsReward, GameData.Gems);
			// Pins the reward to 1 gem as well as to NumGemsReward.
			Assert.Equal(gems + 1, GameData.Gems);
		}

		// T5: signed in at the game's start; a story achievement is reported to the platform once, then the share popup
		// offers it; sharing closes it and gives the HUD buttons back.
		[Fact]
		public void AnAchievementIsReportedOnceAndOfferedForSharing()
		{
			ToNanook();
			Assert.True(BeastQuest_Social.Instance.IsLoggedIn);
			// Signing in alone reports nothing.
			Assert.Empty(Social.ReportedProgress);

			UnityEngine.Object.FindObjectOfType<SpecificEvents>().SendMessage("ElennaSmile");	// the story event, as a cutscene sends it
			Assert.Single(Social.ReportedProgress);
			Assert.Equal("YOUR_ACHIEVEMENT_ID_SURVIVE_NANOOK", Social.ReportedProgress[0].Key);
			// 100 is the platform's full progress for a done achievement.
			Assert.Equal(100.0, Social.ReportedProgress[0].Value);
			GameObject share = WorldGame.Instance.GenericHUD.ShareOnFBObj;
			// The share popup comes after a delay, so 1.5 s is waited.
			Host.Run(1.5f);
			Assert.True(share.activeInHierarchy);
			Assert.Equal("game_center_achiev_title_1_survivor", share.GetComponent<UIShareOnFacebookMenu>().tfTitle.text);
			// The HUD buttons are hidden while the share popup is up.
			Assert.False(WorldGame.Instance.HUD.HUDButtons[0].activeSelf);

			Host.Tap(WorldScene.ShareButtonPos);
			Assert.False(share.activeSelf);
			Assert.True(WorldGame.Instance.HUD.HUDButtons[0].activeSelf);

			PlayerPrefs.Save();	// as Unity does when the game quits
			Restart();
			Assert.True(GameCenterAchievements.Instance.GetAchievement(GameCenterAchievements.AchievementType.SurviveNanook_ID).Done);
			// Done is read back from PlayerPrefs, so the restart reports nothing again.
			Assert.Empty(Social.ReportedProgress);
		}

		// T5: resetting the platform achievements clears a done one, and a restart reads it cleared.
		[Fact]
		public void ResettingThePlatformAchievementsClearsThemForGood()
		{
			ToNanook();
			UnityEngine.Object.FindObjectOfType<SpecificEvents>().SendMessage("ElennaSmile");
			GameCenterAchievements.AchievementType survive = GameCenterAchievements.AchievementType.SurviveNanook_ID;
			Assert.True(GameCenterAchievements.Instance.GetAchievement(survive).Done);

			GameCenterAchievements.Instance.Reset();
			Assert.False(GameCenterAchievements.Instance.GetAchievement(survive).Done);
			// The cleared state must be saved before the restart reads PlayerPrefs.
			PlayerPrefs.Save();
			Restart();
			Assert.False(GameCenterAchievements.Instance.GetAchievement(survive).Done);
		}

		// T6: the first session's date is kept; a later session on a new day counts the days and resets the day's ad counters,
		// one on the same day keeps them.
		[Fact]
		public void TheAdDayCounterResetsItsCountersOnANewDay()
		{
			NewGame();
			Game.LoadTitle();
			Assert.NotEqual("", PlayerPrefs.GetString("first_session_date_time", ""));
			// The default of -1 tells an unset counter from 0 days.
			Assert.Equal(0, PlayerPrefs.GetInt("elapsed_days_at_today", -1));
			PlayerPrefs.SetInt("chartboost_interstitials_shown_today", 2);
			PlayerPrefs.Save();
			// A restart on the same day keeps the day's counter at 2.
			Restart();
			Assert.Equal(2, BeastQuest_DaysCounterForAdvertising.Instance.ChartboostInterstitialsShownToday);

			// Moves the first session 3 days back, stored as invariant-culture UTC ticks. The next
			// start then counts 3 days and resets the day's counter to 0.
			PlayerPrefs.SetString("first_session_date_time", DateTime.UtcNow.AddDays(-3).Ticks.ToString(CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
			Restart();
			Assert.Equal(3, BeastQuest_DaysCounterForAdvertising.Instance.GetDaysPassedSinceFirstSession());
			Assert.Equal(3, PlayerPrefs.GetInt("elapsed_days_at_today", -1));
			Assert.Equal(0, BeastQuest_DaysCounterForAdvertising.Instance.ChartboostInterstitialsShownToday);
		}

		// T6: the time played is added up session by session and saved when the game pauses or quits.
		[Fact]
		public void ThePlayTimeIsSavedWhenTheGamePausesAndQuits()
		{
			ToNanook();
			Host.Run(5f);
			// Pausing saves the time so far.
			Host.Pause(true);
			float played = PlayerPrefs.GetFloat("play_time_seconds", 0f);
			Assert.True(played >= 5f);
			Host.Run(3f);
			// Time spent paused is not added.
			Assert.Equal(played, PlayerPrefs.GetFloat("play_time_seconds", 0f));

			Host.Pause(false);
			Host.Run(2f);
			Application.Quit();
			Restart();
			// Only the 2 s after the pause are added at quit. The range allows for frame steps.
			Assert.InRange(PlayerPrefs.GetFloat("play_time_seconds", 0f), played + 1.9f, played + 2.2f);
		}

		// T6: the title shows the unread news count; the news button opens the newest item and marks all read, for good.
		[Fact]
		public void TheNewsShowTheUnreadCountUntilRead()
		{
			NewGame();
			Game.LoadTitle();
			UIStartPage page = WorldGame.Instance.StartPage;
			Assert.True(page.alertIcon.activeSelf);
			Assert.Equal("1", page.alertIcon.transform.Find("numTextfield").GetComponent<UIBitmapTextField>().text);

			// Sent as the button's handler gets it, with the button as its argument.
			page.SendMessage("OnMoarNews", page.NewsButton);
			Assert.Contains(WorldScene.NewsURL, Host.OpenedUrls);
			Assert.False(page.alertIcon.activeSelf);

			Restart();
			// The read state is saved, so a restart counts no unread news.
			Assert.Equal(0, NorronorNewsManager.Instance.UnreadNews);
			Assert.False(WorldGame.Instance.StartPage.alertIcon.activeSelf);
		}

		// T6: the cross promotion button shows on the title only in a target country once Tapdaq has the interstitial;
		// pressing it is recorded and shows the interstitial.
		[Fact]
		public void CrossPromotionShowsOnlyInTargetCountries()
		{
			NewGame();
			Host.LoadScene(Game.FirstScene());
			// Only "ZZ" is targeted, so the button stays hidden.
			SELROVO.Geo.CountryChecker.instance.targetCountries = new[] { "ZZ" };
			Host.Step();
			Assert.False(GameObject.Find("CrossPromotion").transform.Find("btCrossPromotion").gameObject.activeSelf);

			// A fresh game, so the country check runs again on its first scene.
			NewGame();
			Host.LoadScene(Game.FirstScene());
			// Targets the machine's own region, so the check passes wherever the tests run.
			SELROVO.Geo.CountryChecker.instance.targetCountries = new[] { RegionInfo.CurrentRegion.TwoLetterISORegionName };
			Host.Step();
			Assert.True(GameObject.Find("CrossPromotion").transform.Find("btCrossPromotion").gameObject.activeSelf);
			Host.Tap(WorldScene.CrossPromotionButtonPos);
			Assert.Contains("SELROVO - Cross Promotion Button Pressed", UnityEngine.Analytics.AnalyticsEvent.RecordedEvents);
		}
	}
}
