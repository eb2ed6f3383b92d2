using System.Collections.Generic;
using System.IO;
using BeastQuest.Example;
using UnityEngine;
using Xunit;

namespace BeastQuest.Tests
{
	// Exploring the Nanook world (W1-W9): each test loads the world from the title, goes to the spot of its objects
	// (WorldScene.World.cs) and works them through taps, keys and frames.
	public class WorldTests
	{
		// Records the quest notifications (QuestManager.Notify sends them to the active quests).
		class QuestProbe : MonoBehaviour
		{
			/// <summary>
			/// Messages reach these methods by name and parameter type. A rename makes the
			/// notifications miss without an error.
			/// </summary>
			public readonly List<string> Calls = new List<string>();
			void CollectItem(Item.ItemID eID) { Calls.Add("CollectItem " + eID); }
			void InteractWithObject(string strName) { Calls.Add("InteractWithObject " + strName); }
		}

		// A new game: the last world gone first (its objects save as they go), then its saves.
		static void NewGame()
		{
			Host.Reset();
			File.Delete(Path.Combine(Application.persistentDataPath, "BeastQuest.db"));
			File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
			// The second reset starts the game over the deleted files.
			Host.Reset();
			Collectable.ms_GlobalUpdateTimer = 0f;	// the last tap's game time: a new process starts its time at 0 too
			Game.RegisterScenes();
			Game.LoadTitle();
			Assert.True(Game.PlayFromTitle("Nanook", 900));
			CloseQuestMenu();
		}

		// Reloads the world as a restart does (the title, then Play).
		static void Reload()
		{
			Host.Reset();
			Collectable.ms_GlobalUpdateTimer = 0f;	// the last tap's game time: a new process starts its time at 0 too
			Game.RegisterScenes();
			Game.LoadTitle();
			Assert.True(Game.PlayFromTitle("Nanook", 900));
			CloseQuestMenu();
		}

		// The quest menu opens by itself at the start of a world.
		static void CloseQuestMenu()
		{
			// Gives the quest menu 2 s to open by itself.
			Host.Run(2f);
			if (UIManager.Instance.FrontPopup != null && UIManager.Instance.FrontPopup.name == "QuestMenu")
			{
				Host.Tap(new Vector2(1100f, 620f));
				Host.Run(1f);
			}
			Assert.Null(UIManager.Instance.FrontPopup);
		}

		static void GoTo(string strTP)
		{
			Teleporter.Instance.Teleport(strTP, 0f, 0f, 0f);
			// Frames for the player and camera to settle at the point.
			Host.RunFrames(10);
		}

		// The player steps to 3 m south and 2 m west of the object (off the camera's line to it), facing north.
		static void WalkUpTo(GameObject go)
		{
			WorldGame.Instance.Player.transform.position = new Vector3(go.transform.position.x - 2f, 0f, go.transform.position.z - 3f);
			WorldGame.Instance.Cam.Restore();
			Host.RunFrames(10);
		}

		static GameObject Get(string strName)
		{
			return GameObject.Find(strName);
		}

		static QuestProbe Probe()
		{
			// Activates the first normal quest only once, so it appears a single time in the
			// active list.
			Quest quest = QuestManager.Instance.NormalQuests[0];
			if (!QuestManager.Instance.ActiveQuests.Contains(quest))
			{
				QuestManager.Instance.ActiveQuests.Add(quest);
			}
			// The probe sits on the quest's object, where the notifications are sent. A new one is
			// added on each call.
			return quest.gameObject.AddComponent<QuestProbe>();
		}

		// W1: the "w" key runs Tom north (the camera following) into the Glacier: its banner, its fog, the gate a load starts
		// from; the HUD's run button runs him too.
		[Fact]
		public void W1_RunningIntoARegionShowsItsBannerFogAndGate()
		{
			NewGame();
			GoTo("TP_Walk");
			Transform tom = WorldGame.Instance.Player.transform;
			Host.PressKey(KeyCode.W);
			Host.Run(2.5f);
			Host.ReleaseKey(KeyCode.W);
			// Two frames for the released key to bring him back to IDLE.
			Host.RunFrames(2);
			Assert.Equal(WorldPlayer.States.IDLE, WorldGame.Instance.Player.State);
			Assert.InRange(tom.position.z, 32f, 40f);
			// The camera follows 3 to 7 m behind him.
			Assert.InRange(tom.position.z - Camera.main.transform.position.z, 3f, 7f);
			Assert.Equal("Glacier", HabitatsManager.Instance.CurrentHabitat.name);
			Assert.NotNull(UIRoot.Instance.transform.Find("LocationFlyer"));
			Host.Run(2f);
			// The region's fog is applied 2 s after entering.
			Assert.Equal(new Color(0.8f, 0.9f, 1f, 1f), RenderSettings.fogColor);
			Assert.Equal("TP_Glacier", GameData.LastGateName);

			float z = tom.position.z;
			Host.PressMouse(WorldScene.RunButtonPos);
			Host.Run(0.5f);
			Host.ReleaseMouse(WorldScene.RunButtonPos);
			Host.RunFrames(2);
			Assert.True(tom.position.z > z + 1f);
			Assert.Equal(WorldPlayer.States.IDLE, WorldGame.Instance.Player.State);

			Reload();
			// The reload starts at the Glacier gate, z 32 to one decimal place.
			Assert.Equal(32f, WorldGame.Instance.Player.transform.position.z, 1);
		}

