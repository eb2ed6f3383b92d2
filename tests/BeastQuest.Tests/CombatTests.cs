using System;
using System.IO;
using System.Linq;
using BeastQuest.Example;
using UnityEngine;
using Xunit;

namespace BeastQuest.Tests
{
	// Fights (C1-C7) with the roaming Hungry Wolf of Nanook: Tom runs into it, the boost popup, the two stages, the swipes,
	// the sword key, the shield and evade keys, the reward and revive pages.
	public class CombatTests : IDisposable
	{
		/// <summary>
		/// The tutorials that can interrupt a fight. Marking them watched keeps them from pausing a
		/// test. Only C2's first test leaves them on, to meet the shield tutorial.
		/// </summary>
		static readonly string[] FightTutorials = { "UseShield_Tutorial", "Evade_Tutorial", "Attack_Tutorial", "ChargedAttack_Tutorial", "Potion_Tutorial" };

		BattleSetup b;
		Character wolf;
		Character tom;
		CharacterAnimator wolfAnim;

		/// <summary>
		/// Releases every key the tests press, so a test that fails between PressKey and ReleaseKey
		/// still ends with its keys up.
		/// </summary>
		public void Dispose()
		{
			Host.ReleaseKey(KeyCode.DownArrow);
			Host.ReleaseKey(KeyCode.LeftArrow);
			Host.ReleaseKey(KeyCode.RightArrow);
			Host.ReleaseKey(KeyCode.UpArrow);
			Host.ReleaseKey(KeyCode.W);
		}

		// A new game in Nanook from the title; the fight tutorials already seen unless tutorials is set; setup run on the
		// title's save before Play.
		void PlayNanook(bool tutorials = false, Action setup = null)
		{
			Host.Reset();
			// The save database and prefs file are removed so the title starts a new game. The
			// tutorial flags and setup then write into that fresh save.
			File.Delete(Path.Combine(Application.persistentDataPath, "BeastQuest.db"));
			File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
			Host.Reset();
			Game.RegisterScenes();
			Game.LoadTitle();
			if (!tutorials)
			{
				foreach (string t in FightTutorials)
				{
					PlayerPrefs.SetInt("TutorialWatched_" + t, 1);
				}
			}
			// Runs after LoadTitle and before PlayFromTitle, so what setup writes is what the game
			// plays with.
			setup?.Invoke();
			Enter();
		}

		// From the title into Nanook, the quest menu closed.
		void Enter()
		{
			Assert.True(Game.PlayFromTitle("Nanook", 900));
			Host.RunFrames(10);
			// The quest menu is not always open on entering. Closing it keeps later taps from
			// landing on it.
			if (UIManager.Instance.FrontPopup != null && UIManager.Instance.FrontPopup.name == "QuestMenu")
			{
				Host.Tap(WorldGame.Instance.QuestMenu.transform.Find("CloseButton").GetComponent<UIButton>().screenPosition);
			}
			b = WorldScene.NanookBattle;
			wolf = b.Beast.GetComponent<Character>();
			wolfAnim = b.Beast.GetComponent<CharacterAnimator>();
			tom = WorldGame.Instance.PlayerChar;
		}

		// Tom, 3 m south of the wolf, runs north ("w") into its trigger: the battle is set up behind the boost popup.
		void RunIntoTheWolf()
		{
			// W walks north (+z), so 3 m south puts Tom straight on the wolf's line.
			WorldGame.Instance.Player.transform.position = b.Beast.transform.position + new Vector3(0f, 0f, -3f);
			Host.PressKey(KeyCode.W);
			RunUntil(() => GameManager.Instance.currentBattleGO != null, 3f);
			Host.ReleaseKey(KeyCode.W);
			Host.RunFrames(2);
		}

		// The boost popup's continue: the fight starts.
		void Fight()
		{
			Host.Tap(WorldScene.BoostContinuePos);
			RunUntil(() => GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.Fight, 3f);
			Host.Step();
		}

		/// <summary>
		/// Steps at most seconds × 30 frames, stopping early once done holds; 3 s gives 90 steps.
		/// done is checked before the first step, so a condition already true costs no frame. The
		/// final assert makes a timeout fail the test instead of letting it go on in the wrong
		/// state.
		/// </summary>
		static void RunUntil(Func<bool> done, float seconds)
		{
			for (int i = 0; i < seconds * 30 && !done(); i++)
			{
				Host.Step();
			}
			Assert.True(done());
		}

