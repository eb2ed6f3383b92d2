/*
 * Publishes the artifact's state in the static fields EnabledAbility and value1 for other code to
 * read, and shows or hides the player's shield emblem.
 */
using UnityEngine;

public class EmblemOfNanook : ArtifactBehaviour {

	public static bool EnabledAbility;
	public static float value1;
    
	public override void EnableArtifactBehaviour() {
		EnabledAbility = true;
		value1 = m_pArtifact.GetValue1();

		WorldGame.Instance.Player.ArtifactsGfxManager.EnableShieldEmblem(Artifact.ArtifactTypes.EmblemOfNanook);
	}

	public override void DisableArtifactBehaviour() {
		EnabledAbility = false;
		if (WorldGame.Instance.Player.ArtifactsGfxManager != null) {
			WorldGame.Instance.Player.ArtifactsGfxManager.DisableShieldEmblem();
		}
	}	
}
