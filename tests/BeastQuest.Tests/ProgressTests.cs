using System.IO;
using BeastQuest.Example;
using UnityEngine;
using Xunit;

namespace BeastQuest.Tests
{
	// Progression (P1-P5) in Nanook: XP and level up, the wallet, equipment upgrades, resting at the tent, the world map's
	// completion figures; each result read back after a save and a scene reload.
	public class ProgressTests
	{
		// A new game in Nanook, played from the title: the HUD up, Tom at the base camp gate.
		static void PlayNanook()
		{
			// The first reset ends the last test's world so that its pending saves are written
			// before the files below are deleted. Otherwise those saves could be written again
			// over the new game.
			Host.Reset();	// the last test's world gone (its pending saves written) before its save is deleted
			File.Delete(Path.Combine(Application.persistentDataPath, "BeastQuest.db"));
			File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
			// The second reset builds a new world that finds neither save file, so every test
			// starts from a fresh game.
			Host.Reset();
			Game.RegisterScenes();
			Game.LoadTitle();
			Assert.True(Game.PlayFromTitle("Nanook", 900));
			// The new quests' menu opens over the HUD on entering: closed.
			Host.RunFrames(10);
			// The quest menu only comes up when the world has new quests, so it is closed only if
			// it is actually in front.
			if (Front() == "QuestMenu")
			{
				Host.Tap(WorldGame.Instance.QuestMenu.transform.Find("CloseButton").GetComponent<UIButton>().screenPosition);
			}
			// An empty name means no popup is in front, or the front one is inactive.
			Assert.Equal("", Front());
		}

		// The frame's saves done, the world loaded again (it reads the save in WorldGame.Awake).
		static void Reload()
		{
			Host.Step();
			Host.LoadScene("Nanook");
			Host.Step();
		}

		static string Front()
		{
			UIPopup p = UIManager.Instance.FrontPopup;
			// A front popup that is inactive counts as no popup.
			return p != null && p.gameObject.activeSelf ? p.name : "";
		}

		static void TapButton(string name)
		{
			Host.Tap(GameObject.Find(name).GetComponent<UIButton>().screenPosition);
		}

		// The store (opened on a refusal) closed by the back key.
		static void CloseStore()
		{
			// Only a refused purchase opens the store, so this also asserts that the refusal
			// happened.
			Assert.Equal("StorePopup", Front());
			Host.PressKey(KeyCode.Escape);
			Host.Step();
			Host.ReleaseKey(KeyCode.Escape);
			// The frames let the store's close finish before the next check of the front popup.
			Host.RunFrames(15);
		}

		static UIEquipmentPopup OpenEquipment()
		{
			TapButton("EquipmentButton");
			Assert.Equal("EquipmentPopup", Front());
			return WorldGame.Instance.EquipmentMenu;
		}

		static UIConfirmPopup TapTent()
		{
			Host.TapObject(GameObject.Find("RestTent"));
			Host.Step();
			Assert.Equal("ConfirmPopup", Front());
			return UIManager.Instance.FrontPopup.GetComponent<UIConfirmPopup>();
		}

		// P1: XP past the threshold → level 2 (the rest carried over, next threshold XPNeedToLevelUp3), health restored, the
		// level-up popup with the new max health by rank; closed by its button; saved.
		[Fact]
		public void XpPastTheThresholdLevelsUpWithThePopupAndIsSaved()
		{
			PlayNanook();
			Character tom = WorldGame.Instance.PlayerChar;
			Assert.True(tom.Hp < tom.HpMax);

			// Level 1's threshold is 100, so 130 XP gives level 2 with 30 XP carried over. The
			// next threshold is then 200.
			GameData.AddExp(130);
			Host.RunFrames(5);

			Assert.Equal(2, GameData.PlayerLevel);
			Assert.Equal(30, GameData.PlayerExp);
			Assert.Equal(200, GameData.PlayerExpNext);
			Assert.Equal(tom.HpMax, tom.Hp);
			Assert.Equal("LevelUpPopup", Front());
			// The pause popup stays blocked while the level-up popup is up, and is allowed again
			// once it is closed.
			Assert.False(UILevelUpPopup.CanShowPausePopup);
			Assert.Equal("2", WorldGame.Instance.LevelUpPopup.LevelText.text);
			Assert.Equal("120", WorldGame.Instance.LevelUpPopup.HealthText.text);
			Assert.Equal("2", WorldGame.Instance.HUD.TopStatusBar.LevelText.text);
			Assert.Equal("30/200", WorldGame.Instance.HUD.TopStatusBar.ExpBar.ValueText.text);

			Host.Tap(WorldScene.LevelUpCloseButtonPos);
			Assert.Equal("", Front());
			Assert.True(UILevelUpPopup.CanShowPausePopup);

			Reload();
			Assert.Equal(2, GameData.PlayerLevel);
			Assert.Equal(30, GameData.PlayerExp);
			Assert.Equal(200, GameData.PlayerExpNext);
			Assert.Equal(120, GameplaysManager.Instance.MaxPlayerHealthBasedOnRank());
		}