		/// <summary>
		/// The first step's count of a world achievement. A name that is not found gives null from
		/// Find, and the Steps access then throws.
		/// </summary>
		internal static int Achievement(string name)
		{
			return AchievementsManager.Instance.GetWorldAchievements().Find(a => a.Name == name).Steps[0].CurrentStep;
		}

		/// <summary>
		/// Press, one frame, release at the other point, one frame: the game sees the whole swipe
		/// within two steps. Callers use 500 → 800 at y 360, 300 px to the right.
		/// </summary>
		static void Swipe(Vector2 from, Vector2 to)
		{
			Host.PressMouse(from);
			Host.Step();
			Host.ReleaseMouse(to);
			Host.Step();
		}

		// A swipe to the right (an attack from left to right) once the wolf is back to idle after an attack, then its end.
		void SwipeAfterWolfAttack()
		{
			RunUntil(() => wolfAnim.IsAttackReturnAnim(), 6f);
			RunUntil(() => wolfAnim.IsIdle(), 2f);
			// Waiting for the return and idle clips makes the swipe land between the wolf's
			// attacks. Run(0.6 s) lets the hit resolve before callers read health.
			Swipe(new Vector2(500f, 360f), new Vector2(800f, 360f));
			Host.Run(0.6f);
		}

		/// <summary>
		/// No wait for the wolf: for callers that already know it is between attacks.
		/// </summary>
		void SwipeNow()
		{
			Swipe(new Vector2(500f, 360f), new Vector2(800f, 360f));
			Host.Run(0.6f);
		}

		// Presses key when the wolf's attack clip is at attackTime (normalized), holds it until the attack is over.
		void DefendWith(KeyCode key, float attackTime)
		{
			// && binds before ||: either the attack clip has reached attackTime, or attackTime is
			// negative and the charge clip shows. A negative time therefore presses early, during
			// the charge, outside the perfect-block window.
			RunUntil(() => wolfAnim.IsAttackAnim() && wolfAnim.AttackNormalizedTime >= attackTime || attackTime < 0f && wolfAnim.IsAttackChargeAnim(), 8f);
			Host.PressKey(key);
			// The key stays down until the blow is settled: returned, blocked, or the wolf
			// stunned.
			RunUntil(() => wolfAnim.IsAttackReturnAnim() || wolfAnim.IsBeingBlockedAnim() || wolf.IsStunned, 2f);
			Host.ReleaseKey(key);
			Host.Run(0.3f);
		}

		// C1: the roaming wolf's trigger → its battle set up (the current battle and spawner, slice and beast health on the
		// fight's start, the boost popup over the battle HUD) → the popup's continue → Fight mode, the wolf's fight logic on.
		[Fact]
		public void C1_RunningIntoTheRoamingWolfStartsItsBattle()
		{
			PlayNanook();
			Assert.True(b.Beast.GetComponent<BeastWanderingLogic>().enabled);
			RunIntoTheWolf();

			Assert.Equal(b.Data.gameObject, GameManager.Instance.currentBattleGO);
			Assert.Equal(b.Spawner.gameObject, GameManager.Instance.currentMonsterSpawnerGO);
			Assert.False(b.Trigger.activeSelf);
			Assert.False(WorldGame.Instance.Player.enabled);
			Assert.Equal("IngamePage", UIManager.Instance.ActivePageName);
			Assert.Equal("FightBoostPopup", UIManager.Instance.FrontPopup.name);

			Fight();
			Assert.Null(UIManager.Instance.FrontPopup);
			// The slice index counts from 1: 1 is slices[0], whose player spot Tom stands on
			// below.
			Assert.Equal(1, b.Data.CurrentSliceIdx);
			Assert.Equal(60, wolf.Hp);
			Assert.True(b.Beast.GetComponent<BeastFightLogic>().enabled);
			Assert.False(b.Beast.GetComponent<BeastWanderingLogic>().enabled);
			Assert.True(WorldGame.Instance.Player.GetComponent<PlayerFightLogic>().enabled);
			Assert.Equal(b.Data.slices[0].playerPosTr.position, tom.transform.position);
		}

