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
			if (num4 <= num2 || RuneOfFire.consecutiveMisses > UnityEngine.Random.Range(12, 18))
			{
				if (totalTime - RuneOfFire.lastActivationTime > 1.5f)
				{
					RuneOfFire.consecutiveMisses = 0;
					RuneOfFire.lastActivationTime = totalTime;
					BeastEffects component = whoIsHit.gameObject.GetComponent<BeastEffects>();
					Vector3 runeFxOffset = whoIsHit.GetRuneFxOffset();
					Vector3 position = component.beastTr.position + component.beastTr.TransformDirection(runeFxOffset);
					EffectsManager.Instance.AddFireRuneHitFx(position);
					GameAudioManager.Instance.PlaySoundDelayed("fire_explosion", 0.85f, 0f);
					int value = (int)RuneOfFire.value2;
					int value2 = (int)RuneOfFire.value3;
					num = UnityEngine.Random.Range(value, value2 + 1);
					bool flag = whoIsHit.WeakToFire();
					if (flag)
					{
						num = (int)((float)num * 1.5f);
					}
					EffectsManager.Instance.AddDamageText(textPosition, num, false, false, false, EffectsManager.DamageTextElements.Fire, flag);
					return num;
				}
			}
			RuneOfFire.consecutiveMisses++;
			return num;
		}
	}