		// The HP saved is the HP the world starts with (WorldPlayer.OnEnable kept the character's unset 0 before).
		[Fact]
		public void SavedHpIsTheHpAfterALoad()
		{
			NewGame();
			Assert.Equal(100, WorldGame.Instance.PlayerChar.Hp);
			WorldGame.Instance.PlayerChar.SetHp(40, WorldGame.Instance.PlayerChar.HpMax);
			// The character and the saved data are both set to 40, so the save holds 40.
			GameData.CurrentHP = 40;
			DataManager.SavePlayerData();
			Host.RunFrames(5);
			Reload();
			Assert.Equal(40, WorldGame.Instance.PlayerChar.Hp);
		}

		// W2: the healing plant heals and comes back after its respawn time (the healing items' range).
		[Fact]
		public void W2_HealingPlantHealsAndRespawnsAfterItsTime()
		{
			NewGame();
			// Respawn window of 2 to 3 s.
			GameplaysManager.Instance.RespawnTime_Min_Healing_Items = 2;
			GameplaysManager.Instance.RespawnTime_Max_Healing_Items = 3;
			GoTo("TP_Collect");
			Character tom = WorldGame.Instance.PlayerChar;
			tom.SetHp(10, tom.HpMax);
			GameObject herb = Get("BlueMushroom");
			Host.TapObject(herb);
			Assert.False(herb.activeSelf);
			// From 10 HP, the plant heals 10 to 20 HP, so the result is 20 to 30.
			Assert.InRange(tom.Hp, 20, 30);
			// 1.8 s is under the 2 s minimum, so the plant is still gone.
			Host.Run(1.8f);
			Assert.False(herb.activeSelf);
			Host.Run(0.4f);
			Assert.True(herb.activeSelf);
			Host.Run(1.5f);
			Host.TapObject(herb);
			Assert.False(herb.activeSelf);
		}

		// A respawned plant is there again after a reload (its taken status saved at its respawn too).
		[Fact]
		public void RespawnedPlantIsThereAfterAReload()
		{
			NewGame();
			// Minimum and maximum of 1 s, so the plant has respawned before the reload at 1.5 s.
			GameplaysManager.Instance.RespawnTime_Min_Healing_Items = 1;
			GameplaysManager.Instance.RespawnTime_Max_Healing_Items = 1;
			GoTo("TP_Collect");
			Host.TapObject(Get("BlueMushroom"));
			Host.Run(1.5f);
			Reload();
			Assert.NotNull(Get("BlueMushroom"));
		}

		// W2: a quest item notifies the quests and stays taken after a reload.
		[Fact]
		public void W2_QuestItemNotifiesTheQuestsAndStaysTaken()
		{
			NewGame();
			GoTo("TP_Collect");
			QuestProbe probe = Probe();
			Host.TapObject(Get("ArcticHerb"));
			Assert.Contains("CollectItem ArcticHerb", probe.Calls);
			Assert.Null(Get("ArcticHerb"));
			Reload();
			Assert.Null(Get("ArcticHerb"));
		}