		// C2: the first fight's shield tutorial (no damage until Tom blocks), then a swipe costs the wolf the player's damage
		// (base + per sword level); holding the sword key charges a power attack (level 1 after its charge clip) that hits.
		[Fact]
		public void C2_SwipesAndThePowerAttackHurtTheWolfByThePlayersDamage()
		{
			PlayNanook(true);
			RunIntoTheWolf();
			Fight();
			RunUntil(() => TutorialsManager.Instance.InTutorial, 8f);
			Assert.Equal("UseShield_Tutorial", TutorialsManager.Instance.ActiveTutorialName);
			// DownArrow is the shield key. The tutorial ends only once Tom blocks with it.
			Host.PressKey(KeyCode.DownArrow);
			RunUntil(() => !TutorialsManager.Instance.InTutorial, 6f);
			Host.ReleaseKey(KeyCode.DownArrow);

			GameplaysManager gm = GameplaysManager.Instance;
			Assert.Equal(gm.baseDamage + gm.damagePerSwordLevel * GameData.SwordLevel, gm.PlayerDamage);
			SwipeAfterWolfAttack();
			Assert.Equal(60 - (int)gm.PlayerDamage, wolf.Hp);

			RunUntil(() => wolfAnim.IsAttackReturnAnim(), 6f);
			RunUntil(() => wolfAnim.IsIdle(), 2f);
			Host.PressKey(KeyCode.UpArrow);
			RunUntil(() => tom.PowerChargeLevel == 1, 2f);
			Host.ReleaseKey(KeyCode.UpArrow);
			Host.Run(0.6f);
			// The level-1 power attack costs twice a swipe. With a damage of 12: 60 → 48 after the
			// swipe, → 24 after the power attack.
			Assert.Equal(60 - 3 * (int)gm.PlayerDamage, wolf.Hp);
		}

		// C2: a new game's first fight starts with the shield at its maximum; the shield takes a blow (shield damage 2, +1 at
		// medium difficulty) and no health; raised within 0.1488 s of the blow it is a perfect block (3 → 1); unguarded, the
		// blow costs the beast's normal damage (12 at medium).
		[Fact]
		public void C2_BlocksSpareHealthAndAPerfectBlockSparesTheShield()
		{
			PlayNanook();
			RunIntoTheWolf();
			Fight();
			int shield = tom.ShieldEnergy, hp = tom.Hp;
			Assert.Equal(GameplaysManager.Instance.MaxPlayerShieldBasedOnRank(), shield);
			Assert.Equal(100f, tom.GetShieldPercent());
			DefendWith(KeyCode.DownArrow, -1f);
			// Pressed during the charge it is an ordinary block: 2 + 1 at medium = 3.
			Assert.Equal(shield - 3, tom.ShieldEnergy);
			Assert.Equal(hp, tom.Hp);

			DefendWith(KeyCode.DownArrow, 0.3f);
			// Pressed at 0.3 of the attack clip it is perfect: 1 more, shield − 4 in all.
			Assert.Equal(shield - 4, tom.ShieldEnergy);
			Assert.Equal(hp, tom.Hp);

			// No key: the next blow reaches health.
			RunUntil(() => tom.Hp < hp, 8f);
			Assert.Equal(hp - 12, tom.Hp);
		}

		// C2 on easy, the blow without shield damage, the beast poisonous (trigger chance 100), the battle's flag keeping Tom
		// alive: a perfect block leaves the shield whole; the next blow, unguarded and more than his 20 HP, poisons him
		// and leaves him at 20.
		[Fact]
		public void C2_EasyPoisonousBlowsOnABattleWhereTomCannotDie()
		{
			PlayNanook();
			// Easy drops the medium +1, and shieldDamage 0 leaves nothing for a perfect block to
			// cost. All of this is set before Tom runs into the wolf.
			b.Spawner.difficulty = MonsterSpawner.SpawnDifficulty.easy;
			b.BeastAttack.shieldDamage = 0;
			b.Data.statusAbility = GameplaysManager.PlayerStatusChanges.poisoned;
			b.Data.tempCannotDie = true;
			// 40 is more than Tom's 20 HP, so without tempCannotDie the blow would kill him.
			b.Data.beastNormalDamage = 40f;
			tom.SetHp(20, tom.HpMax);
			RunIntoTheWolf();
			Fight();
			int shield = tom.ShieldEnergy;
			DefendWith(KeyCode.DownArrow, 0.3f);
			Assert.Equal(shield, tom.ShieldEnergy);
			RunUntil(() => GameplaysManager.Instance.CurrentPlayerStatus == GameplaysManager.PlayerStatusChanges.poisoned, 8f);
			Assert.Equal(20, tom.Hp);
			Assert.False(tom.IsDead);
		}

