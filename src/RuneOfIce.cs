/*
 * Ice version of the sword rune's proc check, with static shared state. It uses the same charge
 * multipliers and percent roll as fire, but the forced proc comes after more than 12..19 misses
 * and the cooldown is 1.75 s. On a proc it shows the ice effect, sound and damage text and returns
 * the damage, multiplied by 1.5 and truncated when the target is weak to ice.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class RuneOfIce : ArtifactBehaviour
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
            WorldGame.Instance.Player.ArtifactsGfxManager.EnableSwordRune(Artifact.ArtifactTypes.RuneOfIce);
            
            // Sets the cooldown start at enable time.
            lastActivationTime = TimeManager.time;
        }

        public override void DisableArtifactBehaviour()
        {
            RuneOfIce.EnabledAbility = false;
			if (WorldGame.Instance.Player.ArtifactsGfxManager != null)
			{
				WorldGame.Instance.Player.ArtifactsGfxManager.DisableSwordRune(ArtifactsGfxManager.SwordRuneType.IceSword);
			}
        }

		public static int CheckActivation(Character whoIsHit, int powerChargeLevel, Vector3 textPosition)
		{
            // * Return the amount of damage that must be done
			if (!RuneOfIce.EnabledAbility)
			{
				return 0;
			}
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			int damage = 0;
			float chance = value1;
			float chargeMultiplier = 1f;
			// For example, value1 = 5 at charge level 3 gives a chance of 26.25%. Unlisted levels
			// keep ×1.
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
			// The threshold is re-drawn on every call from 12 to 19, since the upper bound 20 is
			// excluded.
			if (roll <= chance || RuneOfIce.consecutiveMisses > UnityEngine.Random.Range(12, 20))
			{
				// A roll that succeeds during the cooldown increments consecutiveMisses like a
				// failed roll.
				if (totalTime - RuneOfIce.lastActivationTime > 1.75f)
				{
					RuneOfIce.consecutiveMisses = 0;
					RuneOfIce.lastActivationTime = totalTime;
					BeastEffects beastEffects = whoIsHit.gameObject.GetComponent<BeastEffects>();
					Vector3 runeFxOffset = whoIsHit.GetRuneFxOffset();
					Vector3 position = beastEffects.beastTr.position + beastEffects.beastTr.TransformDirection(runeFxOffset);
					EffectsManager.Instance.AddIceRuneHitFx(position);
					GameAudioManager.Instance.PlaySoundDelayed("ice_explosion", 1f, 0.05f);
					int minDamage = (int)RuneOfIce.value2;
					int maxDamage = (int)RuneOfIce.value3;
					// The damage range is inclusive of both ends, for example 10..15 for values of
					// 10 and 15.
					damage = UnityEngine.Random.Range(minDamage, maxDamage + 1);
					bool isWeak = whoIsHit.WeakToIce();
					if (isWeak)
					{
						damage = (int)(damage * 1.5f);
					}
					EffectsManager.Instance.AddDamageText(textPosition, damage, false, false, false, EffectsManager.DamageTextElements.Ice, isWeak);
					return damage;
				}
			}
			RuneOfIce.consecutiveMisses++;
			return damage;
		}
	}
