using System;
using System.IO;
using System.Linq;
using BeastQuest.Example;
using UnityEngine;
using Xunit;

namespace BeastQuest.Tests
{
	// Sepron's story (WorldScene.SepronStory.cs): SepronSpecificEvents methods named by dialog, cutscene and quest data,
	// SepronCompletedEvents and HackSepron at the world's start.
	public class SepronStoryTests
	{
		/// <summary>
		/// The story's quests in order; tests mark a prefix done. Take(3) ends at the fixed boat
		/// quest, Take(5) at 21_RecoverHealth, leaving only 23_ReachValleyOfTears.
		/// </summary>
		static readonly string[] Chain = { "17_OpenTheMagicStones", "18_CrossTheMagicStones", "20_TakeTheBoatToSeaFixed", "20_SurviveSepronAtSea", "21_RecoverHealth", "23_ReachValleyOfTears" };

		// The Sepron world entered as the world map's travel does, with the save as it is.
		static void Load()
		{
			Host.Reset();
			Game.RegisterScenes();
			// Set as the world map's travel sets it, so the load counts as a travel.
			UIStartPage.ChangedScene = true;
			Host.LoadScene("Sepron");
			// At most 900 frames for the world to get ready; the assert after it tells a timeout
			// from a load.
			for (int i = 0; i < 900 && !Game.WorldReady("Sepron"); i++)
			{
				Host.Step();
			}
			Assert.True(Game.WorldReady("Sepron"));
			// A second to settle, then the quest menu the start may open is closed so taps reach
			// the world.
			Host.Run(1f);
			CloseMenu();
		}

		// A new game (the last test's world gone first, its pending saves written), then with the given quests done.
		static void NewGame(params string[] completed)
		{
			// First, so the last test's pending saves are written before the files go, not over
			// the new game.
			Host.Reset();
			File.Delete(Path.Combine(Application.persistentDataPath, "BeastQuest.db"));
			File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
			Load();
			if (completed.Length > 0)
			{
				foreach (string q in completed)
				{
					DataManager.SetGenericData(q + "_Completed", true);
				}
				// The flags are read at the world's start, so the world loads again to see them.
				Load();
			}
		}

		static void CloseMenu()
		{
			if (UIRoot.Instance.IsOpen("QuestMenu"))
			{
				Host.Tap(WorldScene.QuestMenuCloseButtonPos);
			}
		}

		static GameObject Get(string strName)
		{
			return GameObject.Find(strName);
		}

		static bool DoorOpen()
		{
			GameObject door = Get("magicStonesDoor");
			return door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("MagicStoneOpen") && !door.GetComponent<BoxCollider>().enabled;
		}

		// Walking into Callum's trigger starts the dialog; its last line's close (SepronSpecificEvents.TeleportToSepronDoor)
		// opens the magic stones and takes Tom to the crabs' camp; the step's cutscene lights the crabs' totem
		// (ActivateCrabsTotem). Collected, the next quest's start (OpenMagicStonesIfQuestCompleted) opens the door from the
		// saved quest, again after a reload.
		[Fact]
		public void Q5_TheDialogsCloseOpensTheMagicStonesAndTheNextQuestsStartKeepsThemOpen()
		{
			NewGame();
			Assert.Equal(Chain[0], QuestManager.Instance.ActiveQuests.Single().name);
			Assert.True(Get("Habitats").transform.Find("3_OpenSea/MonsterSpawn(sepron2)").gameObject.activeSelf);	// no hack, not done
			Teleporter.Instance.Teleport("TP_SepronStory", 0f, 0f, 0f);
			Host.RunFrames(10);
			DialogsManager dm = DialogsManager.Instance;
			// Tom walks forward for at most 90 frames until the dialog starts; the key is released
			// either way.
			Host.PressKey(KeyCode.W);
			for (int i = 0; i < 90 && !dm.IsInDialog; i++)
			{
				Host.Step();
			}
			Host.ReleaseKey(KeyCode.W);
			Assert.True(dm.IsInDialog);
			Host.RunFrames(2);
			// The skip jumps to the last line; the door still shut shows the opening waits for
			// that line's close.
			Host.Tap(WorldScene.SkipDialogButtonPos);
			Host.RunFrames(2);
			Assert.Equal("dlg_tom_stones", dm.CurrentDialog.name);
			Assert.False(DoorOpen());
			Host.Tap(WorldScene.SkipDialogButtonPos);
			Host.Run(3f);

			Assert.True(DoorOpen());
			// Exact equality: the teleport puts Tom right on the gate's position.
			Assert.Equal(Get("TP_CrabsCamp").transform.position, WorldGame.Instance.Player.transform.position);
			Assert.True(Get("Totem_Crabs").transform.Find("Totem_ON").gameObject.activeSelf);
			Assert.False(Get("Totem_Crabs").transform.Find("Totem_OFF").gameObject.activeSelf);
			Assert.True(QuestManager.Instance.ActiveQuests.Single().GetCurrentStep().IsCompleted);

			Host.Tap(WorldScene.QuestButtonPos);
			Host.Tap(WorldGame.Instance.QuestMenu.CollectButton.screenPosition);
			Host.RunFrames(3);
			Assert.Equal(Chain[1], QuestManager.Instance.ActiveQuests.Single().name);

			// A reload from the save alone: the door opens again from the active quest.
			Load();
			Assert.Equal(Chain[1], QuestManager.Instance.ActiveQuests.Single().name);
			Assert.True(DoorOpen());
		}

		// All normal quests done (saved): at the reload the sea monsters, the magic stones' door and the totems' zone are gone.
		[Fact]
		public void Q5_WithEveryQuestDoneTheSeaMonstersDoorAndTotemsAreGone()
		{
			NewGame(Chain);
			Assert.Null(Get("MonsterSpawner(sepron 4)"));
			Assert.Null(Get("magicStonesDoor"));
			Assert.Null(Get("ActivateTotems(Explore)"));
			Assert.Null(Get("Habitats").transform.Find("3_OpenSea/MonsterSpawn(sepron2)"));
			Assert.Null(Get("SepronCompletedEvents"));
		}

		// The last quest's reach step done, its cutscene ends Sepron's story (CompleteSepron_GCA): the congratulations with
		// Sepron's icon, Epos unlocked and saved.
		[Fact]
		public void Q5_ReachingTheValleyOfTearsEndsSepronsStoryAndOpensEpos()
		{
			NewGame(Chain.Take(5).ToArray());
			Teleporter.Instance.Teleport("ReachValleyOfTears", 0f, 0f, 0f);
			Host.Run(2f);
			Assert.Equal("CongratulationsPopup", UIManager.Instance.FrontPopup.name);
			Assert.True(WorldGame.Instance.CongratulationsPopup.SepronIcon.activeSelf);
			// Cleared as a fresh process would find it, so only the save can set it back.
			GameData.UnlockedStageEpos = false;	// a new process
			Load();
			Assert.True(GameData.UnlockedStageEpos);
		}

		// The fixed boat quest done and 21_RecoverHealth not: at the world's start the sea monsters hide and 21_RecoverHealth
		// starts without waiting for Sepron at sea.
		[Fact]
		public void Q5_HackSepronHidesTheSeaMonstersAndStartsRecoverHealth()
		{
			NewGame(Chain.Take(3).ToArray());
			Assert.False(Get("Habitats").transform.Find("3_OpenSea/MonsterSpawn(sepron2)").gameObject.activeSelf);
			Assert.Contains(QuestManager.Instance.ActiveQuests, q => q.name == "21_RecoverHealth");
		}
	}
}