		// C2: evading to the wrong side dodges without stunning; two evades to the left (35 stun damage each of the wolf's 60)
		// stun it; a blow on the stunned wolf is critical (it reels from the hit).
		[Fact]
		public void C2_RightEvadesStunTheWolfAndHitsOnItAreCritical()
		{
			PlayNanook();
			RunIntoTheWolf();
			Fight();
			int hp = tom.Hp;
			// RightArrow is the wrong side: Tom dodges (health unchanged), but it adds no stun.
			DefendWith(KeyCode.RightArrow, -1f);
			Assert.Equal(hp, tom.Hp);
			Assert.False(wolf.WillBeStunned);
			DefendWith(KeyCode.LeftArrow, -1f);
			Assert.False(wolf.WillBeStunned);
			// Two left evades: 35 + 35 = 70 ≥ 60 stuns; after one, 35 < 60 does not.
			DefendWith(KeyCode.LeftArrow, -1f);
			Assert.True(wolf.WillBeStunned);
			RunUntil(() => wolf.IsStunned, 2f);
			Assert.Equal(hp, tom.Hp);

			Swipe(new Vector2(500f, 360f), new Vector2(800f, 360f));
			// The health is read once the hit clip starts, so the blow has landed.
			RunUntil(() => wolfAnim.IsHitStart(), 1f);
			Assert.Equal(60 - 12, wolf.Hp);
		}

		// C2/C7 combos: each perfect block counts two on the HUD's counter; at 5 and over a swipe adds 5 damage; a blow taken
		// ends the combo.
		[Fact]
		public void C2_CombosOfPerfectBlocksAddDamageUntilABlowIsTaken()
		{
			PlayNanook();
			RunIntoTheWolf();
			Fight();
			UICombos combos = WorldGame.Instance.BattleHUD.combos;
			// Three perfect blocks at two each put 6 on the counter. At 5 and over, the combo
			// bonus is 5.
			for (int i = 0; i < 3; i++)
			{
				DefendWith(KeyCode.DownArrow, 0.3f);
			}
			Assert.True(combos.HitObj.activeSelf);
			Assert.Equal("6", combos.btfHitNum.text);
			Assert.Equal(5, GameplaysManager.Instance.CheckCombo());
			SwipeNow();
			// 12 for the swipe plus the 5 bonus: 60 → 43.
			Assert.Equal(60 - 12 - 5, wolf.Hp);

			int hp = tom.Hp;
			// An unguarded blow is what ends the combo.
			RunUntil(() => tom.Hp < hp, 8f);
			Assert.False(combos.HitObj.activeSelf);
			Assert.Equal(0, GameplaysManager.Instance.CheckCombo());
		}

		// Kills the wolf's current stage with swipes.
		void ClearStage()
		{
			int slice = b.Data.CurrentSliceIdx;
			// At 12 a swipe, five swipes empty 60. The cap of 12 stops a loop that does no damage,
			// and the assert below then fails.
			for (int i = 0; i < 12 && wolf.Hp > 0; i++)
			{
				Swipe(new Vector2(500f, 360f), new Vector2(800f, 360f));
				Host.Run(0.5f);
			}
			Assert.Equal(0, wolf.Hp);
		}

