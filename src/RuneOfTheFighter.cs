/*
 * Flat bonus-damage rune with the same shape as the fencer rune: while enabled, CheckActivation
 * returns value1 times 1, 2, 5, 8 or 13 for charge levels -1 to 3, with no roll or cooldown. Its
 * static state is separate, and it toggles the fighter sword rune.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class RuneOfTheFighter : ArtifactBehaviour
    {
        public static bool EnabledAbility;
        private static int value1;

        public override void EnableArtifactBehaviour()
        {
            EnabledAbility = true;
            value1 = this.m_pArtifact.GetValue1();
            WorldGame.Instance.Player.ArtifactsGfxManager.EnableSwordRune(Artifact.ArtifactTypes.RuneOfTheFighter);
        }

        public override void DisableArtifactBehaviour()
        {
            RuneOfTheFighter.EnabledAbility = false;
			if (WorldGame.Instance.Player.ArtifactsGfxManager != null)
			{
				WorldGame.Instance.Player.ArtifactsGfxManager.DisableSwordRune(ArtifactsGfxManager.SwordRuneType.FighterSword);
			}
        }

		/// <summary>
		/// For example, value1 = 4 at charge level 3 returns 52. It returns 0 while disabled.
		/// </summary>
		public static int CheckActivation(Character whoIsHit, int powerChargeLevel)
		{
			if (!RuneOfTheFighter.EnabledAbility)
			{
				return 0;
			}
			int bonusDamage = 0;
			int baseBonus = value1;
			int chargeMultiplier = 1;
			switch(powerChargeLevel)
			{
			case -1:
				chargeMultiplier = 1;
				break;
			case 0:
				chargeMultiplier = 2;
				break;
			case 1:
				chargeMultiplier = 5;
				break;
			case 2:
				chargeMultiplier = 8;
				break;
			case 3:
				chargeMultiplier = 13;
				break;
			}
			bonusDamage = baseBonus * chargeMultiplier;
			return bonusDamage;
		}
	}