		// Below the threshold no level up; one level per threshold; at LevelCap the XP is zeroed and no more is taken.
		[Fact]
		public void LevelsComeAtEachThresholdUpToTheCap()
		{
			PlayNanook();
			// At 99 of 100 XP the level is still 1. The extra 1 XP reaches the threshold exactly
			// and leaves 0 XP.
			GameData.AddExp(99);
			Assert.Equal(1, GameData.PlayerLevel);
			GameData.AddExp(1);
			Assert.Equal(2, GameData.PlayerLevel);
			Assert.Equal(0, GameData.PlayerExp);

			// This jumps one level below the cap and sets that level's threshold, so that a single
			// AddExp crosses it.
			GameData.PlayerLevel = GameData.GetLevelMax() - 1;
			GameData.PlayerExpNext = (int)BeastQuestDataLoader.Instance.GetConfigValue("XPNeedToLevelUp" + GameData.GetLevelMax());
			// The 50 XP past the cap threshold is dropped rather than carried, so XP reads 0 at
			// level 20.
			GameData.AddExp(GameData.PlayerExpNext + 50);
			Assert.Equal(20, GameData.PlayerLevel);
			Assert.Equal(0, GameData.PlayerExp);
			Assert.True(GameData.HasHitLevelCap());
			// Once the cap is reached, further XP changes neither the level nor the XP.
			GameData.AddExp(500);
			Assert.Equal(20, GameData.PlayerLevel);
			Assert.Equal(0, GameData.PlayerExp);
		}

		// P2: gold, gems and potions in and out → the HUD's status bar (gain and loss notices, the equipment reminder once an
		// upgrade is affordable) → saved, the gold and gems under their enciphered generic-data keys.
		[Fact]
		public void WalletChangesShowOnTheHUDAndAreSaved()
		{
			PlayNanook();
			UITopStatusBar bar = WorldGame.Instance.HUD.TopStatusBar;
			Assert.False(WorldGame.Instance.HUD.EquipmentReminder.activeSelf);

			// Once 1234 gold is held, the first upgrade (costing 100) is affordable, so the
			// equipment reminder comes on.
			GameData.AddGold(1234);
			Assert.Equal("1234", bar.GoldText.text);
			Assert.Equal("+1234", bar.GoldFeedbackText.text);
			Assert.True(bar.GoldFeedback.activeSelf);
			Assert.True(WorldGame.Instance.HUD.EquipmentReminder.activeSelf);
			// 1234 - 234 leaves 1000. The loss notice shows the amount with a minus sign.
			GameData.RemoveGold(234);
			Assert.Equal("1000", bar.GoldText.text);
			Assert.Equal("-234", bar.GoldLossText.text);
			GameData.AddGems(10);
			// 10 gems added and 3 removed leaves 12 on a new game, so the game starts with 5.
			GameData.RemoveGems(3);
			Assert.Equal("12", bar.GemsText.text);
			GameData.AddPotions(2);
			GameData.RemovePotions(1);
			Assert.Equal("1", bar.Potions.PotionsText.text);

			Reload();
			Assert.Equal(1000, GameData.Gold);
			Assert.Equal(12, GameData.Gems);
			Assert.Equal(1, GameData.Potions);
			// The generic-data entries hold the amounts as decimal text.
			Assert.Equal("1000", DataManager.GetGenericData("sfgjudf7623g279y2484", ""));
			Assert.Equal("12", DataManager.GetGenericData("ofibnc69454n5cmntm28", ""));
		}