		// C3: the first stage's end cutscene starts the second (health back to 60); the second won → the wolf dead, 20 XP,
		// 30 gold and 1 gem paid and shown on the reward page, the kill counted; continue → the world; away from the spawner,
		// the wolf and its trigger come back after the respawn time.
		[Fact]
		public void C3_WinningBothStagesPaysTheRewardAndTheWolfRespawns()
		{
			PlayNanook();
			int gold = GameData.Gold, gems = GameData.Gems;
			RunIntoTheWolf();
			Fight();
			ClearStage();
			// Index 2 is reached only after the first stage's end cutscene.
			RunUntil(() => b.Data.CurrentSliceIdx == 2, 3f);
			Assert.Equal(60, wolf.Hp);
			ClearStage();
			Assert.True(wolf.IsDead);
			Assert.Equal("RewardPage", UIManager.Instance.ActivePageName);
			Assert.Equal(20, GameData.PlayerExp);
			Assert.Equal(gold + 30, GameData.Gold);
			Assert.Equal(gems + 1, GameData.Gems);
			Assert.Equal("+30", WorldGame.Instance.RewardPopup.tfGold.text);
			Assert.Equal(1, Achievement("KillLesserMobs"));

			// The beast is hidden while the reward page is still up.
			Host.Run(2.5f);
			Assert.False(b.Beast.activeSelf);
			Host.Tap(WorldGame.Instance.RewardPopup.transform.Find("btContinue").GetComponent<UIButton>().screenPosition);
			Host.RunFrames(3);
			Assert.Equal(GameplaysManager.GameplayTypes.OpenWorld, GameplaysManager.Instance.currentGameplayType);
			Assert.True(WorldGame.Instance.Player.enabled);
			Assert.Null(GameManager.Instance.currentBattleGO);

			// 100 m from the spawner, far enough for the respawn to happen.
			WorldGame.Instance.Player.transform.position = b.Spawner.transform.position + new Vector3(0f, 0f, -100f);
			// 61 s covers the respawn time.
			Host.Run(61f);
			Assert.True(b.Beast.activeSelf);
			Assert.True(b.Trigger.activeSelf);
			Assert.False(wolf.IsDead);
		}

		// BattleData.OnSliceEnd: a last stage without an end cutscene is still won.
		[Fact]
		public void C3_ALastStageWithoutEndCutsceneIsWon()
		{
			PlayNanook();
			// Only the last stage is kept, and its cutscene is dropped, so OnSliceEnd has no
			// cutscene to end on.
			b.Data.slices = new[] { b.Data.slices[1] };
			b.Data.slices[0].endSliceCutscene = null;
			RunIntoTheWolf();
			Fight();
			ClearStage();
			Assert.Equal("RewardPage", UIManager.Instance.ActivePageName);
		}

		// Back in the world after a lost battle: not pulled into it again, and "w" walks Tom away (the wolf's trigger on).
		void WalkAwayAfterTheLoss()
		{
			Host.Run(1f);
			Assert.Null(GameManager.Instance.currentBattleGO);
			Assert.Equal("WorldHUD", UIManager.Instance.ActivePageName);
			Vector3 from = tom.transform.position;
			Host.PressKey(KeyCode.W);
			Host.Run(0.5f);
			Host.ReleaseKey(KeyCode.W);
			// More than 2 m in 0.5 s shows Tom walks freely instead of being pulled back into the
			// fight.
			Assert.True(Vector3.Distance(from, tom.transform.position) > 2f);
			Assert.Null(GameManager.Instance.currentBattleGO);
			Assert.Equal(GameplaysManager.GameplayTypes.OpenWorld, GameplaysManager.Instance.currentGameplayType);
		}

