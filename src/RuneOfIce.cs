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
			int num = 0;
			float num2 = value1;
			float num3 = 1f;
			switch(powerChargeLevel)
			{
			case -1:
				num3 = 1f;
				break;
			case 0:
				num3 = 1.2f;
				break;
			case 1:
				num3 = 2.25f;
				break;
			case 2:
				num3 = 3.25f;
				break;
			case 3:
				num3 = 5.25f;
				break;
			}
			num2 *= num3;
			float num4 = UnityEngine.Random.Range(0f, 100f);
			if (num4 <= num2 || RuneOfIce.consecutiveMisses > UnityEngine.Random.Range(12, 20))
			{
				if (totalTime - RuneOfIce.lastActivationTime > 1.75f)
				{
					RuneOfIce.consecutiveMisses = 0;
					RuneOfIce.lastActivationTime = totalTime;
					BeastEffects component = whoIsHit.gameObject.GetComponent<BeastEffects>();
					Vector3 runeFxOffset = whoIsHit.GetRuneFxOffset();
					Vector3 position = component.beastTr.position + component.beastTr.TransformDirection(runeFxOffset);
					EffectsManager.Instance.AddIceRuneHitFx(position);
					GameAudioManager.Instance.PlaySoundDelayed("ice_explosion", 1f, 0.05f);
					int value = (int)RuneOfIce.value2;
					int value2 = (int)RuneOfIce.value3;
					num = UnityEngine.Random.Range(value, value2 + 1);
					bool flag = whoIsHit.WeakToIce();
					if (flag)
					{
						num = (int)((float)num * 1.5f);
					}
					EffectsManager.Instance.AddDamageText(textPosition, num, false, false, false, EffectsManager.DamageTextElements.Ice, flag);
					return num;
				}
			}
			RuneOfIce.consecutiveMisses++;
			return num;
		}
	}
