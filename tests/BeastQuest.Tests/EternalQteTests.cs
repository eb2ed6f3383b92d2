using BeastQuest.Example;
using UnityEngine;
using Xunit;
using static BeastQuest.Tests.QteTests;

namespace BeastQuest.Tests
{
	// The Eternal Knights' two-part kill-QTE (X2) in Nanook's Eternal battle: a swipe to duck the knight's blow, then a
	// swipe to strike it down.
	public class EternalQteTests
	{
		static BattleData Data { get { return WorldScene.EternalQteBattle.Data; } }

		// The beast brought under half its health: the director starts the kill-QTE on an idle knight; the first swipe
		// window opens under slowed time. Returns the knight.
		static GameObject StartEternalQte()
		{
			GameObject minion = StartKillQte(() => WorldScene.EternalQteBattle);
			Assert.True(RunUntil(() => ArrowShown, 60));
			// Time runs at a tenth of its pace while the first window is open.
			Assert.Equal(0.1f, Slowdown);
			return minion;
		}

		// Tom ducked under the first swipe: the second part's arrow shows after it.
		static void DuckFirst()
		{
			Swipe(SwipeFor(Data.CurrentQteRequest));
			// The arrow goes as soon as the swipe lands and comes back only for the second part.
			Assert.False(ArrowShown);
			Assert.Equal("Tom_EternalDuck", PlayerChar.CurrentMove.name);
			Assert.True(RunUntil(() => ArrowShown, 60));
		}

		// Both swipes asked, each in its window: Tom ducks, then his blow kills the knight; time back to normal, the fight
		// goes on, Tom unhurt.
		[Fact]
		public void X2_EternalQteBothSwipesKillTheKnight()
		{
			GameObject minion = StartEternalQte();
			int hp = PlayerChar.Hp;
			DuckFirst();
			Swipe(SwipeFor(Data.CurrentQteRequest));
			Assert.True(RunUntil(() => minion.GetComponent<Character>().IsDead, 60));
			AssertFightBack(hp);
			// Dead first, then removed from the world some time later.
			Assert.True(RunUntil(() => !minion.activeSelf, 90));
		}

		// No swipe until the first window closes: the knight's blow hurts Tom, the knight lives, time and fight go back to
		// normal.
		[Fact]
		public void X2_EternalQteMissedHurtsThePlayer()
		{
			GameObject minion = StartEternalQte();
			int hp = PlayerChar.Hp;
			Assert.True(RunUntil(() => !ArrowShown, 90));
			Assert.True(RunUntil(() => PlayerChar.Hp < hp, 30));
			// The damage is cut to a whole number, e.g. 12.7 takes 12 hit points.
			Assert.Equal(hp - (int)Data.BeastNormalDamage, PlayerChar.Hp);
			AssertMinionLivesOn(minion);
		}

		// Ducked, but the second swipe missed: Tom steps back unhurt (the blow was dodged), the knight lives and the fight
		// comes back at normal pace.
		[Fact]
		public void X2_EternalQteSecondPartMissedLeavesBothUnhurt()
		{
			GameObject minion = StartEternalQte();
			int hp = PlayerChar.Hp;
			DuckFirst();
			Assert.True(RunUntil(() => !ArrowShown, 90));
			Assert.Equal("Tom_EternalDuckReturn", PlayerChar.CurrentMove.name);
			AssertFightBack(hp);
			Assert.False(minion.GetComponent<Character>().IsDead);
		}
	}
}
