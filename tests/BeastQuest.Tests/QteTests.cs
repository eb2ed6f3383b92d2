using System;
using System.IO;
using BeastQuest.Example;
using UnityEngine;
using Xunit;

namespace BeastQuest.Tests
{
	// Minions and quick-time events (X1-X4) in Nanook's Goblin Chief battle (two goblin minions) and Black Wolf battle.
	public class QteTests : IDisposable
	{
		/// <summary>
		/// Marking these tutorials as watched keeps their popups from stopping the battle. Only the
		/// swipe tutorial can be left unwatched.
		/// </summary>
		static readonly string[] Tutorials = { "Swipe_Tutorial", "Potion_Tutorial", "Evade_Tutorial", "UseShield_Tutorial",
			"Attack_Tutorial", "ChargedAttack_Tutorial" };

		static BattleData Data { get { return WorldScene.MinionBattle.Data; } }
		static GameObject Battle { get { return Data.gameObject; } }
		internal static Character PlayerChar { get { return GameManager.Instance.playerGO.GetComponent<Character>(); } }
		internal static GameplaysManager.GameplayTypes Gameplay { get { return GameplaysManager.Instance.currentGameplayType; } }

		/// <summary>
		/// Some tests leave a key held, for example LeftArrow after a dodge. Releasing them here
		/// keeps that input out of the next test.
		/// </summary>
		public void Dispose()
		{
			Host.ReleaseKey(KeyCode.DownArrow);
			Host.ReleaseKey(KeyCode.W);
			Host.ReleaseKey(KeyCode.LeftArrow);
		}

		// A new game in Nanook from the title (the fight tutorials seen), Tom walks (W) into the Goblin Chief, the boost
		// popup's continue: the opening cutscene calls the minions in and starts the fight.
		static void StartMinionBattle(bool swipeTutorial = false)
		{
			StartBattle(() => WorldScene.MinionBattle, swipeTutorial);
		}

		// The battle picked once the world is built.
		internal static void StartBattle(Func<BattleSetup> pick, bool swipeTutorial = false)
		{
			File.Delete(Path.Combine(Application.persistentDataPath, "BeastQuest.db"));
			File.Delete(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
			Host.Reset();
			Game.RegisterScenes();
			Game.LoadTitle();
			foreach (string t in Tutorials)
			{
				// A 0 marks the swipe tutorial unwatched, so the first kill-QTE runs it.
				PlayerPrefs.SetInt("TutorialWatched_" + t, swipeTutorial && t == "Swipe_Tutorial" ? 0 : 1);
			}
			Assert.True(Game.PlayFromTitle("Nanook", 900));
			// The seed is fixed after the world is built, so the fight director's random choices
			// repeat from run to run.
			UnityEngine.Random.seed = 7;
			Host.RunFrames(10);
			BattleSetup b = pick();
			// Whatever popup is in front on entering, such as the quest menu, is dismissed so the
			// walk is not blocked.
			if (UIManager.Instance.FrontPopup != null)
			{
				UIManager.Instance.PopPopup();
			}
			// Tom is placed 1.5 units behind the beast on z, so holding W reaches the battle
			// within 90 frames.
			WorldGame.Instance.Player.transform.position = b.Beast.transform.position + new Vector3(0f, 0f, -1.5f);
			Host.PressKey(KeyCode.W);
			// The wait ends when this battle becomes the current one. The key is released right
			// after.
			Assert.True(RunUntil(() => GameManager.Instance.currentBattleGO == b.Data.gameObject, 90));
			Host.ReleaseKey(KeyCode.W);
			Host.RunFrames(2);
			// Continuing from the boost popup lets the opening cutscene run until the game is in
			// Fight.
			Host.Tap(WorldScene.BoostContinuePos);
			Assert.True(RunUntil(() => Gameplay == GameplaysManager.GameplayTypes.Fight, 60));
		}

		// The QTE over: the fight back within 120 frames, time at its normal pace, Tom at hp.
		internal static void AssertFightBack(int hp)
		{
			Assert.True(RunUntil(() => Gameplay == GameplaysManager.GameplayTypes.Fight, 120));
			Assert.Equal(1f, Slowdown);
			Assert.Equal(hp, PlayerChar.Hp);
		}

		// The QTE missed: the fight back within 120 frames, time at its normal pace, the minion alive and still there.
		internal static void AssertMinionLivesOn(GameObject minion)
		{
			Assert.True(RunUntil(() => Gameplay == GameplaysManager.GameplayTypes.Fight, 120));
			Assert.Equal(1f, Slowdown);
			Assert.False(minion.GetComponent<Character>().IsDead);
			Assert.True(minion.activeSelf);
		}

		/// <summary>
		/// The condition is checked before each step and once more at the end. The loop stops as
		/// soon as it holds. With maxFrames 0 nothing is stepped.
		/// </summary>
		internal static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
			{
				Host.Step();
			}
			return done();
		}