		// C4: Tom falls with a potion: the revive menu; revive → full health, one potion less (counted for "Revive" and
		// "DrinkPots"; the story done, the day's potion daily is done), the fight goes on. He falls
		// again without potions: back to the world after the defeat delay, the wolf healed and its trigger on again.
		[Fact]
		public void C4_AFallenPlayerRevivesWithAPotionElseLosesTheBattle()
		{
			PlayNanook(setup: () =>
			{
				// With the three story quests done, the potion daily put in slot 3 counts the
				// revive's potion.
				foreach (string q in new[] { "00_FollowNanookFootprints", "01_CollectArcticHerbs", "02_TheTotemAndElenna" })
				{
					DataManager.SetGenericData(q + "_Completed", true);
				}
				DataManager.SetGenericData("NanookDailyQuest_3", "Daily_Potions");
			});
			// Sets the count to exactly one whatever it was; from 3 this adds −2.
			GameData.AddPotions(1 - GameData.Potions);
			// 5 HP falls to the first 12-point blow.
			tom.SetHp(5, tom.HpMax);
			RunIntoTheWolf();
			Fight();
			RunUntil(() => tom.IsDead, 8f);
			GameObject revive = WorldGame.Instance.BattleHUD.reviveMenu;
			Assert.True(revive.activeSelf);
			Host.Tap(WorldScene.ReviveButtonPos);
			Assert.False(tom.IsDead);
			Assert.Equal(tom.HpMax, tom.Hp);
			Assert.Equal(0, GameData.Potions);
			Assert.Equal(1, Achievement("Revive"));
			Assert.Equal(1, Achievement("DrinkPots"));
			Assert.True(QuestManager.Instance.CurrentDailyQuests.Single(q => q.name == "Daily_Potions").GetBackupStep().IsCompleted);
			Assert.Equal(GameplaysManager.GameplayTypes.Fight, GameplaysManager.Instance.currentGameplayType);

			tom.SetHp(5, tom.HpMax);
			RunUntil(() => tom.IsDead, 8f);
			// Without potions the revive menu does not open again.
			Assert.False(revive.activeSelf);
			// 4 s covers the defeat delay before the world returns.
			RunUntil(() => GameplaysManager.Instance.currentGameplayType == GameplaysManager.GameplayTypes.OpenWorld, 4f);
			Assert.True(WorldGame.Instance.Player.enabled);
			Assert.False(tom.IsDead);
			Assert.Equal(wolf.HpMax, wolf.Hp);
			Assert.True(b.Trigger.activeSelf);
			WalkAwayAfterTheLoss();
		}

		// C4: the surrender button of the revive menu.
		[Fact]
		public void C4_SurrenderReturnsToTheWorld()
		{
			PlayNanook();
			GameData.AddPotions(1 - GameData.Potions);
			tom.SetHp(5, tom.HpMax);
			RunIntoTheWolf();
			Fight();
			RunUntil(() => tom.IsDead, 8f);
			Host.Tap(WorldScene.SurrenderButtonPos);
			Assert.Equal(GameplaysManager.GameplayTypes.OpenWorld, GameplaysManager.Instance.currentGameplayType);
			// Surrender keeps the potion.
			Assert.Equal(1, GameData.Potions);
			Assert.True(tom.Hp > 0);
			WalkAwayAfterTheLoss();
		}

		// C5: the first booster costs First_Blessing_Cost1 gold (50 under level 6): the sword booster raises the damage by
		// 25 % (a swipe costs the wolf 15); the next ones cost gems (Second_Blessing_Cost): the shield booster raises the
		// shield by 25 %; each counts for "Blessed". Short of gold, the buy button opens the store and nothing is bought.
		[Fact]
		public void C5_BoostersBoughtWithGoldThenGemsTakeEffect()
		{
			PlayNanook();
			// 100 gold covers the first booster's 50.
			GameData.AddGold(100);
			int gold = GameData.Gold, gems = GameData.Gems;
			int shield = GameplaysManager.Instance.MaxPlayerShieldBasedOnRank();
			RunIntoTheWolf();
			UIFightBoostPopup popup = UIManager.Instance.FrontPopup.GetComponent<UIFightBoostPopup>();
			// the elements in order: shield, armor, sword
			Assert.Equal(UIFightBoostPopup.BoostTypes.Sword, popup.boostsElements[2].Type);
			Host.Tap(WorldScene.BoostBuyPos[2]);
			Assert.Equal(gold - 50, GameData.Gold);
			Assert.True(GameplaysManager.Instance.SwordBoosterActive());
			Assert.Equal(UIFightBoostElement.BoostElementStates.Equipped, popup.boostsElements[2].State);
			Host.Tap(WorldScene.BoostBuyPos[0]);
			Assert.Equal(gems - 1, GameData.Gems);
			Assert.Equal(1, Achievement("Blessed"));
			// 25 % more, truncated: a shield of 10 becomes 12.
			Assert.Equal((int)(shield * 1.25f), tom.ShieldEnergy);

			Fight();
			SwipeAfterWolfAttack();
			// 12 × 1.25 = 15.
			Assert.Equal(60 - 15, wolf.Hp);
		}

