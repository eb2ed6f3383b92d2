using System;
using BeastQuest.Example;
using UnityEngine;
using Xunit;
using static BeastQuest.Tests.QteTests;

namespace BeastQuest.Tests
{
	// The sea minions' kill-QTEs (X2) in Nanook's pirate and crab minion battles.
	public class SeaQteTests
	{
		// Tom jumps at the pirate; mid-air time slows to a hundredth and the swipe is asked.
		static GameObject StartPirateQte()
		{
			// Blocks until the kill-QTE battle begins and returns the minion it targets.
			GameObject minion = StartKillQte(() => WorldScene.PirateQteBattle);
			Assert.True(RunUntil(() => ArrowShown, 60));
			Assert.Equal(0.01f, Slowdown);
			return minion;
		}

		// X2 pirate: the swipe asked, mid-air: Tom's slash kills the pirate; time runs at its pace again, the fight goes on,
		// Tom unhurt, the pirate gone.
		[Fact]
		public void X2_PirateQteSwipeKillsThePirate()
		{
			GameObject minion = StartPirateQte();
			int hp = PlayerChar.Hp;
			Swipe(SwipeFor(WorldScene.PirateQteBattle.Data.CurrentQteRequest));
			Assert.True(RunUntil(() => minion.GetComponent<Character>().IsDead, 60));
			Assert.False(ArrowShown);
			AssertFightBack(hp);
			Assert.True(RunUntil(() => !minion.activeSelf, 90));
		}

		// X2 pirate missed: a swipe the other way does not count; when the window closes the pirate's blow hits Tom, the
		// pirate lives, time and fight go back to normal.
		[Fact]
		public void X2_PirateQteMissedHurtsThePlayer()
		{
			GameObject minion = StartPirateQte();
			int hp = PlayerChar.Hp;
			Vector2 right = SwipeFor(WorldScene.PirateQteBattle.Data.CurrentQteRequest);
			// The asked swipe turned around: a wrong direction, which must not count as the swipe.
			Swipe(new Vector2(-right.x, -right.y));
			// Nothing lands at the wrong swipe; the pirate's blow waits for the window to close.
			Assert.Equal(hp, PlayerChar.Hp);
			Assert.True(RunUntil(() => !ArrowShown, 90));
			// Tom loses the battle's normal beast damage, cut to an int as Hp is.
			Assert.Equal(hp - (int)WorldScene.PirateQteBattle.Data.BeastNormalDamage, PlayerChar.Hp);
			AssertMinionLivesOn(minion);
		}

		static UIButton CrabButton()
		{
			// Looked up by name among every button under the UI root; null while the crab's button
			// is not shown, which the missed test waits for.
			return Array.Find(UIRoot.Instance.GetComponentsInChildren<UIButton>(), x => x.name == "FlyingButton");
		}

		// The crab strikes; time slows to a tenth and a button shows on the crab.
		static GameObject StartCrabQte()
		{
			GameObject minion = StartKillQte(() => WorldScene.CrabQteBattle);
			Assert.True(RunUntil(() => CrabButton() != null, 60));
			Assert.Equal(0.1f, Slowdown);
			return minion;
		}

		// X2 crab: the button tapped in time: Tom's blow kills the crab, the fight comes back at normal pace, Tom unhurt.
		[Fact]
		public void X2_CrabQteButtonTappedKillsTheCrab()
		{
			GameObject minion = StartCrabQte();
			int hp = PlayerChar.Hp;
			Host.Tap(CrabButton().screenPosition);
			Assert.True(RunUntil(() => minion.GetComponent<Character>().IsDead, 60));
			AssertFightBack(hp);
			Assert.True(RunUntil(() => !minion.activeSelf, 90));
		}

		// X2 crab missed: the button left until the window closes: it goes, Tom is hurt, the crab lives, the fight comes back.
		[Fact]
		public void X2_CrabQteButtonMissedHurtsThePlayer()
		{
			GameObject minion = StartCrabQte();
			int hp = PlayerChar.Hp;
			// No tap at all: the window closes by itself within 90 frames.
			Assert.True(RunUntil(() => CrabButton() == null, 90));
			Assert.Equal(hp - (int)WorldScene.CrabQteBattle.Data.BeastNormalDamage, PlayerChar.Hp);
			AssertMinionLivesOn(minion);
		}
	}
}