		// W2: a mold pays a loot roll a tap and goes after its taps (its big roll at odds 1 in 1, `Range(0, 1) == 1`, never
		// wins: no artifact though artifacts are on); the gold bag too.
		[Fact]
		public void W2_MoldAndGoldBagPayTheirLootAndGo()
		{
			NewGame();
			ArtifactsManager.Instance.EnableArtifacts();
			// A probability of 1 makes each tap find loot.
			GameplaysManager.Instance.itemFindingProbMC = 1;
			GameplaysManager.Instance.itemFindingProb = 1;
			GoTo("TP_Loot");
			// A fixed seed keeps the loot rolls the same on every run.
			Random.seed = 7;
			int gold = GameData.Gold, gems = GameData.Gems, potions = GameData.Potions;
			GameObject mold = Get("Mold");
			for (int i = 0; i < 3; i++)
			{
				Host.TapObject(mold);
				Host.RunFrames(4);
			}
			Assert.False(mold.activeSelf);
			// At least one unit of loot per tap: 3 taps add 3 or more.
			Assert.True(GameData.Gold + GameData.Gems + GameData.Potions >= gold + gems + potions + 3);
			Assert.DoesNotContain(ArtifactsManager.Instance.Artifacts, a => a.ArtifactLevel > 0);
			int loot = GameData.Gold + GameData.Gems + GameData.Potions;
			GameObject bag = Get("GoldBag");
			Host.TapObject(bag);
			Host.RunFrames(2);
			Host.TapObject(bag);
			Assert.False(bag.activeSelf);
			// The bag's two taps add at least 2.
			Assert.True(GameData.Gold + GameData.Gems + GameData.Potions > loot + 1);
		}

		// A tap on a collectable out of its reach, or while the input is locked, takes nothing.
		[Fact]
		public void TapIsRefusedOutOfRangeOrWhileInputIsLocked()
		{
			NewGame();
			GoTo("TP_Collect");
			GameObject herb = Get("BlueMushroom");
			WorldGame.Instance.LockInput();
			Host.RunFrames(10);
			Host.TapObject(herb);
			Assert.True(herb.activeSelf);
			WorldGame.Instance.UnlockInput();
			// 5 m south is out of the plant's reach.
			WorldGame.Instance.Player.transform.position += new Vector3(0f, 0f, -5f);
			WorldGame.Instance.Cam.Restore();
			Host.RunFrames(10);
			Host.TapObject(herb);
			Assert.True(herb.activeSelf);
			GoTo("TP_Collect");
			// Back in reach the tap takes the plant, so the two refusals above came from the lock
			// and the distance.
			Host.TapObject(herb);
			Assert.False(herb.activeSelf);
		}

		// W3: a tap near the rabbit scares it off; it leaves a mold, whose taps pay loot. A tapped beetle pays gold or a gem.
		[Fact]
		public void W3_TappedCritterRunsOffLeavingALootMold()
		{
			NewGame();
			Random.seed = 3;	// the rabbit's moves
			GoTo("TP_Critter");
			Host.Run(3f);	// its first run done, it stays
			GameObject rabbit = Get("Rabbit");
			WalkUpTo(rabbit);
			Host.TapObject(rabbit);
			Assert.Equal(Critter.States.ESCAPE, rabbit.GetComponent<Critter>().State);
			Host.Run(1f);
			Assert.False(rabbit.GetComponent<Critter>().gfxMdl.activeSelf);
			// Named "(Clone)" because the mold is instantiated from a prefab.
			GameObject mold = Get("Mold(Clone)");
			Assert.NotNull(mold);
			WalkUpTo(mold);
			int loot = GameData.Gold + GameData.Gems + GameData.Potions;
			Host.TapObject(mold);
			Host.RunFrames(4);
			Assert.True(GameData.Gold + GameData.Gems + GameData.Potions > loot);

			GoTo("TP_Critter");
			// A beetle pays only gold or gems, so potions are left out of the sum.
			loot = GameData.Gold + GameData.Gems;
			Host.TapObject(Get("Beetle"));
			Assert.True(Get("Beetle").GetComponent<Beatle>().Tapped);
			Assert.True(GameData.Gold + GameData.Gems > loot);
		}

		// W3: walking up to a crow makes it fly off; it is gone once away, back after its respawn time.
		[Fact]
		public void W3_CrowFliesOffWhenThePlayerComesNear()
		{
			NewGame();
			GameObject crow = Get("Crow");
			// 1.5 m south of the crow and 0.5 m below it.
			WorldGame.Instance.Player.transform.position = crow.transform.position + new Vector3(0f, -0.5f, -1.5f);
			Host.Run(2f);
			Assert.True(crow.transform.position.y > 2f);
			Host.Run(5f);
			Assert.False(crow.activeSelf);
			GoTo("TP_Critter");
			// The player is elsewhere while the crow's respawn time runs.
			Host.Run(60f);
			Assert.True(crow.activeSelf);
		}

