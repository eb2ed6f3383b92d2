/*
 * Fire damage rune for the player's sword. Enabling stores the artifact's three values in static
 * fields and shows the rune; disabling clears the flag and hides it. CheckActivation is called per
 * hit. It rolls a percent chance scaled by the power charge level, forces a proc after a run of
 * misses, and enforces a 1.5 s cooldown. It returns the fire damage dealt and shows the effect,
 * sound and damage text. All state is static, so it is shared by every instance.
 */
using System;
using UnityEngine;

public class RuneOfFire : ArtifactBehaviour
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
            WorldGame.Instance.Player.ArtifactsGfxManager.EnableSwordRune(Artifact.ArtifactTypes.RuneOfFire);

            // Starts the cooldown at enable time, so no proc can happen right away.
            lastActivationTime = TimeManager.time;
        }

        public override void DisableArtifactBehaviour()
        {
            RuneOfFire.EnabledAbility = false;
			if (WorldGame.Instance.Player.ArtifactsGfxManager != null)
			{
				WorldGame.Instance.Player.ArtifactsGfxManager.DisableSwordRune(ArtifactsGfxManager.SwordRuneType.FireSword);
			}
        }

		public static int CheckActivation(Character whoIsHit, int powerChargeLevel, Vector3 textPosition)
		{
			if (!RuneOfFire.EnabledAbility)
			{
				return 0;
			}
			float totalTime = TimeManager.Instance.MasterSource.TotalTime;
			int damage = 0;
			// value1 is compared against a roll from 0 to 100, so it acts as a percent. For
			// example, value1 = 4 at charge level 2 gives 4 × 3.25 = 13, so a roll of 13 or less
			// procs.
			float chance = value1;
			float chargeMultiplier = 1f;
			// Levels outside -1..3 keep the multiplier of 1.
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
			// Forced proc: the threshold is re-rolled on each call from 12..17 (int Range excludes
			// 18), so a long run of misses guarantees a proc.
			if (roll <= chance || RuneOfFire.consecutiveMisses > UnityEngine.Random.Range(12, 18))
			{
				// A successful roll inside the cooldown falls through and still counts as a miss.
				if (totalTime - RuneOfFire.lastActivationTime > 1.5f)
				{
					RuneOfFire.consecutiveMisses = 0;
					RuneOfFire.lastActivationTime = totalTime;
					BeastEffects beastEffects = whoIsHit.gameObject.GetComponent<BeastEffects>();
					Vector3 runeFxOffset = whoIsHit.GetRuneFxOffset();
					// The offset is rotated into the beast's facing before being added.
					Vector3 position = beastEffects.beastTr.position + beastEffects.beastTr.TransformDirection(runeFxOffset);
					EffectsManager.Instance.AddFireRuneHitFx(position);
					GameAudioManager.Instance.PlaySoundDelayed("fire_explosion", 0.85f, 0f);
					int minDamage = (int)RuneOfFire.value2;
					int maxDamage = (int)RuneOfFire.value3;
					// Adding 1 makes value3 inclusive. Weakness then truncates: 7 becomes
					// (int)10.5 = 10.
					damage = UnityEngine.Random.Range(minDamage, maxDamage + 1);
					bool isWeak = whoIsHit.WeakToFire();
					if (isWeak)
					{
						damage = (int)(damage * 1.5f);
					}
					EffectsManager.Instance.AddDamageText(textPosition, damage, false, false, false, EffectsManager.DamageTextElements.Fire, isWeak);
					return damage;
				}
			}
			RuneOfFire.consecutiveMisses++;
			return damage;
		}
	}