		[Fact]
		public void C5_ABoosterIsRefusedWhenGoldIsShort()
		{
			PlayNanook();
			// Empties the gold whatever the new game started with.
			GameData.RemoveGold(GameData.Gold);
			RunIntoTheWolf();
			Host.Tap(WorldScene.BoostBuyPos[2]);
			Assert.Equal("StorePopup", UIManager.Instance.FrontPopup.name);
			Assert.False(GameplaysManager.Instance.SwordBoosterActive());
			Assert.Equal(0, GameData.Gold);
		}

		// C6: a saved game owning the Rune of the Fighter (level 1: +10 on each normal blow) and the Amulet of Iron (level 1:
		// 1 less per blow taken): loaded, both apply in the fight.
		[Fact]
		public void C6_TheOwnedRuneAndAmuletApplyInTheFight()
		{
			PlayNanook();
			DataManager.SetGenericData("Artifact_RuneOfTheFighter", 1);
			DataManager.SetGenericData("Artifact_AmuletOfIron", 1);
			// Saved and reloaded through the title, so both artifacts come from the save, not from
			// live data.
			DataManager.SavePlayerData();
			Host.Step();
			Game.LoadTitle();
			Enter();
			Assert.True(RuneOfTheFighter.EnabledAbility);
			Assert.True(AmuletOfIron.EnabledAbility);
			RunIntoTheWolf();
			Fight();
			int hp = tom.Hp;
			RunUntil(() => tom.Hp < hp, 8f);
			// 12 less the amulet's 1.
			Assert.Equal(hp - 11, tom.Hp);
			SwipeAfterWolfAttack();
			// 12 plus the rune's 10: 60 → 38.
			Assert.Equal(60 - 12 - 10, wolf.Hp);
		}

		// GameManager.StageCompleted (the final reward page tapped): the game saved, the world's title page again.
		[Fact]
		public void StageCompletedSavesAndReturnsToTheTitle()
		{
			PlayNanook();
			GameData.AddGold(40);
			int gold = GameData.Gold;
			GameManager.Instance.StageCompleted();
			Host.RunFrames(3);
			Assert.Equal("StartPage", UIManager.Instance.ActivePageName);
			// The gold added before StageCompleted is still there after its save and the return to
			// the title.
			Assert.Equal(gold, GameData.Gold);
		}

		// C7: the health bars follow the health (the beast's fill shrinks with its health, Tom's text shows his), the stage
		// dots (two for two stages) drop one at the second stage, a worn shield shows red.
		[Fact]
		public void C7_TheBattleHUDFollowsTheFight()
		{
			PlayNanook();
			// 4 of the maximum counts as a worn shield, so the red icon shows.
			tom.OnSetShieldEnergy(4, GameplaysManager.Instance.MaxPlayerShieldBasedOnRank());
			RunIntoTheWolf();
			Fight();
			UIIngamePage hud = WorldGame.Instance.BattleHUD;
			float full = hud.beastBar.barFill.width;
			Assert.Equal(tom.Hp + "/" + tom.HpMax, hud.playerBar.barText.text);
			Assert.True(hud.shieldState.redIcon.activeSelf);
			Assert.False(hud.shieldState.goodIcon.activeSelf);
			SwipeAfterWolfAttack();
			// The fill width scales linearly with health, e.g. 48/60 of full, compared to 3
			// decimals.
			Assert.Equal(full * wolf.Hp / wolf.HpMax, hud.beastBar.barFill.width, 3);
			Assert.True(hud.slicesBar.transform.Find("Dot2/Red").gameObject.activeSelf);
			// Two stages light Dot2 only; Dot3 stays off throughout.
			Assert.False(hud.slicesBar.transform.Find("Dot3/Red").gameObject.activeSelf);
			int hp = tom.Hp;
			RunUntil(() => tom.Hp < hp, 8f);
			Assert.Equal(tom.Hp + "/" + tom.HpMax, hud.playerBar.barText.text);
			ClearStage();
			RunUntil(() => b.Data.CurrentSliceIdx == 2, 3f);
			Assert.False(hud.slicesBar.transform.Find("Dot2/Red").gameObject.activeSelf);
		}
	}
}