		// W4: Aduro's chest: tap → its HUD → open (its gem cost) → a reward; the attempt counted and saved.
		[Fact]
		public void W4_MagicChestOpensForGemsAndCountsTheAttempt()
		{
			NewGame();
			GoTo("TP_Chests");
			Host.TapObject(Get("AduroMagicChest"));
			Host.Run(1f);
			Assert.Equal("MagicChestHUD", UIManager.Instance.ActivePageName);
			Host.Run(1f);
			int gems = GameData.Gems, gold = GameData.Gold, potions = GameData.Potions;
			Host.Tap(WorldScene.ChestOpenButtonPos);
			Host.Run(1.5f);
			Assert.Equal(1, GameData.AduroAttempts);
			// Passes when gems fell by less than the cost of 2, or gold or potions rose.
			Assert.True(GameData.Gems > gems - 2 || GameData.Gold > gold || GameData.Potions > potions);
			Host.Tap(WorldScene.ChestCloseButtonPos);
			Host.Run(2f);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			Assert.True(WorldGame.Instance.Cam.InputEnabled);
			Reload();
			Assert.Equal(1, GameData.AduroAttempts);
		}

		// After Aduro_Chest_NoWins_Max empty-handed attempts the chest gives gems.
		[Fact]
		public void MagicChestGivesGemsAfterTheMostAttemptsWithoutThem()
		{
			NewGame();
			// Three empty-handed attempts are already counted, so this opening falls under the
			// rule.
			GameData.AduroNoWins = 3;
			GoTo("TP_Chests");
			Host.TapObject(Get("AduroMagicChest"));
			Host.Run(2f);
			int gems = GameData.Gems;
			Host.Tap(WorldScene.ChestOpenButtonPos);
			Host.Run(1.5f);
			// A gem reward sets the count back to 0.
			Assert.Equal(0, GameData.AduroNoWins);
			Assert.True(GameData.Gems > gems - 2);
		}

		// W5: the artifacts chest gives an artifact (once artifacts are on): its notice, its level kept after a reload.
		[Fact]
		public void W5_ArtifactsChestGivesAnArtifactKeptAfterReload()
		{
			NewGame();
			ArtifactsManager.Instance.EnableArtifacts();
			GoTo("TP_Chests");
			Host.TapObject(Get("ArtifactsChest"));
			Host.Run(2f);
			Assert.Equal("ArtifactChestHUD", UIManager.Instance.ActivePageName);
			Host.Tap(WorldScene.ChestOpenButtonPos);
			Host.Run(1f);
			UIArtifactCollectedMenu menu = Object.FindObjectOfType<UIArtifactCollectedMenu>();
			Assert.NotNull(menu);
			Artifact.ArtifactTypes type = menu.CollectedArtifact.Type;
			Assert.Equal(1, ArtifactsManager.Instance.GetArtifact(type).ArtifactLevel);
			Host.Tap(WorldScene.ArtifactCollectedCloseButtonPos);
			Host.Run(1f);
			// The static flag must clear after the notice closes, or the next chest would still be
			// rewarding.
			Assert.False(UIArtifactChestHUD.rewarding);
			Host.Tap(WorldScene.ChestCloseButtonPos);
			Host.Run(2f);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			Host.RunFrames(5);
			Reload();
			Assert.Equal(1, ArtifactsManager.Instance.GetArtifact(type).ArtifactLevel);
		}

		// W6: a teleport switched on takes the player to its point, the gate a load starts from; the secret passage opens
		// while he walks through it.
		[Fact]
		public void W6_TeleportAndSecretPassage()
		{
			NewGame();
			GameObject tp = Get("Gates").transform.Find("TeleportToCave").gameObject;
			// Switching the teleport on is what triggers it.
			tp.SetActive(true);
			Host.RunFrames(5);
			Assert.Equal(280f, WorldGame.Instance.Player.transform.position.x, 1);
			Assert.Equal("TP_Cave", GameData.LastGateName);

			GoTo("TP_Passage");
			MeshCollider wall = Get("SecretPassage").GetComponent<MeshCollider>();
			Host.PressKey(KeyCode.W);
			// Waits at most 60 frames for the wall's collider to switch off as he walks in.
			for (int i = 0; i < 60 && wall.enabled; i++)
			{
				Host.Step();
			}
			Assert.False(wall.enabled);
			Host.Run(1f);
			Host.ReleaseKey(KeyCode.W);
			Host.RunFrames(2);
			// Once he is through, the collider is back on.
			Assert.True(wall.enabled);

			Reload();
			// The reload starts from the cave gate, so x is 280 again.
			Assert.Equal(280f, WorldGame.Instance.Player.transform.position.x, 1);
		}

