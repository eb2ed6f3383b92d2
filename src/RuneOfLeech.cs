/*
 * Healing rune for the player's sword. On a proc it heals the player instead of adding damage, so
 * CheckActivation returns 0 in every case. The chance, charge multipliers and forced proc after a
 * run of misses match the elemental runes, with a 2 s cooldown. Enable and Disable set the shared
 * static flag and values and toggle the sword rune.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class RuneOfLeech : ArtifactBehaviour
    {
        public static bool EnabledAbility;
        private static float lastActivationTime = -1f;
        private static int consecutiveMisses;
        private static float value1;
        private static float value2;
        private static float value3;

        public override void EnableArtifactBehaviour()
        {
            EnabledAbility = true;
            value1 = this.m_pArtifact.GetValue1();
            value2 = this.m_pArtifact.GetValue2();
            value3 = this.m_pArtifact.GetValue3();
            WorldGame.Instance.Player.ArtifactsGfxManager.EnableSwordRune(Artifact.ArtifactTypes.RuneOfLeech);

            // Cooldown counts from the moment the rune is enabled.
            lastActivationTime = TimeManager.time;
        }

        public override void DisableArtifactBehaviour()
        {
            RuneOfLeech.EnabledAbility = false;
			if (WorldGame.Instance.Player.ArtifactsGfxManager != null)
			{
				WorldGame.Instance.Player.ArtifactsGfxManager.DisableSwordRune(ArtifactsGfxManager.SwordRuneType.LeechSword);
			}
        }

		public static int CheckActivation(Character whoIsHit, int powerChargeLevel)
		{
			if (!RuneOfLeech.EnabledAbility)
			{
				return 0;
			}
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			float chance = value1;
			float chargeMultiplier = 1f;
			switch(powerChargeLevel)
			{
			case -1:
				chargeMultiplier = 1f;
				break;
			case 0:
				chargeMultiplier = 1.2f;
				break;
			case 1:
				chargeMultiplier = 2.25f;
				break;
			case 2:
				chargeMultiplier = 3.25f;
				break;
			case 3:
				chargeMultiplier = 5.25f;
				break;
			}
			chance *= chargeMultiplier;
			float roll = UnityEngine.Random.Range(0f, 100f);
			// The forced-proc threshold is re-rolled each call from 12..19.
			if (roll <= chance || RuneOfLeech.consecutiveMisses > UnityEngine.Random.Range(12, 20))
			{
				// A roll that succeeds within 2 s of the last proc is counted as a miss below.
				if (totalTime - RuneOfLeech.lastActivationTime > 2f)
				{
					RuneOfLeech.consecutiveMisses = 0;
					RuneOfLeech.lastActivationTime = totalTime;
					BeastEffects beastEffects = whoIsHit.gameObject.GetComponent<BeastEffects>();
					Vector3 runeFxOffset = whoIsHit.GetRuneFxOffset();
					Vector3 position = beastEffects.beastTr.position + beastEffects.beastTr.TransformDirection(runeFxOffset);
					EffectsManager.Instance.AddLeechRuneHitFx(position);
					GameAudioManager.Instance.PlaySound("leech_explosion", 0.7f);
					int minHeal = (int)RuneOfLeech.value2;
					int maxHeal = (int)RuneOfLeech.value3;
					// The heal amount ranges inclusively from value2 to value3 and is not affected
					// by any weakness of the target.
					int heal = UnityEngine.Random.Range(minHeal, maxHeal + 1);
					// The heal goes to the player by message; the hit target only positions the
					// effect.
					WorldGame.Instance.PlayerChar.SendMessage("OnHeal", heal);
					// Returns 0 even on a proc, so it never adds damage to the hit.
					return 0;
				}
			}
			RuneOfLeech.consecutiveMisses++;
			return 0;
		}
	}