		// A drag across the screen from its centre: PlayerInputs reads it as a swipe.
		internal static void Swipe(Vector2 delta)
		{
			Vector2 from = new Vector2(640f, 360f);
			Host.PressMouse(from);
			// The press and the release fall in separate frames, so the input reads them as one
			// drag.
			Host.Step();
			Host.ReleaseMouse(new Vector2(from.x + delta.x, from.y + delta.y));
			Host.Step();
		}

		// The drag that swipes the attack asked for (the arrow shows the blade's way).
		internal static Vector2 SwipeFor(PlayerFightLogic.PlayerAttackTypes t)
		{
			switch (t)
			{
				// Straight swipes are 200 pixels long. Diagonal swipes are 150 on each axis, about
				// 212 pixels.
				case PlayerFightLogic.PlayerAttackTypes.leftToRight: return new Vector2(200f, 0f);
				case PlayerFightLogic.PlayerAttackTypes.rightToLeft: return new Vector2(-200f, 0f);
				case PlayerFightLogic.PlayerAttackTypes.UpDown: return new Vector2(0f, -200f);
				case PlayerFightLogic.PlayerAttackTypes.downUp: return new Vector2(0f, 200f);
				case PlayerFightLogic.PlayerAttackTypes.leftToUp: return new Vector2(150f, 150f);
				case PlayerFightLogic.PlayerAttackTypes.rightToUp: return new Vector2(-150f, 150f);
				case PlayerFightLogic.PlayerAttackTypes.leftToDown: return new Vector2(150f, -150f);
			}
			// This default covers rightToDown, the swipe the tutorial asks for.
			return new Vector2(-150f, -150f);
		}

		/// <summary>
		/// This is 1 at normal pace, 0.1 in the kill-QTE, 0.01 in the throw and ice-ball windows,
		/// and 0 while a tutorial holds the game.
		/// </summary>
		internal static float Slowdown { get { return TimeManager.Instance.MasterSource.TimeMultiplier; } }
		internal static bool ArrowShown { get { Transform a = UIRoot.Instance.transform.Find("SwipeArrow"); return a != null && a.gameObject.activeSelf; } }

		// The battle started from the title, its beast brought under half its health in few blows: within maxFrames the
		// game is in mode (the beast's special mode, or the kill-QTE that the director starts on an idle minion).
		internal static void StartWeakened(Func<BattleSetup> pick, GameplaysManager.GameplayTypes mode, int maxFrames, bool swipeTutorial = false)
		{
			StartBattle(pick, swipeTutorial);
			Host.Run(1f);
			// The 60 damage takes each beast used here under half its health.
			pick().Beast.SendMessage("OnHealthDamage", 60);
			Assert.True(RunUntil(() => Gameplay == mode, maxFrames));
		}

		// The kill-QTE started on a minion of the battle picked. Returns the minion.
		internal static GameObject StartKillQte(Func<BattleSetup> pick, bool swipeTutorial = false)
		{
			StartWeakened(pick, GameplaysManager.GameplayTypes.KillQTE, 300, swipeTutorial);
			return pick().Data.GetComponent<MinionFightDirector>().QteMinion;
		}

		// The goblins' generic kill-QTE started; its swipe window opens under slowed time. Returns the minion.
		static GameObject StartKillQte(bool swipeTutorial = false)
		{
			GameObject minion = StartKillQte(() => WorldScene.MinionBattle, swipeTutorial);
			Assert.True(RunUntil(() => ArrowShown, 60));
			return minion;
		}

		// X2 success: the swipe the arrow asks for, in the slowed window: the player strikes, the minion dies, time runs
		// at its normal pace again and the fight goes on.
		[Fact]
		public void X2_KillQteRightSwipeKillsTheMinion()
		{
			GameObject minion = StartKillQte();
			// The kill-QTE window runs the game clock at a tenth of its pace.
			Assert.Equal(0.1f, Slowdown);
			int hp = PlayerChar.Hp;
			Swipe(SwipeFor(Data.CurrentQteRequest));
			Assert.True(RunUntil(() => minion.GetComponent<Character>().IsDead, 60));
			Assert.False(ArrowShown);
			AssertFightBack(hp);
			Assert.True(RunUntil(() => !minion.activeSelf, 60));
		}

