/*
 * Mirrors the artifact's active state into static fields: enabling sets the flag, copies the
 * artifact's three values and shows the castle shield emblem, while disabling clears the flag and
 * hides it. Both paths resend the rank-based maximum health to the player.
 */
using UnityEngine;

public class EmblemOfTheCastle : ArtifactBehaviour
{
	public override void EnableArtifactBehaviour()
	{
		EmblemOfTheCastle.EnabledAbility = true;
		EmblemOfTheCastle.value1 = this.m_pArtifact.GetValue1();
		EmblemOfTheCastle.value2 = this.m_pArtifact.GetValue2();
		EmblemOfTheCastle.value3 = this.m_pArtifact.GetValue3();
		// The flag is already set here, so any receiver reading it during this reset sees the
		// enabled state; a player without a receiver is ignored.
		WorldGame.Instance.Player.SendMessage("OnResetHealthOnlyMax", GameplaysManager.Instance.MaxPlayerHealthBasedOnRank(), SendMessageOptions.DontRequireReceiver);
		WorldGame.Instance.Player.ArtifactsGfxManager.EnableShieldEmblem(Artifact.ArtifactTypes.EmblemOfTheCastle);
	}

	public override void DisableArtifactBehaviour()
	{
		EmblemOfTheCastle.EnabledAbility = false;
		WorldGame.Instance.Player.SendMessage("OnResetHealthOnlyMax", GameplaysManager.Instance.MaxPlayerHealthBasedOnRank(), SendMessageOptions.DontRequireReceiver);
		if (WorldGame.Instance.Player.ArtifactsGfxManager != null)
		{
			WorldGame.Instance.Player.ArtifactsGfxManager.DisableShieldEmblem();
		}
	}

	public static bool EnabledAbility;

	public static float value1;

	public static float value2;

	public static float value3;
}