		// W7: the secret wall falls after its taps and shows its reward; it stays down after a reload.
		[Fact]
		public void W7_SecretWallFallsAfterItsTaps()
		{
			NewGame();
			GoTo("TP_Secrets");
			GameObject wall = Get("SecretWall");
			Host.TapObject(wall);
			Host.TapObject(wall);
			// Two taps leave the wall up. The third brings it down.
			Assert.NotNull(Get("SecretWall"));
			Host.TapObject(wall);
			// Destroy takes effect at the end of the frame, so one frame runs before the check.
			Host.RunFrames(1);
			Assert.Null(Get("SecretWall"));
			Assert.NotNull(Get("reward"));
			Reload();
			Assert.Null(Get("SecretWall"));
		}

		// W7: the stone hand asks for a code: a wrong one is erased, the right one gives its artifact and frees the hand.
		[Fact]
		public void W7_StoneHandCodeGivesItsArtifact()
		{
			NewGame();
			GoTo("TP_Secrets");
			Host.TapObject(Get("StoneHand"));
			Host.RunFrames(2);
			Assert.Equal("SecretCodesMenu", UIManager.Instance.ActivePageName);
			Artifact rune = ArtifactsManager.Instance.GetArtifact(Artifact.ArtifactTypes.RuneOfFire);
			foreach (char c in "1111")
			{
				// c - '0' turns a digit character into its button index: '1' gives 1.
				Host.Tap(WorldScene.CodeDigitButtonPos(c - '0'));
			}
			Host.Tap(WorldScene.CodeConfirmButtonPos);
			// A wrong code grants nothing and keeps the menu open.
			Assert.Equal(0, rune.ArtifactLevel);
			Assert.Equal("SecretCodesMenu", UIManager.Instance.ActivePageName);
			foreach (char c in WorldScene.SecretCode)
			{
				Host.Tap(WorldScene.CodeDigitButtonPos(c - '0'));
			}
			Host.Tap(WorldScene.CodeConfirmButtonPos);
			Host.RunFrames(2);
			Assert.Equal(1, rune.ArtifactLevel);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			// The sphere's removal is what frees the hand.
			Assert.Null(Get("sphere"));
			Host.RunFrames(5);
			Reload();
			Assert.Equal(1, ArtifactsManager.Instance.GetArtifact(Artifact.ArtifactTypes.RuneOfFire).ArtifactLevel);
			Assert.Null(Get("sphere"));
		}

		// W7: an arrow on the secret gem's switch gives the gem, for good.
		[Fact]
		public void W7_SecretGemSwitchGivesAGem()
		{
			NewGame();
			int gems = GameData.Gems;
			Get("SecretGem").SendMessage("OnHit");
			Host.RunFrames(2);
			Assert.Equal(gems + 1, GameData.Gems);
			Assert.Null(Get("SecretGem"));
			Reload();
			Assert.Null(Get("SecretGem"));
		}

		// W8: a tap on a quest object tells the quests, then the object goes.
		[Fact]
		public void W8_QuestObjectTapNotifiesTheQuests()
		{
			NewGame();
			GoTo("TP_Interact");
			QuestProbe probe = Probe();
			Host.TapObject(Get("Totem"));
			Assert.Contains("InteractWithObject Totem", probe.Calls);
			Host.Run(1f);
			Assert.Null(Get("Totem"));
		}

		// W9: the map button opens the world map page, back returns; the equipment reminder shows once an upgrade is affordable;
		// the cartographer's icon shows while its quest runs.
		[Fact]
		public void W9_MapPageAndCartographerIcon()
		{
			NewGame();
			Host.Tap(WorldScene.MapButtonPos);
			Assert.Equal("WorldMapPage", UIManager.Instance.ActivePageName);
			Host.Tap(WorldScene.MapBackButtonPos);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			Assert.False(WorldGame.Instance.HUD.EquipmentReminder.activeSelf);
			// 5000 gold is enough for an upgrade, which shows the reminder.
			GameData.AddGold(5000);
			Assert.True(WorldGame.Instance.HUD.EquipmentReminder.activeSelf);
			KGFMapIcon icon = Get("CartographerIcon").GetComponent<KGFMapIcon>();
			// Two frames for the minimap to show the icon.
			Host.RunFrames(2);
			Assert.Contains(icon, WorldGame.Instance.Minimap.GetShownIcons());
			QuestManager.Instance.ActiveQuests.Clear();
			// Clearing the quest list does not refresh the icons by itself, so the refresh is
			// called.
			MasterCartographerIcon.RefreshMasterCartographerIcons();
			Assert.DoesNotContain(icon, WorldGame.Instance.Minimap.GetShownIcons());
		}
	}
}