		// Gold and gems stay within 0..99999; the anti-cheat integer gives back what it holds.
		[Fact]
		public void WalletIsClampedAndTheAntiCheatIntRoundTrips()
		{
			PlayNanook();
			// An overflowing add stops at the cap of 99999, and an oversized removal stops at 0
			// rather than going negative.
			GameData.AddGold(GameData.MAX_VAL + 500);
			Assert.Equal(99999, GameData.Gold);
			GameData.RemoveGold(100500);
			Assert.Equal(0, GameData.Gold);
			GameData.RemoveGems(GameData.Gems + 10);
			Assert.Equal(0, GameData.Gems);

			foreach (int v in new[] { 1, 2, 37, 100, 99999 })
			{
				Assert.Equal(v, new GameData.AntiCheatInt(v).GetValue());
				Assert.Equal(v, new GameData.AntiCheatInt(v.ToString()).GetValue());
			}
			// Subtracting two anti-cheat integers gives 55 - 15, which compares equal to a plain
			// 40.
			Assert.Equal(40, new GameData.AntiCheatInt(55) - new GameData.AntiCheatInt(15));
		}

		// Found coins are multiplied by 1 + Coins_Doubler_Perc only once the doubler is bought (kept in the save).
		[Fact]
		public void CoinsDoubleOnlyWithTheDoubler()
		{
			PlayNanook();
			Assert.Equal(15, GameData.ApplyCoinsMultiplier(15));
			GameData.ActivateCoinsDoubler();
			// With the doubler 15 becomes 30 and 3 becomes 6, so Coins_Doubler_Perc is 1 here.
			Assert.Equal(30, GameData.ApplyCoinsMultiplier(15));
			Reload();
			Assert.True(GameData.HasCoinsDoubler);
			Assert.Equal(6, GameData.ApplyCoinsMultiplier(3));
		}

		// P3: the HUD's equipment button → the popup with levels and costs → upgrade the sword for Sword_Cost_Level2 → level 2,
		// the next cost shown; saved.
		[Fact]
		public void UpgradingTheSwordPaysItsCostAndIsSaved()
		{
			PlayNanook();
			GameData.AddGold(150);
			UIEquipmentPopup popup = OpenEquipment();
			Assert.Equal("1", popup.LevelTexts[0].text);
			Assert.Equal("100", popup.CostTexts[0].text);

			// With 150 gold, the level-2 sword costs 100 and leaves 50. The level-3 cost shown
			// becomes 200.
			Host.Tap(WorldScene.UpgradeButtonPos[0]);
			Assert.Equal(2, GameData.SwordLevel);
			Assert.Equal(50, GameData.Gold);
			Assert.Equal("2", popup.LevelTexts[0].text);
			Assert.Equal("200", popup.CostTexts[0].text);
			// Upgrading one item leaves the other items' levels untouched.
			Assert.Equal(1, GameData.ShieldLevel);
			Host.Tap(WorldScene.EquipmentCloseButtonPos);
			Assert.Equal("", Front());

			Reload();
			Assert.Equal(2, GameData.SwordLevel);
			Assert.Equal(50, GameData.Gold);
		}

		// An item's next level costs <Item>_Cost_Level<next>; short of it the upgrade is refused and the coins store opens.
		[Fact]
		public void UpgradeCostsByLevelAndIsRefusedWhenGoldIsShort()
		{
			PlayNanook();
			GameData.ArmorLevel = 5;
			// Armor level 6 costs 500, so 499 gold is one short.
			GameData.AddGold(499);
			UIEquipmentPopup popup = OpenEquipment();
			Assert.Equal("500", popup.CostTexts[2].text);

			Host.Tap(WorldScene.UpgradeButtonPos[2]);
			Assert.Equal(5, GameData.ArmorLevel);
			Assert.Equal(499, GameData.Gold);
			CloseStore();
			Assert.Equal("EquipmentPopup", Front());
			// With exactly 500 gold the upgrade goes through and leaves 0.
			GameData.AddGold(1);
			Host.Tap(WorldScene.UpgradeButtonPos[2]);
			Assert.Equal(6, GameData.ArmorLevel);
			Assert.Equal(0, GameData.Gold);
			// Armor level 6 raises the max health by rank to 165.
			Assert.Equal(165, GameplaysManager.Instance.MaxPlayerHealthBasedOnRank());
		}

		// The new-equipment notice at the end of a later world's prologue (Epos): that world's text and icon; OK closes it.
		[Fact]
		public void NewEquipmentNoticeShowsTheWorldsEquipmentAndCloses()
		{
			PlayNanook();
			UIStartPage.ChangedScene = true;	// come from the map
			Host.LoadScene("Epos");
			Assert.True(QteTests.RunUntil(() => Game.WorldReady("Epos") && UIManager.Instance.IsPopupInStack("NewEquipmentPopup"), 900));
			UIEquipmentNotificationPopup notice = GameObject.Find("NewEquipmentPopup").GetComponent<UIEquipmentNotificationPopup>();
			Assert.Equal("epos_equipment", notice.popupLevel.text);
			Assert.True(GameObject.Find("flames_icon") != null);
			// Only this world's equipment icon is shown. The other world's icon is absent.
			Assert.True(GameObject.Find("summer_icon") == null);

			Host.Tap(WorldScene.NewEquipmentOkButtonPos);
			Assert.Equal("QuestMenu", Front());	// the new quests' menu behind it
		}

