using UnityEngine;
using UnityEngine.Purchasing;

public class RuneOfTheFencer : ArtifactBehaviour
    {
        public static bool EnabledAbility;
        private static int value1;

        public override void EnableArtifactBehaviour()
        {
            EnabledAbility = true;
            value1 = this.m_pArtifact.GetValue1();
            WorldGame.Instance.Player.ArtifactsGfxManager.EnableSwordRune(Artifact.ArtifactTypes.RuneOfTheFencer);
        }

        public override void DisableArtifactBehaviour()
        {
            RuneOfTheFencer.EnabledAbility = false;
			if (WorldGame.Instance.Player.ArtifactsGfxManager != null)
			{
				WorldGame.Instance.Player.ArtifactsGfxManager.DisableSwordRune(ArtifactsGfxManager.SwordRuneType.FencerSword);
			}
        }

		public static int CheckActivation(Character whoIsHit, int powerChargeLevel)
		{
			if (!RuneOfTheFencer.EnabledAbility)
			{
				return 0;
			}
			int num = 0;
			int num2 = value1;
			int num3 = 1;
			switch(powerChargeLevel)
			{
			case -1:
				num3 = 1;
				break;
			case 0:
				num3 = 2;
				break;
			case 1:
				num3 = 5;
				break;
			case 2:
				num3 = 8;
				break;
			case 3:
				num3 = 13;
				break;
			}
			num = num2 * num3;
			return num;
		}
	}
