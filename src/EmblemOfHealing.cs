/*
 * Artifact behaviour that, on enable, raises a static flag, copies the artifact's three values
 * into static fields for other code to read, and shows the healing shield emblem; disabling
 * reverses the flag and emblem.
 */
using UnityEngine;

public class EmblemOfHealing : ArtifactBehaviour {

	public static bool EnabledAbility;
	public static float value1;
	public static float value2;
	public static float value3;
    
	public override void EnableArtifactBehaviour() {
		EnabledAbility = true;
		value1 = m_pArtifact.GetValue1();
		value2 = m_pArtifact.GetValue2();
		value3 = m_pArtifact.GetValue3();

		WorldGame.Instance.Player.ArtifactsGfxManager.EnableShieldEmblem(Artifact.ArtifactTypes.EmblemOfHealing);
	}

	public override void DisableArtifactBehaviour() {
		EnabledAbility = false;
		// The null check lets disabling run when the graphics manager is already gone.
		if (WorldGame.Instance.Player.ArtifactsGfxManager != null) {
			WorldGame.Instance.Player.ArtifactsGfxManager.DisableShieldEmblem();
		}
	}	
}