		// P4: tap the tent → the confirm popup with the rest cost → confirm → gold paid, sleep, health restored; saved.
		[Fact]
		public void RestingAtTheTentPaysAndRestoresHealthAndIsSaved()
		{
			PlayNanook();
			GameData.AddGold(30);
			Character tom = WorldGame.Instance.PlayerChar;
			Assert.True(tom.Hp < tom.HpMax);

			UIConfirmPopup confirm = TapTent();
			Assert.Equal("popup_rest_tent", confirm.InfoText.text);
			// At player level 1 the rest costs 10, so 30 gold becomes 20.
			Assert.Equal("x 10", confirm.CostText.text);
			Assert.True(confirm.GoldIcon.activeSelf);
			Host.Tap(WorldScene.ConfirmButtonPos);
			Assert.Equal(20, GameData.Gold);
			Assert.Equal("", Front());
			// The HUD is hidden while Tom sleeps and returns when the rest is over.
			Assert.False(WorldGame.Instance.HUD.gameObject.activeSelf);

			// Five seconds is long enough for the sleep to end.
			Host.Run(5f);
			Assert.Equal(tom.HpMax, tom.Hp);
			Assert.True(WorldGame.Instance.HUD.gameObject.activeSelf);

			Reload();
			// The restored full health is what gets saved.
			Assert.Equal(115, GameData.CurrentHP);
			Assert.Equal(20, GameData.Gold);
		}

		// The rest costs Rest_Cost_Level1/3/7 by the player's level; short of gold it is refused (the store opens, the confirm
		// popup stays, no gold taken, no health), and cancel closes it.
		[Fact]
		public void RestCostsByLevelAndIsRefusedWhenGoldIsShort()
		{
			PlayNanook();
			GameData.PlayerLevel = 7;
			GameData.AddGold(40);
			Character tom = WorldGame.Instance.PlayerChar;
			int hp = tom.Hp;

			UIConfirmPopup confirm = TapTent();
			// At level 7 the rest costs 50, so 40 gold is short. At level 3 it costs 25.
			Assert.Equal("x 50", confirm.CostText.text);
			Host.Tap(WorldScene.ConfirmButtonPos);
			Assert.Equal(40, GameData.Gold);
			CloseStore();
			Assert.Equal("ConfirmPopup", Front());

			Host.Tap(WorldScene.CancelButtonPos);
			Assert.Equal("", Front());
			Host.Run(5f);
			Assert.Equal(hp, tom.Hp);
			Assert.Equal(40, GameData.Gold);

			GameData.PlayerLevel = 3;
			Assert.Equal("x 25", TapTent().CostText.text);
		}

		// P5: a quest done and the sword upgraded → the HUD's map button → Nanook's quests and equipment figures; the same
		// figures on the map after a reload, reached from the title.
		[Fact]
		public void WorldMapShowsQuestAndEquipmentCompletion()
		{
			PlayNanook();
			GameData.AddGold(100);
			OpenEquipment();
			Host.Tap(WorldScene.UpgradeButtonPos[0]);
			Host.Tap(WorldScene.EquipmentCloseButtonPos);
			QuestManager.Instance.NormalQuests[0].Complete();
			// This is integer division, so with 4 normal quests one done shows "25%".
			string quests = 100 / QuestManager.Instance.NormalQuests.Count + "%";

			TapButton("MapButton");
			Assert.Equal("WorldMapPage", UIManager.Instance.ActivePageName);
			UIWorldMapPage map = WorldGame.Instance.WorldMap;
			Assert.Equal(quests, map.QuestsPercentTexts[0].text);
			// One sword upgrade counts as 8% of Nanook's equipment. The second world's figure
			// stays blank.
			Assert.Equal("8%", map.EquipPercentTexts[0].text);
			Assert.Equal("", map.EquipPercentTexts[1].text);

			Reload();
			Host.Tap(WorldScene.PlayButtonPos);
			Host.RunFrames(60);
			Assert.Equal("WorldMapPage", UIManager.Instance.ActivePageName);
			Assert.Equal(quests, WorldGame.Instance.WorldMap.QuestsPercentTexts[0].text);
			Assert.Equal("8%", WorldGame.Instance.WorldMap.EquipPercentTexts[0].text);
		}
	}
}