		// The goblins' battle with one minion set (the left one; the spawner asks one).
		static BattleSetup OneMinionBattle()
		{
			BattleSetup b = WorldScene.MinionBattle;
			// pick() is called several times per test. After the first call the right minion is
			// null, so later calls change nothing.
			if (b.Data.minionRight != null)
			{
				b.Data.minionRight.SetActive(false);
				b.Data.minionRight = null;
				b.Spawner.minMinions = b.Spawner.maxMinions = 1;
			}
			return b;
		}

		// X2 with one minion: the kill-QTE starts on it and the swipe asked kills it.
		[Fact]
		public void X2_KillQteWithOneMinionKillsIt()
		{
			GameObject minion = StartKillQte(OneMinionBattle);
			Assert.Equal(Data.minionLeft, minion);
			Assert.True(RunUntil(() => ArrowShown, 60));
			Swipe(SwipeFor(Data.CurrentQteRequest));
			Assert.True(RunUntil(() => minion.GetComponent<Character>().IsDead, 60));
		}

		// X2 failure: no swipe until the window closes: "too late", the player is hurt, the minion lives, time and fight
		// go back to normal.
		[Fact]
		public void X2_KillQteMissedHurtsThePlayer()
		{
			GameObject minion = StartKillQte();
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => !ArrowShown, 90));
			// A missed window costs exactly one normal strike.
			Assert.Equal(hp - (int)Data.BeastNormalDamage, PlayerChar.Hp);
			AssertMinionLivesOn(minion);
		}

		// The window is timed on the QTE clock, which the slow motion does not touch: it closes after its ~1 s (0.98 at
		// medium) while the slowed game clock moves a tenth of that; a swipe the other way does not count.
		[Fact]
		public void X2_KillQteWindowRunsOnTheUnscaledClockAndAWrongSwipeFails()
		{
			StartKillQte();
			float game = TimeManager.time;
			float qte = InterpolatedTimeEffects.Instance.TimeSource.TotalTime;
			PlayerFightLogic.PlayerAttackTypes asked = Data.CurrentQteRequest;
			Vector2 right = SwipeFor(asked);
			// A swipe in the opposite direction to the one asked for does not count as success.
			Swipe(new Vector2(-right.x, -right.y));
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => !ArrowShown, 90));
			// The QTE clock advances about 0.98 s over the window.
			Assert.InRange(InterpolatedTimeEffects.Instance.TimeSource.TotalTime - qte, 0.9f, 1.05f);
			// The game clock, slowed to 0.1, advances about a tenth of that window, about 0.098 s.
			Assert.InRange(TimeManager.time - game, 0.05f, 0.15f);
			Assert.Equal(hp - (int)Data.BeastNormalDamage, PlayerChar.Hp);
		}

		static UIButton[] Bubbles()
		{
			// This gives an empty array when no bubbles are up.
			return Array.FindAll(UIRoot.Instance.GetComponentsInChildren<UIButton>(), x => x.name == "FlyingButton");
		}

		// The Black Wolf brought under half its health: the stage's change cutscene switches to the bubbles; the first
		// wave's three flying buttons are up.
		static Character StartBubbles()
		{
			StartWeakened(() => WorldScene.BlackWolfBattle, GameplaysManager.GameplayTypes.SpamBubbles, 60);
			Assert.True(RunUntil(() => Bubbles().Length > 0, 30));
			return WorldScene.BlackWolfBattle.Beast.GetComponent<Character>();
		}

		// X4 bubbles: every bubble of the three waves (3, 4, 6) tapped in time: the stage ends, the battle is won, the
		// player unhurt.
		[Fact]
		public void X4_BlackWolfBubblesAllTappedWinTheBattle()
		{
			StartBubbles();
			int hp = PlayerChar.Hp;
			// The Black Wolf's waves carry 3, 4 and then 6 bubbles. Each wave is awaited before
			// its bubbles are counted.
			int[] waves = { 3, 4, 6 };
			foreach (int count in waves)
			{
				Assert.True(RunUntil(() => Bubbles().Length > 0, 60));
				UIButton[] bubbles = Bubbles();
				Assert.Equal(count, bubbles.Length);
				foreach (UIButton bubble in bubbles)
				{
					Host.Tap(bubble.screenPosition);
				}
			}
			Assert.True(RunUntil(() => GameplaysManager.Instance.completedBattle, 60));
			Assert.Equal(hp, PlayerChar.Hp);
		}

		// X4 bubbles missed: the wave's time runs out with bubbles left: they go, the wolf bites (45), the wave comes again.
		[Fact]
		public void X4_BlackWolfBubblesMissedBiteThePlayer()
		{
			StartBubbles();
			int hp = PlayerChar.Hp;
			Host.Tap(Bubbles()[0].screenPosition);
			Assert.True(RunUntil(() => Bubbles().Length == 0, 90));
			// The bite lands within 0.4 s of the missed wave's bubbles going.
			Host.Run(0.4f);
			Assert.Equal(hp - 45, PlayerChar.Hp);
			// A missed wave comes again with its first count of 3.
			Assert.True(RunUntil(() => Bubbles().Length == 3, 60));
			Assert.Equal(GameplaysManager.GameplayTypes.SpamBubbles, Gameplay);
		}

		// The first kill-QTE of a new game teaches the swipe: the arrow asks right-to-down, the game stands still
		// meanwhile; the swipe ends the tutorial and kills the minion.
		[Fact]
		public void X2_FirstKillQteIsTheSwipeTutorial()
		{
			GameObject minion = StartKillQte(true);
			Assert.Equal(PlayerFightLogic.PlayerAttackTypes.rightToDown, Data.CurrentQteRequest);
			// While the tutorial is on, time stands fully still rather than running slowed.
			Assert.Equal(0f, Slowdown);
			Assert.True(TutorialsManager.Instance.InTutorial);
			Swipe(new Vector2(-150f, -150f));
			Assert.False(TutorialsManager.Instance.InTutorial);
			Assert.True(RunUntil(() => minion.GetComponent<Character>().IsDead, 60));
		}

		// The Black Wolf with two minions: the director sends one to strike; as it charges, the Black Wolf brought under
		// half its health switches to the bubbles. Returns the charging minion.
		static Character StartMinionBubbles()
		{
			StartBattle(() => WorldScene.BlackWolfMinionBattle);
			BattleData d = WorldScene.BlackWolfMinionBattle.Data;
			Character[] minions = { d.minionLeft.GetComponent<Character>(), d.minionRight.GetComponent<Character>() };
			// The director may take up to 300 frames to send a minion charging.
			Assert.True(RunUntil(() => Array.Exists(minions, m => m.IsAttackingCharge), 300));
			Character charging = Array.Find(minions, m => m.IsAttackingCharge);
			// The damage is dealt while the minion is mid-charge, so the stage change interrupts
			// its strike.
			d.mainBeastGO.SendMessage("OnHealthDamage", 60);
			Assert.True(RunUntil(() => Gameplay == GameplaysManager.GameplayTypes.SpamBubbles && Bubbles().Length == 3, 30));
			return charging;
		}

		// X2 Black Wolf minion, bubbles won: the charging minion goes back to idle without striking (no dagger thrown),
		// both hold through the three waves tapped; the stage ends, the battle is won and the minions run off, Tom unhurt.
		[Fact]
		public void X2_BlackWolfMinionsHoldThroughTheBubblesWon()
		{
			Character minion = StartMinionBubbles();
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => minion.IsIdle(), 30));
			for (int wave = 0; wave < 3; wave++)
			{
				Assert.True(RunUntil(() => Bubbles().Length > 0, 60));
				foreach (UIButton bubble in Bubbles())
				{
					Host.Tap(bubble.screenPosition);
				}
				// This is checked after every wave, so a dagger from a late strike is caught.
				Assert.Null(ThrownDagger());
			}
			Assert.True(RunUntil(() => GameplaysManager.Instance.completedBattle, 60));
			Assert.Equal(hp, PlayerChar.Hp);
			Assert.True(RunUntil(() => !minion.gameObject.activeSelf, 90));
		}

		// X2 Black Wolf minion, bubbles missed: the wolf bites (45) and the wave comes again; the minions stand idle all
		// the while, no dagger comes.
		[Fact]
		public void X2_BlackWolfMinionsHoldWhileTheBubblesAreMissed()
		{
			Character minion = StartMinionBubbles();
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => Bubbles().Length == 0, 90));
			Host.Run(0.4f);
			Assert.Equal(hp - 45, PlayerChar.Hp);
			Assert.True(RunUntil(() => Bubbles().Length == 3, 60));
			Assert.True(minion.IsIdle());
			Assert.Null(ThrownDagger());
			Assert.Equal(hp - 45, PlayerChar.Hp);
		}

		static GameObject ThrownDagger()
		{
			GameObject l = GameObject.Find("GoblinDaggerLeft");
			// Either goblin's dagger counts.
			return l != null ? l : GameObject.Find("GoblinDaggerRight");
		}

		// X3 hit: a goblin's strike throws its dagger (clip event); the player, neither blocking nor dodging, takes a
		// normal strike's damage and the dagger is gone.
		[Fact]
		public void X3_ThrownDaggerHitsTheUnguardedPlayer()
		{
			StartMinionBattle();
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => ThrownDagger() != null, 300));
			GameObject dagger = ThrownDagger();
			Assert.True(RunUntil(() => !dagger.activeSelf, 60));
			Assert.Equal(hp - (int)Data.BeastNormalDamage, PlayerChar.Hp);
		}

		// X3 blocked: the shield raised (Down arrow) takes the dagger: no health lost, the shield pays, the dagger bounces
		// away before it goes.
		[Fact]
		public void X3_ThrownDaggerIsBlockedByTheShield()
		{
			StartMinionBattle();
			int hp = PlayerChar.Hp;
			int shield = PlayerChar.ShieldEnergy;
			Host.PressKey(KeyCode.DownArrow);
			Assert.True(RunUntil(() => ThrownDagger() != null, 300));
			GameObject dagger = ThrownDagger();
			Assert.True(RunUntil(() => PlayerChar.ShieldEnergy < shield, 60));
			// After the shield takes the hit, the dagger is still there bouncing away. It goes
			// only later.
			Assert.True(dagger.activeSelf);
			Assert.True(RunUntil(() => !dagger.activeSelf, 120));
			Host.ReleaseKey(KeyCode.DownArrow);
			Assert.Equal(hp, PlayerChar.Hp);
		}

		// X3 dodged: an evade (Left arrow) as the dagger flies: it passes, no health or shield lost.
		[Fact]
		public void X3_ThrownDaggerIsDodged()
		{
			StartMinionBattle();
			int hp = PlayerChar.Hp;
			int shield = PlayerChar.ShieldEnergy;
			Assert.True(RunUntil(() => ThrownDagger() != null, 300));
			GameObject dagger = ThrownDagger();
			Host.PressKey(KeyCode.LeftArrow);
			Assert.True(RunUntil(() => !dagger.activeSelf, 90));
			Assert.Equal(hp, PlayerChar.Hp);
			Assert.Equal(shield, PlayerChar.ShieldEnergy);
		}

		// X1: the minions come in, the director sends one to strike (the player, not defending, is hit), and at the stage's
		// end they run off and are hidden.
		[Fact]
		public void X1_MinionsComeInAttackAndEscape()
		{
			StartMinionBattle();
			Assert.Equal(GameplaysManager.GameplayTypes.Fight, Gameplay);
			Assert.True(Data.minionLeft.activeSelf && Data.minionRight.activeSelf);
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => PlayerChar.Hp < hp, 300));
			Assert.Equal(hp - (int)Data.BeastNormalDamage, PlayerChar.Hp);

			// 1000 damage ends the stage at once, which sends the minions off.
			Data.mainBeastGO.SendMessage("OnHealthDamage", 1000);
			Host.Run(0.5f);
			// Within half a second the minion is running its escape move.
			Assert.Equal("MinionEscape", Data.minionLeft.GetComponent<Character>().CurrentMove.name);
			Assert.True(RunUntil(() => !Data.minionLeft.activeSelf && !Data.minionRight.activeSelf, 90));
		}

		// Nanook under half its health switches to the throws; the three snowballs are in the air under slowed time when
		// their bubbles show.
		static BeastProjectile[] StartThrows()
		{
			StartWeakened(() => WorldScene.ThrowBattle, GameplaysManager.GameplayTypes.Throw, 60);
			return WorldScene.ThrowBattle.Beast.GetComponent<NanookThrowLogic>().snowballs;
		}

		// X4 throws: the three bubbles tapped in the slowed window: Tom raises his shield, the three balls hit it, he is unhurt and the
		// fight comes back at normal pace.
		[Fact]
		public void X4_NanookSnowballBubblesTappedAreBlocked()
		{
			StartThrows();
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => Bubbles().Length == 3, 150));
			Assert.Equal(0.01f, Slowdown);
			foreach (UIButton bubble in Bubbles())
			{
				Host.Tap(bubble.screenPosition);
			}
			Assert.True(RunUntil(() => PlayerChar.IsBlocking(), 30));
			Assert.True(RunUntil(() => Gameplay == GameplaysManager.GameplayTypes.Fight, 150));
			Assert.Equal(1f, Slowdown);
			Assert.Equal(hp, PlayerChar.Hp);
		}

		// X4 throws missed: no bubble tapped: "too late", the three snowballs hit Tom (soft damage each); Nanook jumps to
		// its second stage and the fight goes on.
		[Fact]
		public void X4_NanookSnowballsMissedHitThePlayer()
		{
			StartThrows();
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => Bubbles().Length > 0, 150));
			Assert.True(RunUntil(() => Gameplay == GameplaysManager.GameplayTypes.Fight, 200));
			// Each of the three snowballs deals the soft damage once.
			Assert.Equal(hp - 3 * (int)WorldScene.ThrowBattle.Data.BeastSoftDamage, PlayerChar.Hp);
			Assert.Equal(2, WorldScene.ThrowBattle.Data.CurrentSliceIdx);
		}

		// X4 ice ball: in the second stage under 40% health Nanook throws its ice ball: the swipe asked in the slowed window
		// cuts it (the player's blow), Tom is unhurt and the battle is won.
		[Fact]
		public void X4_NanookIceBallCutBySwipe()
		{
			StartThrows();
			Assert.True(RunUntil(() => Gameplay == GameplaysManager.GameplayTypes.Fight, 350));
			// After the throws, this 70 damage takes Nanook under 40% in its second stage, which
			// brings on the ice ball.
			WorldScene.ThrowBattle.Beast.SendMessage("OnHealthDamage", 70);
			Assert.True(RunUntil(() => ArrowShown, 150));
			// The ice-ball window slows time to 0.01, ten times slower than the kill-QTE.
			Assert.Equal(0.01f, Slowdown);
			int hp = PlayerChar.Hp;
			Swipe(SwipeFor(WorldScene.ThrowBattle.Data.CurrentQteRequest));
			Assert.True(RunUntil(() => GameplaysManager.Instance.completedBattle, 150));
			Assert.Equal(hp, PlayerChar.Hp);
			Assert.False(WorldScene.ThrowBattle.Beast.GetComponent<NanookThrowLogic>().iceBall.gameObject.activeSelf);
		}

		// The goblins' kill-QTE: the director starts it on a minion, which throws its dagger; time slows and a bubble shows
		// on the dagger. Returns the minion.
		static GameObject StartGoblinQte()
		{
			GameObject minion = StartKillQte(() => WorldScene.GoblinQteBattle);
			Assert.True(RunUntil(() => Bubbles().Length == 1, 60));
			Assert.Equal(0.1f, Slowdown);
			return minion;
		}

		// X2 goblin: the bubble tapped (Tom blocks the dagger), then the swipe asked: Tom's blow sends the dagger back into
		// the goblin, which dies; the fight goes on at normal pace, Tom unhurt.
		[Fact]
		public void X2_GoblinQteBubbleAndSwipeKillTheGoblin()
		{
			GameObject minion = StartGoblinQte();
			int hp = PlayerChar.Hp;
			// Tapping the bubble blocks the dagger. The swipe arrow only comes after the tap.
			Host.Tap(Bubbles()[0].screenPosition);
			Assert.True(RunUntil(() => ArrowShown, 90));
			Swipe(SwipeFor(WorldScene.GoblinQteBattle.Data.CurrentQteRequest));
			Assert.True(RunUntil(() => minion.GetComponent<Character>().IsDead, 90));
			AssertFightBack(hp);
		}

		// X2 goblin missed: the bubble not tapped: "too late", the dagger hits Tom, the goblin lives, the fight comes back.
		[Fact]
		public void X2_GoblinQteBubbleMissedHurtsThePlayer()
		{
			GameObject minion = StartGoblinQte();
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => Gameplay == GameplaysManager.GameplayTypes.Fight, 150));
			Assert.True(PlayerChar.Hp < hp);
			Assert.False(minion.GetComponent<Character>().IsDead);
			Assert.Equal(1f, Slowdown);
		}

		// Sepron under half its health switches to the resist: Tom holds it off with his shield.
		static void StartResist()
		{
			StartWeakened(() => WorldScene.SepronBattle, GameplaysManager.GameplayTypes.Resist, 60);
		}

		static AnimatorStateInfo SepronState { get { return WorldScene.SepronBattle.Beast.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0); } }

		// Sepron's resist pose: where its resist clip is held (-1 out of it).
		static float SepronPose() { return SepronState.IsName("Resist") ? SepronState.normalizedTime : -1f; }

		// X4 resist won: taps mashed (each pushes back): the struggle, and Sepron's pose along it, rise to the top, Tom
		// throws Sepron off and the stage (the battle) is won, Tom unhurt.
		[Fact]
		public void X4_SepronResistTapMashWins()
		{
			StartResist();
			int hp = PlayerChar.Hp;
			float pose = SepronPose();
			// Fourteen quick taps push the struggle all the way to the top.
			for (int i = 0; i < 14; i++)
			{
				Host.Tap(new Vector2(640f, 360f));
			}
			// The pose must first rise by more than 0.1, which shows the taps pushing back, before
			// it reaches the top.
			Assert.True(RunUntil(() => SepronPose() > pose + 0.1f, 30));
			Assert.True(RunUntil(() => SepronPose() >= 0.99f, 150));
			Assert.True(RunUntil(() => GameplaysManager.Instance.completedBattle, 200));
			Assert.Equal(hp, PlayerChar.Hp);
		}

		// X4 resist lost: no taps: the struggle and Sepron's pose fall to nothing, Sepron strikes, Tom takes 1.5 heavy
		// blows ("too late" shown) and the fight comes back.
		[Fact]
		public void X4_SepronResistLostHurtsThePlayer()
		{
			StartResist();
			int hp = PlayerChar.Hp;
			// Without taps the pose drops under 0.25 before Sepron wins.
			Assert.True(RunUntil(() => SepronPose() >= 0f && SepronPose() < 0.25f, 150));
			Assert.True(RunUntil(() => SepronState.IsName("Sepron_ResistWon"), 100));
			// 1.5 heavy blows, truncated to a whole number of health.
			Assert.Equal(hp - (int)(WorldScene.SepronBattle.Data.BeastHeavyDamage * 1.5f), PlayerChar.Hp);
			// Fields other than the feedback flyer map to null, so the checks below look only at
			// flyer texts.
			string[] feedback = Array.ConvertAll(UIRoot.Instance.GetComponentsInChildren<UITextField>(), t => t.name == "FightFeedbackFlyer" ? t.text : null);
			Assert.Contains("too_late", feedback);
			Assert.DoesNotContain("success", feedback);
			Assert.True(RunUntil(() => Gameplay == GameplaysManager.GameplayTypes.Fight, 250));
			Assert.False(GameplaysManager.Instance.completedBattle);
		}

		// The resist camera's skew (45°) rolls it about its own view: it still looks at the beast's target point.
		[Fact]
		public void X4_SepronResistCameraSkewKeepsItsView()
		{
			StartResist();
			ResistCamera cam = WorldScene.SepronBattle.Data.GetComponent<ResistCamera>();
			// A skew of 45 degrees rolls the camera, yet its view must stay within 2 degrees of
			// the target.
			cam.skews[0] = 45f;
			Host.Step();
			Transform view = Camera.main.transform;
			Assert.True(Vector3.Angle(view.forward, cam.targets[0].position - view.position) < 2f);
		}

		// Epos under half its health switches to its bubbles: three over the beast.
		static void StartEposBubbles()
		{
			StartWeakened(() => WorldScene.EposBattle, GameplaysManager.GameplayTypes.SpamBubbles, 60);
			Assert.True(RunUntil(() => Bubbles().Length == 3, 30));
		}

		// X4 Epos bubbles: the three tapped within the wave's time (Elenna shoots at each): the battle is won, Tom unhurt,
		// time back to normal.
		[Fact]
		public void X4_EposBubblesAllTappedWinTheBattle()
		{
			StartEposBubbles();
			int hp = PlayerChar.Hp;
			foreach (UIButton bubble in Bubbles())
			{
				Host.Tap(bubble.screenPosition);
			}
			Assert.True(RunUntil(() => GameplaysManager.Instance.completedBattle, 120));
			Assert.Equal(hp, PlayerChar.Hp);
			Assert.True(RunUntil(() => Slowdown == 1f, 30));
		}

		// X4 Epos bubbles missed: two of three tapped when the wave's 2 s run out: 40 damage, the fight comes back.
		[Fact]
		public void X4_EposBubblesMissedHurtThePlayer()
		{
			StartEposBubbles();
			int hp = PlayerChar.Hp;
			Host.Tap(Bubbles()[0].screenPosition);
			Host.Tap(Bubbles()[1].screenPosition);
			Assert.True(RunUntil(() => Gameplay == GameplaysManager.GameplayTypes.Fight, 150));
			Assert.Equal(hp - 40, PlayerChar.Hp);
			Assert.False(GameplaysManager.Instance.completedBattle);
		}

		// X4 Ice Golem: its uppercut strikes (the player unguarded is hit) and, as it draws back, the ground bursts before it.
		[Fact]
		public void X4_IceGolemUppercutBurstsTheGround()
		{
			StartBattle(() => WorldScene.IceGolemBattle);
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => GameObject.Find("UppercutFx(Clone)") != null, 150));
			Transform golem = WorldScene.IceGolemBattle.Beast.transform;
			// The burst appears one unit in front of the golem in its own space, within 0.01.
			Assert.True(Vector3.Distance(golem.TransformPoint(new Vector3(0f, 0f, 1f)), GameObject.Find("UppercutFx(Clone)").transform.position) < 0.01f);
			Assert.True(golem.GetComponent<Character>().IsAttackingReturn);
			Assert.True(PlayerChar.Hp < hp);
		}

		// X4 Specter: it vanishes (model hidden, unhittable), comes back at the left or right and claws the unguarded
		// player from there, then vanishes again and comes back to its place.
		[Fact]
		public void X4_SpecterVanishesAndStrikesFromTheSide()
		{
			StartBattle(() => WorldScene.SpecterBattle);
			SpecterLogic sp = WorldScene.SpecterBattle.Beast.GetComponent<SpecterLogic>();
			Character specter = sp.GetComponent<Character>();
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => !specter.rootTr.gameObject.activeSelf, 120));
			Assert.True(RunUntil(() => specter.rootTr.gameObject.activeSelf, 60));
			Vector3 at = specter.transform.position;
			// Unity's Vector3 equality allows tiny differences, so an exact spawn point matches.
			Assert.True(at == sp.spectralLeftTr.position || at == sp.spectralRightTr.position);
			Assert.True(RunUntil(() => PlayerChar.Hp < hp, 60));
			Assert.True(RunUntil(() => specter.transform.position == sp.spectralCenterTr.position && specter.rootTr.gameObject.activeSelf, 120));
		}

		static GameObject Fireball() { return GameObject.Find("EposFireball"); }

		// X3 fireball hit: Epos's throw (clip event) sends a fireball at the unguarded player: a normal strike's damage.
		[Fact]
		public void X3_EposFireballHitsTheUnguardedPlayer()
		{
			StartBattle(() => WorldScene.FireballBattle);
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => Fireball() != null, 150));
			Assert.True(RunUntil(() => PlayerChar.Hp < hp, 30));
			Assert.Equal(hp - (int)WorldScene.FireballBattle.Data.BeastNormalDamage, PlayerChar.Hp);
		}

		// X3 fireball dodged: an evade (Left arrow) as it flies: it passes, Tom unhurt.
		[Fact]
		public void X3_EposFireballIsDodged()
		{
			StartBattle(() => WorldScene.FireballBattle);
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => Fireball() != null, 150));
			Host.PressKey(KeyCode.LeftArrow);
			Assert.True(RunUntil(() => Fireball() == null, 60));
			Assert.Equal(hp, PlayerChar.Hp);
		}

		// X2 hell hound: the kill-QTE on a hell hound minion done in the slowed window (the left one asks a bubble tapped,
		// the right one a swipe of three kinds): Tom's blow kills it and the fight comes back, Tom unhurt.
		[Fact]
		public void X2_HellHoundQteDoneKillsTheMinion()
		{
			StartKillQte(() => WorldScene.HellHoundQteBattle);
			BattleData d = WorldScene.HellHoundQteBattle.Data;
			MinionFightDirector director = d.GetComponent<MinionFightDirector>();
			Assert.True(RunUntil(() => ArrowShown || Bubbles().Length > 0, 90));
			int hp = PlayerChar.Hp;
			// The left minion's QTE takes a bubble tap and the right minion's takes a swipe, so
			// the input follows whichever minion the director picked.
			if (director.IsLeftQteMinion)
			{
				Host.Tap(Bubbles()[0].screenPosition);
			}
			else
			{
				Swipe(SwipeFor(d.CurrentQteRequest));
			}
			Assert.True(RunUntil(() => director.QteMinion.GetComponent<Character>().IsDead, 90));
			AssertFightBack(hp);
		}

		// X3 hell hound fireball blocked: the shield raised (Down arrow) as the hound's fireball comes: it bursts on the
		// shield, Tom unhurt.
		[Fact]
		public void X3_HellHoundFireballIsBlocked()
		{
			StartBattle(() => WorldScene.HellHoundFireballBattle);
			int hp = PlayerChar.Hp;
			Host.PressKey(KeyCode.DownArrow);
			Assert.True(RunUntil(() => Fireball() != null, 150));
			Assert.True(RunUntil(() => Fireball() == null, 60));
			// With the key still held, Tom is still blocking after the fireball bursts.
			Assert.True(PlayerChar.IsBlocking());
			Assert.Equal(hp, PlayerChar.Hp);
		}
	}
}
